/*
 * Holds a player's high score and star count as plain fields.
 */
using UnityEngine;

public class ScoreModel
{
	public float highScore;
	public int stars;
}
