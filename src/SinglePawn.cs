/*
 * A chess piece on the board that handles its own pointer input. Setting MySquare links the square
 * and the piece in both directions, then places the piece, animated only when moveTo has set the
 * one-shot moveAnimate flag. MouseDown, MouseDrag and MouseUp are expected in that order.
 * MouseDown decides whether the piece may be picked up. MouseDrag starts a drag once the pointer
 * has moved and tracks the target square. MouseUp moves the piece, asks Board for the move, or
 * sends the piece back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Text.RegularExpressions;

/// <summary>
/// Basic unit of Board is Square as already discussed, each Square contains single pawn 
/// representing chess piece at the particular place.
/// </summary>
public class SinglePawn : MonoBehaviour {

	/// <summary>
	/// The value must not be null, because the setter writes back to its CurrentPawn.
	/// setPawnPosition then resets moveAnimate to false.
	/// </summary>
	public Square MySquare{
		get {return mySquare;}
		set {
			mySquare = value;
			mySquare.CurrentPawn = this;
			setPawnPosition(moveAnimate);
		}
	}

	public bool PuzzlePawn{
		get {return puzzlePawn;}
		set {puzzlePawn = value;}
	}

	public string PawnName{
		get {return pawnName;}
		set {
			pawnName = value;
			pawnImage.sprite = PawnSprites.Instance.getPawnSprite(pawnName);
			// Colour comes from whether the name has an uppercase letter, so "Q" is white and "q"
			// is black. An empty name counts as black.
			isWhitePawn = Regex.IsMatch(pawnName, "[A-Z]");
		}
	}


	public bool IsWhitePawn{
		get {return isWhitePawn;}
	}
	public string PawnColor{
		get {return isWhitePawn?"w" : "b";}
	}

	/// <summary>
	/// A piece already on the target square is removed first. The sameSquare check stops a piece
	/// from removing itself when dropped back where it started. moveAnimate has to be set before
	/// MySquare, because the MySquare setter reads it.
	/// </summary>
	public void moveTo(Square newSquare, bool animate){
		bool sameSquare = newSquare.Equals(mySquare);
		if(!sameSquare && newSquare.CurrentPawn!=null){
			newSquare.CurrentPawn.remove();
		}
		Board.Instance.ClearAllMoveHighlights();
		if(!Board.Instance.FreeMovement)
		{
			mySquare.HighlightMove();
			newSquare.HighlightMove();
		}

		moveAnimate = animate;
		if(! sameSquare && mySquare!=null){
			mySquare.CurrentPawn = null;
		}
		MySquare = newSquare;
	}

	public void remove(){
		if(mySquare != null){
			mySquare.CurrentPawn = null;
			mySquare = null;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// With no square, the piece is hidden unless it is a puzzle pawn, which stays visible off the
	/// board.
	/// </summary>
	public void setPawnPosition(bool animate){
		if(mySquare!=null)
		{
			if(animate){
				transform.DOLocalMove(mySquare.transform.localPosition ,0.2f);
				transform.DOScale(1f ,0.2f);
			}else{
				ViewUtils.SetPosition(transform, mySquare.transform.localPosition);
				transform.localScale = new Vector3(1f ,1f ,1f);
			}
		}
		else
		{
			if(!puzzlePawn)
				remove();
		}
		moveAnimate = false;
	}

	public void MouseDown(){

		// In free movement any piece can be grabbed, and the turn, move-in-progress and highlight
		// checks below are all skipped.
		if( Board.Instance.FreeMovement)
		{
			initialMousePosition = transform.parent.InverseTransformPoint(Input.mousePosition);
			selectedMe = true;
			return;
		}


		if( Board.Instance.IsPlayingMove ){
			return;
		}

		string moveColor = Board.Instance.MoveColor;
		
		bool amIWhite = Board.Instance.AmIWhite;
		bool isRecording = Board.Instance.IsRecording;
		bool isAnalysis = Board.Instance.IsAnalysis;


		// A click on a piece standing on a highlighted target square sends the move. A click on
		// the piece that is already selected deselects it.
		if( MySquare.IsHighlighted ){
			Board.Instance.MovePawnRequest(mySquare);
			return;
		}else if( this.Equals(Board.Instance.SelectedPawn) ){
			Board.Instance.SelectedPawn = null;
			return;
		}
		// A white piece can be selected only when moveColor is "w" and the player is white,
		// recording or analysing. Black is the same with the colours swapped.
		if( (isWhitePawn && moveColor.Equals("w") && (amIWhite || isRecording || isAnalysis) ) 
			||( !isWhitePawn && moveColor.Equals("b") && (!amIWhite || isRecording || isAnalysis) ) )
		{
			selectedMe = true;
			Board.Instance.SelectedPawn = this;
			initialMousePosition = transform.parent.InverseTransformPoint(Input.mousePosition);
		}
		else
		{
			// Deselect Old Selected Pawn
			Board.Instance.SelectedPawn = null;
		}
	}

	public void MouseDrag(){
		if(selectedMe){
			if(isDragging){
				transform.localPosition = transform.parent.InverseTransformPoint(Input.mousePosition);
				if(transform.localScale.x < 1.1f){
					transform.DOScale(2f ,0.2f);
				}
				
				Board.Instance.ClearAllDragHighlights();
				dragOnSquare = Board.Instance.GetSquareByPosition(transform.localPosition);
				if(dragOnSquare!=null)
				{
					// A square that is not a legal target in normal play is dropped; the piece's own
					// square is kept for free setup but gets no drag highlight.
					if( !dragOnSquare.IsHighlighted  && !Board.Instance.FreeMovement )
					{
						dragOnSquare = null;
					}
					else if( !dragOnSquare.Equals(mySquare) )
					{
						dragOnSquare.HighlightDrag();
					}
				}
			}
			else if(initialMousePosition.magnitude > 0)
			{
				// A zero initialMousePosition means no press was recorded, because MouseUp resets
				// it. A drag starts once the pointer has moved more than 0.25 units in parent
				// space.
				float dragDistance = Vector2.Distance(initialMousePosition, transform.parent.InverseTransformPoint(Input.mousePosition));
				if(dragDistance > 0.25)
				{
					// A piece with no square that starts being dragged stops being a puzzle pawn.
					// Board is then asked to add a puzzle pawn with the same name at this
					// position.
					if(mySquare == null)
					{
						puzzlePawn = false;
						Board.Instance.AddPuzzlePawn(pawnName, transform.localPosition);
					}
					isDragging = true;
					transform.SetAsLastSibling();
				}
			}
		}
	}

	public void MouseUp(){
		if(selectedMe)
		{
			if(isDragging)
			{
				isDragging = false;
				Board.Instance.ClearAllDragHighlights();
				// In free movement, a drop off the board removes the piece. In normal play, an
				// invalid drop animates the piece back and clears the selection.
				if(Board.Instance.FreeMovement)
				{
					if(dragOnSquare != null)
					{
						moveTo(dragOnSquare,true);
					}
					else
					{
						remove();
					}
				}
				else
				{
					if(dragOnSquare!=null)
					{
						Board.Instance.MovePawnRequest(dragOnSquare);
						dragOnSquare = null;
					}
					else
					{
						setPawnPosition(true);
						Board.Instance.SelectedPawn = null;
					}
				}
			}
		}
		// The reset stops the next MouseDrag from starting a drag without a new MouseDown.
		initialMousePosition.x = 0;
		initialMousePosition.y = 0;
		selectedMe = false;
	}

	#region private methods and attributes

	[SerializeField]
	private Image pawnImage;

	private Square mySquare;
	private string pawnName = string.Empty;
	private bool isWhitePawn;

	private bool moveAnimate;
	private bool selectedMe;
	private bool isDragging;
	private Vector2 initialMousePosition = new Vector2();
	private Square dragOnSquare;

	private bool puzzlePawn;

	#endregion private methods and attributes



}
