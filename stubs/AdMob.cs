// Stand-in for the AdMob plug-in, an ad service: a plain stand-in that prints the banner's state.
using System;
using UnityEngine;

public enum AdGender { }

public enum AdMonth { }

public class AdMobPlugin : MonoBehaviour
{
	public void Show() => Console.WriteLine("[admob] banner shown");

	public void Hide() => Console.WriteLine("[admob] banner hidden");
}
