/*
 * Puzzle base handler: it places the board under the top background in landscape, or at a fixed
 * offset from the top in portrait, and creates no move-notation view.
 */
using CommonLib;
using UnityEngine;

public class BasePuzzleViewHandler : BaseGameViewHandler
{
    public BasePuzzleViewHandler() : base()
    {

    }

    public override void CreateBoardView()
    {
        base.CreateBoardView();
        if (GlobalData.Instance.IsLandscape)
        {
            // In landscape this reads topBG, so TopBG must be set before CreateBoardView runs.
            ViewUtils.SetPosition(Board.Instance.transform, topBG.localPosition.x, GameConstants.TEAM_GAME_BOARD_LANDSCAPE_Y);
        }
        else
        {
            ViewUtils.SetYPos(Board.Instance.transform, GameConstants.TOP_END - GameConstants.TEAM_GAME_BOARD_PORTRAIT_Y);
        }
    }

    public override void CreateNotationsView()
    {
    }
}
