using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh scene from the host's builder, driven by frames and touches as a player would.
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = System.IO.Path.GetTempFileName();
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(output);
		Console.SetError(TextWriter.Null);
		UnityEngine.Random.InitState(7);
		GameScene.Load(prefs);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	protected static T On<T>() => Camera.main.GetComponent<T>();

	protected static GameManager Game => Path("Panel - Game").GetComponent<GameManager>();

	protected static GameObject Path(string path)
	{
		Transform at = GameScene.uiRoot.transform;
		foreach (string name in path.Split('/'))
			at = at.FindChild(name);
		return at.gameObject;
	}

	protected static bool Shown(string path) => Path(path).activeInHierarchy;

	protected static string Text(string path) => Path(path).GetComponent<UILabel>().text;

	protected static string Sprite(string path) => Path(path).GetComponent<UISprite>().spriteName;

	protected static void Tap(string who, float seconds = 2)
	{
		GameObject target = Program.Find(who);
		Assert.True(target, who + " is not shown");
		Host.Touch(target);
		Program.Run(seconds);
	}

	protected static void Tile(int index, float seconds = 2)
	{
		Host.Touch(Program.Tile(index.ToString()));
		Program.Run(seconds);
	}

	// The levels the tiles show, read as the host's screen does.
	protected static int[] Board() =>
		Program.Board().Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(int.Parse).ToArray();

	// Saves a game through SettingManager and continues it from the home panel.
	protected static void Continue(GameManager.GameMode mode, GameManager.BoardType type, int score, params int[] boards)
	{
		Program.Run(0.1f);
		On<SettingManager>().saveGame(new GameInfo { gameMode = mode, boardType = type, score = score, move = 1, boards = boards });
		Tap("play_home");
		Tap("continue");
	}

	protected static int[] Cells(int length, params int[] pairs)
	{
		var cells = new int[length];
		for (int i = 0; i < pairs.Length; i += 2)
			cells[pairs[i]] = pairs[i + 1];
		return cells;
	}
}
