using System;
using System.Runtime.InteropServices;
using Messages;

/// <summary>
/// What the machine tells about itself, sent with the login messages.
/// </summary>
public class DeviceData
{
	private static readonly DeviceData instance = new DeviceData();

	private DeviceDetails deviceDetails;

	private DeviceData() {}

	public static DeviceData Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Null until SetDeviceData has run.
	/// </summary>
	public DeviceDetails DeviceDetails
	{
		get
		{
			return deviceDetails;
		}
	}

	/// <summary>
	/// A desktop tells no maker, so manufacturer stays empty; screenSize is the game's screen,
	/// width x height.
	/// </summary>
	public void SetDeviceData()
	{
		deviceDetails = new DeviceDetails();
		deviceDetails.deviceId = Environment.MachineName;
		deviceDetails.model = RuntimeInformation.OSArchitecture.ToString();
		deviceDetails.manufacturer = string.Empty;
		deviceDetails.os = RuntimeInformation.OSDescription;
		deviceDetails.osVersion = Environment.OSVersion.VersionString;
		deviceDetails.screenSize = GameConstants.TOTAL_SCREEN_WIDTH + "x" + GameConstants.TOTAL_SCREEN_HEIGHT;
	}
}
