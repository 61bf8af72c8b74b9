/*
 * One board cell that records its name, its colour and the piece on it, and turns five overlay
 * images on and off. IsHighlighted reads whether the main highlight is active, which marks a
 * square the piece can move to. Clicks on such a square are sent to Board as move requests. Start
 * hides all five overlays.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Basic unit of Board is Square which is 1/8 of its parent width and height.
/// </summary>
public class Square : MonoBehaviour {

	#region public Methods & Attributes

	[SerializeField]
	private Image highlight;
	[SerializeField]
	private Image moveHighlight;
	[SerializeField]
	private Image checkHighlight;
	[SerializeField]
	private Image dragHighlight;
	[SerializeField]
	private Image selectionHighlight;

	public string SquareName{
		get {return squareName;}
		set {squareName = value;}
	}

	public bool IsWhiteSquare{
		get {return isWhiteSquare;}
		set {isWhiteSquare = value;}
	}

	/// <summary>
	/// The setter only stores the value. SinglePawn keeps both sides of the link in step.
	/// </summary>
	public SinglePawn CurrentPawn{
		get {return currentPawn;}
		set {
			currentPawn = value;
		}
	}

	public bool IsHighlighted
	{
		get{return highlight.gameObject.activeSelf;}
	}

	public void HighlightDrag()
	{
		dragHighlight.gameObject.SetActive(true);
	}

	public void HighlightMove()
	{
		moveHighlight.gameObject.SetActive(true);
	}

	public void HighlightCheck()
	{
		checkHighlight.gameObject.SetActive(true);
	}

	public void HighlightSquare()
	{
		highlight.gameObject.SetActive (true);
	}

	public void SelectionHighlight()
	{
		selectionHighlight.gameObject.SetActive (true);
	}

	public void RemoveDragHighlight()
	{
		dragHighlight.gameObject.SetActive (false);
	}

	public void RemoveMoveHighlight()
	{
		moveHighlight.gameObject.SetActive (false);
	}

	/// <summary>
	/// Also hides the selection overlay, so it is cleared together with the target marking.
	/// </summary>
	public void RemoveHighlight()
	{
		highlight.gameObject.SetActive (false);
		selectionHighlight.gameObject.SetActive (false);
	}

	public void RemoveCheckHighlight()
	{
		checkHighlight.gameObject.SetActive (false);
	}

	/// <summary>
	/// Clicks are ignored while Board is playing a move.
	/// </summary>
	public void PointerClick(){
		if( Board.Instance.IsPlayingMove ){
			return;
		}
		if( IsHighlighted ){
			Board.Instance.MovePawnRequest(this);
		}
	}
	#endregion public Methods & Attributes

	#region private methods and attributes
	private SinglePawn currentPawn;
	private string squareName = string.Empty;
	private bool isWhiteSquare = true;

	void Start()
	{
		RemoveHighlight();
		RemoveMoveHighlight ();
		RemoveDragHighlight();
		RemoveCheckHighlight();
	}

	#endregion private methods and attributes
}
