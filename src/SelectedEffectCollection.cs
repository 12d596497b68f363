/*
 * Shows UI feedback for selected and merged blocks, plus a stacked combo notification. createList
 * fills the pool once. It reuses container children named prefab name plus index, or instantiates
 * new ones; new notification layers get depth, scale tweens and chained finish callbacks, then
 * start inactive. playAtPos spawns short-lived copies of the first two effect prefabs, sized by
 * the board dimensions from setData, and each copy is destroyed when its tween finishes.
 * playNotification starts layer 0, its finish starts the other layers, and the finish of layer 2
 * hides them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectedEffectCollection : MonoBehaviour {
	[System.Serializable]
	public class EffectObject {
		public GameObject effect;
		public int number;
	}
	
	public GameObject container = null;
	public List<EffectObject> effects = new List<EffectObject> ();
	protected List<GameObject> lists;
	/// <summary>
	/// playAtPos checks only square sizes 4, 5 and 6; other sizes keep the prefab's own tween range
	/// and scale.
	/// </summary>
	private int mRowLength;
	private int mColLength;
	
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
							
							// Layers stack by index: index 0 gets depth 10, index 1 depth 9, index
							// 2 depth 8.
							if(effect.effect.name == "notification") {
								effectObject.transform.localPosition = new Vector3(0f,100);
								UISprite sprite = effectObject.GetComponent<UISprite>();
								sprite.depth = 10 - i;
								
								TweenScale tweenScale = effectObject.GetComponent<TweenScale>();
								
								// Layer 0 eases in without its alpha tween and, when finished,
								// starts the others. Layers 1 and 2 grow from 1.3 to 1.7 and to
								// 2.5 over one second, and the finish of layer 2 hides every
								// layer.
								if(i == 0) {
									tweenScale.method = UITweener.Method.EaseIn;
									tweenScale.AddOnFinished(new EventDelegate(this, "onFinishedNotificationMainTween"));
									
									TweenAlpha tweenAlpha = effectObject.GetComponent<TweenAlpha>();
									tweenAlpha.enabled = false;
								}
								if(i == 1) {
									tweenScale.from = new Vector3(1.3f, 1.3f);
									tweenScale.to = new Vector3(1.7f, 1.7f);
									tweenScale.duration = 1;
								}
								if(i == 2) {
									tweenScale.from = new Vector3(1.3f, 1.3f);
									tweenScale.to = new Vector3(2.5f, 2.5f);
									tweenScale.duration = 1;
									
									tweenScale.AddOnFinished(new EventDelegate(this, "onFinishedNotificationSubTween"));
								}
							} else {
								effectObject.transform.localPosition = Vector3.zero;										
							}
							effectObject.transform.localScale = Vector3.one;
							// New objects start inactive and become visible only through
							// playNotification or the main tween callback.
							Utils.SetStatus(effectObject, false, null);
						}
					} else {
						effectObject = (GameObject)Instantiate(effect.effect);
						effectObject.transform.localScale = new Vector3(1f, 1f);
						effectObject.name = effect.effect.name + i.ToString();
					}
					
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
	
	public void setData(int rowLength, int colLength) {
		this.mRowLength = rowLength;
		this.mColLength = colLength;
	}
	
	public void playAtPos(Vector3 position, bool isMerged, int activityCount) {
		// An activityCount above 0 adds a main block. isMerged true returns before the ghost block
		// is made. An activityCount of 0 tints the ghost with color 255,128,128.
		if(activityCount > 0) {
			GameObject mainBlock = (GameObject)Instantiate(this.effects[0].effect);
			mainBlock.transform.parent = this.container.transform;
			mainBlock.transform.localPosition = position;
			
			UISprite sprite = mainBlock.GetComponent<UISprite>();
			sprite.depth = 4;
			
			
			TweenScale tween = mainBlock.GetComponent<TweenScale>();
			if(this.mRowLength == 5 && this.mColLength == 5) {
				tween.from = new Vector3(0.8f, 0.8f);
				tween.to = new Vector3(1.35f, 1.35f);
			} else if(this.mRowLength == 6 && this.mColLength == 6) {
				tween.from = new Vector3(0.6f, 0.6f);
				tween.to = new Vector3(1.0f, 1.0f);
			}
			
			// onFinishedTween destroys whichever object's tween just finished, found through
			// UITweener.current, so each spawned copy removes itself.
			tween.AddOnFinished(new EventDelegate(this, "onFinishedTween"));
		}
		
		Debug.Log("isMerge = " + isMerged);
		if(isMerged == true) {
			return;
		}
		
		GameObject ghostBlock = (GameObject)Instantiate(this.effects[1].effect);
		ghostBlock.transform.parent = this.container.transform;
		ghostBlock.transform.localPosition = position;
		
		if(this.mRowLength == 4 && this.mColLength == 4) {
			ghostBlock.transform.localScale = Vector3.one;
		} else if(this.mRowLength == 5 && this.mColLength == 5) {
			ghostBlock.transform.localScale = new Vector3(0.8f, 0.8f);
		} else if(this.mRowLength == 6 && this.mColLength == 6) {
			ghostBlock.transform.localScale = new Vector3(0.7f, 0.7f);
		}
		
		UISprite ghostSprite = ghostBlock.GetComponent<UISprite>();
		if(activityCount == 0) {
			ghostSprite.color = new Color32(255, 0x80, 0x80, 255);
		}
		// Ghost depth 3 sits under the main block's depth 4.
		ghostSprite.depth = 3;
		
		
		TweenAlpha ghostTween = ghostBlock.GetComponent<TweenAlpha>();
		ghostTween.AddOnFinished(new EventDelegate(this, "onFinishedTween"));
	}
	
	void onFinishedTween() {
		Destroy(UITweener.current.gameObject);
	}
		
	public void playNotification(int mergeCount) {
		// Every layer gets the sprite bg_title_combo_ plus the count, so 3 gives bg_title_combo_3,
		// resized to pixel size. Only layer 0 is shown and restarted here.
		for (int i=0; i<this.lists.Count; i++) {
			UISprite sprite = this.lists[i].GetComponent<UISprite>();
			sprite.spriteName = "bg_title_combo_" + mergeCount.ToString();
			sprite.MakePixelPerfect();
			
			TweenScale tween = this.lists[i].GetComponent<TweenScale>();
			if(i == 0) {
				NGUITools.SetActiveSelf(this.lists[i], true);
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
	
	private void onFinishedNotificationMainTween() {
		// Starts at index 1 because layer 0 has just finished. Scale and alpha tweens are reset so
		// a repeated combo replays from the start.
		for (int i=1; i<this.lists.Count; i++) {
			NGUITools.SetActiveSelf(this.lists[i], true);
			
			TweenScale tween = this.lists[i].GetComponent<TweenScale>();
			tween.ResetToBeginning();
			tween.PlayForward();
			
			TweenAlpha tweenAlpha = this.lists[i].GetComponent<TweenAlpha>();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
		}
	}
	
	private void onFinishedNotificationSubTween() {
		for (int i=0; i<this.lists.Count; i++) {
			NGUITools.SetActiveSelf(this.lists[i], false);
		}
	}
}
