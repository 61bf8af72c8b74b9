using CommonLib;

namespace Messages
{
	/// <summary>
	/// Sends client messages to the server through SocketConnection, one JSON text per
	/// MessageUtils.Delimiter.
	/// </summary>
	public class MessageHandler
	{
		private static readonly MessageHandler instance = new MessageHandler();

		private MessageHandler() {}

		public static MessageHandler Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Message classes are built with playerId -1 and an empty session id, so the logged-in
		/// player's id and the session id are filled in here. A message sent while the socket is not
		/// connected is dropped.
		/// </summary>
		public void SendMessage(BaseMessage message)
		{
			message.playerId = PlayerInfo.Instance.playerId;
			message.sessionId = GlobalData.Instance.SessionID;
			SocketConnection.Instance.Send(message.toJSON() + MessageUtils.Delimiter);
		}
	}
}
