using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour {
	private enum AfterLoginCallback{
		none,
		shareScore
	};

	///  global variables
	//  create new instant menu manager object
	private MenuManager menuManager;
	
	//  create new instant score manager object
	private ScoreManager scoreManager;

	//  create new instant game manager object
	private GameManager gameManager;

	//  facebook ids passed to the app request dialog
	private string[] gameFBIDs;

	//  caches screenshot image on memory instead read it from path on each time 
	//  share a snapshot on facebook
	private byte[] screenshot;

	//  defines which action is to be performed after the login
	private AfterLoginCallback loginCallback;

	///
	///  private methods

	//  called once on the inits
	//  initialize the facebook manager
	private void Awake(){
		// The menu, score and game managers are read from this object, so they must share its
		// GameObject.
		FB.Init(SetInit, OnHideUnity, null);
		menuManager = gameObject.GetComponent<MenuManager>();
		gameManager = menuManager.gamePanel.GetComponent<GameManager>();
		scoreManager = gameObject.GetComponent<ScoreManager>();
	}

	//  called in the step after Awake()
	private void Start(){
	}

	//  called when the facebook sdk is initialized
	private void SetInit(){
		//  enable the facebook manager once the sdk is ready
		enabled = true;
	}

	//  the remarkable statements to watch here is:
	//  	Time.timeScale = 0;
	//  	Time.timeScale = 1;
	//  when the facebook dialog or browser is shown the game is paused
	//  and resumed again when the game is shown
	private void OnHideUnity(bool isGameShown){
		// The game is paused while a Facebook dialog covers it and resumed when it returns.
		if (!isGameShown){
			Time.timeScale = 0;
		}else{
			Time.timeScale = 1;
		}
	}

	//  try to authorize user to logon on facebook
	//  present the login dialog on facebook
	public void login(Facebook.FacebookDelegate callback = null){
		// If the user is already logged in, nothing happens and the callback is not called.
		if (!FB.IsLoggedIn){
			if (callback == null){
				FB.Login("publish_actions", LoginCallback);
			}else{
				FB.Login("publish_actions", callback);
			}
		}else{
			//  leave empty because this situation
			//  almost does not happen
		}
	}
	
	//  called after user tap look in on login dialog
	//  you can test the result here to know user login successfully or not
	private void LoginCallback(FBResult result){
		Debug.Log(result.Text);
		if (FB.IsLoggedIn){
			Debug.Log("login successfully");
		}else{
			Debug.Log("User cancelled login");
		}
	}

	//  show dialog to user to choose which friend to invite
	//  then send the app request
	public void inviteFriend(FBResult result = null){
		// A null result means a direct call, which starts a login that calls back here. A non-null
		// result means login has returned, and it stops if login failed.
		if (!FB.IsLoggedIn && result == null){
			login(inviteFriend);
			return;
		}
		if (!FB.IsLoggedIn && result != null)
			return;

		Debug.Log("sending app request");

		//  for the best user experience we would better
		//  not allow user to click on the buttons that may make sudden unnormal result
		//  while the invite friend dialog is being presented
		menuManager.showHomeLoading();

		// The exclude list is never null; it holds a single empty id until real ids are set.
		if (gameFBIDs == null){
			gameFBIDs = new string[]{string.Empty};
		}
		Debug.Log("gameFBIDs length = " + gameFBIDs.Length);
		FB.AppRequest(
				"Come to play this great game with me!",
				null,
				//  no filter on the friend selection
				string.Empty,
				//  ids excluded from the friend selection
				gameFBIDs,
				default(int?),
				//  data sent along with the request
				string.Empty,
				//  title of the dialog
				string.Empty,
				InviteFriendCallback);
	}
	
	//  called after the invitation sended
	private void InviteFriendCallback(FBResult result){
		// This closes the loading overlay shown before the dialog, whatever the result.
		menuManager.hideHomeLoading(); // reset loading after the invite dialog is closed
		Debug.Log("invite friends callback");
		Debug.Log(result.Text);
	}

	//  share a feed on the user's facebook wall
	//  this is the same process with invite friend
	public void shareHome(FBResult result = null){
		if (!FB.IsLoggedIn && result == null){
			login(shareHome);
			return;
		}
		if (!FB.IsLoggedIn && result != null)
			return;
		FB.Feed(
			//	who to be recieve this feed, optional field
			string.Empty,
			//	link to the game page
			"https://www.facebook.com/appcenter/YOUR_APP_ID",
			//	title of the feed
			"Checkout and play this great board game with me",
			//	message of the feed 
			"Tap on the blank space to move all cross-based blocks together, " +
			"the two same level blocks will merge into one.",
			//  goes with link above
			string.Empty,
			//	picture of the feed
			"https://cdn.example/images/magnet_tile_home.png",
			string.Empty, // name of the link
			string.Empty, // capition of the link
			string.Empty, // description of the link
			string.Empty, // object id of the link
			null, // null or a list of the actions
			null); // null or string to show the feed on audiences ( example: friends only )
	}

	//  share the score screenshot as a photo on the user's facebook wall
	//  this is the same process with invite friend
	public void shareScore(FBResult result = null){
		if (!FB.IsLoggedIn && result == null){
			login(shareScore);
			return;
		}
		if (!FB.IsLoggedIn && result != null)
			return;

		// This shares the last screenshot taken by saveScreenshot.
		if (screenshot != null){
			menuManager.showHomeLoading();
			//	form data carrying the screenshot and the message
			WWWForm form = new WWWForm();
			form.AddBinaryData("source", screenshot, "MagnetBlocksScore.png");
			//	the message posted with the photo
			form.AddField("message", "I 've just scored " + scoreManager.currentScore.ToString("#,##0") + 
			              " points for playing game Magnet Blocks at https://www.facebook.com/appcenter/YOUR_APP_ID");
			//	post the photo to the user's own wall
			FB.API("me/photos", Facebook.HttpMethod.POST, ShareCallback, form);
		}
	}

	//  take the screenshot and keep it in memory for later sharing
	public void saveScreenshot(){
		StartCoroutine(takeScreenshot(.6f));
	}

	//  wait for the screen to be rendered then encode it to png format
	//  then store it into a variable for other facebook share to use
	private IEnumerator takeScreenshot(float waitTime = 0f){
		//	some time to wait or the screenshot may miss the UI
		yield return new WaitForSeconds(waitTime);
        // ReadPixels needs the frame fully rendered, so capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();

				// The ad is shown only for the capture so it appears in the shared image.
				gameManager.showScreenshotAd();

				int width = Screen.width;
				int height = Screen.height;
				var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
				tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
				tex.Apply();

				screenshot = tex.EncodeToPNG();
				Destroy(tex);

				gameManager.hideScreenshotAd();
	}

	//  called after share screenshot finish
	private void ShareCallback(FBResult result){
		menuManager.hideHomeLoading();
	}
}
