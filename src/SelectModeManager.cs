/*
 * Drives the mode-and-board selection screen. It reads the stored game mode, board type and
 * hard-mode unlock flag from the SettingManager on the main camera. Clicks on ButtonId colliders
 * change those choices and slide selector sprites to show them. Awake must run before Init, since
 * Init uses the components and objects Awake looks up. Choices stay local until the play button
 * writes them back to the settings and hands them to the game panel's GameManager.
 */
using UnityEngine;

public class SelectModeManager : MonoBehaviour
{

    SoundManager soundScript;
    SettingManager settingScript;

    MenuManager menuManager;
    GameManager gameManager;

    GameObject boardSelector;
    GameObject modeSelector;
    GameObject hardMode;

    private GameManager.GameMode mGameMode;
    private GameManager.BoardType mBoardType;
    /// <summary>
    /// Copied from the settings in Init. While it is false, clicks on the hard button are ignored,
    /// and setHardSprite shows the disabled tile instead of the enabled one.
    /// </summary>
    public bool mIsUnlockHardMode;

    void Awake()
    {
        soundScript = Camera.main.gameObject.GetComponent<SoundManager>();
        settingScript = Camera.main.gameObject.GetComponent<SettingManager>();
        menuManager = Camera.main.gameObject.GetComponent<MenuManager>();

        // The three selector objects are found by fixed child paths under ModeTopRight; if a child
        // is renamed or missing, FindChild returns null and the chained call throws here.
        modeSelector = this.gameObject.transform.FindChild("ModeTopRight").FindChild("ModeWrapper").FindChild("ModeSelector").gameObject;
        boardSelector = this.gameObject.transform.FindChild("ModeTopRight").FindChild("BoardWrapper").FindChild("BoardSelector").gameObject;
        hardMode = this.gameObject.transform.FindChild("ModeTopRight").FindChild("ModeWrapper").FindChild("HardSprite").gameObject;
    }

    /// <summary>
    /// Resets the working choices to the stored settings, so clicks discarded by an earlier back
    /// navigation do not carry over, then repositions both selectors and the hard tile.
    /// </summary>
    public void Init()
    {
        mGameMode = settingScript.gameMode;
        mBoardType = settingScript.boardType;
        mIsUnlockHardMode = settingScript.isUnlockHardMode;
        this.setModePosition();
        this.setBoardPosition();
        this.setHardSprite();
    }

    RaycastHit hit;
    ButtonId buttonPressed;

    void Update()
    {
        // fire raycast to get the view that on the mouse point.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Only the first collider hit is tested, and only if it has a ButtonId. Every branch
            // below compares the same string, so at most one of them matches per click.
            if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.GetComponent<ButtonId>())
            {
                buttonPressed = hit.collider.gameObject.GetComponent<ButtonId>();

                if (buttonPressed.who == "prev_mode")
                {
                    soundScript.PlaySound(2, false, 1.0f);
                    this.navigateToHome();
                }

                if (buttonPressed.who == "easy")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    mGameMode = GameManager.GameMode.EASY;
                    this.setModePosition();
                }

                if (buttonPressed.who == "normal")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    mGameMode = GameManager.GameMode.NORMAL;
                    this.setModePosition();
                }

                if (buttonPressed.who == "hard")
                {
                    // A locked hard button returns from Update before any sound plays or the state
                    // changes, so the current mode stays selected.
                    if (!mIsUnlockHardMode)
                    {
                        return;
                    }
                    soundScript.PlaySound(1, false, 1.0f);
                    mGameMode = GameManager.GameMode.HARD;
                    this.setModePosition();
                }

                if (buttonPressed.who == "board4")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    mBoardType = GameManager.BoardType.FOUR4x4;
                    this.setBoardPosition();
                }

                if (buttonPressed.who == "board5")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    mBoardType = GameManager.BoardType.FIVE5x5;
                    this.setBoardPosition();
                }

                if (buttonPressed.who == "board6")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    mBoardType = GameManager.BoardType.SIX6x6;
                    this.setBoardPosition();
                }

                // This is the only branch that writes the choices back to the settings; the back
                // button leaves the stored values unchanged.
                if (buttonPressed.who == "play_mode")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    settingScript.boardType = mBoardType;
                    settingScript.gameMode = mGameMode;
                    this.navigateToGame();

                }
            }

        }

    }

    /// <summary>
    /// Maps the mode to an x offset for the selector: EASY, or any other value, stays at 0, NORMAL
    /// gives 200 and HARD gives 400. For example, choosing HARD passes x = 400 to
    /// Utils.SetPosition.
    /// </summary>
    private void setModePosition()
    {
        float positionX = 0.0f;

        if (mGameMode == GameManager.GameMode.NORMAL)
        {
            positionX = 200.0f;
        }
        else if (mGameMode == GameManager.GameMode.HARD)
        {
            positionX = 400.0f;
        }

        Utils.SetPosition(modeSelector, iTween.Hash("x", positionX));

    }

    /// <summary>
    /// Uses the same scheme for the board selector but starts at 100: FOUR4x4, or any other value,
    /// gives 100, FIVE5x5 gives 300 and SIX6x6 gives 400.
    /// </summary>
    private void setBoardPosition()
    {
        float positionX = 100.0f;

        if (mBoardType == GameManager.BoardType.FIVE5x5)
        {
            positionX = 300.0f;
        }
        else if (mBoardType == GameManager.BoardType.SIX6x6)
        {
            positionX = 400.0f;
        }

        Utils.SetPosition(boardSelector, iTween.Hash("x", positionX));
    }

    private void setHardSprite()
    {
        if (mIsUnlockHardMode)
        {
            Utils.SetSprite(hardMode, "tile_hard", null);
        }
        else
        {
            Utils.SetSprite(hardMode, "tile_hard_disabled", null);
        }

    }

    private void navigateToHome()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
        NGUITools.SetActiveSelf(menuManager.homePanel, true);
    }

    /// <summary>
    /// The game panel is activated before GameManager.Init runs. The GameManager is fetched from
    /// that panel on first use and then cached, and each game gets a new GameInfo built from the
    /// local choices.
    /// </summary>
    private void navigateToGame()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
        NGUITools.SetActiveSelf(menuManager.gamePanel, true);

        if (gameManager == null)
        {
            gameManager = menuManager.gamePanel.GetComponent<GameManager>();
        }
        
        GameInfo gameInfo = new GameInfo();
        gameInfo.boardType = mBoardType;
        gameInfo.gameMode = mGameMode;

        gameManager.Init(gameInfo);
    }
}
