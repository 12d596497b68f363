using UnityEngine;

/// <summary>
/// The player's settings and the game left to continue, kept in PlayerPrefs. Sound is on until
/// turned off; mode and board start at EASY and 4x4 until a choice is saved.
/// </summary>
public class SettingManager : MonoBehaviour {
	private const string SOUND_KEY = "sound";
	private const string MODE_KEY = "gameMode";
	private const string BOARD_KEY = "boardType";
	private const string HARD_MODE_KEY = "unlockHardMode";
	private const string SAVE_BOARDS_KEY = "save_boards";
	private const string SAVE_SCORE_KEY = "save_score";
	private const string SAVE_MOVE_KEY = "save_move";
	private const string SAVE_MODE_KEY = "save_gameMode";
	private const string SAVE_BOARD_KEY = "save_boardType";

	// Both forms read the saved setting: the menu calls getSound (), the pause dialog getSound (false).
	public bool getSound (bool isReload = true) {
		return PlayerPrefs.GetInt (SOUND_KEY, 1) == 1;
	}

	public void setSound (bool status) {
		PlayerPrefs.SetInt (SOUND_KEY, status ? 1 : 0);
	}

	public GameManager.GameMode gameMode {
		get { return (GameManager.GameMode)PlayerPrefs.GetInt (MODE_KEY, (int)GameManager.GameMode.EASY); }
		set { PlayerPrefs.SetInt (MODE_KEY, (int)value); }
	}

	public GameManager.BoardType boardType {
		get { return (GameManager.BoardType)PlayerPrefs.GetInt (BOARD_KEY, (int)GameManager.BoardType.FOUR4x4); }
		set { PlayerPrefs.SetInt (BOARD_KEY, (int)value); }
	}

	public bool isUnlockHardMode {
		get { return PlayerPrefs.GetInt (HARD_MODE_KEY, 0) == 1; }
		set { PlayerPrefs.SetInt (HARD_MODE_KEY, value ? 1 : 0); }
	}

	// A null game leaves nothing to continue.
	public void saveGame (GameInfo gameInfo) {
		if (gameInfo == null) {
			clearSaveGame ();
			return;
		}
		PlayerPrefs.SetString (SAVE_BOARDS_KEY, string.Join (",", gameInfo.boards));
		PlayerPrefs.SetInt (SAVE_SCORE_KEY, gameInfo.score);
		PlayerPrefs.SetInt (SAVE_MOVE_KEY, gameInfo.move);
		PlayerPrefs.SetInt (SAVE_MODE_KEY, (int)gameInfo.gameMode);
		PlayerPrefs.SetInt (SAVE_BOARD_KEY, (int)gameInfo.boardType);
	}

	public bool hasSaveGame () {
		return PlayerPrefs.HasKey (SAVE_BOARDS_KEY);
	}

	public GameInfo getSaveGame () {
		string[] cells = PlayerPrefs.GetString (SAVE_BOARDS_KEY).Split (',');
		GameInfo gameInfo = new GameInfo ();
		gameInfo.boards = new int[cells.Length];
		for (int i = 0; i < cells.Length; i++) {
			gameInfo.boards [i] = int.Parse (cells [i]);
		}
		gameInfo.score = PlayerPrefs.GetInt (SAVE_SCORE_KEY);
		gameInfo.move = PlayerPrefs.GetInt (SAVE_MOVE_KEY);
		gameInfo.gameMode = (GameManager.GameMode)PlayerPrefs.GetInt (SAVE_MODE_KEY);
		gameInfo.boardType = (GameManager.BoardType)PlayerPrefs.GetInt (SAVE_BOARD_KEY);
		return gameInfo;
	}

	public void clearSaveGame () {
		PlayerPrefs.DeleteKey (SAVE_BOARDS_KEY);
		PlayerPrefs.DeleteKey (SAVE_SCORE_KEY);
		PlayerPrefs.DeleteKey (SAVE_MOVE_KEY);
		PlayerPrefs.DeleteKey (SAVE_MODE_KEY);
		PlayerPrefs.DeleteKey (SAVE_BOARD_KEY);
	}
}
