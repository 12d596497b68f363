using UnityEngine;
using System.Collections.Generic;


// Base game play abstract class.
// Defined common and basic variable and method for every game play class
// extends from it.
// Users can not create new instant from base game play object.
public abstract class BaseGamePlay{
	//  menu manager for execute in base game play
	protected MenuManager menuManager;

	//  game manager for execute in base game play
	protected GameManager gameManager;

	//  sound manager for execute in base game play
	protected SoundManager soundManager;

	//  score manager for execute in base game play
	protected ScoreManager scoreManager;

	//  board tiles transform for build game logic
	protected Transform boardTiles;

	//  collider tiles transform for build game play UI
	protected Transform colliderTiles;

	//  game tile array
	protected GameTile[] gameTiles;

	//  the main board array
	protected int[] boards;

	//  current acculated score
	protected int score;

	//  current move count
	protected int move;

	protected EffectCollection effectCollection;
	protected SelectedEffectCollection selectedEffectCollection;

	//  current board type
	protected GameManager.BoardType boardType;

	//  for easier to manage game logic
	protected int[,] moveArray;
	protected int[,] diagonalLeftArray;
	protected int[,] diagonalRightArray;


	//  board length for 4x4 5x5 or 6x6 board
	protected int boardLength;

	//  column length for 4x4 5x5 or 6x6 board
	protected int colLength;

	//  row length for 4x4 5x5 or 6x6 board
	protected int rowLength;

	//  for calculate random intensity
	protected float randomTileIntensity;

	//  random array with mostly value "1" and a few value "2"
	protected int[] randomValueArray = {1, 1, 1, 1, 1, 1, 1, 1, 2, 2};

	//  true when the tile need to be tapped is build
	protected bool isBuildTile;

	//  true if there is a merged tile
	protected bool isMerged;

	//  score for each move
	protected int oneMoveScore;

	//  count for level of merging
	protected int mMergeCount;

	//  max number of merges into one tile per move
	protected int maxMerge = 1;

	//  array of index of around tile to be tapped
	protected int[] aroundArray;

	//  array of index block to be moved
	protected int[] turnMoveArray;

	//  array of index block to be merged
	protected int[] turnMergeArray;

	//  constructor
	public BaseGamePlay(GameManager gameManagerObject, GameInfo gameInfo){
		// The constructor reads managers from components, so the game manager object and the main
		// camera must already carry them.
		gameManager = gameManagerObject;
		effectCollection = gameManager.gameObject.GetComponent<EffectCollection>();
		selectedEffectCollection = gameManager.gameObject.GetComponent<SelectedEffectCollection>();
		menuManager =  Camera.main.gameObject.GetComponent<MenuManager>();
		soundManager = Camera.main.gameObject.GetComponent<SoundManager>();
		scoreManager = Camera.main.gameObject.GetComponent<ScoreManager>();
		boardType = gameInfo.boardType;
		// Children of these two transforms are looked up by name, and each name is a cell index.
		boardTiles = gameManager.gameBoard.transform.FindChild("BoardTiles");
		colliderTiles = gameManager.gameBoard.transform.FindChild("ColliderTiles");

		// This must run first because it sets boardLength, and the empty board below is sized from
		// it.
		generateTempArray();
		boards = gameInfo.boards;
		// A null saved board means a new game, so every cell starts at level 0, which is empty.
		if (boards == null){
			boards = new int[boardLength];
		}
		score = gameInfo.score;
		move = gameInfo.move;

		turnMoveArray = new int[boardLength];
		turnMergeArray = new int[boardLength];

		// A saved board that already holds a tile of level 17 or more resumes after the win, so
		// reaching the target does not count as a win again.
		for (int i = 0; i < boards.Length; i++){
			if (boards[i] >= 17){
				gameManager.isAfterWin = true;
				gameManager.gameStatus = GameManager.GameStatus.afterWin;
				break;
			}
		}
	}

	//  build a tile at random position on the game board
	protected bool buildTiles(){
		//  the empty tile pool
		var emptyTiles = new List<int>();

		//  add all the empty tile to the pool
		for (int i = 0; i < boards.Length; i++){
			// Zero marks an empty cell, and only empty cells can receive a new tile.
			if (boards[i] == 0){
				emptyTiles.Add(i);
			}
		}

		//  return false if full
		if (emptyTiles.Count == 0)
			return false;

		// Each empty cell has the same chance. The value array gives level 1 eight times in ten
		// and level 2 two times in ten.
		int index = emptyTiles[Random.Range(0, emptyTiles.Count)];

		//  pick one value at randon in the randomValueArray
		boards[index] = randomValueArray[Random.Range(0, randomValueArray.Length)];

		// The tile object is found by its index name, so buildGameBoard must have run first.
		GameObject tileObject = boardTiles.FindChild(index.ToString()).gameObject;
		GameTile gameTile = tileObject.GetComponent<GameTile>();
		gameTile.show();
		return true;
	}

	//  generate temp array for easier to manage game logic
	protected void generateTempArray(){
		// Only square boards are set up. Any other board type leaves the lengths at zero.
		switch (boardType){
		case(GameManager.BoardType.FOUR4x4):
			boardLength = 16;
			colLength = 4;
			rowLength = 4;
			break;
		case (GameManager.BoardType.FIVE5x5):
			boardLength = 25;
			colLength = 5;
			rowLength = 5;
			break;
		case(GameManager.BoardType.SIX6x6):
			boardLength = 36;
			colLength = 6;
			rowLength = 6;
			break;
		}
		// The move array and diagonals depend on the lengths set above, so they are built after
		// the switch.
		buildMovesArray();
		buildDiagonalLeftArray();
		buildDiagonalRightArray();
		selectedEffectCollection.setData(rowLength, colLength);
	}

	//  build diagional line left
	private void buildDiagonalLeftArray(){
		int min = Mathf.Min(rowLength, colLength);
		// Each row is one down-left diagonal, padded with -1 after its last cell. For 4x4 there
		// are 5 lines of up to 4 cells. Start 1 gives {1,4,-1,-1} and start 3 gives {3,6,9,12}.
		diagonalLeftArray = new int[colLength + rowLength - 3, min];
		int lineCount = 0;
		for (int x = 1; x < colLength; x++){
			for (int y = 0; y < min; y++){
				int index = x + y * (colLength - 1);
				// A step stays on the diagonal only if it lands inside the board and on a new row.
				// Landing on the same row as the previous cell means it wrapped past column 0, so
				// it and every later cell on that line become -1.
				if (y > 0 && (index >= rowLength*colLength || 
				    index / colLength == diagonalLeftArray[lineCount, y - 1] / colLength ||
				    diagonalLeftArray[lineCount, y - 1] == -1))
				{
					diagonalLeftArray[lineCount, y] = -1;
				}else{
					diagonalLeftArray[lineCount, y] = index;
				}
			}
			lineCount++;
		}

		// The second loop starts the lines that begin on the right column below the top row. For
		// 4x4 these start at 7 and 11.
		for (int x = colLength * 2 - 1; x < rowLength * colLength - 1; x += colLength){
			for (int y = 0; y < min; y++){
				int index = x + y * (colLength - 1);
				if (y > 0 && (index >= rowLength*colLength || 
				              index / colLength == diagonalLeftArray[lineCount, y - 1] / colLength ||
				              diagonalLeftArray[lineCount, y - 1] == -1)){
					diagonalLeftArray[lineCount, y] = -1;
				}else{
					diagonalLeftArray[lineCount, y] = index;
				}
			}
			lineCount++;
		}
		Utils.LogMultiIntArray(diagonalLeftArray);
	}

	//  build diagonal line right escaping the line left
	private void buildDiagonalRightArray(){
		// GetUpperBound returns the last index, not the count, which is why one is added back when
		// sizing the array.
		int numberOfRow = diagonalLeftArray.GetUpperBound(0);
		int numberOfColumn = diagonalLeftArray.GetUpperBound(1);
		diagonalRightArray = new int[numberOfRow + 1, numberOfColumn + 1];
		for (int i = 0; i <= numberOfRow; i++){
			for (int j = 0; j <= numberOfColumn; j++){
				if (diagonalLeftArray[i, j] == -1)
					diagonalRightArray[i, j] = -1;
				else
					diagonalRightArray[i, j] = (diagonalLeftArray[i, j]/colLength + 1)*colLength - diagonalLeftArray[i, j]%colLength - 1;
			}
		}
	}

	//  temp array used to easier to manage the sequences of index of tiles
	//  when user made a tap
	private void buildMovesArray(){
		// Each entry is cellIndex*10 + direction. Direction 0 is above, 1 is below, 2 is left and
		// 3 is right. Entries are sorted by distance from i. On 4x4, cell 5 starts with 10, 91,
		// 42, 63.
		moveArray = new int[boardLength, colLength + rowLength - 2];
		for (int i = 0; i < boardLength; i++){
			int temp = 0;
			for (int j = 1; j <= boardLength; j++){
				if (i - colLength * j >= 0){
					moveArray[i, temp] = (i - colLength * j)*10;
					temp++;
				}
				if (i + colLength * j < boardLength){
					moveArray[i, temp] = (i + colLength * j)*10+1;
					temp++;
				}
				int row = i/colLength;
				// The same-row check stops a left or right step from wrapping onto the next or
				// previous row.
				if (i - j >= 0 && (i - j)/colLength == row){
					moveArray[i, temp] = (i - j)*10+2;
					temp++;
				}
				// Once i+j leaves the board it lands on a later row, so no index past the end is
				// ever written.
				if ((i + j)/colLength == row){
					moveArray[i, temp] = (i + j)*10+3;
					temp++;
				}
			}
		}
	}

	//  build the game header which contains current score and game play menu
	//  becasue the current game play do not have game header so it is defined
	//  as a virtual method
	public virtual void buildGameHeader(){
	}

	//  coliier tiles contains an array of object Tile for checking touch event
	protected void buildColliderTiles(){
		// 36 is the largest board size. Removal stops at the first missing name, which assumes the
		// old tiles are numbered from 0 with no gaps.
		for (int i = 0; i < 36; i++){
			Transform tile = colliderTiles.FindChild(i.ToString());
			if (tile){
				Object.DestroyImmediate(tile.gameObject);
			}else{
				break;
			}
		}

		for (int i = 0; i < boardLength; i++){
			GameObject colliderTile = (GameObject)GameObject.Instantiate(gameManager.colliderTilePrefab);
			UISprite sprite = colliderTile.GetComponent<UISprite>();
			sprite.depth = 1;
			// On even widths, plain i%2 would give the same pattern on every row, so the row
			// parity is mixed in to keep a checkerboard. On odd widths, i%2 already alternates
			// between rows.
			if (colLength % 2 == 0){
				if ((i/colLength % 2 == 0 && i % 2 == 1) ||
				    (i/colLength % 2 == 1 && i % 2 == 0)){
					sprite.spriteName = "bg_board_even";
				}
			}else{
				if (i % 2 == 0){
					sprite.spriteName = "bg_board_even";
				}
			}
			colliderTile.name = i.ToString();
			colliderTile.transform.parent = colliderTiles;
			colliderTile.transform.localScale = Utils.GetScale(rowLength, colLength);
			
			Vector3 pos = Utils.GetPosition(i, rowLength, colLength);
			Utils.SetPosition(colliderTile, iTween.Hash("x", Mathf.FloorToInt(pos.x), "y", Mathf.FloorToInt(pos.y)));
		}
	}

	//  build the main game board
	public virtual void buildGameBoard(){
		buildColliderTiles();

		gameTiles = new GameTile[boardLength];
		// Existing tile objects are reused by name and only missing ones are created. Empty cells
		// stay in place but hidden.
		for (var i = 0; i < boards.Length; i++){
			var tilePrefab = boardTiles.FindChild(i.ToString());
			GameObject tileObject;
			if (tilePrefab){
				tileObject = tilePrefab.gameObject;
			}else{
				tileObject = (GameObject)GameObject.Instantiate(gameManager.tilePrefab);
			}
			var gameTile = tileObject.GetComponent<GameTile>();
			gameTile.setData(boards, colLength, rowLength);
			tileObject.transform.parent = boardTiles;
			gameTile.effectCollection = effectCollection;
			tileObject.name = i.ToString();
			gameTile.setTile(boards[i]);
			gameTile.setPosition(i);

			if (boards[i] == 0){
				tileObject.SetActive(false);
			}else{
				tileObject.SetActive(true);
			}

			gameTiles[i] = boardTiles.FindChild(i.ToString()).GetComponent<GameTile>();
		}

		// A board with no tiles gets two starting tiles.
		if (Utils.CountValid(boards) == 0){
			buildTiles();
			buildTiles();
		}
	}

	//  virtual method to be overrided with indiviual game play code
	public virtual void processTileClick(int tapIndex){
	}

	//  show the selected effect
	protected void showSelectedEffect(int tapIndex, int activityCount){
		selectedEffectCollection.playAtPos(Utils.GetPosition(tapIndex, rowLength, colLength), isMerged, activityCount);
	}

	//  execute common process for every game play
	protected void commonProcess(){
		if (mMergeCount > 0){
			soundManager.PlaySoundPending(0, 0.2f);
		}
		scoreManager.unlockComboAchivement(mMergeCount);
		var intensity = mMergeCount;
		// Bigger boards need one more merge in a move before the shake and notification play.
		if (boardType == GameManager.BoardType.FIVE5x5
		    || boardType == GameManager.BoardType.SIX6x6)
		{
			intensity -= 1;
		}
		if (intensity >= 2){
			soundManager.PlaySoundPending(6, 0.2f);
			gameManager.screenShaking(intensity);

			selectedEffectCollection.playNotification(intensity);
		}
		if (oneMoveScore > 0){
			var lastScore = score;
			score += oneMoveScore;
			gameManager.updateScore(lastScore, score);
			scoreManager.unlockScoreAchivement(score);
		}
		// New tiles spawn only after a move in which some tile actually moved.
		if (isBuildTile){
			gameManager.changeToMovingStatus();

			//  determine the number of random tile
			if (boardType == GameManager.BoardType.FIVE5x5){
				// The whole part becomes new tiles and any fraction carries over to later moves.
				// With these whole steps, 4x4 and 5x5 add one tile per move and 6x6 adds two.
				// Spawning stops quietly when the board is full.
				randomTileIntensity += 1f;
			}else if (boardType == GameManager.BoardType.SIX6x6){
				randomTileIntensity += 2f;
			}else{
				randomTileIntensity += 1f;
			}
			
			//  randominity is reall number and randomTileCount must be
			//  a full number so we round the randomTileCount to 0 decimal
			var randomTileCount = Mathf.FloorToInt(randomTileIntensity);
			for (var i = 0; i < randomTileCount; i++){
				buildTiles();
			}
			
			//  refresh the randomTileIntensity
			//  minus "1f" if the buildTile() method is executed
			randomTileIntensity -= randomTileCount * 1f;
		}

		// The move count is what getGameInfo checks to decide whether there is anything to save.
		move++;
	}

	//  build around index sequenes for the tapped tiles
	protected void buildArroundIndex(int tapIndex){
		var around = new int[]{-1, -1, -1, -1};
		int count = 0;
		if (tapIndex - colLength >= 0){
			around[0] = tapIndex - colLength;
			count++;
		}
		if (tapIndex + colLength < boardLength){
			around[1] = tapIndex + colLength;
			count++;
		}
		var row = tapIndex/colLength;
		if (tapIndex - 1 >= 0 && (tapIndex - 1)/colLength == row){
			around[2] = tapIndex - 1;
			count++;
		}
		if ((tapIndex + 1)/colLength == row){
			around[3] = tapIndex + 1;
			count++;
		}

		aroundArray = new int[count];
		int index = 0;
		// Opposite neighbours are placed first in pairs, vertical then horizontal. Any single
		// neighbour left over is added after them.
		if (around[0] > -1 && around[1] > -1){
			aroundArray[index++] = around[0];
			aroundArray[index++] = around[1];
			around[0] = -1;
			around[1] = -1;
		}
		if (around[2] > -1 && around[3] > -1){
			aroundArray[index++] = around[2];
			aroundArray[index++] = around[3];
			around[2] = -1;
			around[3] = -1;
		}
		for (int i = 0; i < 4; i++){
			if (around[i] > -1)
				aroundArray[index++] = around[i];
		}

	}

	//  process moving the tile up-down-left-right
	protected void processMoveAndMerge(){
		for (int i = 0; i < boardLength; i++){
			// -1 in turnMoveArray means the tile did not move this turn. HardGamePlay resets it
			// before each move.
			if (turnMoveArray[i] >= 0){
				GameTile gameTile = gameTiles[i];
				gameTile.moveTo(turnMoveArray[i]);
				// A destination with no merges only received the moved tile, so it shows without
				// the merge change.
				if (turnMergeArray[turnMoveArray[i]] <= 0){
					//	tiles that did not merged with other tile
					GameTile deductionTile = gameTiles[turnMoveArray[i]];
					deductionTile.changeTo(false);
				}
			}
			if (turnMergeArray[i] > 0){
				//	tiles that was passed by other tile
				GameTile deductionTile = gameTiles[i];
				deductionTile.changeTo(true);
			}
		}
	}

	//  instantly turn move the tile to temp array to be executed at the end
	//  of the game play main logic
	protected void turnMove(int from, int to){
		// If an earlier step already moved a tile into from, that entry is redirected so one
		// source still maps to one final cell.
		for (var i = 0; i < boardLength; i++){
			if (turnMoveArray[i] == from){
				turnMoveArray[i] = to;
				return;
			}
		}
		turnMoveArray[from] = to;
	}

	//  check diagonal be merged
	protected bool checkMergableDiagonal(int rowIndex, string type){
		var numberOfColumn = diagonalLeftArray.GetUpperBound(1);
		if (type == "left"){
			for (int i = 0; i < numberOfColumn; i++){
				if (diagonalLeftArray[rowIndex, i + 1] <= -1)
					break;

				if (boards[diagonalLeftArray[rowIndex, i]] == boards[diagonalLeftArray[rowIndex, i + 1]]){
					int firstIndex = diagonalLeftArray[rowIndex, i];
					int secondIndex = diagonalLeftArray[rowIndex, i + 1];

					if ((boards[firstIndex - 1] == boards[firstIndex] + 1) ||
					    (boards[secondIndex + 1] == boards[secondIndex] + 1)){
					    return true;
					}
				}
			}
		}else if (type == "right"){
			for (int i = 0; i < numberOfColumn; i++){
				if (diagonalRightArray[rowIndex, i + 1] <= -1)
					break;

				if (boards[diagonalRightArray[rowIndex, i]] == boards[diagonalRightArray[rowIndex, i + 1]]){
					int firstIndex = diagonalRightArray[rowIndex, i];
					int secondIndex = diagonalRightArray[rowIndex, i + 1];
					
					if ((boards[firstIndex + 1] == boards[firstIndex] + 1) ||
					    (boards[secondIndex - 1] == boards[secondIndex] + 1)){
						return true;
					}
				}
			}
		}
		return false;
	}

	//  check left <= > right and top <= > bottom tiles to be mergable
	protected bool checkMergableStraight(int[] sequences, bool checkSole = true){
		Utils.LogIntArray(sequences);
		for (int i = 0; i < sequences.Length - 1; i++){
			if(boards[sequences[i]] == boards[sequences[i + 1]]){
				return true;
			}

			if (!checkSole)
				continue;
			if (i < sequences.Length/2){
				if (boards[sequences[i]] > 0 && 
				    boards[sequences[i]] == boards[sequences[i + 2]] &&
				    boards[sequences[i + 1]] == boards[sequences[i]] + 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	//  virtual method to get the saved array to continue playing
	public virtual GameInfo getGameInfo(){
		// An untouched game saves nothing. The returned info shares the live boards array.
		if (move == 0)
			return null;
		var gameInfo = new GameInfo(){
			score = score,
			move = move,
			boards = boards
		};
		return gameInfo;
	}
}
