using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public static class ViewUtils 
{
    private static bool applicationInPause = false;
    public static bool ApplicationInPause
    {
        set
        {
            ViewUtils.applicationInPause = value;
        }
        get
        {
            return ViewUtils.applicationInPause;
        }
    }

    //sets the X position of Transform. Takes Transform and an float for X position as parameters
    public static void SetXPos(Transform transform, float xPos)
    {
        Vector2 newPosition = transform.localPosition;
        newPosition.x = xPos;
        ViewUtils.SetPosition(transform, newPosition);
    }

    //sets the Y position of Transform. Takes Transform and an float for Y position as parameters
    public static void SetYPos(this Transform transform, float yPos)
    {
        Vector2 newPosition = transform.localPosition;
        newPosition.y = yPos;
        ViewUtils.SetPosition(transform, newPosition);
    }

    //sets the X and Y position of Transform. Takes Transform, x and y positions as parameters 
    public static void SetPosition(this Transform transform, float xPos, float yPos)
    {
        Vector2 newPosition = transform.localPosition;
        newPosition.x = xPos;
        newPosition.y = yPos;
        ViewUtils.SetPosition(transform, newPosition);
    }

    //sets position of Transform. Takes Transform and a Vector2 for position as parameters
    public static void SetPosition(this Transform transform, Vector2 position)
    {
        // Assigning a Vector2 to localPosition sets local z to 0, so every position setter here
        // drops z.
        transform.localPosition = position;
    }

    //sets the width of Transform. Takes Transform and a float value for width as parameters
    public static void SetWidth(Transform transform, float width)
    {
        // Throws InvalidCastException if the transform is not a RectTransform. SetHeight and
        // SetSize behave the same way.
        Vector2 size = ((RectTransform)transform).sizeDelta;
        size.x = width;
        ViewUtils.SetSize(transform, size);
    }

    //sets the height of Transform. Takes Transform and a float value for height as parameters
    public static void SetHeight(Transform transform, float height)
    {
        Vector2 size = ((RectTransform)transform).sizeDelta;
        size.y = height;
        ViewUtils.SetSize(transform, size);
    }

    //sets the size of Transform. Takes Transform and a Vector2 for size as parameters
    public static void SetSize(Transform transform, Vector2 size)
    {
        ((RectTransform)transform).sizeDelta = size;
    }


    public static void SetAlpha(Image image, float alpha)
    {
        // Color is a struct, so the copy must be written back for the alpha to take effect.
        var col = image.color;
        col.a = alpha;
        image.color = col;
    }
    public static void SetAlpha(Text text, float alpha)
    {
        var col = text.color;
        col.a = alpha;
        text.color = col;
    }
    //  ================================ SETS WHITE AND BLACK MOVES ===========================================
    public static void SetWhiteAndBlackMoves(List<string> moveNotationList, Text whiteNotationText, Text blackNotationText) {
        // Any color other than "w", null included, is treated as black to move.
        bool isWhiteMove = "w".Equals(Board.Instance.NextMoveColor);
        int moveCount = Board.Instance.MoveCount; 
        ViewUtils.SetWhiteAndBlackMoves(moveNotationList, isWhiteMove, moveCount, whiteNotationText, blackNotationText);
    }

    //  ================================ SETS WHITE AND BLACK MOVES ===========================================
    public static void SetWhiteAndBlackMoves(List<string> moveNotationList, bool isWhiteMove, int moveCount, Text whiteNotationText, Text blackNotationText) {
        // Both columns are rebuilt from scratch on each call.
        whiteNotationText.text = string.Empty;
        blackNotationText.text = string.Empty;

        int notationCount = moveNotationList.Count;
        int currentMoveColor = (isWhiteMove)? 0 : 1;

        // A black-first list keeps the given number, except that 0 becomes 1. White first with
        // moveCount 0 and moves e4, e5, Nf3 gives white "1. e4" and "2. Nf3" and black "e5". Black
        // first with moveCount 3 gives white "3.   ..." then "4. ...".
        moveCount++;
        if(currentMoveColor==1){
            if(moveCount>1){
                moveCount--;
            }
            // The placeholder row keeps each black move on the same line as its white move.
            whiteNotationText.text = whiteNotationText.text + moveCount + ".   ...\n";
        }

        for (int i=0;i<notationCount;i++)
        {           
            // WHITE PIECE MOVE
            if (currentMoveColor == 0)
            {
                whiteNotationText.text = whiteNotationText.text + moveCount + ". " + moveNotationList[i] + "\n"; 
                currentMoveColor = 1;
            }
            // BLACK PIECE MOVE
            else if (currentMoveColor == 1)
            {
                blackNotationText.text = blackNotationText.text + moveNotationList[i] + "\n";
                currentMoveColor = 0;
                moveCount++;
            }             
        }

        // Width is fixed at 150 and height follows the text, so each column grows by one line per
        // row.
        whiteNotationText.rectTransform.sizeDelta = new Vector2(150.0f, whiteNotationText.preferredHeight);
        blackNotationText.rectTransform.sizeDelta = new Vector2(150.0f, blackNotationText.preferredHeight);
    }

    //  ================ FUNCTION TO SLIDE PANELS HORIZONTALLY FOR CURRENT PANEL AND SELECTED PANEL =================

    /**
     * panels is the list of all the panels
     * selectedPanel is the panel that should be on focus and be brought to screen
     * animate is a boolean value telling whether to animate with tweening or not
     */

    public static void SlidePanels(List<Transform> panels, Transform selectedPanel, bool animate = true)
    {
        Vector2 selectedPanelPosition = selectedPanel.localPosition;
        int currentPanelIndex = 0, indexOfSelectedPanel = 0;
        Transform currentPanel = null;
        int panelCount = panels.Count;

        //finding index of the current panel transform i.e. panel position between LEFT_END and RIGHT_END; all other panels
        //are moved to the far left and hidden
        for (int i = 0; i< panelCount; i++)
        {
            if (panels[i].Equals(selectedPanel))
            {
                indexOfSelectedPanel = i;
            }
            else
            {
                Vector2 panelPosition = panels[i].localPosition;
                // Only the first non-selected panel strictly between LEFT_END and RIGHT_END
                // becomes the current panel. Every other non-selected panel, even one also on
                // screen, is parked at -TOTAL_SCREEN_WIDTH and deactivated.
                if (currentPanel == null && panelPosition.x > GameConstants.LEFT_END && panelPosition.x < GameConstants.RIGHT_END)
                {
                    currentPanel = panels[i];
                    currentPanelIndex = i;
                }
                else
                {
                    panelPosition.x = -GameConstants.TOTAL_SCREEN_WIDTH;
                    panels[i].localPosition = panelPosition;
                    panels[i].gameObject.SetActive(false);
                }
            }
        }

        //if selected panel index is less than current (eg current panel index being 3 and selected panel index being 2 or lower),
        //it will be moved onto the screen from the left hand side of the current panel
        //whereas if selected panel index is greater than current panel index, it will be moved onto the screen from the right hand side of the current panel
        float selectedPanelToPosition = 0, currentPanelToPosition = 0;
        // With no current panel, currentPanelIndex stays 0. A selected panel at index 0, or one
        // missing from the list, then enters from the negative side.
        if (currentPanelIndex < indexOfSelectedPanel)
        {
            selectedPanelToPosition = GameConstants.TOTAL_SCREEN_WIDTH;
            currentPanelToPosition = -GameConstants.TOTAL_SCREEN_WIDTH;
        }
        else
        {
            selectedPanelToPosition = -GameConstants.TOTAL_SCREEN_WIDTH;
            currentPanelToPosition = GameConstants.TOTAL_SCREEN_WIDTH;
        }

        // The panel is activated before it is positioned or tweened, so it is visible for the
        // whole slide. A slide still running from an earlier switch is stopped first, so its end
        // cannot move or hide the panel selected now.
        selectedPanel.DOKill();
        selectedPanel.gameObject.SetActive(true);

        if (animate)
        {
            selectedPanelPosition.x = selectedPanelToPosition;
            // The selected panel jumps off screen first so that the tween slides it in from the
            // chosen side.
            selectedPanel.localPosition = selectedPanelPosition;

            if (currentPanel != null)
            {
                // The outgoing panel stays active until its 0.3 second slide finishes, so it stays
                // visible while it leaves.
                currentPanel.DOLocalMoveX(currentPanelToPosition, 0.3f, false).OnComplete(() =>
                {
                    currentPanel.gameObject.SetActive(false);
                });
            }

            selectedPanel.DOLocalMoveX(0, 0.3f, false);
        }
        else
        {
            if (currentPanel != null)
            {
                ViewUtils.SetXPos(currentPanel, currentPanelToPosition);
                currentPanel.gameObject.SetActive(false);
            }
            ViewUtils.SetXPos(selectedPanel, 0);
        }
    }

    //  ================ FUNCTION TO SLIDE PANELS VERTICALLY FOR CURRENT PANEL AND SELECTED PANEL =================

    public static void SlidePanelsVertically(List<Transform> panels, Transform selectedPanel, bool animate = true)
    {
        Vector2 selectedPanelPosition = selectedPanel.localPosition;
        int currentPanelIndex = 0, indexOfSelectedPanel = 0;
        Transform currentPanel = null;
        int panelCount = panels.Count;

        for (int i = 0; i < panelCount; i++)
        {
            if (panels[i].Equals(selectedPanel))
            {
                indexOfSelectedPanel = i;
            }
            else
            {
                Vector2 panelPosition = panels[i].localPosition;
                // The current panel is the first non-selected one with y strictly between TOP_END
                // and BOTTOM_END. All other non-selected panels are parked at -TOTAL_SCREEN_HEIGHT
                // and hidden.
                if (currentPanel == null && panelPosition.y > GameConstants.TOP_END && panelPosition.y < GameConstants.BOTTOM_END)
                {
                    currentPanel = panels[i];
                    currentPanelIndex = i;
                }
                else
                {
                    panelPosition.y = -GameConstants.TOTAL_SCREEN_HEIGHT;
                    panels[i].localPosition = panelPosition;
                    panels[i].gameObject.SetActive(false);
                }
            }
        }


        float selectedPanelToPosition = 0, currentPanelToPosition = 0;
        // A selected panel later in the list starts at +TOTAL_SCREEN_HEIGHT while the current one
        // leaves toward -TOTAL_SCREEN_HEIGHT. Otherwise both directions are reversed.
        if (currentPanelIndex < indexOfSelectedPanel)
        {
            selectedPanelToPosition = GameConstants.TOTAL_SCREEN_HEIGHT;
            currentPanelToPosition = -GameConstants.TOTAL_SCREEN_HEIGHT;
        }
        else
        {
            selectedPanelToPosition = -GameConstants.TOTAL_SCREEN_HEIGHT;
            currentPanelToPosition = GameConstants.TOTAL_SCREEN_HEIGHT;
        }

        // A slide still running from an earlier switch is stopped, so its end cannot move or hide
        // the panel selected now.
        selectedPanel.DOKill();
        selectedPanel.gameObject.SetActive(true);

        if (animate)
        {
            selectedPanelPosition.y = selectedPanelToPosition;
            selectedPanel.localPosition = selectedPanelPosition;

            if (currentPanel != null)
            {
                // Deactivation waits for the tween to complete, so the panel stays on screen
                // during the move.
                currentPanel.DOLocalMoveY(currentPanelToPosition, 0.3f, false).OnComplete(() =>
                {
                    currentPanel.gameObject.SetActive(false);
                });
            }

            selectedPanel.DOLocalMoveY(0, 0.3f, false);
        }
        else
        {
            if (currentPanel != null)
            {
                ViewUtils.SetYPos(currentPanel, currentPanelToPosition);
                currentPanel.gameObject.SetActive(false);
            }
            ViewUtils.SetYPos(selectedPanel, 0);
        }
    }
}
