/*
 * Steps through a five-page tutorial on the tutorial panel, showing a sprite, a caption and a page
 * counter for the current step. It closes when the player pages past either end. Init records
 * which view to return to and resets to step 1. Clicks on colliders whose ButtonId is
 * tutorial_prev or tutorial_next move one step back or forward.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{

    private const int MIN_STEP = 1;
    private const int MAX_STEP = 5;

    GameObject redirectView;

    UILabel descriptionContent;
    UISprite descriptionImage;

    UILabel pagination;

    RaycastHit hit;
    ButtonId buttonPressed;
    SoundManager soundScript;

    MenuManager menuManager;

    int currentStep = MIN_STEP;

	void Awake()
	{
        soundScript = Camera.main.gameObject.GetComponent<SoundManager>();
        menuManager = Camera.main.gameObject.GetComponent<MenuManager>();

        // The caption, image and counter are found under menuManager.tutorialPanel by fixed child
        // paths, not under this object.
        descriptionContent = menuManager.tutorialPanel.transform.FindChild("DescTop").FindChild("DescContent").gameObject.GetComponent<UILabel>();
        descriptionImage = menuManager.tutorialPanel.transform.FindChild("ImageCenter").FindChild("ImageSprite").gameObject.GetComponent<UISprite>();
        pagination = menuManager.tutorialPanel.transform.FindChild("PaginationBottom").FindChild("PaginationTitle").gameObject.GetComponent<UILabel>();
	}

    public void Init(GameObject redirectView)
    {
        this.redirectView = redirectView;
        this.currentStep = MIN_STEP;
        this.showCurrentStep();
    }

    /// <summary>
    /// Raycast to screen
    /// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.GetComponent<ButtonId>() )
			{
                buttonPressed = hit.collider.gameObject.GetComponent<ButtonId>();

                if (buttonPressed.who == "tutorial_prev")
                {
                    soundScript.PlaySound(2, false, 1.0f);
                    currentStep--;
                    this.showCurrentStep();
                }

                if (buttonPressed.who == "tutorial_next")
                {
                    soundScript.PlaySound(1, false, 1.0f);
                    currentStep++;
                    this.showCurrentStep();
                }
			}

		}

	}

    /// <summary>
    /// Stepping to 0 or 6 closes the tutorial: this panel is hidden and redirectView is shown. Any
    /// view not named Panel - Home is then sent tutorialCallback, which, under Unity's default send
    /// options, must have a receiver. currentStep stays out of range until Init resets it.
    /// </summary>
    private void showCurrentStep()
    {
        // Navigate back to originnal call
        if (currentStep < MIN_STEP || currentStep > MAX_STEP)
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
            NGUITools.SetActiveSelf(redirectView, true);
            if (redirectView.name != "Panel - Home")
            {
                redirectView.SendMessage("tutorialCallback");
            }
            return;
        }

        // The image and counter both come from the step number. For example, step 3 selects sprite
        // bg_tutorial_step3 and shows 3 / 5.
        descriptionImage.spriteName = "bg_tutorial_step" + currentStep;

        pagination.text = currentStep + " / " + MAX_STEP;
        if (currentStep == 1)
        {
            descriptionContent.text = "There are some numbers. Each number " + "\u0003" +"represent the level of the block.";
        }

        if (currentStep == 2)
        {
            descriptionContent.text = "Tap on the block to move all " + "\u0003" + "around blocks together.";
        }

        if (currentStep == 3)
        {
            descriptionContent.text = "Two same level blocks can merge into one," + "\u0003" +" the next level number block will be created.";
        }

        if (currentStep == 4)
        {
            descriptionContent.text = "There are some cases of merging.";
        }

        if (currentStep == 5)
        {
            descriptionContent.text = "Can you reach block level 11 for 4x4 board, level 12 for 5x5 board?";
        }
    }
}
