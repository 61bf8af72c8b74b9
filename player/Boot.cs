using System;
using System.Collections.Generic;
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
	/// <summary>
	/// The controller that each scene of the scene table is built with.
	/// </summary>
	public static readonly Dictionary<int, Type> SCENES = new Dictionary<int, Type>
	{
		{ (int)SceneNames.SplashScene, typeof(SplashController) },
		{ (int)SceneNames.LoginScene, typeof(LoginController) },
		{ (int)BaseController.ControllerType.LobbyController, typeof(LobbyController) },
		{ (int)BaseController.ControllerType.ChatController, typeof(ChatController) },
		{ (int)BaseController.ControllerType.GameController, typeof(GameTableController) },
		{ (int)BaseController.ControllerType.TournamentController, typeof(TournamentLobbyController) },
	};

	public static void Start(string launchQuery, string dataFolder)
	{
		EngineLoop.Reset();
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		if (!string.IsNullOrEmpty(launchQuery))
		{
			GlobalData.Instance.SetURLQuery(launchQuery);
		}

		foreach (KeyValuePair<int, Type> scene in SCENES)
		{
			EngineLoop.RegisterScene(scene.Key, () => EngineLoop.Build(scene.Value));
		}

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
}
