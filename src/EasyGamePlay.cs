/*
 * NormalGamePlay variant whose constructor only raises maxMerge to 99, after the base constructor
 * has run.
 */
using UnityEngine;

public class EasyGamePlay : NormalGamePlay {
	public EasyGamePlay(GameManager gameManagerObject, GameInfo gameInfo) : base(gameManagerObject, gameInfo){
		maxMerge = 99;
	}
}
