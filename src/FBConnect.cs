using System.Collections.Generic;
using CommonLib;
using Facebook.Unity;

/// <summary>
/// Signs in with Facebook, then logs in to the game server as that Facebook user.
/// </summary>
public class FBConnect
{
	private static readonly FBConnect instance = new FBConnect();

	private FBConnect() {}

	public static FBConnect Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// permissions is a comma-separated list, e.g. "public_profile,email". A cancelled or failed
	/// sign-in leads to the login scene.
	/// </summary>
	public void LoginWithFB(string permissions)
	{
		if (FB.IsInitialized)
		{
			logIn(permissions);
		}
		else
		{
			FB.Init(() => logIn(permissions));
		}
	}

	private void logIn(string permissions)
	{
		FB.LogInWithReadPermissions(permissions.Split(','), (ILoginResult result) =>
		{
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
			{
				LoginHandler.Instance.showLogin(null, null);
				return;
			}
			FB.API("/me?fields=id,first_name,last_name,email", HttpMethod.GET, onProfile);
		});
	}

	/// <summary>
	/// name gets "first last"; LoginHandler sends the part after firstName as the last name.
	/// </summary>
	private void onProfile(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			LoginHandler.Instance.showLogin(null, null);
			return;
		}
		IDictionary<string, object> profile = result.ResultDictionary;
		PlayerInfo playerInfo = PlayerInfo.Instance;
		playerInfo.ClearData();
		playerInfo.loginType = PlayerInfo.LoginType.FB;
		playerInfo.fbID = long.Parse(profile["id"] + string.Empty);
		playerInfo.firstName = field(profile, "first_name");
		playerInfo.name = (playerInfo.firstName + " " + field(profile, "last_name")).Trim();
		playerInfo.email = field(profile, "email");
		LoginHandler.Instance.StartLogin();
	}

	private static string field(IDictionary<string, object> profile, string name)
	{
		object value;
		return profile.TryGetValue(name, out value) ? value + string.Empty : string.Empty;
	}
}
