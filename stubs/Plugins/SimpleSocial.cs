// Stand-in of the SimpleSocial plug-in (sign-in, leaderboards, sharing, Facebook page): a local player, logged.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SimpleSocial
{
	static bool _signedIn;
	static Dictionary<string, int> _bestScores = new Dictionary<string, int>();

	public static event Action<bool> ShareDialogClosed;

	public static bool IsSignedIn
	{
		get { return _signedIn; }
	}

	public static void SignIn()
	{
		_signedIn = true;
		Debug.Log("SimpleSocial: signed in as local player");
	}

	public static void SubmitScore(int score, string leaderboardId)
	{
		int best;
		if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best)
			_bestScores[leaderboardId] = best = score;
		Debug.Log("SimpleSocial: score " + score + " submitted to " + leaderboardId + " (best " + best + ")");
	}

	public static void ShowLeaderboardUI(string leaderboardId)
	{
		int best;
		Debug.Log("SimpleSocial: leaderboard " + leaderboardId + ": " + (_bestScores.TryGetValue(leaderboardId, out best) ? "best " + best : "no score"));
	}

	public static void OpenFacebookPage(string pageId, string pageName)
	{
		Application.OpenURL("https://www.facebook.com/" + pageId);
	}

	public static void ShowShareDialog(string imagePath, string message)
	{
		Debug.Log("SimpleSocial: share dialog, image " + imagePath + ", message \"" + message + "\"");
		bool succeeded = File.Exists(imagePath);
		if (ShareDialogClosed != null)
			ShareDialogClosed(succeeded);
	}
}
