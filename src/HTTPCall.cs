using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CommonLib;
using UnityEngine;

/// <summary>
/// HTTP posts to the admin endpoints. Scene0Controller adds it to its own object, so it lives as
/// long as the app.
/// </summary>
public class HTTPCall : MonoBehaviour
{
	private static readonly HttpClient httpClient = new HttpClient();

	private static HTTPCall instance;

	public static HTTPCall Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Posts data as application/x-www-form-urlencoded, each value as its text. The callback, if
	/// not null, gets the answer's body as a string on the main loop, or "" when the call fails.
	/// </summary>
	public void MakeHTTPCall(Dictionary<string, object> data, string url, CommonUtils.GenericCallbackWithData callback)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (KeyValuePair<string, object> item in data)
		{
			form.Add(item.Key, item.Value + string.Empty);
		}
		StartCoroutine(waitForAnswer(post(url, form), url, callback));
	}

	private IEnumerator waitForAnswer(Task<string> request, string url, CommonUtils.GenericCallbackWithData callback)
	{
		while (!request.IsCompleted)
		{
			yield return null;
		}
		string answer = string.Empty;
		if (request.Status == TaskStatus.RanToCompletion)
		{
			answer = request.Result;
		}
		else
		{
			Debug.Log("HTTPCall : " + url + " : " + request.Exception.GetBaseException().Message);
		}
		if (callback != null)
		{
			callback(answer);
		}
	}

	private static async Task<string> post(string url, Dictionary<string, string> form)
	{
		using (HttpResponseMessage response = await httpClient.PostAsync(url, new FormUrlEncodedContent(form)).ConfigureAwait(false))
		{
			return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		}
	}
}
