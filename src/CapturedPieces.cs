using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

///
/// This class handles the placements of Captured Pieces for White and Black.
/// This is basically used by display of puzzles/board-position only so
/// this script is directly used ON Board_Setup Prefab in BoardView
/// The actual captures based on a chess game are handled with CapturedPiecesView
/// the 2 may seem similar which they actually are but anyway keeping them seperated
/// 
public class CapturedPieces : MonoBehaviour {
    [SerializeField]
    private Image capturedPiece;
    private List<Image> capturedPieceList = new List<Image>();
    private List<Image> capturedPawnsList = new List<Image>();

    private Vector2 pawnSize;
    private float pawnYPos;
    private List<string> currentCapturedPieces = new List<string>();
    private List<string> currentCapturedPawns = new List<string>();

    private List<string> pieceOrder = new List<string> { "P", "R", "N", "B", "Q", "K" };

    /// <summary>
    /// Pawns sit on a row a quarter of the height above centre and other pieces on the row the same
    /// distance below, so the two lists never overlap.
    /// </summary>
    void Awake(){
        Vector2 rectSize = ((RectTransform)transform).sizeDelta;
        pawnSize = capturedPiece.rectTransform.sizeDelta;
        pawnYPos = rectSize.y / 4;
    }

    public void AddCapturedPiece(string pieceName){

        // Upper-casing lets white "P" and black "p" both land in the pawn row; the original case
        // is kept so the sprite still shows the right colour.
        if("P".Equals( pieceName.ToUpper() )){
            currentCapturedPawns.Add(pieceName);
            rearrangePieces(capturedPawnsList, currentCapturedPawns, pieceName, pawnYPos);

        } else {
            currentCapturedPieces.Add(pieceName);
            rearrangePieces(capturedPieceList, currentCapturedPieces, pieceName, -pawnYPos);
        }
    }


    /// <summary>
    /// Rebuilds the whole row on every capture, so images are always grouped in pieceOrder
    /// regardless of capture order. The pieceName argument is not read.
    /// </summary>
    private void rearrangePieces(List<Image> capturedList, List<string> currentCapturedList, string pieceName, float yPos){

        int pLen = capturedList.Count;
        for(int i=0; i<pLen; i++){
            capturedList[i].gameObject.SetActive(false);
        }

        int totalPieces = pieceOrder.Count;
        int pawnsLen = currentCapturedList.Count;
        float xPos = 0;
        for(int i=0; i<totalPieces; i++){
            string piece = pieceOrder[i];
            // The gap is added only between piece groups, never before the first one nor for an
            // empty group.
            if(xPos>0 && currentCapturedList.Exists(captured => piece.Equals(captured.ToUpper()))){
                xPos+=8; // padding 8 between pieces
            }
            for(int j=0; j<pawnsLen; j++){
                if(piece.Equals( currentCapturedList[j].ToUpper() )){
                    Image pawnImage = getCapturedPiece(capturedList);
                    pawnImage.sprite = PawnSprites.Instance.getCapturedPawnSprite(currentCapturedList[j]);
                    pawnImage.gameObject.SetActive(true);
                    ViewUtils.SetPosition(pawnImage.transform, xPos, yPos);
                    // Each image overlaps the next by 8, so 3 pawns at width 40 sit at x = 0, 32
                    // and 64.
                    xPos+=pawnSize.x - 8;
                }
            }
        }
    }


    public void Clear(){
        int pLen = capturedPieceList.Count;
        for(int i=0; i<pLen; i++){
            capturedPieceList[i].gameObject.SetActive(false);

        }
        pLen = capturedPawnsList.Count;
        for(int i=0; i<pLen; i++){
            capturedPawnsList[i].gameObject.SetActive(false);
        }
        currentCapturedPieces.Clear();
        currentCapturedPawns.Clear();

    }




    /// <summary>
    /// Reuses the first inactive image before creating one, so the pool only grows to the largest
    /// count ever shown at once.
    /// </summary>
    private Image getCapturedPiece(List<Image> capturedList){
        Image cPiece = null;

        int pLen = capturedList.Count;
        for(int i=0; i<pLen; i++){
            if( !capturedList[i].gameObject.activeSelf ){
                return capturedList[i];
            }

        }
        cPiece = Instantiate(capturedPiece);
        // Passing false keeps the prefab's local layout instead of its world position.
        cPiece.transform.SetParent(transform, false);
        capturedList.Add(cPiece);
        return cPiece;
    }


	
}
