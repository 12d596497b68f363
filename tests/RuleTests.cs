/*
 * Exercises the game's merge, combo, loss, win, spawn, input and pause rules. Each case loads a
 * board through Continue, taps a tile, then checks board levels, score text, shown panels and the
 * logged sounds. Reload rebuilds the scene from prefs and empties the captured output, so a test
 * that runs several cases calls it between them; otherwise a sound logged by the earlier case
 * would still be found.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameManager;

// The rules the jobs rest on, one path each.
public class RuleTests : GameTest
{
	const string Score = "Panel - Game/GameHeader/ScoreWrapper/ScoreLabel";
	const string Result = "Panel - Dialog/LevelStatusPanel/LevelWinLosePanel";

	// Full 4x4 boards with no two equal tiles side by side: merges are left only on a down-left
	// diagonal, a down-right diagonal, and by equal tiles one apart in a row.
	static readonly int[] DiagonalBoard = { 6, 5, 1, 8, 5, 3, 4, 1, 1, 2, 7, 4, 3, 4, 1, 2 };
	static readonly int[] RightDiagonalBoard = { 1, 2, 5, 6, 7, 1, 8, 9, 3, 4, 10, 2, 5, 6, 7, 8 };
	static readonly int[] OneApartBoard = { 1, 2, 1, 3, 4, 5, 6, 7, 8, 9, 10, 4, 5, 6, 7, 8 };
	static readonly int[] StuckWonBoard = { 1, 2, 3, 4, 5, 6, 7, 8, 11, 10, 1, 2, 3, 4, 5, 6 };

	void Reload()
	{
		GameScene.Load(prefs);
		output.GetStringBuilder().Clear();
	}

	[Fact]
	public void EasyMergesManyTilesIntoOneCellAndNormalOne()
	{
		Continue(GameMode.EASY, BoardType.FOUR4x4, 0, Cells(16, 0, 1, 2, 1, 5, 2));
		// The combo notification is checked straight after the tap, while the move is still
		// running; Program.Run(2) then lets it finish before the board and score are read.
		Tile(1, 0.25f);
		Assert.True(Shown("Panel - Game/GameBoard/BoardTiles/notification0"));
		Assert.Equal("bg_title_combo_2", Sprite("Panel - Game/GameBoard/BoardTiles/notification0"));
		Program.Run(2);
		Assert.Equal((3, 0), (Board()[1], Board()[5]));
		Assert.Equal("12", Text(Score));
		Assert.Contains("[sound] combo", output.ToString());

		Reload();
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 0, Cells(16, 0, 1, 2, 1, 5, 2));
		Tile(1);
		Assert.Equal((2, 2), (Board()[1], Board()[5]));
		Assert.Equal("4", Text(Score));
		Assert.DoesNotContain("[sound] combo", output.ToString());
	}

	[Fact]
	public void NormalMergesTwoLowerNeighboursAndHardOnlyPullsFromADistance()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 0, Cells(16, 5, 3, 1, 2, 9, 2));
		Tile(5);
		Assert.Equal((4, 0, 0), (Board()[5], Board()[1], Board()[9]));
		Assert.Equal("16", Text(Score));

		Reload();
		Continue(GameMode.HARD, BoardType.FOUR4x4, 0, Cells(16, 5, 3, 1, 2, 9, 2));
		Tile(5);
		// In Hard the same tap on cell 5 leaves the whole board as it was.
		Assert.Equal(Cells(16, 5, 3, 1, 2, 9, 2), Board());
		Tile(4);
		Assert.Equal((3, 2, 2), (Board()[4], Board()[1], Board()[9]));
	}

	[Fact]
	public void ALossNeedsNoStraightAndForNormalNoDiagonalMerge()
	{
		// Each case gives the mode, the starting board and whether the loss panel should appear;
		// only Hard on DiagonalBoard should lose.
		var games = new[] { (GameMode.NORMAL, DiagonalBoard, false), (GameMode.NORMAL, RightDiagonalBoard, false),
			(GameMode.NORMAL, OneApartBoard, false), (GameMode.HARD, DiagonalBoard, true) };
		foreach ((GameMode mode, int[] board, bool lost) in games)
		{
			Reload();
			// Each case gets its own copy, so a change made to the array passed in cannot carry
			// into the shared static board.
			Continue(mode, BoardType.FOUR4x4, 0, (int[])board.Clone());
			Tile(15);
			Assert.Equal(lost, Shown(Result));
		}
		// The panel title is read once, after the loop, and so comes from the last case, the Hard
		// loss.
		Assert.Equal("GAME OVER", Text(Result + "/MainTitle"));
	}

	[Fact]
	public void AfterAWinTheTargetDoesNotWinAgainUntilTheBoardIsStuck()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 0, Cells(16, 0, 11, 4, 10, 5, 10));
		Tile(5);
		Assert.Equal(11, Board()[5]);
		Assert.False(Shown(Result));

		Reload();
		// StuckWonBoard already holds a level 11 tile, and no two equal tiles touch in a row or a
		// column.
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 0, (int[])StuckWonBoard.Clone());
		Tile(1);
		Assert.Equal("VICTORY", Text(Result + "/MainTitle"));
		Assert.True(Shown(Result + "/ControlButtonWrapper/RestartIcon"));
		Assert.False(Shown(Result + "/ControlButtonWrapper/ResumeIcon"));
	}

	[Fact]
	public void ABiggerBoardNeedsOneMoreMergeForAComboAndSixBySixSpawnsTwoTiles()
	{
		Continue(GameMode.EASY, BoardType.FIVE5x5, 0, Cells(25, 0, 1, 2, 1, 6, 2));
		Tile(1);
		Assert.Equal(3, Board()[1]);
		// The merge leaves one tile, so the second tile counted is the newly spawned one.
		Assert.Equal(2, Board().Count(level => level > 0));
		Assert.DoesNotContain("[sound] combo", output.ToString());

		Reload();
		Continue(GameMode.EASY, BoardType.SIX6x6, 0, Cells(36, 0, 1));
		Tile(1);
		// The board starts with one tile, so three tiles after the tap means two were spawned.
		Assert.Equal(3, Board().Count(level => level > 0));
	}

	[Fact]
	public void TapsDuringTheMoveAreIgnored()
	{
		Continue(GameMode.EASY, BoardType.FOUR4x4, 0, Cells(16, 0, 1, 15, 1));
		Tile(1, 0.05f);
		// This tap lands while the first move is still running, so the move count stays at 2.
		Tile(14);
		Assert.Equal(2, Game.getGameInfo().move);
		Tile(14);
		Assert.Equal(3, Game.getGameInfo().move);
	}

	[Fact]
	public void TheAppPausingMidMoveFreezesTimeAndSavesTheGame()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 0, Cells(16, 0, 1, 2, 1));
		Tile(1, 0.1f);
		Host.Pause();
		float time = Time.time;
		string counting = Text(Score);
		Program.Run(2);
		// While paused, neither game time nor the counting score moves, even after two more runs.
		Assert.Equal(time, Time.time);
		Assert.Equal(counting, Text(Score));
		Assert.NotEqual("4", counting);
		Assert.True(On<SettingManager>().hasSaveGame());
		Tap("resume");
		Assert.Equal("4", Text(Score));
	}
}
