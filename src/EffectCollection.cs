/*
 * Keeps a pool of particle effects split into tiers, one tier per entry in effects, and draws from
 * higher tiers when effects are requested in quick succession. createList fills the pool once. It
 * reuses container children named prefab name plus index, or instantiates new ones, and stops each
 * system. getEffectObject uses the time between calls to pick the tier and returns an idle object
 * in it, or the one that has played longest. playAtPos restarts that object at a position.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCollection : MonoBehaviour {
	[System.Serializable]
	public class EffectObject {
		public GameObject effect;
		public int number;
	}

	public GameObject container = null;
	public List<EffectObject> effects = new List<EffectObject> ();
	public int effectLevel = 1;
	public float speedTime = 0.5f;
	/// <summary>
	/// Flat pool in effects order; tier n spans from the sum of the first n-1 counts up to the sum
	/// of the first n.
	/// </summary>
	protected List<GameObject> lists;

	private float previousTime;
	private int speedCount = 1;

	public void createList() {
		if (this.lists == null) {
			this.lists = new List<GameObject>();
			foreach (EffectObject effect in this.effects) {
				for (int i=0; i<effect.number; i++) {
					GameObject effectObject;
					if (this.container != null) {
						Transform childObject = container.transform.FindChild(effect.effect.name + i.ToString());
						if (childObject != null) {
							effectObject = childObject.gameObject;
						} else {
							effectObject = (GameObject)Instantiate(effect.effect);
							effectObject.name = effect.effect.name + i.ToString();
							effectObject.transform.parent = this.container.transform;
						}
					} else {
						effectObject = (GameObject)Instantiate(effect.effect);
						effectObject.name = effect.effect.name + i.ToString();
					}
					// Each pooled system starts stopped, so getEffectObject treats it as free.
					effectObject.particleSystem.Stop();
				
					this.lists.Add(effectObject);
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		this.createList ();	
	}

	public void setContainer(GameObject container) {
		this.container = container;
	}

	public void setSize(float ratio) {
		if (this.lists == null) {
			this.createList();	
		}

		foreach (GameObject gameObject in this.lists) {
			// Multiplies the start size, so two calls with 0.5 leave a quarter of the size.
			gameObject.particleSystem.startSize *= ratio;
		}
	}
	
	public void playAtPos(Vector3 position) {
		GameObject gameObject = this.getEffectObject ();
		if (!gameObject.particleSystem.isStopped) {
			gameObject.particleSystem.Stop();
		}
		gameObject.transform.localPosition = position;
		gameObject.particleSystem.Play ();
	}
	
	public void stopAll() {
		foreach (GameObject gameObject in this.lists) {
			gameObject.particleSystem.Stop();
		}
	}
	
	public GameObject getEffectObject() {
		// A gap longer than speedTime resets to tier 1. Otherwise the call count grows, and the
		// tier rises once the count passes the size of all tiers so far, stopping at the last
		// tier. With counts 3 and 2, the fourth quick call has count 4 > 3 and moves to tier 2.
		if (Time.time - this.previousTime > speedTime) {
			this.effectLevel = 1;
			this.speedCount = 1;
		} else {
			this.speedCount += 1;
			if (this.speedCount > this.getTotalNumber(this.effectLevel) && this.effectLevel != this.effects.Count) {
				this.effectLevel += 1;
			}
		}
		this.previousTime = Time.time;
		
		int findIndex = 0;
		float maxTime = 0;		
		int startIndex = 0;
		int increment = this.effects [0].number;
		if (this.effectLevel > 1) {
			startIndex = this.getTotalNumber(this.effectLevel - 1);
			findIndex = startIndex;
			increment = this.getTotalNumber(this.effectLevel);
		} 
		 
		// increment is the tier's end index, so tier 2 of counts 3 and 2 scans indexes 3 and 4.
		for (int i = startIndex; i < increment; i++) {
			if (this.lists[i].particleSystem.isPaused || this.lists [i].particleSystem.isStopped) {
				return this.lists [i];
			} 
			
			// When every slot is busy, the one with the largest playback time is reused.
			if (this.lists [i].particleSystem.time > maxTime) {
				maxTime = this.lists [i].particleSystem.time;
				findIndex = i;
			}
		}
		
		// If no slot in the tier has time above 0, the tier's first slot is returned.
		return this.lists[findIndex];
	}
	
	private int getTotalNumber(int level) {
		int totalNumber = 0;
		for (int i=0; i<level; i++) {
			totalNumber += this.effects[i].number;
		}
		return totalNumber;
	}
}
