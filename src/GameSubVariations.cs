/// <summary>
/// Sub-variations beyond MessageDataConstants.GameSubVariation's time controls.
/// </summary>
public enum GameSubVariations
{
    WarPuzzle = 6
}
