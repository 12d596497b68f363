using System.Linq;
using UnityEngine;
using Xunit;
using static GameManager;

// One test a job the game offers, played from the start.
public class JobTests : GameTest
{
	static readonly int[] StuckBoard = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 1, 2, 3, 4, 5, 6 };
	static readonly int[] StuckFiveBoard = { 1, 2, 3, 4, 5, 3, 4, 5, 1, 2, 5, 1, 2, 3, 4, 2, 3, 4, 5, 1, 4, 5, 1, 2, 3 };

	const string Result = "Panel - Dialog/LevelStatusPanel/LevelWinLosePanel";

	static void Lose()
	{
		// Cloned so the game's moves cannot alter the shared static board used by later games.
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 500, (int[])StuckBoard.Clone());
		Tile(1);
	}

	[Fact]
	public void StartOpensHomeWithTheSavedSoundAndSignsIn()
	{
		On<SettingManager>().setSound(false);
		Program.Run(0.1f);
		Assert.True(Shown("Panel - Home"));
		Assert.Equal("icon_sound_off", Sprite("Panel - Home/HomeSetting/SoundButton"));
		Assert.Equal("icon_sound_off", Sprite("Panel - Dialog/Setting/SoundButton"));
		Assert.Equal(1136, GameScene.uiRoot.GetComponent<UIRoot>().manualHeight);
		Assert.True(Social.localUser.authenticated);
		Assert.True(Shown("Panel - Home/LeaderboardTopLeft"));
	}

	[Fact]
	public void StartWithPlayGamesOffHidesTheLeaderboards()
	{
		On<ScoreManager>().isEnableGPG = false;
		Program.Run(0.1f);
		Assert.False(Shown("Panel - Home/LeaderboardTopLeft"));
		Assert.Null(Social.Active);
	}

	[Fact]
	public void NewGameSelectsModeAndBoard()
	{
		Program.Run(0.1f);
		Tap("play_home");
		Transform mode = Path("Panel - SelectMode/ModeTopRight/ModeWrapper/ModeSelector").transform;
		Transform board = Path("Panel - SelectMode/ModeTopRight/BoardWrapper/BoardSelector").transform;
		// Locked hard mode leaves the selectors at their first positions, and tapping the disabled
		// tile keeps them there.
		Assert.Equal((0f, 100f), (mode.localPosition.x, board.localPosition.x));
		Assert.Equal("tile_hard_disabled", Sprite("Panel - SelectMode/ModeTopRight/ModeWrapper/HardSprite"));
		Tap("hard");
		Assert.Equal(0f, mode.localPosition.x);
		Tap("normal");
		Tap("board5");
		Assert.Equal((200f, 300f), (mode.localPosition.x, board.localPosition.x));
		Tap("prev_mode");
		Tap("play_home");
		// Going back and in again resets both selectors to their start.
		Assert.Equal((0f, 100f), (mode.localPosition.x, board.localPosition.x));
		Tap("normal");
		Tap("board6");
		Tap("play_mode");
		Assert.Equal((GameMode.NORMAL, BoardType.SIX6x6), (On<SettingManager>().gameMode, On<SettingManager>().boardType));
		Assert.Equal("bg_title_normal", Sprite("Panel - Game/GameHeader/ModeSprite"));
		Assert.Equal("0", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		Assert.Equal("1", Text("Panel - Game/GameBoard/ProgressSign/ProgressText"));
		Assert.Equal(36, Board().Length);
		// A new game starts with two tiles on an empty board.
		Assert.Equal(2, Board().Count(level => level > 0));
	}

	[Fact]
	public void AMoveSlidesAndMergesTowardTheTappedCell()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 0, Cells(16, 0, 1, 2, 1));
		Tile(1);
		Assert.Equal(2, Board()[1]);
		Assert.Equal(2, Board().Count(level => level > 0));
		// The saved game info must match what the board shows.
		Assert.Equal(Game.getGameInfo().boards, Board());
		Assert.Equal("4", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		Assert.Equal("2", Text("Panel - Game/GameBoard/ProgressSign/ProgressText"));
		// Sounds are logged to the output, so played sounds can be checked by text.
		Assert.Contains("[sound] tap", output.ToString());
		Assert.Contains("[sound] merge", output.ToString());

		// A tile that merged this move blocks an equal one sliding behind it, in both modes.
		foreach (GameMode mode in new[] { GameMode.NORMAL, GameMode.HARD })
		{
			GameScene.Load(prefs);
			// The 2s at 5 and 10 make a 3 at 10 for 8 points; the 3 from cell 0 then stops at 5.
			Continue(mode, BoardType.FIVE5x5, 0, Cells(25, 0, 3, 5, 2, 10, 2, 15, 3, 20, 1));
			Tile(20);
			Assert.Equal((3, 3, 3), (Board()[5], Board()[10], Board()[15]));
			Assert.Equal("8", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		}

		// On EASY a neighbour equal to the tapped cell merges in last and scores too.
		GameScene.Load(prefs);
		Continue(GameMode.EASY, BoardType.FOUR4x4, 0, Cells(16, 4, 3, 9, 2, 13, 2));
		Tile(5);
		// The 2s make a 3 for 8 points, then that 3 takes the neighbour's 3 into a 4 for 16: 24 in
		// all.
		Assert.Equal((4, 0), (Board()[5], Board()[4]));
		Assert.Equal("24", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
	}

	[Fact]
	public void ReachingTheTargetWinsAndUnlocksHardMode()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 100, Cells(16, 0, 10, 1, 10));
		// Two 10s make the 11 target: 100 + 2048 = 2148.
		Tile(0, 0.5f);
		// The result panel waits past the half second of the move and only shows after the next
		// second.
		Assert.False(Shown(Result));
		Program.Run(1);
		Assert.Equal("VICTORY", Text(Result + "/MainTitle"));
		Assert.Equal("2,148", Text(Result + "/Score"));
		Assert.Equal("2,148", Text(Result + "/BestScore"));
		Assert.Equal("tile_11", Sprite(Result + "/BestTileSprite"));
		Assert.True(Shown(Result + "/HardModeUnlock"));
		Assert.Contains("achievement_hard_mode", output.ToString());
		// A won game clears the save, yet it can still be resumed.
		Assert.False(On<SettingManager>().hasSaveGame());
		Assert.True(Shown(Result + "/ControlButtonWrapper/ResumeIcon"));
		Tap("result_resume");
		Assert.Equal(GameStatus.playing, Game.gameStatus);
		Assert.False(Shown(Result));
		// After resuming, no later move reopens the win panel.
		Tile(15);
		Assert.False(Shown(Result));
		Tap("pause");
		Tap("quit_level");
		Tap("play_home");
		Tap("new_game");
		// The win unlocked hard mode, so its tile is now enabled and selectable.
		Assert.Equal("tile_hard", Sprite("Panel - SelectMode/ModeTopRight/ModeWrapper/HardSprite"));
		Tap("hard");
		Assert.Equal(400f, Path("Panel - SelectMode/ModeTopRight/ModeWrapper/ModeSelector").transform.localPosition.x);
	}

	[Fact]
	public void AStuckBoardLosesAndRestartsTheSameGame()
	{
		Continue(GameMode.NORMAL, BoardType.FIVE5x5, 500, (int[])StuckFiveBoard.Clone());
		Tile(0, 0.5f);
		// Back pressed while the loss is pending must not skip the result panel.
		Host.Back();
		Program.Run(1.5f);
		Assert.False(On<SettingManager>().hasSaveGame());
		Assert.Equal("GAME OVER", Text(Result + "/MainTitle"));
		Assert.Equal("500", Text(Result + "/Score"));
		// This test starts from empty prefs, so the first score is also the best.
		Assert.Equal("500", Text(Result + "/BestScore"));
		Assert.False(Shown(Result + "/HardModeUnlock"));
		Assert.False(Shown(Result + "/ControlButtonWrapper/ResumeIcon"));
		// Restart gives a new game of the same mode and board, score 0 and two tiles.
		Tap("result_restart");
		Assert.Equal("bg_title_normal", Sprite("Panel - Game/GameHeader/ModeSprite"));
		Assert.Equal("0", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		Assert.Equal(25, Board().Length);
		Assert.Equal(2, Board().Count(level => level > 0));
		Tap("pause");
		Tap("quit_level");
		Lose();
		Tap("result_menu");
		Assert.True(Shown("Panel - Home"));
	}

	[Fact]
	public void PauseStopsTimeAndOffersResumeRestartAndQuit()
	{
		Continue(GameMode.EASY, BoardType.FOUR4x4, 8, Cells(16, 0, 1, 5, 2));
		Tap("pause");
		Assert.True(Shown("Panel - Dialog/LevelStatusPanel/LevelPausePanel"));
		// Pausing stops game time, and resuming sets it back to 1.
		Assert.Equal(0, Time.timeScale);
		Assert.False(Shown("Panel - Game/GameBoard"));
		Tap("resume");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Shown("Panel - Game/GameBoard"));
		Tap("pause");
		Tap("restart_level", 0.3f);
		// Restart takes effect only after a delay: the old score still shows at 0.3 seconds.
		Assert.Equal("8", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		Program.Run(0.5f);
		Assert.Equal("0", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		// A move on the first empty cell gives the game something to save on quit.
		Tile(Board().ToList().IndexOf(0));
		Tap("pause");
		Tap("quit_level");
		Assert.True(Shown("Panel - Home"));
		Assert.True(On<SettingManager>().hasSaveGame());
	}

	[Fact]
	public void ALeftGameIsSavedAndContinuedAfterARestart()
	{
		Program.Run(0.1f);
		Tap("play_home");
		Tap("play_mode");
		// A game left right after it starts leaves no save, unlike the continued one below.
		Host.Back();
		Program.Run(1);
		Assert.False(On<SettingManager>().hasSaveGame());
		Continue(GameMode.NORMAL, BoardType.FIVE5x5, 8, Cells(25, 0, 1, 6, 2));
		int[] board = Board();
		Host.Back();
		Program.Run(1);
		Assert.True(Shown("Panel - Home"));

		// Loading the scene from the same prefs stands for a restart of the app.
		GameScene.Load(prefs);
		Program.Run(0.1f);
		Tap("play_home");
		Assert.True(Shown("Panel - Home/GameCenterPanel/ContinueWrapper"));
		Tap("continue");
		Assert.Equal(board, Board());
		Assert.Equal("8", Text("Panel - Game/GameHeader/ScoreWrapper/ScoreLabel"));
		Assert.Equal("bg_title_normal", Sprite("Panel - Game/GameHeader/ModeSprite"));
		// Continuing takes the save, and quitting the app writes it again.
		Assert.False(On<SettingManager>().hasSaveGame());
		Host.Quit();
		Assert.True(On<SettingManager>().hasSaveGame());
	}

	[Fact]
	public void TheTutorialReturnsWhereItCameFrom()
	{
		Program.Run(0.1f);
		Tap("tutorial");
		Assert.Equal("bg_tutorial_step1", Sprite("Panel - Tutorial/ImageCenter/ImageSprite"));
		// Four taps reach step 5; one more closes the tutorial.
		for (int step = 2; step <= 5; step++)
			Tap("tutorial_next");
		Assert.Equal("5 / 5", Text("Panel - Tutorial/PaginationBottom/PaginationTitle"));
		Assert.Equal("bg_tutorial_step5", Sprite("Panel - Tutorial/ImageCenter/ImageSprite"));
		Tap("tutorial_next");
		Assert.True(Shown("Panel - Home"));
		Assert.False(Shown("Panel - Tutorial"));

		Continue(GameMode.EASY, BoardType.FOUR4x4, 0, Cells(16, 0, 1));
		Tap("pause");
		Tap("tutorial");
		Assert.False(Shown("Panel - Game"));
		Assert.Equal("1 / 5", Text("Panel - Tutorial/PaginationBottom/PaginationTitle"));
		// Going back from the first page returns to the pause panel and the game it came from.
		Tap("tutorial_prev");
		Assert.True(Shown("Panel - Dialog/LevelStatusPanel/LevelPausePanel"));
		Assert.True(Shown("Panel - Game"));
	}

	[Fact]
	public void SoundTogglesBothButtonsAndIsSaved()
	{
		Continue(GameMode.EASY, BoardType.FOUR4x4, 0, Cells(16, 0, 1));
		Tap("pause");
		Tap("sound");
		Assert.Equal("icon_sound_off", Sprite("Panel - Dialog/Setting/SoundButton"));
		Assert.Equal("icon_sound_off", Sprite("Panel - Home/HomeSetting/SoundButton"));
		Assert.False(On<SettingManager>().getSound());
		// Cleared so the check below sees only what plays after muting.
		output.GetStringBuilder().Clear();
		Tap("resume");
		Tile(3);
		Assert.DoesNotContain("[sound]", output.ToString());
		Tap("pause");
		Tap("quit_level");
		Tap("sound");
		Assert.Equal("icon_sound_on", Sprite("Panel - Home/HomeSetting/SoundButton"));
		Assert.Equal("icon_sound_on", Sprite("Panel - Dialog/Setting/SoundButton"));
		Assert.True(On<SettingManager>().getSound());
	}

	[Fact]
	public void BestScoresLeaderboardsAndAchievementsAreKeptAndReportedOnce()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 100, Cells(16, 0, 10, 1, 10));
		Tile(0);
		Assert.Contains("[play games] score 2148 to leaderboard_NORMAL_FOUR4x4", output.ToString());
		Assert.Contains("[play games] achievement achievement_tile_11 100%", output.ToString());
		Assert.Contains("[play games] achievement achievement_score_1000 100%", output.ToString());
		Tap("result_leaderboard");
		Assert.Contains("[play games] leaderboard leaderboard_NORMAL_FOUR4x4: 2148", output.ToString());
		Tap("result_menu");
		Tap("leaderboard");
		Tap("achivement");
		Assert.Contains("[play games]   leaderboard_NORMAL_FOUR4x4 2148", output.ToString());
		Assert.Contains("[play games]   achievement_tile_9 100%", output.ToString());

		GameScene.Load(prefs);
		Lose();
		Assert.Equal("2,148", Text(Result + "/BestScore"));
		// The output still holds the first game's lines, so one match means the second game did
		// not report it again.
		Assert.Equal(1, output.ToString().Split("achievement achievement_tile_9 ").Length - 1);
		Tap("result_menu");
		Continue(GameMode.NORMAL, BoardType.FIVE5x5, 500, (int[])StuckFiveBoard.Clone());
		Tile(0);
		// Best scores are kept per mode and board, so the 5x5 best is its own 500.
		Assert.Equal("500", Text(Result + "/BestScore"));
	}

	[Fact]
	public void FacebookInvitesSharesAndPostsTheScore()
	{
		Program.Run(0.1f);
		Tap("facebook_home");
		Assert.Equal(1, Path("Panel - Home/Social/FacebookOptions").GetComponent<UISprite>().fillAmount);
		// A touch outside the options closes them once their animation has run.
		Host.Touch(null);
		Program.Run(1);
		Assert.False(Shown("Panel - Home/Social/FacebookOptions"));
		Tap("facebook_home");
		Tap("facebook_home_invite", 0.1f);
		Assert.Contains("[facebook] login", output.ToString());
		Assert.Contains("[facebook] app request", output.ToString());
		// The loading sign is off again once the request has gone out.
		Assert.True(Shown("MainBackground/Loaded"));
		Assert.False(Shown("MainBackground/Loading"));
		Program.Run(1);
		Tap("facebook_home");
		Tap("facebook_home_share");
		Assert.Contains("[facebook] feed", output.ToString());
		Lose();
		Tap("social_share");
		Assert.True(Shown(Result + "/ControlButtonWrapper/SocialOptions"));
		Tap("facebook_result_share");
		Assert.Matches(@"POST me/photos: source=\S+ \(\d+ bytes\), message=I 've just scored 500 points", output.ToString());
	}

	[Fact]
	public void TwitterOpensTheTweetWithTheScore()
	{
		Program.Run(0.1f);
		Tap("facebook_home");
		Tap("home_twitter");
		Assert.Contains("[open] https://twitter.com/intent/tweet?text=", output.ToString());
		Lose();
		Tap("social_share");
		Tap("twitter_result_share");
		Assert.Contains("scored%20500%20points", output.ToString());
	}

	[Fact]
	public void TheBackKeyConfirmsExitAndGoesHome()
	{
		Program.Run(0.1f);
		Tap("play_home");
		Host.Back();
		Program.Run(1);
		Assert.True(Shown("Panel - Home"));
		Tap("tutorial");
		Host.Back();
		Program.Run(1);
		Assert.True(Shown("Panel - Home"));
		Host.Back();
		Program.Run(1);
		Assert.True(Shown("Background/ConfirmPanel"));
		Tap("exit_no");
		Assert.False(Shown("Background/ConfirmPanel"));
		// Declining the exit keeps the home screen active.
		Assert.Equal(MenuManager.HomeStatus.Active, On<MenuManager>().status);
		Host.Back();
		Program.Run(1);
		Tap("exit_yes");
		Assert.True(Host.HasQuit);
	}

	[Fact]
	public void TheBannerIsHiddenForTheScreenshotAndTheAdShownOnLeaving()
	{
		Continue(GameMode.NORMAL, BoardType.FOUR4x4, 500, (int[])StuckBoard.Clone());
		Assert.Contains("[admob] banner shown", output.ToString());
		Tile(1);
		// The banner is hidden for the result screenshot and shown again before the lose sound.
		Assert.EndsWith("[admob] banner hidden\n[admob] banner shown\n[sound] lose\n", output.ToString().Replace("\r", ""));
		Tap("result_menu");
		Assert.True(Path("Panel - Game/screenshot").activeSelf);
	}

	[Fact]
	public void TheLanguagePopupListsTheKnownLanguages()
	{
		// Static state; the finally block puts it back so other tests see the defaults.
		Localization.knownLanguages = new[] { "English", "Français" };
		try
		{
			Program.Run(0.1f);
			Tap("LanguageButton");
			UIPopupList popup = Path("Panel - Home/LanguagePopup").GetComponent<UIPopupList>();
			Assert.Equal(Localization.knownLanguages, popup.items);
			Tap("LanguagePopup");
			Assert.Equal("Français", Localization.language);
		}
		finally
		{
			Localization.knownLanguages = null;
			Localization.language = "English";
		}
		GameScene.Load(prefs);
		Program.Run(0.1f);
		Tap("LanguageButton");
		// With no known languages set, the popup falls back to its own three items.
		Assert.Equal(3, Path("Panel - Home/LanguagePopup").GetComponent<UIPopupList>().items.Count);
	}

	[Fact]
	public void AButtonActivateShowsOrHidesItsTarget()
	{
		Program.Run(0.1f);
		Path("Panel - Home/LanguagePopup").SetActive(true);
		// With state false, tapping the button hides its target instead of showing it.
		Path("Panel - Home/LanguageButton").GetComponent<UIButtonActivate>().state = false;
		Tap("LanguageButton");
		Assert.False(Shown("Panel - Home/LanguagePopup"));
	}
}
