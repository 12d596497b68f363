/*
 * Best scores are kept under keys built from the enum names, such as highScore_EASY_FOUR4x4, and
 * are saved whether or not Play Games is signed in. Scores and achievements go to Social only when
 * isEnableGPG is set and the local user is authenticated. Achievement ids are a prefix plus each
 * step value the input reaches, and a PlayerPrefs mark for each id stops it from being sent twice.
 */
using UnityEngine;

/// <summary>
/// Keeps the best score per mode and board in PlayerPrefs and, with Play Games on and signed in,
/// reports scores and achievements through Social. Each achievement is reported once.
/// </summary>
public class ScoreManager : MonoBehaviour {
	private const string HIGH_SCORE_KEY = "highScore_";
	private const string REPORTED_KEY = "achievement_";
	private const string HARD_MODE_ACHIEVEMENT = "achievement_hard_mode";

	// The values at which each achievement is earned.
	private static readonly int[] COMBO_STEPS = {2, 3, 4};
	private static readonly int[] SCORE_STEPS = {1000, 10000, 100000};
	private static readonly int[] TILE_STEPS = {7, 9, 11, 13};

	public bool isEnableGPG;
	public int currentScore;

	public void submitScore (int score, GameManager.GameMode gameMode, GameManager.BoardType boardType) {
		currentScore = score;
		// The test is strictly greater, so an equal score leaves the stored best, and an unset key
		// reads 0.
		if (score > getHighScore (gameMode, boardType)) {
			PlayerPrefs.SetInt (HIGH_SCORE_KEY + gameMode + "_" + boardType, score);
		}
		if (isSignedIn ()) {
			Social.ReportScore (score, getLeaderboardId (gameMode, boardType), onReported);
		}
	}

	public int getHighScore (GameManager.GameMode gameMode, GameManager.BoardType boardType) {
		return PlayerPrefs.GetInt (HIGH_SCORE_KEY + gameMode + "_" + boardType, 0);
	}

	public void unlockHardMode () {
		reportAchievement (HARD_MODE_ACHIEVEMENT);
	}

	public void unlockComboAchivement (int mergeCount) {
		unlockSteps ("achievement_combo_", COMBO_STEPS, mergeCount);
	}

	public void unlockScoreAchivement (int score) {
		unlockSteps ("achievement_score_", SCORE_STEPS, score);
	}

	public void unlockTileAchivement (int tileLevel) {
		unlockSteps ("achievement_tile_", TILE_STEPS, tileLevel);
	}

	public void showSpecificLeaderBoard (GameManager.GameMode gameMode, GameManager.BoardType boardType) {
		// This needs Social.Active to be a GPGSocial; the cast fails on any other platform.
		if (isSignedIn ()) {
			((GPGSocial)Social.Active).ShowLeaderboardUI (getLeaderboardId (gameMode, boardType));
		}
	}

	private string getLeaderboardId (GameManager.GameMode gameMode, GameManager.BoardType boardType) {
		return "leaderboard_" + gameMode + "_" + boardType;
	}

	private bool isSignedIn () {
		return isEnableGPG && Social.localUser.authenticated;
	}

	private void unlockSteps (string prefix, int[] steps, int value) {
		// Every step reached is reported, not only the highest: a score of 15000 gives
		// achievement_score_1000 and achievement_score_10000.
		foreach (int step in steps) {
			if (value >= step) {
				reportAchievement (prefix + step);
			}
		}
	}

	private void reportAchievement (string achievementId) {
		// The mark is written only after the sign-in check, so an achievement earned while signed
		// out is not marked and is sent by a later call made while signed in.
		if (!isSignedIn () || PlayerPrefs.GetInt (REPORTED_KEY + achievementId, 0) == 1) {return;}
		PlayerPrefs.SetInt (REPORTED_KEY + achievementId, 1);
		Social.ReportProgress (achievementId, 100.0, onReported);
	}

	private void onReported (bool result) {
		Debug.Log ("ScoreManager: reported = " + result);
	}
}
