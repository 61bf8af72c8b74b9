/*
 * Android side of the native bridge, reaching Java through Unity's JNI wrappers. The constructor
 * looks up the vibrator service once from the current activity, while the other calls create Java
 * class handles on each use. GetLaunchData merges the launch URI query with the last stored server
 * query and passes the result to GlobalData. The callback-system object is fetched lazily and
 * cached, then used both to register a callback proxy and to forward calls to the platform.
 */
using System;
using System.Timers;

using UnityEngine;
using CommonLib;

public class AndroidNativeCall : BaseNativeCall
{
	/// <summary>
	/// Vibrator system service taken from the current activity at construction; startVibration
	/// calls its vibrate(long).
	/// </summary>
	readonly AndroidJavaObject vibrator;

	AndroidJavaObject engineCallBackInstance = null;
	
	public AndroidNativeCall() 
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		vibrator = javaClass.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getSystemService", "vibrator");
	}
	
	protected override void startVibration(long timeInMilli)
	{
		vibrator.Call("vibrate", timeInMilli);
	}

	public override void GetLaunchData () {
		string currentServer = LocalStorageUtils.getStringValue ("CurrentServer");

		string query = string.Empty;
		try
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject intent = currentActivity.Call<AndroidJavaObject>("getIntent");
			// Any exception along this chain is logged below and leaves query empty; a null from
			// getQuery becomes an empty string after the try.
			query = intent.Call<AndroidJavaObject>("getData").Call<string>("getQuery");
		}
		catch(Exception e)
		{
			Debug.Log("Ignore exception in Launch Data : "+e.Message);
		}

		if (query == null)
			query = string.Empty;

		// With no server key, the stored query is appended: launch query "x=1" plus stored
		// "server=abc" gives "x=1&server=abc".
		if (!query.Contains ("server=")) {
			if (currentServer.Length != 0) {
				if (query.Length > 0)
					query += "&";

				query += currentServer;
			}
		}
		else
		{

			// A server key with an empty value, as in "server=&x=1", clears the whole query, which
			// is then stored empty; otherwise the full query, not only its server pair, is stored
			// for later launches.
			string[] queryStrings = query.Split('&');
			foreach(string str in queryStrings)
			{
				string[] param = str.Split('=');
				string value = param.Length > 1 && param[1] != null ? param[1] : string.Empty;
				if(param[0] != null && param[0].Length > 0 && param[0].Equals("server"))
				{
					if(value == null ||value.Length == 0)
						query = string.Empty;
					break;
				}
			}

			LocalStorageUtils.storeLocally("CurrentServer", query);
		}

		GlobalData.Instance.SetURLQuery (query);
	}

	AndroidJavaObject getEngineCallBackSystem()
	{
		// Cached only on Android; on other platforms this returns null and the check repeats on
		// each call.
		if(engineCallBackInstance == null)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.priderex.utils.EngineCallBackSystem");
				engineCallBackInstance = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance");
				return engineCallBackInstance;
			}
		}
		else
		{
			return engineCallBackInstance;
		}

		return null;
	}

	public override void initEngineCallBackSystem()
	{
		AndroidJavaObject engineCallBack = getEngineCallBackSystem();
		if(engineCallBack != null)
		{
			engineCallBack.Call("setEngineCallback", new EngineCallback());
		}
	}

	private class EngineCallback : AndroidJavaProxy 
	{
		/// <summary>
		/// Proxy for the Java callback interface; calls from Java reach the C# method whose name
		/// matches.
		/// </summary>
		public EngineCallback() : base("com.priderex.utils.EngineCallBackSystem$EngineCallback") 
		{
		}
		
		public void platformToUnity (string TAG, object data)
		{
			
		}
	}
	
	public override void callToPlatform(string TAG,object data)
	{
		// Does nothing when the callback system is unavailable, as off Android.
		AndroidJavaObject engineCallBack = getEngineCallBackSystem();
		if(engineCallBack != null)
		{
			engineCallBack.Call("callToPlatform",TAG,data);
		}
	}
	
	public override void initialUpdateApp(string url)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.priderex.utils.NativeUtility");
		androidJavaClass.CallStatic("initiateUpdate", url);
	}
	
	public override void installUpdate()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.priderex.utils.NativeUtility");
		androidJavaClass.CallStatic("installUpdate", dataMain);
	}

	public override bool isPermissionGiven(string permissionType)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.priderex.utils.NativeUtility");
		return androidJavaClass.CallStatic<bool> ("isPermissionAllowed", permissionType);
	}

	public override void askSingleAndroidPermission(string permissionType)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass ("com.priderex.utils.NativeUtility");
		androidJavaClass.CallStatic ("requestSinglePermission",permissionType);
	}

	private static object dataMain;
	
}
