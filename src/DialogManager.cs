/*
 * Runs the in-game pause and result dialogs. A left click hits the nearest collider and, by its
 * ButtonId.who tag, plays a sound and then resumes, restarts, quits, shares or opens the tutorial.
 * Awake gathers the managers from the main camera, the GameManager from the game panel, and the
 * social options sprite down a fixed child path, so that hierarchy must exist when Awake runs.
 * openPauseDialog and openResultDialog show this object and one of its two panels, and
 * closeLevelDialog hides them again. Restarting and returning home run 0.5 s later through Invoke
 * by method name.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {
	/// <summary>
	/// Chooses which child panel of LevelStatusPanel closeLevelDialog hides.
	/// </summary>
	public enum DialogType { RESULT = 0, PAUSE = 1 };
	private SoundManager soundScript;
	private MenuManager menuManager;
	private GameManager gameManager;
	private SettingManager settingScript;
	private ScoreManager scoreScript;
	private TutorialManager tutorialManager;
	private FacebookManager facebookScript;
	
	/// <summary>
	/// Sprite whose fillAmount is animated to unfold or fold the share buttons.
	/// </summary>
	private UISprite socialOptions;
		
	private RaycastHit hit;
	private ButtonId buttonPressed;
	
	// Use this for initialization
	void Awake () {
		this.soundScript = Camera.main.gameObject.GetComponent<SoundManager>();
		this.menuManager = Camera.main.gameObject.GetComponent<MenuManager>();
		this.gameManager = this.menuManager.gamePanel.GetComponent<GameManager>();
		this.settingScript = Camera.main.gameObject.GetComponent<SettingManager>();
		this.scoreScript = Camera.main.gameObject.GetComponent<ScoreManager>();
		this.facebookScript = Camera.main.gameObject.GetComponent<FacebookManager>();
		
		this.socialOptions = this.gameObject.transform.FindChild ("LevelStatusPanel")
			.FindChild ("LevelWinLosePanel")
			.FindChild ("ControlButtonWrapper")
			.FindChild ("SocialOptions").GetComponent <UISprite>();
	}
	
	// Update is called once per frame
	void Update () {		
		if(Input.GetMouseButtonDown(0)) {	
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Physics.Raycast keeps only the nearest hit, so only the front button under the
			// pointer responds.
			if(Physics.Raycast(ray, out hit)) {	
				if(hit.collider.gameObject.GetComponent<ButtonId>()) {
					this.buttonPressed = hit.collider.gameObject.GetComponent<ButtonId>();
					// Each tag is tested in turn, and since the tags are distinct strings a click
					// runs at most one branch.
					if(this.buttonPressed.who == "resume") {
						this.soundScript.PlaySound(2, false, 1.0f);
						this.gameManager.resumeGame();
						this.closeLevelDialog(DialogType.PAUSE);
					}
					if(this.buttonPressed.who == "sound") {	
						this.soundScript.PlaySound(1, false, 1.0f);			
						// Flips the sound setting by reading it from SettingManager and passing
						// its negation to MenuManager.
						this.menuManager.updateSound(!this.settingScript.getSound(false));
					}
					if(this.buttonPressed.who == "tutorial") {
						this.soundScript.PlaySound(1, false, 1.0f);			
						this.navigateToTutorial();
					}
					if(this.buttonPressed.who == "restart_level") {
						this.soundScript.PlaySound(1, false, 1.0f);	
						this.gameManager.resumeGame();
						this.closeLevelDialog(DialogType.PAUSE);
						// restartGame is called by name 0.5 s later, after the pause dialog has
						// closed and the game has resumed.
						this.Invoke("restartGame", 0.5f);
					}
					if(this.buttonPressed.who == "quit_level") {
						this.soundScript.PlaySound(2, false, 1.0f);			
						this.gameManager.resumeGame();
						this.closeLevelDialog(DialogType.PAUSE);
						// Status is set to lose before saveGame is called, so the save runs with
						// the lose status.
						this.gameManager.gameStatus = GameManager.GameStatus.lose;
						this.gameManager.saveGame();
						this.Invoke("navigateToHome", 0.5f);
					}
					if(this.buttonPressed.who == "result_leaderboard") {
						this.soundScript.PlaySound(1, false, 1.0f);
						this.gameManager.showSpecificLeaderboard();
					}
					if(this.buttonPressed.who == "result_restart") {
						this.soundScript.PlaySound(1, false, 1.0f);	
						this.gameManager.resumeGame();
						this.closeLevelDialog(DialogType.RESULT);
						this.Invoke("restartGame", 0.5f);
					}
					if(this.buttonPressed.who == "result_resume") {
						this.soundScript.PlaySound(2, false, 1.0f);			
						this.gameManager.resumeGame();
						this.closeLevelDialog(DialogType.RESULT);
						this.gameManager.saveGame();
					}
					if(this.buttonPressed.who == "result_menu") {
						this.soundScript.PlaySound(2, false, 1.0f);		
						this.gameManager.resumeGame();
						this.closeLevelDialog(DialogType.RESULT);
						this.Invoke("navigateToHome", 0.5f);
					}
					if(this.buttonPressed.who == "facebook_result_share") {
						Debug.Log ("facebook result share");
						this.soundScript.PlaySound(1, false, 1.0f);		
						this.facebookScript.shareScore(null);
					}
					if(this.buttonPressed.who == "twitter_result_share") {
						this.soundScript.PlaySound(1, false, 1.0f);		
						// The '#,##0' format groups digits, so 12345 becomes 12,345 in an English
						// culture.
						Application.OpenURL("https://twitter.com/intent/tweet?text=I%20have%20just%20scored%20"+this.scoreScript.currentScore.ToString("#,##0")+"%20points%20for%20playing%20game%20Magnet%20Blocks%20at&url=https://www.facebook.com/appcenter/FACEBOOK_APP_ID_PLACEHOLDER");
					}
					// Only social_share unfolds the share options. Any other button, or a click on
					// no collider at all, folds them back. A collider without a ButtonId leaves
					// them as they are.
					if(this.buttonPressed.who == "social_share") {
						this.soundScript.PlaySound(1, false, 1.0f);	
						this.toggleShareOptions(false);
					} else {
						this.toggleShareOptions(true);
					}
				}
			} else {
				this.toggleShareOptions(true);
			}
		}
	}
	
	private void restartGame() {
		this.gameManager.restartGame();
	}

	public GameObject openPauseDialog() {
		Utils.SetStatus(this.gameObject, true, null);
		// The second call passes a childName of Setting with true, where openResultDialog passes
		// false for the same child.
		Utils.SetStatus(this.gameObject, true, iTween.Hash("childName", "Setting"));

		GameObject openDialog = this.gameObject.transform.FindChild("LevelStatusPanel")
			.FindChild("LevelPausePanel").gameObject;
		Utils.SetStatus(openDialog, true, null);
		return openDialog;
	}
	
	public GameObject openResultDialog() {
		Utils.SetStatus(this.gameObject, true, null);
		Utils.SetStatus(this.gameObject, false, iTween.Hash("childName", "Setting"));
		GameObject openDialog = this.gameObject.transform.FindChild("LevelStatusPanel")
			.FindChild("LevelWinLosePanel").gameObject;
		Utils.SetStatus(openDialog, true, null);
		return openDialog;
	}
	
	/// <summary>
	/// Hides only the panel for the given type, then the dialog root itself.
	/// </summary>
	private void closeLevelDialog(DialogType type) {		
		GameObject dialogContainer = this.gameObject.transform.FindChild("LevelStatusPanel").gameObject;
		switch(type) {
			case DialogType.RESULT : 
				GameObject resultDialog = dialogContainer.transform.FindChild("LevelWinLosePanel").gameObject;
				Utils.SetStatus(resultDialog, false, null);
				break;
			case DialogType.PAUSE : 
				GameObject pauseDialog = dialogContainer.transform.FindChild("LevelPausePanel").gameObject;
				Utils.SetStatus(pauseDialog, false, null);
				break;
		}
		
		Utils.SetStatus(this.gameObject, false, null);		
	}
	
	private void navigateToTutorial() {
		NGUITools.SetActiveSelf(this.gameObject, false);
		NGUITools.SetActiveSelf(this.menuManager.gamePanel, false);
		NGUITools.SetActiveSelf(this.menuManager.tutorialPanel, true);
		
		// TutorialManager is looked up on first use and then cached.
		if(this.tutorialManager == null) {
			this.tutorialManager = this.menuManager.tutorialPanel.GetComponent<TutorialManager>();			
		}
		// The game panel hidden above is shown again by tutorialCallback.
		this.tutorialManager.Init(this.gameObject);
	}
	
	private void navigateToHome() {
		NGUITools.SetActiveSelf(this.menuManager.gamePanel, false);
		NGUITools.SetActiveSelf(this.menuManager.homePanel, true);
		this.gameManager.showScreenshotAd();
	}
	
	public void tutorialCallback() {
		NGUITools.SetActiveSelf(this.menuManager.gamePanel, true);
	}
	
	/// <summary>
	/// With isReverse false, the sprite is activated and its fill animates from 0.1 to 1. With
	/// true, it animates from the current fill down to 0, or returns at once when the fill is
	/// already 0, so repeated fold clicks start no tween.
	/// </summary>
	public void toggleShareOptions(bool isReverse = false) {
		float from = 0.1f;
		float to = 1.0f;

		if(isReverse == false) {
			Utils.SetStatus(this.socialOptions.gameObject, true, null);
		} else if (this.socialOptions.fillAmount > 0){
			from = this.socialOptions.fillAmount;
			to = 0.0f;
		} else {
			return;
		}

		// iTween.ValueTo calls updateShareOptionInterval on this object with the interpolated
		// value over 0.25 s.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", from, "to", to, "time", 0.25f, "onupdate", "updateShareOptionInterval", "onupdatetarget", this.gameObject));
	}
	
	void updateShareOptionInterval(float value) {
		this.socialOptions.fillAmount = value;
		// When the fold reaches 0 the sprite is deactivated and stays hidden until the next
		// unfold.
		if(value <= 0) {
			Utils.SetStatus(this.socialOptions.gameObject, false, null);
		}

	}
}
