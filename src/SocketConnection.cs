using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Messages;
using UnityEngine;

/// <summary>
/// The TCP connection to the game server; one instance lives in scene 0 and is kept across scenes.
/// A background thread connects and reads, cutting the stream into payloads on
/// MessageUtils.Delimiter. What it finds goes through a queue that Update empties, so the message
/// receiver, DisconnectionView and LoginHandler are only called on the main thread.
/// A lost connection (closed, failed, or silent past the heartbeat timeout) shows DisconnectionView
/// and is tried again every RECONNECT_DELAY seconds until Close; once connected again, the view is
/// hidden and LoginHandler logs the player in again.
/// </summary>
public class SocketConnection : MonoBehaviour
{
	private const double RECONNECT_DELAY = 2;

	private static SocketConnection instance;

	private readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
	private Action<string> messageReceiver;
	private TcpClient client;
	private NetworkStream stream;
	// Raised each time a socket is dropped, so what its reader thread still queues is ignored.
	private int generation;
	private bool isWanted;
	private bool isDisconnectionShown;
	private DateTime reconnectTime = DateTime.MaxValue;

	public static SocketConnection Instance
	{
		get
		{
			return instance;
		}
	}

	public bool IsConnected
	{
		get
		{
			return stream != null;
		}
	}

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		isWanted = false;
		dropSocket();
		instance = null;
	}

	private void Update()
	{
		Action action;
		while (mainThreadQueue.TryDequeue(out action))
		{
			action();
		}
		if (IsConnected)
		{
			HeartbeatHandler.Instance.Tick();
		}
		else if (isWanted && DateTime.UtcNow >= reconnectTime)
		{
			openSocket();
		}
	}

	/// <summary>
	/// Each payload is handed to the receiver on the main thread, in arrival order.
	/// </summary>
	public void setMessageReceiver(Action<string> receiver)
	{
		messageReceiver = receiver;
	}

	/// <summary>
	/// Connects to the config values "server" and "port" (the launch query), else to
	/// GlobalData.PRODUCTION_SERVER, and keeps the connection up until Close. Does nothing while
	/// connected or connecting.
	/// </summary>
	public void Connect()
	{
		if (isWanted)
		{
			return;
		}
		isWanted = true;
		openSocket();
	}

	public void Close()
	{
		isWanted = false;
		reconnectTime = DateTime.MaxValue;
		dropSocket();
		if (isDisconnectionShown)
		{
			isDisconnectionShown = false;
			DisconnectionView.Hide();
		}
	}

	/// <summary>
	/// Writes the text as UTF-8. Text given while not connected is dropped.
	/// </summary>
	public void Send(string data)
	{
		if (!IsConnected)
		{
			Debug.Log("SocketConnection : not connected, dropped " + data);
			return;
		}
		try
		{
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			stream.Write(bytes, 0, bytes.Length);
		}
		catch (Exception e)
		{
			Debug.Log("SocketConnection : " + e.Message);
			OnConnectionLost();
		}
	}

	/// <summary>
	/// Drops the socket, shows DisconnectionView and connects again after RECONNECT_DELAY seconds.
	/// </summary>
	public void OnConnectionLost()
	{
		dropSocket();
		reconnectTime = DateTime.UtcNow.AddSeconds(RECONNECT_DELAY);
		if (!isDisconnectionShown)
		{
			isDisconnectionShown = true;
			DisconnectionView.Show();
		}
	}

	private void openSocket()
	{
		reconnectTime = DateTime.MaxValue;
		GlobalData globalData = GlobalData.Instance;
		Dictionary<string, string> production = globalData.PRODUCTION_SERVER;
		string server = globalData.HasConfigValue(NameConstants.SOCKET_SERVER) ? globalData.GetConfigValue(NameConstants.SOCKET_SERVER) : production[NameConstants.SOCKET_SERVER];
		string port = globalData.HasConfigValue(NameConstants.SOCKET_PORT) ? globalData.GetConfigValue(NameConstants.SOCKET_PORT) : production[NameConstants.SOCKET_PORT];

		int socketGeneration = ++generation;
		TcpClient socket = new TcpClient();
		client = socket;
		int portNumber = int.Parse(port);
		Thread reader = new Thread(() => run(socket, server, portNumber, socketGeneration));
		reader.IsBackground = true;
		reader.Start();
	}

	/// <summary>
	/// Runs on the reader thread: connects, then reads until the socket closes or fails. Bytes are
	/// decoded as they come, so a payload (or a character) split across reads is joined first.
	/// </summary>
	private void run(TcpClient socket, string server, int port, int socketGeneration)
	{
		try
		{
			socket.Connect(server, port);
			NetworkStream socketStream = socket.GetStream();
			mainThreadQueue.Enqueue(() => onConnected(socketGeneration, socketStream));

			Decoder decoder = Encoding.UTF8.GetDecoder();
			byte[] bytes = new byte[8192];
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];
			StringBuilder received = new StringBuilder();
			int count;
			while ((count = socketStream.Read(bytes, 0, bytes.Length)) > 0)
			{
				received.Append(chars, 0, decoder.GetChars(bytes, 0, count, chars, 0));
				string text = received.ToString();
				string delimiter = MessageUtils.Delimiter;
				int start = 0;
				int end;
				while ((end = text.IndexOf(delimiter, start, StringComparison.Ordinal)) >= 0)
				{
					if (end > start)
					{
						string payload = text.Substring(start, end - start);
						mainThreadQueue.Enqueue(() => onPayload(socketGeneration, payload));
					}
					start = end + delimiter.Length;
				}
				received.Remove(0, start);
			}
		}
		catch (Exception)
		{
			// A failed connect or read ends like a closed socket.
		}
		mainThreadQueue.Enqueue(() => onLost(socketGeneration));
	}

	private void onConnected(int socketGeneration, NetworkStream socketStream)
	{
		if (socketGeneration != generation)
		{
			return;
		}
		stream = socketStream;
		bool isReconnect = isDisconnectionShown;
		HeartbeatHandler.Instance.OnConnect();
		SocketMessageParser.Instance.OnSocketConnect();
		if (isDisconnectionShown)
		{
			isDisconnectionShown = false;
			DisconnectionView.Hide();
		}
		LoginHandler.Instance.OnSocketConnected(isReconnect);
	}

	private void onPayload(int socketGeneration, string payload)
	{
		if (socketGeneration == generation)
		{
			messageReceiver(payload);
		}
	}

	private void onLost(int socketGeneration)
	{
		if (socketGeneration == generation)
		{
			Debug.Log("SocketConnection : connection lost");
			OnConnectionLost();
		}
	}

	private void dropSocket()
	{
		generation++;
		stream = null;
		if (client != null)
		{
			client.Close();
			client = null;
		}
	}
}
