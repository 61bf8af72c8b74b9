/// <summary>
/// Submit equals MessageDataConstants.PUZZLE_SOLUTION_TYPE_FOR_RESULT, which the server echoes.
/// </summary>
public enum PuzzleVariationSubmitType
{
    Save = 1,
    Submit = 2
}
