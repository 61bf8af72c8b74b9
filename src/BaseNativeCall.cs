/*
 * Platform-neutral base of the native bridge and its lazily built singleton, which picks the
 * Android or iPhone subclass from Application.platform or falls back to this class, whose virtual
 * methods do nothing or return false.
 */
using UnityEngine;
using CommonLib;

public class BaseNativeCall
{
	private static BaseNativeCall instance;

	protected BaseNativeCall(){}
	
	public static BaseNativeCall Instance
	{
		get
		{
			if (instance == null)
			{
				if (Application.platform == RuntimePlatform.Android)
					instance = new AndroidNativeCall ();
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
					instance = new IPhoneNativeCall ();
				else
					instance = new BaseNativeCall ();
			}
			
			
			return instance;
		}
		
	}

	public static void OnDestroy()
	{
		// The next Instance read builds a fresh object for the current platform.
		instance = null;
	}

	public void Vibrate(long timeInMilli = 1000)
	{
		// Vibration runs only when the stored "vibration on/off" flag is set.
		if (LocalStorageUtils.getBooleanValue ("vibration on/off")) {
			startVibration(timeInMilli);
		}
	}

	protected virtual void startVibration(long timeInMilli){}
	
	public virtual void GetLaunchData () {}

	public virtual void initEngineCallBackSystem(){}
	
	public virtual void initialUpdateApp(string url){}

	public virtual void installUpdate(){}

	public virtual void askSingleAndroidPermission(string permissionType){}

	public virtual bool isPermissionGiven(string permissionType){ return false;}
	
	public virtual void callToPlatform(string TAG,object data){}
	
}
