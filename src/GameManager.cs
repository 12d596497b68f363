using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	public GameObject tilePrefab;
	public GameObject colliderTilePrefab;
    public GameStatus gameStatus;

	public GameObject gameHeader;
	public GameObject gameBoard;

    private SoundManager soundScript;
	private DialogManager dialogManager;
    private FacebookManager facebookManager;
    private ScoreManager scoreManager;
    private SettingManager settingManager;

	private UILabel scoreLabel;

	private float movingTime;
	private ButtonId buttonPressed;
	private RaycastHit hit;

	private BaseGamePlay gamePlay;
	private EffectCollection effectCollection;
    private SelectedEffectCollection selectedCollection;
	private GameMode mGameMode;
    private BoardType mBoardType;

	public enum GameStatus {
        playing,
        moving,
		pause,
		win,
        processWin,
		afterWin,
		lose,
        processLose,
    }
    public enum GameMode {
        UNDEFINED,
		EASY,
		NORMAL,
		HARD,
    } 
    public enum BoardType {
        UNDEFINED,
        FOUR4x4,
        FIVE5x5,
        SIX6x6,
    } 
	public bool isAfterWin;
	public GameObject dialogPanel;
	public AdMobPlugin admobPlugin;

	public int targetTileLevel = 11;
	private int currentTileLevel = 1;
	private GameObject progressSign;
	private UISprite progressBar;

	void Awake () {        
        soundScript = Camera.main.gameObject.GetComponent<SoundManager> ();
		facebookManager = Camera.main.gameObject.GetComponent<FacebookManager> ();
        scoreManager = Camera.main.gameObject.GetComponent<ScoreManager> ();
		dialogManager = dialogPanel.GetComponent<DialogManager>();
        settingManager = Camera.main.gameObject.GetComponent<SettingManager> ();

		gameBoard = gameObject.transform.FindChild ("GameBoard").gameObject;
		gameHeader = gameObject.transform.FindChild ("GameHeader").gameObject;

		progressBar = gameBoard.transform.FindChild ("ProgressBar").gameObject.GetComponent<UISprite> ();
		progressSign = gameBoard.transform.FindChild ("ProgressSign").gameObject;

		scoreLabel = gameHeader.transform.FindChild ("ScoreWrapper").FindChild ("ScoreLabel").gameObject.GetComponent<UILabel> ();

        effectCollection = gameObject.GetComponent<EffectCollection>();
        effectCollection.setContainer (gameBoard.transform.FindChild ("BoardTiles").gameObject);
		effectCollection.setSize (2);

		selectedCollection = gameObject.GetComponent<SelectedEffectCollection> ();
		selectedCollection.setContainer (gameBoard.transform.FindChild ("BoardTiles").gameObject);

        admobPlugin = gameObject.transform.FindChild ("admob").gameObject.GetComponent<AdMobPlugin> ();
    }

    void OnEnable() {
        #if UNITY_IOS

			Resources.UnloadUnusedAssets();
            Resources.Load ("images/flash_effect");
            hideScreenshotAd ();

		#endif
    }

	void OnApplicationPause() {
		if (gameObject.activeSelf) {
			#if UNITY_ANDROID || UNITY_IOS
            if (gameStatus == GameStatus.playing || gameStatus == GameStatus.moving) {
					pauseGame ();
					saveGame ();
            }
			#endif
		}
	}
    
    void OnApplicationQuit() {
        if (gameObject.activeSelf) {
            #if UNITY_ANDROID || UNITY_IOS
            if (gameStatus == GameStatus.playing || gameStatus == GameStatus.moving) {
                saveGame ();
            }
            #endif
        }
    }

	public void Init (GameInfo gameInfo) {  
		clearGame ();
		scoreLabel.text = gameInfo.score.ToString ("#,##0");

		gameStatus = GameStatus.playing;
		if (gameInfo.gameMode == GameMode.EASY) {
			gamePlay = new EasyGamePlay (this, gameInfo);
			Utils.SetSprite (gameHeader, "bg_title_easy", iTween.Hash ("childName", "ModeSprite"));
		} else if (gameInfo.gameMode == GameMode.NORMAL) {
            Utils.SetSprite (gameHeader, "bg_title_normal", iTween.Hash ("childName", "ModeSprite"));
            gamePlay = new NormalGamePlay (this, gameInfo); 
			} else {
            Utils.SetSprite (gameHeader, "bg_title_hard", iTween.Hash ("childName", "ModeSprite"));
            gamePlay = new HardGamePlay (this, gameInfo);
        }

		if (gameInfo.boardType == BoardType.FOUR4x4) {
			targetTileLevel = 11;
		} else if (gameInfo.boardType == BoardType.FIVE5x5) {
			effectCollection.setSize (1.6f);
			targetTileLevel = 12;
		} else if (gameInfo.boardType == BoardType.SIX6x6) {
			effectCollection.setSize (1.3f);
			targetTileLevel = 13;
		}

		gamePlay.buildGameHeader ();
		gamePlay.buildGameBoard ();
	
		mGameMode = gameInfo.gameMode;
		mBoardType = gameInfo.boardType;

		// re-calculate progress
		int maxTileLevel = 0; 
		if (gameInfo.boards != null) {
			for (int i = 0; i < gameInfo.boards.Length; i++) {
                if (gameInfo.boards [i] > maxTileLevel) {
                    maxTileLevel = gameInfo.boards [i];
                }
			}
			updateProgress (maxTileLevel);
		} 

		isAfterWin = false;
		if (maxTileLevel >= targetTileLevel) {
			isAfterWin = true;
		}
	}

    public void OnUnlockAC(bool result) {
    }

	void Update () {
        if (gameStatus != GameStatus.playing && gameStatus != GameStatus.moving) {return;}

        if (Input.GetMouseButtonDown (0) && gameStatus == GameStatus.playing) {
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {                
				if (hit.collider.gameObject.GetComponent<ButtonId> ()) {
					buttonPressed = hit.collider.gameObject.GetComponent<ButtonId> ();
                     if (buttonPressed.who == "tiles") {
						gamePlay.processTileClick (int.Parse (hit.collider.gameObject.name));		
                    } else if (buttonPressed.who == "pause") {
                        soundScript.PlaySound (1, false, 1);
						pauseGame ();
                    }
                }
            }
		}
	
		if (movingTime >= 0 && gameStatus == GameStatus.moving) { 
			movingTime -= Time.deltaTime;
			return;
		} else if (movingTime < 0 && gameStatus == GameStatus.moving) {
			gameStatus = GameStatus.playing;
		}
    }
		
	public void showSpecificLeaderboard() {
#if UNITY_ANDROID || UNITY_IOS
		scoreManager.showSpecificLeaderBoard (mGameMode, mBoardType);
#endif
	}

	public void processWin(int score, int maxTileLevel) {
#if UNITY_IOS
		showScreenshotAd();
		Utils.SetStatus(gameObject, true, iTween.Hash("childName", "screenshot"));
		facebookManager.saveScreenshot ();
#endif
		gameStatus = GameStatus.processWin;
		scoreManager.submitScore (score, mGameMode, mBoardType);
		settingManager.clearSaveGame ();
		StartCoroutine (gameWin (score, maxTileLevel, 1));
	}

	private IEnumerator gameWin(int score, int maxTileLevel, float waitTime = 0) {        
		yield return new WaitForSeconds (waitTime);
		soundScript.PlaySound (3, false, 1);		
		gameStatus = GameStatus.win;

        GameObject _winPanel = dialogManager.openResultDialog ();
		int _bestScore = scoreManager.getHighScore (mGameMode, mBoardType);
		Utils.SetText (_winPanel, "VICTORY", iTween.Hash ("childName", "MainTitle"));
		Utils.SetSprite (_winPanel, "tile_" + maxTileLevel.ToString (), iTween.Hash ("childName", "BestTileSprite"));
		Utils.SetText (_winPanel, score.ToString ("#,##0"), iTween.Hash ("childName", "Score"));
		Utils.SetText (_winPanel, _bestScore.ToString ("#,##0"), iTween.Hash ("childName", "BestScore"));

		if (mGameMode == GameMode.NORMAL && !settingManager.isUnlockHardMode) {
            scoreManager.unlockHardMode ();
            settingManager.isUnlockHardMode = true;
			Utils.SetStatus (_winPanel, true, iTween.Hash ("childName", "HardModeUnlock"));
        } else {
			Utils.SetStatus (_winPanel, false, iTween.Hash ("childName", "HardModeUnlock"));
        }
		
		GameObject _controlButtons = _winPanel.transform.FindChild ("ControlButtonWrapper").gameObject;
		if (!isAfterWin) {
			Utils.SetStatus (_controlButtons, true, iTween.Hash ("childName", "ResumeIcon"));
			Utils.SetStatus (_controlButtons, false, iTween.Hash ("childName", "RestartIcon"));
			isAfterWin = true;
		} else {
			Utils.SetStatus (_controlButtons, false, iTween.Hash ("childName", "ResumeIcon"));
			Utils.SetStatus (_controlButtons, true, iTween.Hash ("childName", "RestartIcon"));
		}
		if (!scoreManager.isEnableGPG) {
			Utils.SetStatus (_controlButtons, false, iTween.Hash ("childName", "LeaderboardIcon"));
		} 
    }

    public void processLose(int score, int maxTileLevel) {
#if UNITY_IOS
        showScreenshotAd();
        Utils.SetStatus(gameObject, true, iTween.Hash("childName", "screenshot"));
		facebookManager.saveScreenshot ();
#endif
        gameStatus = GameStatus.processLose;
        scoreManager.submitScore (score, mGameMode, mBoardType);
        settingManager.clearSaveGame ();
        StartCoroutine (gameLose (score, maxTileLevel, 1));
    }
        
	private IEnumerator gameLose(int score, int maxTileLevel, float waitTime = 0) {        
		yield return new WaitForSeconds (waitTime);
        soundScript.PlaySound (4, false, 1);
        gameStatus = GameStatus.lose;
        
        GameObject _losePanel = dialogManager.openResultDialog ();
		int _bestScore = scoreManager.getHighScore (mGameMode, mBoardType);
		Utils.SetText (_losePanel, "GAME OVER", iTween.Hash ("childName", "MainTitle")); 
		Utils.SetSprite (_losePanel, "tile_" + maxTileLevel.ToString (), iTween.Hash ("childName", "BestTileSprite"));
		Utils.SetText (_losePanel, score.ToString ("#,##0"), iTween.Hash ("childName", "Score"));
		Utils.SetText (_losePanel, _bestScore.ToString ("#,##0"), iTween.Hash ("childName", "BestScore"));

		GameObject _controlButtons = _losePanel.transform.FindChild ("ControlButtonWrapper").gameObject;
		Utils.SetStatus (_controlButtons, false, iTween.Hash ("childName", "ResumeIcon"));
		Utils.SetStatus (_controlButtons, true, iTween.Hash ("childName", "RestartIcon"));
		if (!scoreManager.isEnableGPG) {
			Utils.SetStatus (_controlButtons, false, iTween.Hash ("childName", "LeaderboardIcon"));
		} 
    }

	public GameInfo getGameInfo () {
		GameInfo gameInfo = gamePlay.getGameInfo ();
		if (gameInfo == null) {return null;}

		gameInfo.gameMode = mGameMode;
		gameInfo.boardType = mBoardType;

		return gameInfo;
	}

	public void pauseGame() {
		gameStatus = GameStatus.pause;
		dialogManager.openPauseDialog ();
        Time.timeScale = 0;
        setBoardStatus(false);
    }

    public void resumeGame () {
		effectCollection.stopAll ();
		gameStatus = GameStatus.playing;
		Time.timeScale = 1;
		setBoardStatus(true);
    }
		
    public void setBoardStatus (bool status) {
		Utils.SetColliderStatus (gameObject.transform.FindChild("PauseTopRight").gameObject, status, iTween.Hash("childName", "PauseSprite"));
		Utils.SetStatus (gameBoard, status);
    }

    public void clearGame () {
		GameObject boardWrapper = gameBoard.transform.FindChild ("BoardTiles").gameObject;
		GameObject colliderWrapper = gameBoard.transform.FindChild ("ColliderTiles").gameObject;
		for (int i = 0; i < 36; i++) {
			Transform tile = boardWrapper.transform.FindChild (i.ToString ());
			if (tile) {DestroyImmediate (tile.gameObject);}
			Transform colliderTile = colliderWrapper.transform.FindChild (i.ToString ());
			if (colliderTile) {DestroyImmediate (colliderTile.gameObject);}
		}
		currentTileLevel = 0;
		updateProgress (1);
    }

    public void restartGame () {
		GameInfo gameInfo = new GameInfo();
		gameInfo.boardType = mBoardType;
		gameInfo.gameMode = mGameMode;
		Init (gameInfo);
    }
		
	public void updateScore (int previousScore, int currentScore) {
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", previousScore*1f,
			"to", currentScore*1f,
			"time", 0.25f,
			"onupdate", "updateScoreInterval",
			"onupdatetarget", gameObject)
		);
	}

	private void updateScoreInterval(float score) {
		scoreLabel.text = Mathf.RoundToInt (score).ToString ("#,##0");
	}

	public void updateProgress (int tileLevel) {
		if (currentTileLevel >= tileLevel || tileLevel > targetTileLevel) { return; }
		currentTileLevel = tileLevel;

		Utils.SetText (progressSign, tileLevel.ToString(), iTween.Hash("childName", "ProgressText"));

		float currentAmount = progressBar.fillAmount;
		float nextAmount = ((tileLevel-1)*1.0f)/(targetTileLevel-1);

        iTween.ValueTo(gameObject, iTween.Hash(
			"from", currentAmount,
			"to", nextAmount,
            "time", 0.25f,
			"onupdate", "updateProgressInterval",
            "onupdatetarget", gameObject)
        );
	}

	void updateProgressInterval(float amount) {
		progressBar.fillAmount = amount;
		float newX = 510 * amount;
		Utils.SetPosition (progressSign, iTween.Hash ("x", newX));
	}

    public void changeToMovingStatus() {
        movingTime = 0.2f;
        gameStatus = GameStatus.moving;
    }

	public void saveGame() {
		settingManager.saveGame (getGameInfo());
	}

	private void setDeactive(GameObject _object) {
		_object.SetActive (false);
	}
	
	public void screenShaking(int intensity) {
		iTween.ShakeScale(gameBoard, iTween.Hash("x", intensity*0.015f, "y", intensity*0.015f, "time", 0.7f, "islocal", true, "delay", 0.2f, "easeType", "easeInBounce"));
	}

	public void showScreenshotAd() {
		#if UNITY_IOS
		admobPlugin.Hide();
		#endif
		Utils.SetStatus(gameObject, true, iTween.Hash("childName", "screenshot"));
	}

	public void hideScreenshotAd() {
		#if UNITY_IOS
		admobPlugin.Show();
		#endif
		Utils.SetStatus(gameObject, false, iTween.Hash("childName", "screenshot"));
	}
}
