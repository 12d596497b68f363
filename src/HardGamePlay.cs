using UnityEngine;
using System.Collections.Generic;

public class HardGamePlay : BaseGamePlay {
	
	public HardGamePlay(GameManager gameManagerObject, GameInfo gameInfo) : base(gameManagerObject, gameInfo){
		// Each cell can take only one merge per move.
		maxMerge = 1;
	}
	
	public override void buildGameHeader(){
		base.buildGameHeader();
	}
	
	public override void buildGameBoard(){
		base.buildGameBoard();
	}
	
	public override void processTileClick(int tapIndex){
		soundManager.PlaySound(5);
		//	reset turn move array, make all of items in that array to -1
		for(var i = 0; i < boardLength; i++){
			// -1 means no move and 0 means no merges. The per-move flags are cleared too, so
			// nothing from the previous tap carries over.
			turnMoveArray[i] = -1;
			turnMergeArray[i] = 0;
		}
		
		//  reset for the case after tap isBuildTile gave the result
		//  of previous time doing tap
		isBuildTile = false;
		isMerged = false;
		mMergeCount = 0;
		oneMoveScore = 0;
		
		var activityCount = moveFromDistance(tapIndex);
		
		//  update game play logic and ui
		//  animates the moving and merging tiles
		processMoveAndMerge();
		
		Utils.LogIntArray(boards);
		commonProcess();
		
		// This is checked after commonProcess so it only affects the tap effect.
		if (turnMergeArray[tapIndex] > 0){
			isMerged = true;
		}
		showSelectedEffect(tapIndex, activityCount);
		
		//  after getting the latest update on every single tap we need to check
		//  for the game win or lose here
		var maxTile = 0;
		var gameLose = false;
		
		//  calculate the max number on the board
		for (var i = 0; i < boards.Length; i++){
			if ( boards[i] > maxTile){
				maxTile = boards[i];
			}
			// Any empty cell means another tap is still possible, so the board is not searched for
			// merges.
			if (boards[i] == 0){
				gameLose = true;
			}
		}

		//  update the progress with the max tile
		gameManager.updateProgress(maxTile);

		scoreManager.unlockTileAchivement(maxTile);

		// The win fires only once. After that, play continues as after-win.
		if (maxTile == gameManager.targetTileLevel && !gameManager.isAfterWin){
			gameManager.processWin(score, maxTile);
			return;
		}

		//  there was no empty tiles available
		//  so we need to double check every line in the board to see
		//  what tile can be merged
		//  if no move left then the game is over
		if (!gameLose){
			var mergeable = false;

			//  right -> left
			//  check the tiles of each row to be mergable
			int[] rowArray;
			// Row and column scans use rowLength and colLength together, which is fine only
			// because boards are square.
			for (var i = 0; i < rowLength; i++){
				rowArray = new int[colLength];
				for (var j = 0; j < colLength; j++){
					rowArray[j] = colLength * i + (colLength - 1 - j);
				}
				mergeable = mergeable || checkMergableStraight(rowArray, false);
				if (mergeable)
					return;
			}

			//  top <= > bottom
			//  check the tiles of each column to be mergable
			int[] colArray;
			for (var i = 0; i < rowLength; i++){
				colArray = new int[colLength];
				for (var j = 0; j < colLength; j++){
					colArray[j] = i + colLength * j;
				}
				mergeable = mergeable || checkMergableStraight(colArray, false);
				if (mergeable)
					return;
			}
			
			if (!mergeable){
				if (maxTile >= gameManager.targetTileLevel){
					gameManager.processWin(score, maxTile);
				}else{
					gameManager.processLose(score, maxTile);
				}
			}
		}
		
	}

	protected int moveFromDistance(int tapIndex){
		var count = 0;

		var i = 0;
		var j = 0;
		var k = 0;

		var firstSequences = new List<int>();
		for (i = 0; i < rowLength + colLength - 2; i++){
			// Only occupied cells are kept, and they stay in order from nearest to farthest.
			var distanceTile = moveArray[tapIndex, i]/10;
			if (boards[distanceTile] > 0){
				firstSequences.Add(moveArray[tapIndex, i]);
			}
		}

		//  reorder the firstSequences list
		if (firstSequences.Count >= 3 && boards[tapIndex] == 0){
			var size = 3;
			if (firstSequences.Count >= 4){
				size = 4;
			}
			var sameLine = 0;
			for (i = 0; i < size - 1; i++){
				for (j = (i + 1); j < size; j++){
					if (firstSequences[j]%10 == firstSequences[i]%10){
						sameLine++;
					}
				}
			}
			
			// Pairs coming from the same side are removed from the count, so the reorder needs at
			// least three distinct directions.
			size -= sameLine;
			if (size >= 3){
				//	bring two tiles of equal value coming from different directions
				//	to the front of the sequences
				var tileLevelA = -1;
				var tileLevelB = -2;
				for (i = 0; i < size - 1; i++){
					tileLevelA = boards[firstSequences[i]/10]; 
					for (j = i + 1; j < size; j++){
						tileLevelB = boards[firstSequences[j]/10];
						if (tileLevelA == tileLevelB){
							if (firstSequences[i]%10 != firstSequences[j]%10){
								//	check if it was passed by another to change the sequences
								k = 0;
								var hastPassed = true;
								while (k < i && k < j){
									if (hastPassed == true && firstSequences[k]%10 == firstSequences[i]%10){
										hastPassed = false;
									}
									if (hastPassed == true && firstSequences[k]%10 == firstSequences[j]%10){
										hastPassed = false;
									}
									k++;
								}
								// The swap happens only if no earlier tile in the list comes from
								// either side. Otherwise that earlier tile would block their path.
								if (hastPassed == true){
									Utils.SwapList(firstSequences, i, 0);
									Utils.SwapList(firstSequences, j, 1);
									
									//	and break all of the loops
									j = size;
									i = size;
								}
							}
						}
					}
				}
			}
		}

		//  process moving and merging depend on the gameplay to handle move
		//  and merge after get awared about the sequences of move tab
		for (i = 0; i < firstSequences.Count; i++){
			//  step 1: get the current position of the tile
			var from = firstSequences[i]/10;
			//  step 2: get the direction digit
			var direction = firstSequences[i] % 10; // result direction 0 or 1 or 2 or 3
			var cell = from;
			var to = from;  // we will cache this value in turn clip board when moving to the end
			var mergeable = false;
			do{
				switch(direction){
				case 0:
					// The direction is where the tile sits, so a tile above (0) steps down toward
					// the tap.
					cell += colLength;
					break;
				case 1:
					cell -= colLength;
					break;
				case 2:
					cell++;
					break;
				case 3:
					cell--;
					break;
				}
				// The tapped cell is checked before the loop test, so the tap cell itself can be
				// the destination.
				if (boards[cell] == 0){
					to = cell;
				}
				if (boards[cell] == boards[from] && turnMergeArray[cell] < maxMerge){
					to = cell;
					mergeable = true;
					cell = tapIndex; 	// this is the sudden end to break process
				}
				if (boards[cell] > 0){
					cell = tapIndex; 	// blocked by a different tile or one that already merged
				}
			}while(cell != tapIndex); 	// keep iterate until reach the tapped tile

			if (from != to){
				turnMove(from, to);
				if (mergeable){
					// A merge raises the level by one and scores 2 to the power of the new level.
					// For example, two level-3 tiles give level 4 and 16 points.
					boards[to]++;
					mMergeCount++;
					oneMoveScore += Mathf.FloorToInt(Mathf.Pow(2, boards[to]));
					turnMergeArray[to]++;
				}else{
					boards[to] = boards[from];
				}
				boards[from] = 0;
				count++;
				isBuildTile = true;
			}
		}

		return count;
	}
}
