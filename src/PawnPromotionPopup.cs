/*
 * Lets the player pick the piece a pawn promotes to. ShowPawnPromotionPopup activates the popup,
 * stores a callback and shows only the four pieces of the moving side. Each piece handler passes a
 * one-letter code to Selected, which invokes the callback and hides the popup. The static Instance
 * points at the live popup between Awake and OnDestroy.
 */
using UnityEngine;

public class PawnPromotionPopup : BasePopup
{
    private static PawnPromotionPopup instance;

    [SerializeField]
    private GameObject blackQueen;
    [SerializeField]
    private GameObject blackRook;
    [SerializeField]
    private GameObject blackBishop;
    [SerializeField]
    private GameObject blackKnight;
    [SerializeField]
    private GameObject whiteQueen;
    [SerializeField]
    private GameObject whiteRook;
    [SerializeField]
    private GameObject whiteBishop;
    [SerializeField]
    private GameObject whiteKnight;

    private PawnPromotionDelegate pawnPromotionCallback;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static PawnPromotionPopup Instance
    {
        get
        {
            return instance;
        }
    }

    public void ShowPawnPromotionPopup(bool isWhiteMove, PawnPromotionDelegate pawnPromotionCallback)
    {
        gameObject.SetActive(true);
        // Replaces any earlier callback, so only the latest caller is notified.
        this.pawnPromotionCallback = pawnPromotionCallback;
        blackQueen.SetActive(!isWhiteMove);
        blackRook.SetActive(!isWhiteMove);
        blackBishop.SetActive(!isWhiteMove);
        blackKnight.SetActive(!isWhiteMove);
        whiteQueen.SetActive(isWhiteMove);
        whiteRook.SetActive(isWhiteMove);
        whiteBishop.SetActive(isWhiteMove);
        whiteKnight.SetActive(isWhiteMove);
    }

    public void BQSelected()
    {
        // Lowercase letters are black pieces and uppercase letters are white, with n for knight,
        // following the usual chess notation.
        Selected("q");
    }

    public void BRSelected()
    {
        Selected("r");
    }

    public void BBSelected()
    {
        Selected("b");
    }

    public void BNSelected()
    {
        Selected("n");
    }

    public void WQSelected()
    {
        Selected("Q");
    }

    public void WRSelected()
    {
        Selected("R");
    }

    public void WBSelected()
    {
        Selected("B");
    }

    public void WNSelected()
    {
        Selected("N");
    }

    private void Selected(string pawnName)
    {
        // With no callback the choice is dropped, but the popup still closes.
        if (pawnPromotionCallback != null)
        {
            pawnPromotionCallback(pawnName);
        }
        gameObject.SetActive(false);
    }

    public delegate void PawnPromotionDelegate(string moveName);
}
