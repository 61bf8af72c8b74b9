using System;
using Messages;

/// <summary>
/// Watches the server connection: while connected, a Heartbeat goes out every INTERVAL seconds, and
/// the connection counts as lost once nothing at all has come from the server for TIMEOUT seconds
/// (every payload counts as an answer). Times are real time, not game time, since they measure the
/// network.
/// </summary>
public class HeartbeatHandler
{
	private const double INTERVAL = 5;
	private const double TIMEOUT = 15;

	private static readonly HeartbeatHandler instance = new HeartbeatHandler();

	private DateTime lastSent;
	private DateTime lastResponse;
	private int pingId;

	private HeartbeatHandler() {}

	public static HeartbeatHandler Instance
	{
		get
		{
			return instance;
		}
	}

	public void gotResponse()
	{
		lastResponse = DateTime.UtcNow;
	}

	/// <summary>
	/// Called by SocketConnection when a connection is made; the first heartbeat follows after
	/// INTERVAL.
	/// </summary>
	public void OnConnect()
	{
		lastSent = DateTime.UtcNow;
		lastResponse = lastSent;
	}

	/// <summary>
	/// Called by SocketConnection once a frame while connected.
	/// </summary>
	public void Tick()
	{
		DateTime now = DateTime.UtcNow;
		if ((now - lastResponse).TotalSeconds > TIMEOUT)
		{
			SocketConnection.Instance.OnConnectionLost();
			return;
		}
		if ((now - lastSent).TotalSeconds >= INTERVAL)
		{
			lastSent = now;
			Heartbeat heartbeat = new Heartbeat();
			heartbeat.pingId = ++pingId;
			MessageHandler.Instance.SendMessage(heartbeat);
		}
	}
}
