/*
 * Resolves one tap on a grid of tile levels, where 0 marks an empty cell, and then decides whether
 * the game goes on, is won or is lost. processTileClick clears the per-turn arrays and fills
 * aroundArray for the tapped cell. It then calls moveFromAround and moveFromDistance, which both
 * change the shared boards, turnMergeArray, mMergeCount, oneMoveScore and isBuildTile. Only after
 * these calls does it run processMoveAndMerge and commonProcess, then scan the board for its
 * highest level and for empty cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalGamePlay : BaseGamePlay
{
	public NormalGamePlay(GameManager gameManagerObject, GameInfo gameInfo):base(gameManagerObject, gameInfo){
		// Each cell can take one merge per tap; every merge test compares turnMergeArray with this
		// limit.
		maxMerge = 1;
	}
	
	public override void buildGameHeader()
	{			
		base.buildGameHeader();
	}

	public override void buildGameBoard()
	{
		base.buildGameBoard();
	}

	public override void processTileClick(int tapIndex){
		soundManager.PlaySound(5, false, 1f);
		// turnMoveArray marks unmoved cells with -1, and every cap test relies on turnMergeArray
		// starting the turn at 0.
		for(int i=0; i<boardLength; i++){
			turnMoveArray[i] = -1;	
			turnMergeArray[i] = 0;
		}

		isBuildTile = false;
		isMerged = false;
		mMergeCount = 0;
		oneMoveScore = 0;
		bool isEmptyTile = boards[tapIndex] == 0;
		
		int aroundMergableCount = 0;
		int moveCount = 0;
		// aroundArray must hold this tap's neighbours before the count below and before
		// moveFromAround reads it.
		buildArroundIndex(tapIndex);

		for(int i=0; i<aroundArray.Length; i++){
			if(boards[aroundArray[i]] == boards[tapIndex]-1 && boards[aroundArray[i]] > 0){
				aroundMergableCount ++;
			}
		}
		
		// Two or more neighbours one level below the tapped tile merge into it first; otherwise
		// far tiles are pulled in, and an empty tapped cell gets moveFromAround only when maxMerge
		// is above 1.
		if(aroundMergableCount >= 2){
			moveCount = moveFromAround(tapIndex);
		}else{
			moveCount = moveFromDistance(tapIndex);
			if(!isEmptyTile || maxMerge > 1){
				moveCount += moveFromAround(tapIndex);
			}
		}
		
		processMoveAndMerge();
		
		Utils.LogIntArray(boards);
		commonProcess();
		

		if(turnMergeArray[tapIndex] > 0){
			isMerged = true;	
		}

		showSelectedEffect(tapIndex, moveCount);

		int maxTileLevel = 0;
		bool checkLose = false;

		for(int i=0; i<boards.Length; i++){
			if(boards[i] > maxTileLevel){
				maxTileLevel = boards[i];
			}
			if(boards[i] == 0){
				checkLose = true;	
			}
		}

		gameManager.updateProgress(maxTileLevel);
		scoreManager.unlockTileAchivement(maxTileLevel);

		// Reaching exactly the target level wins at once, unless play is already continuing after
		// a win.
		if(maxTileLevel == gameManager.targetTileLevel && !gameManager.isAfterWin){
			gameManager.processWin(score, maxTileLevel);
			return;
		}

		// A full board ends only if no row, column or diagonal can merge; any possible merge
		// returns early.
		if(!checkLose){
			bool checkMergable = false;
			for(int j=0; j<rowLength; j++){
				int[] rowArray = new int[colLength];
				for(int k = 0; k<colLength; k++){
					// Row j is listed from its last cell to its first, e.g. with colLength 4, row
					// 1 gives 7, 6, 5, 4.
					rowArray[k] = colLength*j + (colLength-1-k);
				}
				
				checkMergable = checkMergable || checkMergableStraight(rowArray, true);

				if(checkMergable){
					return ;
				}
			}

			for(int j=0; j<rowLength; j++){
				int[] colArray = new int[colLength];
				for(int k = 0; k<colLength; k++){
					colArray[k] = j + colLength*k;
				}
				
				checkMergable = checkMergable || checkMergableStraight(colArray, true);

				if(checkMergable){
					return ;
				}
			}

			int upper = diagonalLeftArray.GetUpperBound(0);
			for(int i=0; i<=upper; i++){
				checkMergable = checkMergable || checkMergableDiagonal(i, "left");
				if(checkMergable){
					return ;
				}

				checkMergable = checkMergable || checkMergableDiagonal(i, "right");

				if(checkMergable){
					return ;
				}
			}

			if(!checkMergable){
				if(maxTileLevel >= gameManager.targetTileLevel){
						gameManager.processWin(score, maxTileLevel);
				}else{
						gameManager.processLose(score, maxTileLevel);
				}
			}
		}
	}
	
	/// <summary>
	/// Each moveArray entry packs a cell and a direction as index*10+direction, so 53 means cell 5,
	/// direction 3.
	/// </summary>
	protected int moveFromDistance(int tapIndex){
		int i = 0;
		int j = 0;
		int moveCount = 0;
		List<int> notSpaceDirs = new List<int>();
		
		for(i=0; i<rowLength+colLength-2; i++){
			int distanceTile = moveArray[tapIndex, i]/10;
			if(boards[distanceTile] > 0){
				notSpaceDirs.Add(moveArray[tapIndex, i]);
			}
		}
		
		// With the tapped cell empty and three or more lines holding tiles, two equal tiles on
		// different lines are swapped to the front, so the first fills the tapped cell and the
		// second merges into it.
		if(notSpaceDirs.Count >=3 && boards[tapIndex] == 0){
			
			int notSpaceDirsSize = 3;
			if(notSpaceDirs.Count >= 4){
				notSpaceDirsSize = 4;
			}
			
			int sameLine = 0;
			for(i=0; i<notSpaceDirsSize-1; i++){
				for(j=i+1; j<notSpaceDirsSize; j++){
					if(notSpaceDirs[j] % 10 == notSpaceDirs[i] % 10){
						sameLine ++;
					}
				}
			}	
			
			// Each pair sharing a direction lowers the count, so the pair search needs three
			// distinct lines.
			notSpaceDirsSize -= sameLine;
			
			if(notSpaceDirsSize >= 3){
				int tileLevelA = -1;
				int tileLevelB = -2;
				for(i=0; i<notSpaceDirsSize-1; i++){
					tileLevelA = boards[notSpaceDirs[i]/10];
					for(j=i+1; j<notSpaceDirsSize; j++){
						tileLevelB = boards[notSpaceDirs[j]/10];
						if(tileLevelA == tileLevelB && notSpaceDirs[i]%10 != notSpaceDirs[j]%10){
							int k=0;
							bool isOk = true;
							while(k < i && k < j){
								if(isOk && notSpaceDirs[k] % 10 == notSpaceDirs[i] % 10){
									isOk = false;
								}
								
								if(isOk && notSpaceDirs[k] % 10 == notSpaceDirs[j] % 10){
									isOk = false;
								}
								k++;
							}
							
							if(isOk){
								Utils.SwapList(notSpaceDirs, i, 0);
								Utils.SwapList(notSpaceDirs, j, 1);					
								j = notSpaceDirsSize;
								i = notSpaceDirsSize;
							}
						}
					}
				}
			}
		}
		
		// Tiles move in list order, so each later tile sees the board as changed by earlier moves.
		for(i=0; i<notSpaceDirs.Count; i++){
			int distanceTile = notSpaceDirs[i]/10;
			int direction = notSpaceDirs[i] % 10;
			int cell = distanceTile;
			int toTile = distanceTile;
			bool isMerge = false;
			
			// Steps from the far tile toward the tapped cell, keeping the last empty cell or
			// stopping at an equal tile still under maxMerge; setting cell to tapIndex ends the
			// loop.
			do{
				// Direction 0 adds colLength, 1 subtracts it, 2 adds one and 3 subtracts one.
				switch(direction){
				case 0 :
					cell += colLength;
					break;
				case 1 :
					cell -= colLength;
					break;
				case 2 :
					cell ++;
					break;
				case 3 :
					cell --;
					break;
				}
				if(boards[cell] == 0){
					toTile = cell;
				}
				if(boards[cell] == boards[distanceTile] && turnMergeArray[cell] < maxMerge){
					toTile = cell;
					isMerge = true;
					cell = tapIndex;
				}
				
				if(boards[cell]>0){
					cell = tapIndex;	
				}	
			}while(cell != tapIndex);
			
			if(distanceTile != toTile){
				turnMove(distanceTile, toTile);
				
				// A merge raises the level by one and scores two to the new level, e.g. two
				// level-3 tiles make level 4 for 16 points.
				if(isMerge){
					boards[toTile] ++;
					mMergeCount ++;
					oneMoveScore += Mathf.FloorToInt(Mathf.Pow(2, boards[toTile]));
					turnMergeArray[toTile] ++;
				}else{
					boards[toTile] = boards[distanceTile];
				}
				boards[distanceTile] = 0;
				moveCount ++;
				isBuildTile = true;
			}
		}
		
		return moveCount;
	}
	
	protected int moveFromAround(int tapIndex){
		if(turnMergeArray[tapIndex] >= maxMerge){
			return 0;	
		}
		
		int aroundCount = 0;
		int i = 0;
		int inactiveCount = 0;
		int moveCount = 0;
		int destinationCellIndex = -1;
		
		for(i=0; i<aroundArray.Length; i++){
			// An empty tapped cell never matches, since its target level -1 fails the
			// greater-than-zero test.
			if(boards[aroundArray[i]] == boards[tapIndex]-1 && boards[aroundArray[i]] > 0){
				aroundCount ++;
				if(turnMergeArray[aroundArray[i]] >= maxMerge){
					inactiveCount ++;	
				}
			}
		}
		
		// The first two neighbours under the cap are removed into the tapped cell, which rises one
		// level.
		if(aroundCount - inactiveCount >= 2){
			int mergeCount = 0;
			for(i=0; i<aroundArray.Length; i++){
				if(boards[aroundArray[i]] == boards[tapIndex]-1 && boards[aroundArray[i]] > 0 
				   && turnMergeArray[aroundArray[i]] < maxMerge && mergeCount<2){
					turnMove(aroundArray[i], tapIndex);
					boards[aroundArray[i]] = 0;
					isBuildTile = true;
					mergeCount ++;
				}
			}
			boards[tapIndex] ++;
			turnMergeArray[tapIndex]++;
			moveCount ++;
			mMergeCount ++;
			oneMoveScore += Mathf.FloorToInt(Mathf.Pow(2, boards[tapIndex]));
		}
		
		// Once capped, the tapped cell pulls in far tiles and the method returns.
		if(turnMergeArray[tapIndex] >= maxMerge){
			moveCount += moveFromDistance(tapIndex);
			return moveCount;	
		}
		
		for(i=0; i<aroundArray.Length; i++){
			if(boards[aroundArray[i]] == boards[tapIndex] && boards[tapIndex] > 0){
				destinationCellIndex = aroundArray[i];
				break;
			}
		}
		
		// Otherwise the first neighbour equal to the tapped tile merges in, if still under the
		// cap.
		if(destinationCellIndex > -1 && turnMergeArray[destinationCellIndex] < maxMerge){
			turnMove(destinationCellIndex, tapIndex);
			boards[destinationCellIndex] = 0;
			isBuildTile = true;
			
			boards[tapIndex] ++;
			turnMergeArray[tapIndex]++;
			moveCount ++;
			mMergeCount ++;
			oneMoveScore += Mathf.FloorToInt(Mathf.Pow(2, boards[tapIndex]));
		}
		
		// Far tiles are pulled in only when something here already moved.
		if(moveCount > 0){	
			moveCount += moveFromDistance(tapIndex);
		}
		
		return moveCount;
	}
}
