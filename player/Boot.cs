using System;
using System.IO;
using System.Reflection;
using Messages;
using UnityEngine;

/// <summary>
/// What Unity does when the app starts: sets the data folder, hands the launch query to the
/// client as a launch link would, registers the scenes and builds scene 0 with the objects that
/// live there for the whole run.
/// </summary>
public static class Boot
{
	/// <summary>
	/// Scene 0's objects that the code keeps with DontDestroyOnLoad or reaches through a static
	/// Instance that no code creates.
	/// </summary>
	private static readonly Type[] SCENE0_KEPT = { typeof(SocketMessageParser), typeof(PopupLayer), typeof(UtilsLayer), typeof(CommonSprites) };
	private static readonly Type[] SCENE0_SERVICES = { typeof(AudioObject), typeof(ImageHandler), typeof(DownloadManager), typeof(TrackingUtility), typeof(SocketConnection) };
	private static readonly Type[] SCENE0_OVERLAYS = { typeof(Toast), typeof(DisconnectionView) };

	public static void Start(string launchQuery, string dataFolder)
	{
		EngineLoop.Reset();
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		if (!string.IsNullOrEmpty(launchQuery))
		{
			GlobalData.Instance.SetURLQuery(launchQuery);
		}

		registerScene((int)SceneNames.SplashScene, typeof(SplashController));
		registerScene((int)SceneNames.LoginScene, typeof(LoginController));
		registerScene((int)BaseController.ControllerType.LobbyController, typeof(LobbyController));
		registerScene((int)BaseController.ControllerType.ChatController, typeof(ChatController));
		registerScene((int)BaseController.ControllerType.GameController, typeof(GameTableController));
		registerScene((int)BaseController.ControllerType.TournamentController, typeof(TournamentLobbyController));

		// Scene0Controller's object is kept for the whole run, so the services live on it.
		Transform scene0 = EngineLoop.Build(typeof(Scene0Controller)).transform;
		// Unity sizes the full-screen panel from the display: a phone screen of the game's size.
		RectTransform panel = (RectTransform)typeof(Scene0Controller).GetField("panel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scene0Controller.Instance);
		panel.sizeDelta = new Vector2(GameConstants.TOTAL_SCREEN_WIDTH, GameConstants.TOTAL_SCREEN_HEIGHT);
		foreach (Type type in SCENE0_SERVICES)
		{
			EngineLoop.Build(type, scene0);
		}
		foreach (Type type in SCENE0_KEPT)
		{
			EngineLoop.Build(type);
		}
		foreach (Type type in SCENE0_OVERLAYS)
		{
			EngineLoop.Build(type, UtilsLayer.Instance.transform);
		}
	}

	private static void registerScene(int index, Type controller)
	{
		EngineLoop.RegisterScene(index, () => EngineLoop.Build(controller));
	}
}
