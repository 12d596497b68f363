using UnityEngine;

/// <summary>
/// One board cell's tile, named by its cell index. It reads the board array it shares with the game
/// play, so after each move it shows what the board holds in its cell, and hides at level 0.
/// </summary>
public class GameTile : MonoBehaviour {
	// A slide ends before the game's 0.2 s move does.
	private const float MOVE_TIME = 0.15f;

	public EffectCollection effectCollection;

	private int[] boards;
	private int colLength;
	private int rowLength;
	private int index;
	private Vector3 cellPosition;
	private Vector3 slideTarget;
	private float slideTime;

	public void setData(int[] boards, int colLength, int rowLength) {
		this.boards = boards;
		this.colLength = colLength;
		this.rowLength = rowLength;
	}

	public void setTile(int level) {
		Utils.SetSprite(gameObject, "tile_" + level.ToString());
	}

	public void setPosition(int index) {
		this.index = index;
		cellPosition = Utils.GetPosition(index, rowLength, colLength);
		transform.localPosition = cellPosition;
		transform.localScale = Utils.GetScale(rowLength, colLength);
	}

	// A new tile appears in its cell.
	public void show() {
		slideTime = 0;
		transform.localPosition = cellPosition;
		refresh();
	}

	// Slides toward the cell at index, then stands in its own cell again.
	public void moveTo(int index) {
		slideTarget = Utils.GetPosition(index, rowLength, colLength);
		slideTime = MOVE_TIME;
	}

	public void changeTo(bool isMerged) {
		refresh();
		if (isMerged) {
			effectCollection.playAtPos(cellPosition);
		}
	}

	void Update() {
		if (slideTime <= 0) {return;}
		slideTime -= Time.deltaTime;
		if (slideTime > 0) {
			transform.localPosition = Vector3.Lerp(slideTarget, cellPosition, slideTime / MOVE_TIME);
			return;
		}
		transform.localPosition = cellPosition;
		refresh();
	}

	private void refresh() {
		setTile(boards[index]);
		gameObject.SetActive(boards[index] > 0);
	}
}
