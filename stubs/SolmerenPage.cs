// Stand-in for the SOLMEREN community page that hosts the web player build (a plain sign-in stand-in):
// the game reaches it through Application.ExternalCall("SOLMEREN.…") and it answers, like the page's
// script, by SendMessage to the GameObject named SocialManager at the start of the next frame. The
// accounts it knows are listed in solmeren-accounts.txt beside it, a "name:password" a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class SolmerenPage
{
	const int allowedMisses = 3;
	static readonly List<KeyValuePair<string, string>> answers = new List<KeyValuePair<string, string>>();
	static string user;
	static int misses;

	// The score messages the game recorded with the page.
	public static readonly List<string> scores = new List<string>();

	internal static void Reset()
	{
		answers.Clear();
		scores.Clear();
		user = null;
		misses = 0;
	}

	internal static void Call(string function, object[] args)
	{
		switch (function)
		{
			case "SOLMEREN.GetLoginStatus":
				Answer("SetLoginStatus", user != null ? "success: " + user : "error: not logged in");
				break;
			case "SOLMEREN.ProfileLogin":
				Login((string)args[0], (string)args[1]);
				break;
			case "SOLMEREN.ProfileRegister":
				Answer("RegisterComplete", "error: registration is closed");
				break;
			case "SOLMEREN.ProfileRecordScore":
				scores.Add((string)args[0]);
				Answer("RecordScoreComplete", "success");
				break;
			case "SOLMEREN.ProfileKeepAlive":
				break;
			default:
				Debug.LogWarning("The page has no function " + function);
				break;
		}
	}

	// After three misses the account locks.
	static void Login(string name, string password)
	{
		string[] accounts = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "solmeren-accounts.txt"));
		if (misses >= allowedMisses)
		{
			Answer("LoginComplete", "error: locked");
		}
		else if (accounts.Contains(name + ":" + password))
		{
			user = name;
			Answer("LoginComplete", "success: " + name);
		}
		else
		{
			misses++;
			Answer("LoginComplete", "error: incorrect");
		}
	}

	static void Answer(string method, string status) { answers.Add(new KeyValuePair<string, string>(method, status)); }

	internal static void Deliver()
	{
		if (answers.Count == 0) return;
		GameObject target = GameObject.Find("SocialManager");
		foreach (KeyValuePair<string, string> answer in answers.ToList())
		{
			if (target != null) target.SendMessage(answer.Key, answer.Value);
			else Debug.LogWarning("The page found no SocialManager for " + answer.Key);
		}
		answers.Clear();
	}
}
