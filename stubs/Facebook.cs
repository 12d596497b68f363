// Stand-in for the Facebook SDK, a sign-in service: a plain stand-in. Login always succeeds; each
// request prints what it would send and calls back at once, as a dialog closed at once would.
using System;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isGameShown);

	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		POST,
	}
}

public class FBResult
{
	public FBResult(string text)
	{
		Text = text;
	}

	public string Text { get; }
}

public static class FB
{
	// No token is cached: each start of the game begins logged out.
	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity, string authResponse = null)
	{
		IsLoggedIn = false;
		onInitComplete();
	}

	public static bool IsLoggedIn { get; private set; }

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		IsLoggedIn = true;
		Console.WriteLine("[facebook] login: " + scope);
		callback(new FBResult("logged in"));
	}

	public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients,
		string data, string title, Facebook.FacebookDelegate callback)
	{
		Console.WriteLine("[facebook] app request: " + message);
		callback(new FBResult("request sent"));
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
		string picture, string mediaSource, string actionName, string actionLink, string reference,
		string[] actions, string privacy)
	{
		Console.WriteLine("[facebook] feed: " + linkName + " | " + linkCaption + " | " + link + " | " + picture);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm form)
	{
		Console.WriteLine("[facebook] " + method + " " + query + ": " + string.Join(", ", form.fields));
		callback(new FBResult("posted"));
	}
}
