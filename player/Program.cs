using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// dotnet run --project player -- "server=127.0.0.1&amp;port=8443" [data-folder]
/// Runs frames in real time until the app quits.
/// </summary>
public static class Program
{
	private const int FRAME_MILLISECONDS = 16;

	public static int Main(string[] args)
	{
		string launchQuery = args.Length > 0 ? args[0] : string.Empty;
		string dataFolder = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "player-data");
		Boot.Start(launchQuery, dataFolder);

		Stopwatch clock = Stopwatch.StartNew();
		double lastFrame = 0;
		while (!EngineLoop.QuitRequested)
		{
			Thread.Sleep(FRAME_MILLISECONDS);
			double now = clock.Elapsed.TotalSeconds;
			EngineLoop.RunFrame((float)(now - lastFrame));
			lastFrame = now;
		}
		// Unity destroys the objects when the app quits, so their OnDestroy still runs.
		EngineLoop.Reset();
		return 0;
	}
}
