using UnityEngine;
using System.Collections;

/// <summary>
/// Posts a score to the leaderboard server at url, then raises RequestSuccess with the answer or
/// RequestError with the error. A new request drops the answer of one still pending.
/// </summary>
public class BRequest : MonoBehaviour
{
	public string url;

	public event System.Action<string> RequestSuccess;
	public event System.Action<string> RequestError;

	public void SendRequest(string imei, string name, int score, string gamename, string mode)
	{
		WWWForm form = new WWWForm();
		form.AddField("imei", imei);
		form.AddField("name", name);
		form.AddField("score", score.ToString());
		form.AddField("game", gamename);
		form.AddField("mode", mode);
		this.StopAllCoroutines();
		this.StartCoroutine(this.Send(new WWW(this.url, form)));
	}

	private IEnumerator Send(WWW www)
	{
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			this.RequestSuccess?.Invoke(www.text);
		}
		else
		{
			this.RequestError?.Invoke(www.error);
		}
	}
}
