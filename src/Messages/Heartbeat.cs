/*
 * Keep-alive message whose only field beyond the header is pingId.
 */
namespace Messages
{
	public class Heartbeat : BaseMessage
	{
		public Heartbeat() : base(-1, 1, string.Empty, MessageIDConstants.HEARTBEAT) { }
		public int pingId { get; set; }
	}
}
