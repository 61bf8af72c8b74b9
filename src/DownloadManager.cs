/*
 * Fetches a URL in a coroutine and writes the response bytes to a file in a given folder. The
 * three fields carry the request from startDownload to the coroutine. Instance is the last manager
 * to wake and is cleared on destroy.
 */
using UnityEngine;
using System.IO;

public class DownloadManager : MonoBehaviour {
	private static DownloadManager instance;

	private string url = string.Empty;
	private string localStorageURL = string.Empty;
	private string fileName = string.Empty;

	private void Awake() {

		instance = this;
	}

	private void OnDestroy() {

		instance = null;
	}

	public static DownloadManager Instance {

		get { return instance; }
	}

	public void startDownload(string url, string localStorageURL, string fileName) {

		this.url = url;
		this.localStorageURL = localStorageURL;
		this.fileName = fileName;
		StartCoroutine("download");
	}

	System.Collections.IEnumerator download() {

		WWW www = new WWW(url);
		yield return www;

		// Bytes are written only after a download without error, so a failed one leaves any
		// existing file as it was.
		if (www.error == null || www.error.Length == 0) {
			// Folder and name are joined with a forward slash.
			File.WriteAllBytes(localStorageURL + "/" + fileName, www.bytes);
			onDownloadFinished();
		} else {
			Debug.LogError(www.error);
		}
		www.Dispose();
	}

	public void onDownloadFinished() {

		Debug.Log("xxxxx Download finished");
	}
}
