// The host: it does the engine's part and no more. It loads the scene, runs frames of 1/60 s, reads
// a player's commands from standard input and prints the screen after each.
using System;
using System.Text;
using UnityEngine;

public static class Program
{
	const float FRAME = 1f / 60;

	public static void Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.txt";
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--prefs")
				prefs = args[i + 1];
		GameScene.Load(prefs);
		Run(2);
		Console.WriteLine(Screen());

		string line;
		while (!Host.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string argument = words.Length > 1 ? words[1] : "";
			float seconds = 2;
			switch (words[0])
			{
				case "tap":
				case "tile":
					GameObject target = words[0] == "tap" ? Find(argument) : Tile(argument);
					if (!target)
					{
						Console.WriteLine("nothing shown is " + argument);
						continue;
					}
					Host.Touch(target);
					break;
				case "blank": Host.Touch(null); break;
				case "back": Host.Back(); break;
				case "pause": Host.Pause(); break;
				case "quit": Host.Quit(); break;
				case "wait":
					if (!float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
						seconds = 2;
					break;
				default:
					Console.WriteLine("commands: tap X, tile N, blank, back, wait S, pause, quit");
					continue;
			}
			Run(seconds);
			if (!Host.HasQuit)
				Console.WriteLine(Screen());
		}
		Host.Quit();
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / FRAME) && !Host.HasQuit; i++)
			Host.Step(FRAME);
	}

	// The shown object whose ButtonId.who is the name, or else the shown object of that name.
	public static GameObject Find(string name)
	{
		GameObject named = null;
		foreach (GameObject go in Host.Walk())
		{
			if (go.GetComponent<ButtonId>() is ButtonId button && button.who == name)
				return go;
			if (go.name == name && !named)
				named = go;
		}
		return named;
	}

	public static GameObject Tile(string index)
	{
		Transform tile = GameBoard("ColliderTiles").FindChild(index);
		return tile && tile.gameObject.activeInHierarchy ? tile.gameObject : null;
	}

	static Transform GameBoard(string child) =>
		GameScene.uiRoot.transform.FindChild("Panel - Game").FindChild("GameBoard").FindChild(child);

	// Stands in for the renderer: each shown widget and button by its path, the mode and board
	// selectors by their x, then the board while it is shown.
	public static string Screen()
	{
		var screen = new StringBuilder("--- screen ---\n");
		Print(GameScene.uiRoot.transform, "", screen);
		if (GameBoard("BoardTiles").gameObject.activeInHierarchy)
			screen.Append(Board());
		return screen.ToString();
	}

	static void Print(Transform parent, string path, StringBuilder screen)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			GameObject go = parent.GetChild(i).gameObject;
			if (!go.activeSelf || parent.gameObject.name == "ColliderTiles" || (parent.gameObject.name == "BoardTiles" && int.TryParse(go.name, out _)))
				continue;
			string where = path + go.name;
			string shown = "";
			if (go.GetComponent<UILabel>() is UILabel label)
				shown += " \"" + label.text + "\"";
			if (go.GetComponent<UISprite>() is UISprite sprite)
				shown += " " + sprite.spriteName + (sprite.fillAmount < 1 ? " fill " + sprite.fillAmount.ToString("0.00") : "");
			if (go.name.EndsWith("Selector"))
				shown += " x " + go.transform.localPosition.x;
			if (go.GetComponent<UIPopupList>() is UIPopupList popup)
				shown += " " + popup.value;
			if (go.GetComponent<ButtonId>() is ButtonId button)
				shown += " [" + button.who + "]";
			else if (go.GetComponent<BoxCollider>())
				shown += " [" + go.name + "]";
			if (shown != "")
				screen.Append(where).Append(':').Append(shown).Append('\n');
			Print(go.transform, where + "/", screen);
		}
	}

	// The board as rows of tile levels read from the tiles' sprites, 0 where no tile is shown.
	public static string Board()
	{
		Transform tiles = GameBoard("BoardTiles");
		int count = 0;
		while (tiles.FindChild(count.ToString()))
			count++;
		int side = (int)Math.Sqrt(count);
		var board = new StringBuilder("board:\n");
		for (int i = 0; i < count; i++)
		{
			GameObject tile = tiles.FindChild(i.ToString()).gameObject;
			string level = tile.activeSelf ? tile.GetComponent<UISprite>().spriteName.Substring(5) : "0";
			board.Append(level.PadLeft(3)).Append(i % side == side - 1 ? "\n" : "");
		}
		return board.ToString();
	}
}
