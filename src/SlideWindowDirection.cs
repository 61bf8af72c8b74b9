/// <summary>
/// Slide places for BasePopup.SlidePopup: from the top, or from the right.
/// </summary>
public enum SlideWindowDirection
{
    UP_TO_DOWN = 0,
    RIGHT_TO_LEFT = 2
}
