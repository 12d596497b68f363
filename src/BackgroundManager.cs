/*
 * Handles the back key and the quit confirmation at menu level. Start takes the MenuManager from
 * the main camera and the GameManager from that manager's game panel, so both must exist before it
 * runs. Each frame, Escape steps back from whichever panel is open. A left click checks every
 * collider under the pointer for the exit_yes and exit_no buttons on the confirm panel.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {
	public GameObject confirmPanel;
	
	private MenuManager menuManager;
	private GameManager gameManager;
	private RaycastHit hit;
	private ButtonId buttonPressed;
	
	// Use this for initialization
	void Start () {
		this.menuManager = Camera.main.gameObject.GetComponent<MenuManager>();
		this.gameManager = this.menuManager.gamePanel.GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown (KeyCode.Escape)) {
			// Checks run top to bottom in one frame, so when a later branch switches home on, this
			// home check has already passed and the confirm panel does not open on the same press.
			if(this.menuManager.homePanel.activeSelf == true) {
				this.menuManager.status = MenuManager.HomeStatus.Deactive;
				NGUITools.SetActiveSelf(this.confirmPanel, true);
			}
			if(this.menuManager.selectModePanel.activeSelf == true) {
				NGUITools.SetActiveSelf(this.menuManager.selectModePanel, false);
				NGUITools.SetActiveSelf(this.menuManager.homePanel, true);
			}
			if(this.menuManager.tutorialPanel.activeSelf == true) {
				NGUITools.SetActiveSelf(this.menuManager.tutorialPanel, false);
				NGUITools.SetActiveSelf(this.menuManager.homePanel, true);
			}
			if(this.menuManager.gamePanel.activeSelf == true) {
				// Leaving the game by back key only works in playing or moving state, and the game
				// is saved before the panel closes.
				if(this.gameManager.gameStatus != GameManager.GameStatus.playing && this.gameManager.gameStatus != GameManager.GameStatus.moving) {
					// Returning here also skips the click handling below for this frame.
					return;
				}
				this.gameManager.saveGame();
				NGUITools.SetActiveSelf(this.menuManager.gamePanel, false);
				NGUITools.SetActiveSelf(this.menuManager.homePanel, true);
				this.gameManager.showScreenshotAd();
			}
		}
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// RaycastAll collects every collider along the ray, not just the nearest, so a button
			// behind another collider is still matched.
			RaycastHit[] hits = Physics.RaycastAll(ray);
			foreach (RaycastHit hit in hits) {
				if(hit.collider.gameObject.GetComponent<ButtonId>()) {
					this.buttonPressed = hit.collider.gameObject.GetComponent<ButtonId>();
					if(this.buttonPressed.who == "exit_yes") {
						Application.Quit();
					}
					if(this.buttonPressed.who == "exit_no") {
						// Setting Active undoes the Deactive status set when the confirm panel was
						// opened.
						this.menuManager.status = MenuManager.HomeStatus.Active;
						NGUITools.SetActiveSelf(this.confirmPanel, false);
					}
				}						
			}
		}			
	}
}
