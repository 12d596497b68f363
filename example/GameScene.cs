// The scene as Unity would load it: the camera with the managers, UI Root with its panels, and the
// prefabs, made of the game's own classes with the values the inspector would hold. Engine scenes
// are not files here.
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Set by each Load; Program reads it to find the game board and to print the screen, so a
	/// scene has to be loaded before those run.
	/// </summary>
	public static GameObject uiRoot;

	// Builds a fresh scene on a reset engine, with PlayerPrefs in the given file, and wakes it.
	public static void Load(string prefsFile)
	{
		Host.Reset();
		// PlayerPrefs.Open clears what was held and reads the file if it exists, so each Load sees
		// only that file's values, and a missing file gives empty prefs.
		PlayerPrefs.Open(prefsFile);

		// Camera.main returns the first root object that is tagged MainCamera, is active and has a
		// Camera, so both this tag and the Camera below are needed for it to find this object.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		MenuManager menu = camera.AddComponent<MenuManager>();
		SoundManager sound = camera.AddComponent<SoundManager>();
		// The order of clipNames fixes each clip's index, 0 merge to 6 combo, which is the index
		// PlaySound takes; an index of 7 or more is out of range.
		sound.clips = new AudioClip[7];
		string[] clipNames = { "merge", "button", "back", "win", "lose", "tap", "combo" };
		for (int i = 0; i < clipNames.Length; i++)
			sound.clips[i] = new AudioClip(clipNames[i]);
		// SoundManager.Awake hands music to its looping source, so it has to be set before the
		// scene wakes.
		sound.music = new AudioClip("music");
		// Reporting to Play Games also needs Social.localUser.authenticated; this flag alone signs
		// nobody in.
		camera.AddComponent<ScoreManager>().isEnableGPG = true;
		camera.AddComponent<SettingManager>();
		camera.AddComponent<FacebookManager>();

		uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>();
		menu.root = uiRoot;

		GameObject background = Child(uiRoot, "Background");
		GameObject confirm = Child(background, "ConfirmPanel", false);
		Button(confirm, "exit_yes");
		Button(confirm, "exit_no");
		background.AddComponent<BackgroundManager>().confirmPanel = confirm;

		menu.mainBackground = Child(uiRoot, "MainBackground");
		Loading(menu.mainBackground);

		menu.homePanel = Child(uiRoot, "Panel - Home");
		GameObject social = Child(menu.homePanel, "Social");
		Button(social, "facebook_home");
		GameObject facebookOptions = Child(social, "FacebookOptions", false);
		// Program.Screen prints any fill below 1, so once shown this reads as fill 0.00.
		facebookOptions.AddComponent<UISprite>().fillAmount = 0;
		Button(facebookOptions, "facebook_home_invite");
		Button(facebookOptions, "facebook_home_share");
		Button(facebookOptions, "home_twitter");
		GameObject leaderboard = Child(menu.homePanel, "LeaderboardTopLeft", false);
		leaderboard.tag = "LeaderBoard";
		Button(leaderboard, "leaderboard");
		Button(leaderboard, "achivement");
		// This call makes GameCenterPanel; the next one finds it by name and puts ContinueWrapper
		// beside PlayButtonWrapper.
		Button(Child(menu.homePanel, "GameCenterPanel/PlayButtonWrapper"), "play_home");
		GameObject continueWrapper = Child(menu.homePanel, "GameCenterPanel/ContinueWrapper", false);
		Button(continueWrapper, "continue");
		Button(continueWrapper, "new_game");
		SoundSetting(Child(menu.homePanel, "HomeSetting"));
		GameObject popup = Child(menu.homePanel, "LanguagePopup", false);
		// The value starts null, so the first click gives IndexOf -1, then item 0, English; after
		// Español it wraps back to English.
		popup.AddComponent<UIPopupList>().items.AddRange(new[] { "English", "Deutsch", "Español" });
		popup.AddComponent<LanguageSelection>();
		// A touch hits an object only through an enabled Collider on an object active in the
		// hierarchy, so each touchable object gets a BoxCollider.
		popup.AddComponent<BoxCollider>();
		GameObject language = Child(menu.homePanel, "LanguageButton");
		// With a collider and no ButtonId, this prints as [LanguageButton], and the command tap
		// LanguageButton finds it by its name.
		language.AddComponent<BoxCollider>();
		UIButtonActivate activate = language.AddComponent<UIButtonActivate>();
		activate.target = popup;
		activate.state = true;

		menu.selectModePanel = Child(uiRoot, "Panel - SelectMode", false);
		menu.selectModePanel.AddComponent<SelectModeManager>();
		GameObject modes = Child(menu.selectModePanel, "ModeTopRight/ModeWrapper");
		// Program.Screen prints objects whose names end in Selector with their x position.
		Child(modes, "ModeSelector");
		// The object is named HardSprite but its ButtonId reads hard, and Program.Find matches who
		// before names.
		Button(modes, "HardSprite", "hard").AddComponent<UISprite>();
		Button(modes, "easy");
		Button(modes, "normal");
		GameObject boards = Child(menu.selectModePanel, "ModeTopRight/BoardWrapper");
		Child(boards, "BoardSelector");
		Button(boards, "board4");
		Button(boards, "board5");
		Button(boards, "board6");
		Button(menu.selectModePanel, "prev_mode");
		Button(menu.selectModePanel, "play_mode");

		menu.tutorialPanel = Child(uiRoot, "Panel - Tutorial", false);
		menu.tutorialPanel.AddComponent<TutorialManager>();
		Child(menu.tutorialPanel, "DescTop/DescContent").AddComponent<UILabel>();
		Child(menu.tutorialPanel, "ImageCenter/ImageSprite").AddComponent<UISprite>();
		Child(menu.tutorialPanel, "PaginationBottom/PaginationTitle").AddComponent<UILabel>();
		Button(menu.tutorialPanel, "tutorial_prev");
		Button(menu.tutorialPanel, "tutorial_next");

		menu.gamePanel = Child(uiRoot, "Panel - Game", false);
		GameManager game = menu.gamePanel.AddComponent<GameManager>();
		GameObject gameBoard = Child(menu.gamePanel, "GameBoard");
		UISprite progressBar = Child(gameBoard, "ProgressBar").AddComponent<UISprite>();
		progressBar.spriteName = "bg_progress";
		progressBar.fillAmount = 0;
		Child(gameBoard, "ProgressSign/ProgressText").AddComponent<UILabel>();
		// Both start empty; Program.Board and Program.Tile look under them for children named by
		// cell index: 0, 1, 2 and so on.
		Child(gameBoard, "BoardTiles");
		Child(gameBoard, "ColliderTiles");
		Child(menu.gamePanel, "GameHeader/ScoreWrapper/ScoreLabel").AddComponent<UILabel>();
		Child(menu.gamePanel, "GameHeader/ModeSprite").AddComponent<UISprite>();
		Button(Child(menu.gamePanel, "PauseTopRight"), "PauseSprite", "pause");
		Child(menu.gamePanel, "admob").AddComponent<AdMobPlugin>();
		Child(menu.gamePanel, "screenshot", false).AddComponent<UISprite>().spriteName = "bg_screenshot_ad";

		menu.levelDialogPanel = Child(uiRoot, "Panel - Dialog", false);
		game.dialogPanel = menu.levelDialogPanel;
		menu.levelDialogPanel.AddComponent<DialogManager>();
		SoundSetting(Child(menu.levelDialogPanel, "Setting"));
		Loading(Child(menu.levelDialogPanel, "Wifi"));
		GameObject pausePanel = Child(menu.levelDialogPanel, "LevelStatusPanel/LevelPausePanel", false);
		Button(pausePanel, "resume");
		Button(pausePanel, "restart_level");
		Button(pausePanel, "quit_level");
		GameObject result = Child(menu.levelDialogPanel, "LevelStatusPanel/LevelWinLosePanel", false);
		foreach (string label in new[] { "MainTitle", "Score", "BestScore" })
			Child(result, label).AddComponent<UILabel>();
		Child(result, "BestTileSprite").AddComponent<UISprite>();
		Child(result, "HardModeUnlock", false).AddComponent<UISprite>().spriteName = "bg_hard_mode_unlock";
		Button(result, "result_menu");
		GameObject controls = Child(result, "ControlButtonWrapper");
		Button(controls, "ResumeIcon", "result_resume");
		Button(controls, "RestartIcon", "result_restart");
		Button(controls, "LeaderboardIcon", "result_leaderboard");
		Button(controls, "social_share");
		GameObject socialOptions = Child(controls, "SocialOptions", false);
		socialOptions.AddComponent<UISprite>().fillAmount = 0;
		Button(socialOptions, "facebook_result_share");
		Button(socialOptions, "twitter_result_share");

		// GameTile names its sprite tile_ plus the level, and Program.Board strips those five
		// characters, so tile_3 prints as 3.
		GameObject tile = Host.Prefab(new GameObject("tile"));
		tile.AddComponent<GameTile>();
		tile.AddComponent<UISprite>();
		game.tilePrefab = tile;
		// A null parent gives a parentless object; every collider tile made from it has a ButtonId
		// that reads tiles.
		GameObject colliderTile = Host.Prefab(Button(null, "colliderTile", "tiles"));
		colliderTile.AddComponent<UISprite>().spriteName = "bg_board";
		game.colliderTilePrefab = colliderTile;

		GameObject flash = Host.Prefab(new GameObject("flash"));
		flash.AddComponent<ParticleSystem>();
		menu.gamePanel.AddComponent<EffectCollection>().effects.Add(new EffectCollection.EffectObject { effect = flash, number = 4 });

		GameObject highlight = Host.Prefab(new GameObject("highlight"));
		highlight.AddComponent<UISprite>().spriteName = "bg_selected";
		TweenScale grow = highlight.AddComponent<TweenScale>();
		grow.from = Vector3.one;
		// The tween lerps linearly from 1 to 1.2 over 0.3 s, so after 0.15 s the scale is 1.1.
		grow.to = new Vector3(1.2f, 1.2f);
		grow.duration = 0.3f;
		GameObject ghost = Host.Prefab(new GameObject("ghost"));
		ghost.AddComponent<UISprite>().spriteName = "bg_ghost";
		TweenAlpha fade = ghost.AddComponent<TweenAlpha>();
		fade.to = 0;
		fade.duration = 0.3f;
		GameObject notification = Host.Prefab(new GameObject("notification"));
		notification.AddComponent<UISprite>();
		TweenScale pop = notification.AddComponent<TweenScale>();
		pop.from = Vector3.zero;
		pop.duration = 0.3f;
		// The pop grows from zero to the default scale of one in 0.3 s, while this fade keeps the
		// default duration of 1 s.
		notification.AddComponent<TweenAlpha>().to = 0;
		List<SelectedEffectCollection.EffectObject> selected = menu.gamePanel.AddComponent<SelectedEffectCollection>().effects;
		selected.Add(new SelectedEffectCollection.EffectObject { effect = highlight, number = 0 });
		selected.Add(new SelectedEffectCollection.EffectObject { effect = ghost, number = 0 });
		selected.Add(new SelectedEffectCollection.EffectObject { effect = notification, number = 3 });

		Host.SceneBuilt();
	}

	// The child at a path of names, made where missing.
	public static GameObject Child(GameObject parent, string path, bool shown = true)
	{
		foreach (string name in path.Split('/'))
		{
			Transform found = parent.transform.FindChild(name);
			// An existing child with that name is reused, so repeated paths build each object
			// once.
			GameObject child = found ? found.gameObject : new GameObject(name);
			if (!found)
				child.transform.parent = parent.transform;
			parent = child;
		}
		// Only the last object of the path is shown or hidden. Objects made on the way keep a new
		// object's state, and existing ones found on the way are left as they are.
		parent.SetActive(shown);
		return parent;
	}

	// A button: a collider and the ButtonId that the managers read.
	static GameObject Button(GameObject parent, string name, string who = null)
	{
		GameObject button = parent == null ? new GameObject(name) : Child(parent, name);
		button.AddComponent<BoxCollider>();
		button.AddComponent<ButtonId>().who = who ?? name;
		return button;
	}

	static void SoundSetting(GameObject setting)
	{
		// SoundSetting runs for HomeSetting and for the dialog's Setting, so two objects read
		// sound and two read tutorial; Program.Find returns the first that Host.Walk yields.
		Button(setting, "SoundButton", "sound").AddComponent<UISprite>().spriteName = "icon_sound_on";
		Button(setting, "tutorial");
	}

	static void Loading(GameObject parent)
	{
		Child(parent, "Loading", false);
		// Loading was hidden just above; this call shows only Icon, so Loading stays hidden until
		// something shows it.
		Child(parent, "Loading/Icon").AddComponent<UISprite>().spriteName = "icon_loading";
		Child(parent, "Loaded", false).AddComponent<UISprite>().spriteName = "icon_loaded";
	}
}
