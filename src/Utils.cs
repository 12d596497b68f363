/*
 * Static helpers for a Unity board game: they place and scale tiles on square 4x4, 5x5 or 6x6
 * grids, compute small integer sequences, write arrays to the console, and change game objects.
 * The GameObject helpers take an optional Hashtable. A "childName" entry in it sends the change to
 * that named child instead of the target. Each helper first passes the table through CleanArgs,
 * which turns null into an empty table and turns int or double values into floats.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

public static class Utils
{
	/// <summary>
	/// Cells are numbered row by row: the column is boardIndex % size and the row is boardIndex /
	/// size, using integer division. For example, on a 4x4 board index 6 is column 2, row 1, which
	/// gives (-226 + 296, 200 - 148) = (70, 52). Any other size, including a non-square one,
	/// returns Vector3.zero.
	/// </summary>
	public static Vector3 GetPosition(int boardIndex, int rowLength, int collength)
	{
		if (rowLength == 4 && collength == 4)
		{
			float startX = -226;
			float startY = 200;
			return new Vector3(startX + 148 * (boardIndex % 4), startY - boardIndex / 4 * 148);
		}
		else if (rowLength == 5 && collength == 5)
		{
			float startX = -238;
			float startY = 212;
			return new Vector3(startX + 117 * (boardIndex % 5), startY - boardIndex / 5 * 117);
		}
		else if (rowLength == 6 && collength == 6)
		{
			float startX = -248;
			float startY = 223;
			return new Vector3(startX + 98 * (boardIndex % 6), startY - boardIndex / 6 * 98);
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// The scale shrinks as the grid grows, so tiles still fit in the same area. Unlisted sizes
	/// keep Vector3.one.
	/// </summary>
	public static Vector3 GetScale(int rowLength, int colLength)
	{
		if (rowLength == 4 && colLength == 4)
		{
			return new Vector3(0.97f, 0.97f);
		}
		else if (rowLength == 5 && colLength == 5)
		{
			return new Vector3(0.77f, 0.77f);
		}
		else if (rowLength == 6 && colLength == 6)
		{
			return new Vector3(0.64f, 0.64f);
		}
		return Vector3.one;
	}

	/// <summary>
	/// Only strictly positive entries are counted, so zeros and negatives are skipped.
	/// </summary>
	public static int CountValid(int[] arrays)
	{
		int count = 0;
		foreach (var array in arrays)
		{
			if (array > 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The recursion stops at 1 and 2, so Fibonacci(5) = 5.
	/// </summary>
	public static int Fibonacci(int value)
	{
		return value == 1 || value == 2 ? 1 : Fibonacci(value - 1) + Fibonacci(value - 2);
	}

	/// <summary>
	/// Each step adds value - 1, so the result is 1 + value*(value-1)/2. For example,
	/// IncreaseSequence(4) = 3 + 2 + 1 + 1 = 7.
	/// </summary>
	public static int IncreaseSequence(int value)
	{
		return value == 1 ? 1 : value - 1 + IncreaseSequence(value - 1);
	}
	
	public static void LogArray(string[] arrays)
	{
		string log = string.Empty;
		foreach (var array in arrays)
		{
			log = log + array + " ";
		}
		Debug.Log(log);
	}

	public static void LogIntArray(int[] arrays)
	{
		string log = string.Empty;
		for (int i=0; i<arrays.Length; ++i)
		{
			log = log + arrays[i].ToString() + " ";
			// A line break follows every fourth value, so a 16-cell board prints as four rows.
			// Arrays of four or fewer values stay on one line.
			if (i%4==3 && arrays.Length > 4)
				log += "\n";
		}
		Debug.Log(log);
	}
	
	public static void LogMultiIntArray(int[,] a)
	{
        // GetUpperBound returns the last index, not the length, which is why the loops below use
        // <=.
        int row = a.GetUpperBound(0);
        int col = a.GetUpperBound(1);

		string log = string.Empty;
        for (int i=0; i <= row; i++)
        {
            for (int j=0; j <= col; j++)
            {
				int item = a[i, j];
				log = log + item.ToString() + " ";
			}
			log += "\n";
		}
		Debug.Log(log);
	}

	public static int FindIndex(string[] arrays, string value)
	{
		for (int i = 0; i < arrays.Length; ++i)
	  	{
			if (arrays[i] == value)
			{
				return i;
			}
		}
		return -1;
	}

	public static void SetColliderStatus(GameObject target, bool status, Hashtable args=null)
	{
		args = CleanArgs(args);
		
		BoxCollider collider = null;
		if (args.Contains("childName"))
		{
			collider = target.transform.FindChild(args["childName"].ToString()).gameObject.GetComponent<BoxCollider>();
		}
		else
		{
			collider = target.GetComponent<BoxCollider>();
		}	

		// A Unity object tests false when the component is missing, so the enable step is then
		// skipped.
		if (collider)
		{
			collider.enabled = status;
		}
	}

	public static void SetStatus(GameObject target, bool status, Hashtable args = null)
	{
		args = CleanArgs(args);
		
		GameObject gameObj = null;
		if (args.Contains("childName"))
		{
			gameObj = target.transform.FindChild(args["childName"].ToString()).gameObject;
		}
		else
		{
			gameObj = target;
		}	
		
		if (gameObj)
		{
			gameObj.SetActive(status);
		}
	}

	public static void SetPosition(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		
		Vector3 newPos = target.transform.localPosition;
		if (args.Contains("x"))
		{
			// This unboxing cast relies on CleanArgs having already turned int and double values
			// into float.
			newPos.x = (float) args["x"];
		}
		
		if (args.Contains("y"))
		{
			newPos.y = (float) args["y"];
		}
		
		target.transform.localPosition = newPos;
	}

	public static void SetText(GameObject target, string text, Hashtable args = null)
	{
		args = CleanArgs(args);
		
		UILabel label = null;
		if (args.Contains("childName"))
		{
			label = target.transform.FindChild(args["childName"].ToString()).gameObject.GetComponent<UILabel>();
		}
		else
		{
			label = target.GetComponent<UILabel>();
		}	
		
		if (label)
		{
			label.text = text;
		}
		else
		{
			Debug.LogWarning("Utils: can not get the UILabel from the passing game object");
		}
	}
	
	public static void SetSprite(GameObject target, string spriteName, Hashtable args = null)
	{
		args = CleanArgs(args);
		
		UISprite sprite = null;
		if (args.Contains("childName"))
		{
			sprite = target.transform.FindChild(args["childName"].ToString()).gameObject.GetComponent<UISprite>();
		}
		else
		{
			sprite = target.GetComponent<UISprite>();
		}	
		
		if (sprite)
		{
			sprite.spriteName = spriteName;
		}
		else
		{
			Debug.LogWarning("Utils: can not get the UISprite from the passing game object");
		}
	}

	/// <summary>
	/// The from and to values must be valid indexes. Passing equal indexes leaves the list
	/// unchanged.
	/// </summary>
	public static void SwapList(List<int> list, int from, int to)
	{
		int tmp = list[from];
		list[from] = list[to];
		list[to] = tmp;
	}

	public static Hashtable CleanArgs(Hashtable args)
	{
		if (args == null)
		{
			return new Hashtable();
		}
		
		Hashtable hashClone = new Hashtable(args.Count);
		Hashtable cleanHash = new Hashtable(args.Count);
		
		foreach (DictionaryEntry entry in args)
		{
			hashClone.Add(entry.Key, entry.Value);
		}
		
		// The loop walks the copy because writing to args while enumerating it would break that
		// enumeration.
		foreach (DictionaryEntry entry in hashClone)
		{
			if (entry.Value.GetType() == typeof(int))
			{
				int intValue = (int) entry.Value;
				float floatValue = intValue;
				// The conversion is written back into the caller's own table, not just into the
				// result.
				args[entry.Key] = floatValue;
			}

			if (entry.Value.GetType() == typeof(double))
			{
				double dValue = (double) entry.Value;
				float fValue = (float) dValue;
				args[entry.Key] = fValue;
			}
		}
		
		// Keys become strings so that lookups such as "childName" match. Two keys with the same
		// string form make Add throw.
		foreach (DictionaryEntry entry in args)
			cleanHash.Add(entry.Key.ToString(), entry.Value);
		
		args = cleanHash;
		
		return args;
	}
}
