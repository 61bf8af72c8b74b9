/// <summary>
/// Game link statuses, as MessageDataConstants.GameLinkStatus.
/// </summary>
public enum GameStatus
{
    Completed = 5
}
