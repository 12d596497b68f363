using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Collections;

public class MenuManager : MonoBehaviour {
	public enum ViewName {
		HomeView,
		TutorialView,
		ModeView,
		GameView,
		DialogView,
	}

    public enum HomeStatus {
        Active,
        Deactive,
    }

	public GameObject playButtonWrapper;
	public GameObject homePanel;
	public GameObject levelDialogPanel;
	public GameObject selectModePanel;
	public GameObject gamePanel;
	public GameObject tutorialPanel;

	public GameObject mainBackground;
	public GameObject continueButton;

	public GameObject root;

	// variable
	public HomeStatus status;
    private bool soundOnOff = true;
	private bool musicOnOff = true;

    private ScoreManager scoreScript;
    private SoundManager soundScript;
    private SettingManager settingScript;
	private FacebookManager facebookScript;

	private ButtonId buttonPressed;
    private RaycastHit hit;
	private GameObject[] levelLists;

	private GameManager gameManager;
	private TutorialManager tutorialManager;
	private SelectModeManager selectModeManager;

    private GameObject[] activeGameObjects;
    private List<GameObject> deactiveGameObjects;

	private GameObject loadingIcon;
	private UISprite facebookOptions;
	private bool isLoading = false;

	void Start () {
		Application.targetFrameRate = 60;
		deactiveGameObjects = new List<GameObject> ();

		//adjust screen height/width ratio
		float screenHeight = Screen.height*1.0f;
		float screenWidth = Screen.width*1.0f;
		if (screenHeight/screenWidth > 1.5f) {
			UIRoot root_uiRoot = root.GetComponent<UIRoot> ();
			root_uiRoot.manualHeight = Mathf.CeilToInt (640f * screenHeight / screenWidth);
		}

        status = HomeStatus.Active;
        scoreScript = gameObject.GetComponent<ScoreManager> ();
        soundScript = gameObject.GetComponent<SoundManager> ();
		settingScript = gameObject.GetComponent<SettingManager> ();
		facebookScript = gameObject.GetComponent<FacebookManager> ();

		updateSound (settingScript.getSound());

		facebookOptions = homePanel.transform.FindChild ("Social").FindChild ("FacebookOptions").gameObject.GetComponent<UISprite> ();

#if UNITY_ANDROID || UNITY_IOS
		if (scoreScript.isEnableGPG) {
			Social.Active = new GPGSocial ();
			Social.localUser.Authenticate (OnAuthCB);

			if (Social.localUser.authenticated) {
				Utils.SetStatus (homePanel, true, iTween.Hash ("childName", "LeaderboardTopLeft"));
			} 
		} else {
			Utils.SetStatus (homePanel, false, iTween.Hash ("childName", "LeaderboardTopLeft"));
			GameObject[] GPGObjects = GameObject.FindGameObjectsWithTag("LeaderBoard");
			foreach (GameObject leaderboardObject in GPGObjects) {
				Destroy(leaderboardObject);
			}
		}
#endif
	}
	
	void OnAuthCB(bool result) {
		Debug.Log("GPGUI: Got Login Response: " + Social.localUser.authenticated);
		if (Social.localUser.authenticated) {
			Utils.SetStatus (homePanel, true, iTween.Hash ("childName", "LeaderboardTopLeft"));
			Social.LoadAchievements(OnLoadAC);
			Social.LoadAchievementDescriptions(OnLoadACDesc);
		}
	}

	void OnLoadAC(IAchievement[] achievements) {
	}

	void OnLoadACDesc(IAchievementDescription[] acDesc) {
	}

    void Update () {
		if (!homePanel.activeSelf || status == HomeStatus.Deactive) {return;}
        if (Input.GetMouseButtonDown (0)) {
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            if (Physics.Raycast (ray, out hit)) {
                if (hit.collider.gameObject.GetComponent<ButtonId> ()) {
                    buttonPressed = hit.collider.gameObject.GetComponent<ButtonId> ();
					Debug.Log (buttonPressed.who);
                    if (buttonPressed.who == "leaderboard") {
	                    soundScript.PlaySound (1, false, 1);
						#if UNITY_ANDROID || UNITY_IOS
						Social.ShowLeaderboardUI ();
						#endif
                    }
                    if (buttonPressed.who == "achivement") {
	                    soundScript.PlaySound (1, false, 1);
						#if UNITY_ANDROID || UNITY_IOS
						Social.ShowAchievementsUI ();
						#endif
                    }
					if (buttonPressed.who == "facebook_home_invite" && !isLoading) {
						soundScript.PlaySound (1, false, 1);
						#if UNITY_ANDROID || UNITY_IOS
						facebookScript.inviteFriend (null);
						#endif                        
					}
					if (buttonPressed.who == "facebook_home_share" && !isLoading) {
						soundScript.PlaySound (1, false, 1);
						#if UNITY_ANDROID || UNITY_IOS
						facebookScript.shareHome (null);
						#endif                        
					}
					if (buttonPressed.who == "home_twitter") {
						soundScript.PlaySound (1, false, 1);
						#if UNITY_ANDROID || UNITY_IOS
						Application.OpenURL ("https://twitter.com/intent/tweet?text=Magnet%20Blocks%20-%20Checkout%20and%20enjoy%20this%20additive%20board%20game%20at&url=https://www.facebook.com/appcenter/YOUR_FACEBOOK_APP_ID");
						#endif
					}
					if (buttonPressed.who == "facebook_home") {
						soundScript.PlaySound (1, false, 1);
						toggleFacebookOptions();                        
                    } else {
						toggleFacebookOptions(true);
					}
                    if (buttonPressed.who == "play_home") {
                        soundScript.PlaySound (1, false, 1);
                        if (settingScript.hasSaveGame()) {
                            setContinueWrapperStatus(true);
						} else {
							navigateToSelectMode ();
						}
                    }
                    if (buttonPressed.who == "continue") {
						soundScript.PlaySound (1, false, 1);
						navigateToGame();
                        setContinueWrapperStatus(false);
                    }
                    if (buttonPressed.who == "new_game") {
						soundScript.PlaySound (1, false, 1);
                        navigateToSelectMode();
                        setContinueWrapperStatus(false);
                    }
                    if (buttonPressed.who == "sound") {
						soundScript.PlaySound (1, false, 1);
						updateSound (!soundOnOff);
                    }
                    if (buttonPressed.who == "tutorial") {
						soundScript.PlaySound (1, false, 1);
                        navigateToTutorial ();
                    }
                }  
			} else {
				// press at blank
				toggleFacebookOptions(true);
			}
        } 

		if (isLoading) {
			loadingIcon.transform.Rotate(0, 0, -4);
		}

    }

	void OnApplicationFocus() {
		if (soundScript == null) {return;}
		Debug.Log ("OnApplicationFocus musicOnOff = " + musicOnOff);
		if (!musicOnOff) {
			soundScript.StopMusic ();
		} 
	}

	public void showHomeLoading() {
		isLoading = true;
		if (homePanel.activeSelf) {			
			Utils.SetStatus (mainBackground, true, iTween.Hash ("childName", "Loading"));
			GameObject loadingWrapper = mainBackground.transform.FindChild ("Loading").gameObject;
			loadingIcon = loadingWrapper.transform.FindChild ("Icon").gameObject;
		}
		if (!homePanel.activeSelf) {			
			GameObject wifi = levelDialogPanel.transform.FindChild ("Wifi").gameObject;
			Utils.SetStatus (wifi, true, iTween.Hash ("childName", "Loading"));
			loadingIcon = wifi.transform.FindChild ("Loading").FindChild ("Icon").gameObject;
		}
	}

	public void hideHomeLoading() {
		isLoading = false;
		Utils.SetStatus (mainBackground, false, iTween.Hash ("childName", "Loading"));
		Utils.SetStatus (levelDialogPanel.transform.FindChild ("Wifi").gameObject , false, iTween.Hash ("childName", "Loading"));

		GameObject loadedParent = mainBackground;
		if (!homePanel.activeSelf) {			
			loadedParent = levelDialogPanel.transform.FindChild ("Wifi").gameObject ;
		}

		GameObject loadedWrapper = loadedParent.transform.FindChild ("Loaded").gameObject;
		loadedWrapper.SetActive (true);		
	    StartCoroutine (setLoadedDeactive (loadedWrapper, 2f));
	}

	private IEnumerator setLoadedDeactive(GameObject target, float waitTime) {
		yield return new WaitForSeconds (waitTime);
		target.SetActive (false);
	}

	private void setContinueWrapperStatus(bool status) {
		GameObject menuGroup = homePanel.transform.FindChild ("GameCenterPanel").gameObject;
		if (status) {
			Utils.SetStatus (menuGroup, true, iTween.Hash ("childName", "ContinueWrapper"));
			Utils.SetStatus (menuGroup, false, iTween.Hash ("childName", "PlayButtonWrapper"));
		} else {
			Utils.SetStatus (menuGroup, false, iTween.Hash ("childName", "ContinueWrapper"));
			Utils.SetStatus (menuGroup, true, iTween.Hash ("childName", "PlayButtonWrapper"));
		}
	}

    private void setDeactive() {
        
        foreach (GameObject _object in deactiveGameObjects) {
            _object.SetActive (false);
        }
        deactiveGameObjects.Clear();
    }

    private void setActive() {
        foreach (GameObject _object in activeGameObjects) {
            _object.SetActive (true);
        }
        activeGameObjects = null;
    }

    public void updateSound(bool status) {
		if (soundOnOff == status) {return;}
        soundOnOff = status;
        settingScript.setSound(status);
        GameObject _homeSoundButton = homePanel.transform.FindChild ("HomeSetting").gameObject;
		GameObject _gameSoundButton = levelDialogPanel.transform.FindChild ("Setting").gameObject;
        if (soundOnOff) {         
			Utils.SetSprite (_homeSoundButton, "icon_sound_on", iTween.Hash ("childName", "SoundButton"));
			Utils.SetSprite (_gameSoundButton, "icon_sound_on", iTween.Hash ("childName", "SoundButton"));   
            soundScript.ResumeSound ();
        } else {            
			Utils.SetSprite (_homeSoundButton, "icon_sound_off", iTween.Hash ("childName", "SoundButton"));  
			Utils.SetSprite (_gameSoundButton, "icon_sound_off", iTween.Hash ("childName", "SoundButton"));   
            soundScript.StopSound ();
        }
    }

	public void toggleFacebookOptions(bool isReverse = false) {
		float from = 0.1f;
		float to = 1f;
		if (!isReverse) {
			Utils.SetStatus (facebookOptions.gameObject, true);
		} else {
			if (facebookOptions.fillAmount <= 0) {return;}
			from = 1f;
			to = 0f;
		}
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", from,
			"to", to,
			"time", 0.25f,
			"onupdate", "updateFacebookOptionInterval",
			"onupdatetarget", gameObject)
		);
	}

	private void updateFacebookOptionInterval(float value) {
		facebookOptions.fillAmount = value;
		if (value <= 0) {
			Utils.SetStatus (facebookOptions.gameObject, false);
		}
	}

    private void navigateToTutorial() {
        NGUITools.SetActiveSelf(homePanel, false);
        NGUITools.SetActiveSelf(tutorialPanel, true);

		if (tutorialManager == null) {
			tutorialManager = tutorialPanel.GetComponent<TutorialManager>();
		}
        tutorialManager.Init(homePanel);
    }

    private void navigateToSelectMode() {
        NGUITools.SetActiveSelf(homePanel, false);
        NGUITools.SetActiveSelf(selectModePanel, true);

		if (selectModeManager == null) {
			selectModeManager = selectModePanel.GetComponent<SelectModeManager>();
		}
		selectModeManager.Init ();
    }

	private void navigateToGame () {				
		NGUITools.SetActiveSelf (homePanel, false);
		NGUITools.SetActiveSelf (gamePanel, true);

		if (gameManager == null) {
			gameManager = gamePanel.GetComponent<GameManager>();
		}

		GameInfo gameInfo = settingScript.getSaveGame ();
		gameManager.Init (gameInfo);
		settingScript.clearSaveGame ();
	}
}
