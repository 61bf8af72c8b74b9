/// <summary>
/// Framing of the socket messages: each message, both ways, ends with Delimiter.
/// </summary>
public static class MessageUtils
{
	private static string delimiter = "\n";

	public static string Delimiter
	{
		get
		{
			return delimiter;
		}
		set
		{
			delimiter = value;
		}
	}
}
