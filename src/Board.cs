/*
 * Displays and drives a chess board. It lays out squares and piece objects from a FEN string, and
 * it sends player moves either to the server as a move request or, in recording and analysis
 * modes, straight to a local move helper. The current position lives in currentBoardSetup, a FEN
 * split on spaces. setupBoard rebuilds it from the last moveList entry or from the initial FEN,
 * and the move helper reads and updates it. Live moves land in moveList, recorded or analysed
 * moves in recordList, and replayed moves in playList; the next side to move is derived from
 * whichever list the mode uses. SetupInitialBoard needs Start to have run first, because it uses
 * the squares and timers that Start creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Messages;
using System.Timers;
using CommonLib;

/// <summary>
/// The one live board is exposed through Instance, which is set in Awake and cleared in OnDestroy.
/// </summary>
public class Board : MonoBehaviour {
	public delegate void MovePawnRequestDelegate(string moveName, string moveNotation);

	/// <summary>
	/// Receives one replay step. The white part carries the move number and the black part Black's
	/// move, and each non-empty part ends with a newline.
	/// </summary>
	public delegate void PlayCallback(string whiteNotation, string blackNotation);

	private static Board 					instance;
	[SerializeField] private RectTransform 	myTransform;
	[SerializeField] private GameObject 	squaresHolder;
	[SerializeField] private GameObject 	pawnsLayer;
	[SerializeField] private GameObject 	notationLayer;
	[SerializeField] private Text 			notationText;
	[SerializeField] private GameObject 	timerLayer;

	[SerializeField] private CapturedPieces wCapturedPieces;
	[SerializeField] private CapturedPieces bCapturedPieces;
	[SerializeField] private Image 			disableBoard;
	[SerializeField] private Image 			puzzlePiecesHolder;
	[SerializeField] private Text 			puzzleQuestionText;
	[SerializeField] private GameObject 	analysisWatermark;

	[SerializeField] private Image whiteWinTrophy;
	[SerializeField] private Image blackWinTrophy;
	[SerializeField] private Image whiteDrawTrophy;
	[SerializeField] private Image blackDrawTrophy;

	private List<Square> 		squaresList 			= null;
	private List<SinglePawn> 	pawnsList 				= new List<SinglePawn>();
	private BoardUtils 			boardUtils 				= null;
	/// <summary>
	/// Each entry is one full move stored as two position strings: index 0 after White's move and
	/// index 1 after Black's, left null until Black replies. setupBoard and NextMoveColor depend on
	/// this layout.
	/// </summary>
	private List<string[]> 		moveList 				= new List<string[]>();
	private List<string[]> 		recordList 				= new List<string[]>();
	/// <summary>
	/// Captures of the live game; recordCapturedPiecesList collects captures made while recording,
	/// replaying or analysing.
	/// </summary>
	private List<string> 		capturedPiecesList 		= new List<string>();
	private List<string> 		recordCapturedPiecesList= new List<string>();
	/// <summary>
	/// The FEN fields indexed by the GameConstants *_INDEX values. setupBoard pads it to eight
	/// entries when it is shorter.
	/// </summary>
	private string[] 			currentBoardSetup 		= new string[0];
	private string 				moveColor 				= string.Empty;
	private bool 				isRecording 			= false;
	private bool 				isAnalysis 				= false;

	private SinglePawn			selectedPawn 			= null;
	private List<string[]> 		playList 				= new List<string[]>();
	private List<string> 		playMoveNameList 		= null;
	private List<string> 		playMoveNotationList 	= null;
	private int 				playMoveCount 			= 0;
	private int 				playMoveIndex 			= 0;
	private int 				playColor 				= 0;
	/// <summary>
	/// Set on the timer's worker thread and consumed in Update on the main thread, as is
	/// callAutoStop.
	/// </summary>
	private bool 				updateBoard 			= false;
	private bool 				callAutoStop 			= false;
	private PlayCallback		playCallback 			= null;
	private bool 				isPlayingMove 			= false;
	private System.Timers.Timer	playTimer 				= new System.Timers.Timer();

	private bool 				amIWhite 				= true;
	private bool 				whiteAtTheBottom 		= true;
	private bool 				alwaysDisableBoard 		= false;
	private List<Text> 			rowText 				= new List<Text>();
	private List<Text> 			columnText 				= new List<Text>();
	private Timer 				whiteTimer 				= null;
	private Timer 				blackTimer 				= null;
	private string 				initialFEN 				= string.Empty;
	private Vector2 			squareSize				= new Vector2();
	private bool 				freeMovement 			= false;
	private string 				firstMoveColor			= string.Empty;

	private const int PUZZLE_CREATOR_Y_POS 				= -380;
	/// <summary>
	/// The first half holds the uppercase (white) pieces and the second half the lowercase ones, so
	/// SetPuzzleCreatorView draws one colour per row.
	/// </summary>
	private readonly List<string> PUZZLE_CREATOR_PAWNS	= new List<string>(new string[]{"K", "Q", "R", "N", "B", "P", "k", "q", "r", "n", "b", "p"});

	void Awake() {
		instance        = this;
		boardUtils      = new BoardUtils();
	}

	void OnDestroy() {
		instance        = null;
	}

	public static Board Instance {
		get {
			return instance;
		}
	}

	void Start () {
		if (GlobalData.Instance.IsLandscape) {
			myTransform.localScale = new Vector3 (1.35f, 1.35f, 1);
		}

		PrefabHandler.Instance.getSingleTonPrefabs<PawnPromotionPopup> (PopupLayer.Instance.Layer1, false);
		whiteTimer 	= PrefabHandler.Instance.getNewPrefab<Timer> (timerLayer.transform, true);
		blackTimer 	= PrefabHandler.Instance.getNewPrefab<Timer> (timerLayer.transform, true);

        PrefabHandler.Instance.getNewPrefab<PawnSprites>(null, true);

		createSquares ();

		// Spectators get the analysis flag but no watermark.
		IsSpectator = GameTableController.Instance.IsSpectator;
		GameTableController.Instance.BoardIsReady ();
	}

	private void createSquares() {
		// This list is used for easier handling of the move clicks
		squaresList = PrefabHandler.Instance.getPrefabList<Square> ((GameConstants.TOTAL_ROWS * GameConstants.TOTAL_COLUMNS), squaresHolder.transform, true);
		// Every square is assumed to share the size of the first one; layout steps, label offsets
		// and hit tests all use this value.
		squareSize = ((RectTransform)squaresList [0].transform).sizeDelta;

		for (int i = 0; i < GameConstants.TOTAL_COLUMNS; i++) {
			Text notation = Instantiate (notationText);
			notation.text = GameConstants.COLUMN_NAMES [i];
			notation.transform.SetParent (notationLayer.transform, false);
			columnText.Add (notation);
		}

		for (int i = 0; i < GameConstants.TOTAL_ROWS; i++) {
			Text notation = Instantiate (notationText);
			notation.text = GameConstants.ROW_NAMES [i];
			notation.transform.SetParent (notationLayer.transform, false);
			rowText.Add (notation);
		}

		notationText.gameObject.SetActive (false);

		positionSquares ();
	}

	/// <summary>
	/// Square index i*columns+j is given row name i and column name j. A multiplier of -1 starts
	/// from +SQUARE_START and steps negatively on both axes, which turns the board 180 degrees so
	/// Black sits at the bottom. Timers, trophies and captured-piece trays swap slots to match.
	/// </summary>
	private void positionSquares() {
		if (SquaresList == null)
			return;

		Square prevSquare 		= null;
		float multiplier 		= 1;
		float notationPadding 	= 25;
		float whiteYPos 		= GameConstants.TEAM_GAME_TIMER_TOP_Y;
		float blackYPos 		= GameConstants.TEAM_GAME_TIMER_BOTTOM_Y;
		Vector2 capturedPieceOne= new Vector2(GameConstants.TEAM_GAME_CAPTURED_PIECES_TOP_X, GameConstants.TEAM_GAME_CAPTURED_PIECES_TOP_Y);
		Vector2 capturedPieceTwo= new Vector2(GameConstants.TEAM_GAME_CAPTURED_PIECES_BOTTOM_X, GameConstants.TEAM_GAME_CAPTURED_PIECES_BOTTOM_Y);

		if (GameTableController.Instance.IsOneOnOne) {
			notationPadding = 30;

			if (!GlobalData.Instance.IsLandscape) {
				whiteYPos = GameConstants.ONE_ON_ONE_TIMER_TOP_Y;
				capturedPieceOne.y = GameConstants.ONE_ON_ONE_CAPTURED_PIECES_TOP_Y;
			}

			blackYPos = GameConstants.ONE_ON_ONE_TIMER_BOTTOM_Y;

			capturedPieceOne.x = GameConstants.ONE_ON_ONE_CAPTURED_PIECES_TOP_X;
			capturedPieceTwo.x = GameConstants.ONE_ON_ONE_CAPTURED_PIECES_BOTTOM_X;

			capturedPieceTwo.y = GameConstants.ONE_ON_ONE_CAPTURED_PIECES_BOTTOM_Y;
		}

		float activeTimerYPos = blackYPos;
		float inactiveTimerYPos = whiteYPos;
		Vector2 activeWCPPosition = capturedPieceTwo;
		Vector2 activeBCPPosition = capturedPieceOne;
		if (!whiteAtTheBottom) {
			multiplier 			= -1;
			activeTimerYPos 	= whiteYPos;
			inactiveTimerYPos 	= blackYPos;
			activeWCPPosition 	= capturedPieceOne;
			activeBCPPosition 	= capturedPieceTwo;
		}

		whiteTimer.transform.SetYPos (activeTimerYPos);
		blackTimer.transform.SetYPos (inactiveTimerYPos);

		whiteWinTrophy.transform.SetYPos (activeTimerYPos);
		blackWinTrophy.transform.SetYPos (inactiveTimerYPos);
		whiteDrawTrophy.transform.SetYPos (activeTimerYPos);
		blackDrawTrophy.transform.SetYPos (inactiveTimerYPos);

		wCapturedPieces.transform.SetPosition (activeWCPPosition);
		bCapturedPieces.transform.SetPosition (activeBCPPosition);

		float xPosition 	= -GameConstants.SQUARE_START.x * multiplier;
		float yPosition 	= -GameConstants.SQUARE_START.y * multiplier;
		bool isDarkSquare	= false;

		for (int i = 0; i < GameConstants.TOTAL_ROWS; i++) {
			// Row 0 starts with IsWhiteSquare false and row 1 with true, and the value alternates
			// along each row, so neighbours never match.
			isDarkSquare = (i % 2 != 0);

			// Change the yPosition of the square after 1 iteration
			if (prevSquare != null) {
				yPosition += ((RectTransform)prevSquare.transform).sizeDelta.y * multiplier;
			}

			// Assign the xPosition at the beginning of each row iteration
			xPosition = -GameConstants.SQUARE_START.x * multiplier;

			for (int j = 0; j < GameConstants.TOTAL_COLUMNS; j++) {
				var square = SquaresList [(i * GameConstants.TOTAL_COLUMNS) + j];
				prevSquare = square;
				square.SquareName = GameConstants.COLUMN_NAMES[j] + GameConstants.ROW_NAMES[i];
				square.IsWhiteSquare = isDarkSquare;

				square.transform.SetPosition (xPosition, yPosition);
				isDarkSquare = !isDarkSquare;

				// A piece keeps sitting on its square object, so it must follow the square to its
				// new position.
				if (square.CurrentPawn != null)
					square.CurrentPawn.setPawnPosition (false);

				// Labels use fixed, unmultiplied offsets. Column names stay below the board and
				// row names to its left, while following the x or y of the square they name.
				if (i == 0) {
					columnText [j].transform.SetPosition	(xPosition, -GameConstants.SQUARE_START.y -notationPadding -squareSize.y*0.5f);
				}
				if (j == 0) {
					rowText [i].transform.SetPosition	(-GameConstants.SQUARE_START.x -notationPadding -squareSize.x*0.5f, yPosition);
				}

				xPosition += squareSize.x * multiplier;
			}
		}
	}

	/// <summary>
	/// The input is copied first because setupBoard and the mode setters pass capturedPiecesList
	/// itself, and that list is cleared just below.
	/// </summary>
	public void ResetCapturedPieces(List<string> newCapturedPieces) {
		var tempCapturedPieces = new List<string>(newCapturedPieces);

		recordCapturedPiecesList.Clear ();
		capturedPiecesList.Clear ();
		wCapturedPieces.Clear ();
		bCapturedPieces.Clear ();

		int count = tempCapturedPieces.Count;
		for (int i = 0; i < count; i++) {
			CapturedPiece (tempCapturedPieces [i], true);
		}
	}

	/// <summary>
	/// A piece name with any uppercase letter is white. Null or empty names are ignored. In a reset
	/// the piece always goes back into capturedPiecesList, and also into the record list when a
	/// special mode is on. A new capture goes to exactly one of the two lists.
	/// </summary>
	public void CapturedPiece(string pawnName, bool isResetting) {
		if (pawnName != null && pawnName.Length > 0) {
			if (Regex.IsMatch (pawnName, "[A-Z]")) {
				wCapturedPieces.AddCapturedPiece (pawnName);
			} else {
				bCapturedPieces.AddCapturedPiece (pawnName);
			}

			if (isResetting) {
				if (isRecording || isPlayingMove || isAnalysis) {
					recordCapturedPiecesList.Add (pawnName);
				}
				capturedPiecesList.Add (pawnName);
			} else if (isRecording || isPlayingMove || isAnalysis) {
				recordCapturedPiecesList.Add (pawnName);
			} else {
				capturedPiecesList.Add (pawnName);
			}
		}
	}

	/// <summary>
	/// Wipes both move lists and shows the player's own colour at the bottom. It sets both clocks
	/// to the same gameTime.
	/// </summary>
	public void SetupInitialBoard(string initialFen, bool amIWhite, long gameTime) {
		initialFEN 			= initialFen;
		this.amIWhite 		= amIWhite;
		whiteAtTheBottom 	= amIWhite;
		moveList.Clear();
		recordList.Clear();
		GameTableController.Instance.ClearMoveNotations ();
		positionSquares ();

		currentBoardSetup 	= initialFEN.Split(' ');
		// NextMoveColor falls back to this while moveList is empty.
		firstMoveColor = currentBoardSetup [GameConstants.MOVE_COLOR_INDEX];
		setupBoard (currentBoardSetup[GameConstants.BOARD_SETUP_INDEX]);

		whiteTimer.SetCallback (() => {
		});

		blackTimer.SetCallback (() => {
		});

		SetCurrentTimer (gameTime, gameTime);

		clearAllHighlights ();
		ClearAllDragHighlights ();
		ClearAllMoveHighlights ();
		ClearAllCheckHighlights ();
	}

	/// <summary>
	/// puzzle.result and puzzle.difficulty are 1-based indexes into the stored feature lists. For
	/// example, moveCount 2 for White gives "White to Play and &lt;result&gt; in 2 Moves with
	/// &lt;difficulty&gt; Difficulty."; moveCount 0 drops the "in" clause.
	/// </summary>
	public void ShowPuzzleQuestion(Puzzle puzzle) {
		ABFeatures abFeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures> ();
		string colorToPlay = puzzle.isWhiteToPlay ? "White" : "Black";
		string result = abFeatures.puzzleResult [puzzle.result - 1];
		string difficulty = abFeatures.puzzleDifficultyLevel [puzzle.difficulty - 1];

		string question = colorToPlay + " to Play and " + result;
		if (puzzle.moveCount > 0)
			question += " in " + puzzle.moveCount + " Move" + (puzzle.moveCount>1 ? "s" : "");
		question += " with " + difficulty + " Difficulty.";
		puzzleQuestionText.text = question;
	}

	public void HidePuzzleQuestion() {
		puzzleQuestionText.text = string.Empty;
	}

	public void SetCurrentTimer(long whiteRemainingTime, long blackRemainingTime) {
		whiteTimer.SetTime (whiteRemainingTime);
		blackTimer.SetTime (blackRemainingTime);
	}

	public void HideBothTimers() {
		whiteTimer.gameObject.SetActive (false);
		blackTimer.gameObject.SetActive (false);
	}

	/// <summary>
	/// When the controller reports a flipped board, the player's own colour goes to the top.
	/// </summary>
	public void FlipBoard() {
		whiteAtTheBottom = GameTableController.Instance.FlippedBoard ? !amIWhite : amIWhite;
		positionSquares ();
	}

	public void StartTheGame() {
		boardUtils.setForNextMove (currentBoardSetup);
	}

	/// <summary>
	/// An empty array rebuilds the position from the last moveList entry (Black's half if present),
	/// or from the initial FEN when no move exists. The side to move is then rewritten for the
	/// active mode, with recording taking precedence over analysis, then live play.
	/// </summary>
	public void setupBoard(string[] boardSetup) {
		if (boardSetup.Length <= 0) {
			if (moveList.Count > 0) {
				string[] lastMove = moveList [moveList.Count - 1];
				if (lastMove [1] != null) {
					currentBoardSetup = (lastMove [1]).Split (' ');
				} else {
					currentBoardSetup = (lastMove [0]).Split (' ');
				}
			} else {
				currentBoardSetup = initialFEN.Split (' ');
			}
		} else {
			currentBoardSetup = boardSetup;
		}

		setupBoard (currentBoardSetup [GameConstants.BOARD_SETUP_INDEX]);
		boardUtils.setForNextMove (currentBoardSetup);
		moveColor = isRecording ? NextRecordMoveColor : (isAnalysis ? NextAnalysisMoveColor : NextMoveColor);
		currentBoardSetup [GameConstants.MOVE_COLOR_INDEX] = moveColor;

		// Rebuilds both trays from the live captures, so captures made in a mode are dropped from
		// view.
		ResetCapturedPieces (capturedPiecesList);
		// This adds the previous move highlight
		ClearAllMoveHighlights ();
		ClearAllCheckHighlights ();
		// A full setup has at least eight fields. Only then are the previous-move highlight and
		// the check marks for both kings drawn; otherwise missing fields are padded with null.
		if (currentBoardSetup.Length > 7) {
			// Indicates previous move
			if (currentBoardSetup [GameConstants.MOVE_VALUE_INDEX].Length > 2) {
				boardUtils.HighlightMove (currentBoardSetup[GameConstants.MOVE_VALUE_INDEX]);
			}

			string tempMoveColor = currentBoardSetup [GameConstants.MOVE_COLOR_INDEX];
			string opMoveColor = ("w".Equals (tempMoveColor)) ? "b" : "w";
			validateCheck (tempMoveColor);
			validateCheck (opMoveColor);
		} else {
			string[] temp = currentBoardSetup;
			currentBoardSetup = new string[8];
			int count = temp.Length;
			for (int i = 0; i < count; i++) {
				currentBoardSetup [i] = temp [i];
			}
		}
	}

	/// <summary>
	/// For "w" it looks at the lowercase king and for "b" at the uppercase one. It highlights that
	/// king's square when HasCheck returns any pieces, and the return value tells whether the
	/// highlight was added.
	/// </summary>
	private bool validateCheck(string currMoveColor) {
		List<SinglePawn> pawnsHavingCheckList = boardUtils.HasCheck (currMoveColor, null, null, null);
		string kingName 	= ("w".Equals (currMoveColor)) ? "k" : "K";
		Square kingSquare 	= boardUtils.GetPawnByName (kingName).MySquare;
		if (pawnsHavingCheckList.Count > 0) {
			kingSquare.HighlightCheck ();
			return true;
		}

		kingSquare.RemoveCheckHighlight ();
		return false;
	}

	/// <summary>
	/// Walks the placement field from the first FEN row down to board row 0. A digit n advances the
	/// column by n: columnCounter gets n-1 and the loop adds 1. Example: "r3k2r" puts r on column
	/// 0, skips 1 to 3, puts k on 4, skips 5 and 6, and puts r on 7.
	/// </summary>
	private void setupBoard(string boardSetup) {
		clearAllPawns ();

		// Each letter is one piece. The pool only grows here, and pieces are taken from its start
		// in order.
		int numOfPawns 			= Regex.Matches (boardSetup, "[a-zA-Z]").Count;
		if (pawnsList.Count == 0) {
			pawnsList = PrefabHandler.Instance.getPrefabList<SinglePawn> (numOfPawns, pawnsLayer.transform, true);
		} else if (pawnsList.Count < numOfPawns) {
			pawnsList.AddRange (PrefabHandler.Instance.getPrefabList<SinglePawn> (numOfPawns - pawnsList.Count, pawnsLayer.transform, true));
		}

		string[] rows 	= boardSetup.Split ('/');
		// A wrong row count leaves the board cleared but empty.
		if (rows.Length != GameConstants.TOTAL_ROWS) {
			Debug.LogError ("Corrupt FEN " + boardSetup + ".\nNumber of rows is not proper.");
			return;
		}

		int pawnCounter = 0;
		int rowCounter 	= GameConstants.TOTAL_ROWS - 1;
		int rowFENCount = 0;
		while (rowCounter >= 0) {
			char[] columns 	= rows [rowFENCount].ToCharArray ();
			for (int columnCounter = 0, columnFENCount = 0; columnCounter < GameConstants.TOTAL_COLUMNS; columnCounter++, columnFENCount++) {
				string pawnName = columns [columnFENCount] + string.Empty;
				if (Regex.IsMatch (pawnName, "[a-zA-Z]")) {
					var pawn 			= pawnsList [pawnCounter++];
					pawn.gameObject.SetActive (true);
					pawn.PawnName       = pawnName;
					pawn.MySquare 		= (SquaresList [(rowCounter * GameConstants.TOTAL_COLUMNS) + columnCounter]);
				} else {
					int n = int.Parse(pawnName);
					columnCounter = (columnCounter + (n - 1));
				}
			}

			rowCounter--;
			rowFENCount++;
		}
	}

	public void SetRecordList(List<string[]> newRecordList) {
		recordList = newRecordList;
	}

	public void ClearRecordList() {
		recordList.Clear();
	}

	/// <summary>
	/// Lays out the twelve tray pieces in two rows of six, centred on x. With square width w, the
	/// first piece sits at -(3w - 0.5w) = -2.5w and the last at +2.5w; the second row is one square
	/// height lower.
	/// </summary>
	public void SetPuzzleCreatorView() {
        amIWhite = true;
		puzzlePiecesHolder.gameObject.SetActive (true);
		clearAllHighlights ();
		ClearAllDragHighlights ();
		ClearAllMoveHighlights ();
		ClearAllCheckHighlights ();

		int pawnCount 			= PUZZLE_CREATOR_PAWNS.Count;
		int pawnsPerColumn 		= pawnCount / 2;

		float yPos 				= PUZZLE_CREATOR_Y_POS;
		for (int j = 0; j < 2; j++) {
			float xPos = -((pawnsPerColumn * 0.5f) * squareSize.x - squareSize.x*0.5f);
			for (int i = 0; i < pawnsPerColumn; i++) {
				AddPuzzlePawn (PUZZLE_CREATOR_PAWNS [(j * pawnsPerColumn) + i], new Vector2 (xPos, yPos));
				xPos += squareSize.x;
			}
			yPos -= squareSize.y;
		}
	}

	/// <summary>
	/// Returns an empty string when the setup is valid. The side to move is flipped only for the
	/// OpponentHasMove query and then restored in the caller's array. If the side to move already
	/// gives check, the position is rejected and the check highlight is cleared.
	/// </summary>
	public string GetPuzzleError(string[] boardSetup) {
		string validateMessage = ValidateBoardSetup.ValidateBoard (ActivePawnsList);
		if (validateMessage.Length == 0) {
			string tempMoveColor = boardSetup [GameConstants.MOVE_COLOR_INDEX];
			string opMoveColor = ("w".Equals (tempMoveColor)) ? "b" : "w";
			boardSetup [GameConstants.MOVE_COLOR_INDEX] = opMoveColor;

			// Check if opponent can make a move
			bool opMoveAvailable = boardUtils.OpponentHasMove(boardSetup);
			boardSetup [GameConstants.MOVE_COLOR_INDEX] = tempMoveColor;
			if (!opMoveAvailable) {
				return "<0> cannot move any pawn".Replace("<0>", (("w".Equals (tempMoveColor)) ? "White" : "Black"));
			} else if (validateCheck (tempMoveColor)) {
				ClearAllMoveHighlights ();
				ClearAllCheckHighlights ();
				return "<0> King is already under attack".Replace("<0>", (("w".Equals (opMoveColor)) ? "White" : "Black"));
			} else {
				ClearAllMoveHighlights ();
				ClearAllCheckHighlights ();
			}
		}

		return validateMessage;
	}

	public string GetCurrentBoardSetup() {
		return boardUtils.GetCurrentBoardSetup ();
	}

	public void RemovePuzzleCreatorView() {
		puzzlePiecesHolder.gameObject.SetActive (false);
	}

	/// <summary>
	/// Reuses the first piece whose component is disabled, checking the enabled flag and not
	/// whether the object is active. Otherwise it adds a new piece to the pool. Tray pieces are
	/// drawn at 0.8 scale.
	/// </summary>
	public void AddPuzzlePawn(string pawnName, Vector2 atPosition) {
		int totalCount = pawnsList.Count;
		SinglePawn pawn = null;
		for (int i = 0; i < totalCount; i++) {
			if (pawnsList [i].enabled == false) {
				pawn = pawnsList [i];
				break;
			}
		}

		if (pawn == null) {
			pawn = PrefabHandler.Instance.getNewPrefab<SinglePawn> (pawnsLayer.transform, true);
			pawnsList.Add (pawn);
		}

		pawn.enabled = true;
		pawn.PuzzlePawn = true;
		pawn.PawnName = pawnName;
		pawn.transform.localPosition = atPosition;
		pawn.transform.localScale = new Vector3 (0.8f, 0.8f);
	}

	public int MoveCount {
		get {
			return moveList.Count;
		}
	}

	public string MoveColor {
		get {
			return moveColor;
		}
		set {
			moveColor = value;
		}
	}

	/// <summary>
	/// A null Black half in the last entry means Black is to move.
	/// </summary>
	public string NextMoveColor {
		get {
			if(moveList.Count > 0) {
				var lastMove = moveList[moveList.Count -1];
				if(lastMove[1] == null) 
					return "b";
				
				return "w";
			}

			return firstMoveColor;
		}
	}

	/// <summary>
	/// While a replay runs, the recorded moves are ignored and the live move list decides.
	/// </summary>
	private string NextRecordMoveColor {
		get {
			if(recordList.Count > 0 && !isPlayingMove) {
				var lastMove = recordList[recordList.Count -1];
				if(lastMove[1] == null) 
					return "b";

				return "w";
			}

			return NextMoveColor;
		}
	}

	/// <summary>
	/// With no recorded moves, or during a replay, it returns the opposite of the colour field in
	/// the current setup.
	/// </summary>
	private string NextAnalysisMoveColor {
		get {
			if(recordList.Count > 0 && !isPlayingMove) {
				var lastMove = recordList[recordList.Count -1];
				if(lastMove[1] == null) 
					return "b";

				return "w";
			}
				
			if ("w".Equals (currentBoardSetup [GameConstants.MOVE_COLOR_INDEX]))
				return "b";

			return "w";
		}
	}

	public SinglePawn SelectedPawn {
		get {
			return selectedPawn;
		}
		// Selecting a piece highlights its reachable squares for the current setup and colour;
		// null clears every highlight.
		set {
			selectedPawn = value;
			if (value == null) {
				clearAllHighlights ();
			} else {
				boardUtils.highlightPossibleSquares (value, currentBoardSetup, moveColor);
			}
		}
	}

	/// <summary>
	/// A piece counts only when its object is active and it stands on a square.
	/// </summary>
	public List<SinglePawn> ActivePawnsList {
		get {
			List<SinglePawn> activePawns = new List<SinglePawn> ();
			int count = pawnsList.Count;
			for (int i = 0; i < count; i++) {
				if (pawnsList [i].gameObject.activeSelf && pawnsList[i].MySquare != null) {
					activePawns.Add (pawnsList [i]);
				}
			}

			return activePawns;
		}
	}

	public List<Square> SquaresList {
		get {
			return squaresList;
		}
	}

	public bool AmIWhite {
		get {
			return amIWhite;
		}
	}

	/// <summary>
	/// Looks only at the live move list, whatever the mode.
	/// </summary>
	public bool IsMyMove {
		get {
			string moveColor = NextMoveColor;
			return (amIWhite && "w".Equals (moveColor)) || (!amIWhite && "b".Equals (moveColor));
		}
	}

	public bool IsRecording {
		get {
			return isRecording;
		}
		// Rebuilding the trays makes later captures go to the list that matches the new mode.
		set {
			isRecording = value;
			ResetCapturedPieces (capturedPiecesList);
		}
	}

	public bool IsAnalysis {
		get {
			return isAnalysis;
		}
		set {
			isAnalysis = value;
			analysisWatermark.SetActive (value);
			ResetCapturedPieces (capturedPiecesList);
		}
	}

	/// <summary>
	/// Write-only. It sets the same flag as IsAnalysis but hides the watermark and leaves the trays
	/// alone.
	/// </summary>
	public bool IsSpectator {
		set {
			isAnalysis = value;
			analysisWatermark.SetActive (false);
		}
	}

	public bool IsPlayingMove {
		get {
			return isPlayingMove;
		}
	}

	public bool FreeMovement {
		get {
			return freeMovement;
		}
		// Turning this on also opens the board; turning it off does not close it.
		set {
			freeMovement = value;
			if (value) {
				EnableBoardAccess = true;
			}
		}
	}

	/// <summary>
	/// The target row is the digits after the column letter, so "e8" gives 8. A pawn reaching the
	/// last row or row 1 opens the promotion popup, and the move name gets the lowercase piece
	/// letter, as in "e7e8q". This needs selectedPawn to be set.
	/// </summary>
	public void MovePawnRequest(Square newSquare) {
		int moveToRowNo = int.Parse (newSquare.SquareName.Substring (1));
		if (selectedPawn.PawnName.ToUpper().Equals ("P")) {
			if (moveToRowNo == GameConstants.TOTAL_ROWS || moveToRowNo == 1) {
				PawnPromotionPopup.Instance.ShowPawnPromotionPopup (selectedPawn.IsWhitePawn, (string promotedPawn) => {
					string promotionMoveName = selectedPawn.MySquare.SquareName + newSquare.SquareName + promotedPawn.ToLower();
					makeMovePawnRequest(promotionMoveName, true, true);
				});
				return;
			}
		}
		
		string moveName = selectedPawn.MySquare.SquareName + newSquare.SquareName;
		makeMovePawnRequest(moveName, true, true);
	}

	/// <summary>
	/// Ignored during a replay. Recording and analysis apply the move locally into recordList; live
	/// play sends it to the server and changes nothing until MovePawnResponse.
	/// </summary>
	public void makeMovePawnRequest(string moveName, bool animate, bool playSound) {
		if (!isPlayingMove) {
			if (isRecording || isAnalysis) {
				boardUtils.movePawn (moveName, currentBoardSetup, recordList, animate, playSound);
			} else {
				Messages.MakeMoveRequest request = new Messages.MakeMoveRequest();
				request.boardId 			= GameTableController.Instance.BoardID;
				request.teamId 				= GameTableController.Instance.MyTeamID;
				request.moveName 			= moveName;
				MessageHandler.Instance.SendMessage (request);
			}
		}
	}

	/// <summary>
	/// A running replay is stopped first, which restores the live position before the server's move
	/// is applied to moveList.
	/// </summary>
	public void MovePawnResponse(string moveSquare, bool animate, bool playSound) {
		StopMoveList ();
		boardUtils.movePawn (moveSquare, currentBoardSetup, moveList, animate, playSound);
	}

	/// <summary>
	/// Reads NextMoveColor, so it should run after the latest move is in moveList. The side to move
	/// gets its clock started and the other clock paused, and the device vibrates when it is the
	/// player's turn.
	/// </summary>
	public void UpdateTimer() {
		string moveColor = NextMoveColor;
		if ("w".Equals (moveColor)) {
			blackTimer.PauseTimer ();
			whiteTimer.StartTimer ();

			// Vibrate if my move
			if (amIWhite) {
				BaseNativeCall.Instance.Vibrate (500);
			}
		} else {
			whiteTimer.PauseTimer ();
			blackTimer.StartTimer ();

			// Vibrate if my move
			if (!amIWhite) {
				BaseNativeCall.Instance.Vibrate (500);
			}
		}
	}

	public void StopAllTimer() {
		blackTimer.PauseTimer ();
		whiteTimer.PauseTimer ();
	}

	public bool AlwaysDisableBoard {
		set {
			alwaysDisableBoard = value;
			if (value) {
				EnableBoardAccess = false;
			}
		}
	}

	/// <summary>
	/// The overlay is shown to block input. An always-disabled board stays blocked, analysis stays
	/// open, and otherwise the value decides.
	/// </summary>
	public bool EnableBoardAccess {
		set {
			if (alwaysDisableBoard) {				// If always disabled board
				disableBoard.gameObject.SetActive (true);
			} else {
				if (isAnalysis) {					// if isAnalysis is true
					disableBoard.gameObject.SetActive (false);
				} else {
					disableBoard.gameObject.SetActive (!value);
				}
			}
		}
	}

	/// <summary>
	/// Fills the live moveList through the helper, optionally appending to what it already holds.
	/// </summary>
	public List<string[]> CreateMoveList(string moveNames, string moveNotations, string lastFen, bool appendFromExisting) {
		return boardUtils.CreateMoveList (moveNames, moveNotations, lastFen, moveList, appendFromExisting);
	}

	/// <summary>
	/// Only stops the timer. A step already flagged is still applied by the next Update.
	/// </summary>
	public void PauseMoveList() {
		playTimer.Enabled = false;
	}

	public void ResumeMoveList() {
		playTimer.Enabled = true;
	}

	/// <summary>
	/// Ends any replay and restores the board from moveList or the initial FEN.
	/// </summary>
	public void StopMoveList() {
		playTimer.Enabled = false;
		isPlayingMove = false;
		setupBoard (new string[]{});
	}

	/// <summary>
	/// Adds up the PIECE_VALUE entry of each piece letter on the board.
	/// </summary>
	public int GetMaterialValue() {
		int materialValue = 0;
		int count = pawnsList.Count;
		for (int i = 0; i < count; i++) {
			if (pawnsList[i].gameObject.activeSelf && pawnsList[i].MySquare != null) {
				materialValue += GameConstants.PIECE_VALUE [pawnsList [i].PawnName];
			}
		}

		return materialValue;
	}

	/// <summary>
	/// Copies the live captures into the record list so replay captures stay apart. It rebuilds the
	/// live position, then takes the colour that starts and the move number from the setup, adding
	/// one when moves exist or when Black starts in the puzzle view. The first step fires after 500
	/// and later steps after 1000.
	/// </summary>
	public void PlayMoveList(List<string> moveNameList, List<string> moveNotationList, PlayCallback playCallback) {
		StopMoveList ();
		isPlayingMove = true;

		recordCapturedPiecesList.Clear ();
		int count = capturedPiecesList.Count;
		for (int i = 0; i < count; i++) {
			recordCapturedPiecesList.Add (capturedPiecesList [i]);
		}

		playMoveNameList 		= moveNameList;
		playMoveNotationList 	= moveNotationList;
		this.playCallback 		= playCallback;

		setupBoard(new string[]{});
		playColor 				= ("w".Equals (moveColor) ? 0 : 1);
		playMoveIndex 			= 0;
		playMoveCount 			= int.Parse(currentBoardSetup[GameConstants.MOVE_COUNT_INDEX]);
		if (moveList.Count > 0 || (GameTableController.Instance.IsPuzzleView && playColor == 1))
			playMoveCount++;
		playList.Clear ();
		// Timers.Timer raises Elapsed on a worker thread, where Unity objects must not be touched,
		// so the handler only sets flags and Update applies the move on the main thread. Each
		// replay gets a new timer, so handlers of earlier replays do not pile up on it.
		playTimer = new System.Timers.Timer ();
		playTimer.Elapsed += (object source, ElapsedEventArgs e) => {
			// A step is flagged only while a move is left, so Update never reads past the list.
			updateBoard = playMoveIndex < playMoveNameList.Count;
			playTimer.Interval 	= 1000;
			if(playMoveIndex >= playMoveNameList.Count) {
				callAutoStop = true;
				updateBoard = false;
				playTimer.Enabled = false;
				isPlayingMove = false;

				recordCapturedPiecesList.Clear ();
			}
		};

		playTimer.Interval 	= 500;
		playTimer.Enabled = true;
	}

	/// <summary>
	/// Applies one flagged replay step on the main thread. Example with the count at 4 and Black
	/// first: it emits "3.   ...\n" as the white part, emits Black's move, and restores the count
	/// to 4. The next White step then emits "4. &lt;move&gt;".
	/// </summary>
	void Update() {
		if (updateBoard) {
			updateBoard = false;

			string whiteNotation 	= string.Empty;
			string blackNotation 	= string.Empty;
			if (playColor == 1 && playMoveIndex == 0) {
				playMoveCount--;
				whiteNotation 		= playMoveCount + ".   ...\n";
			}

			// Replayed moves go into playList, so moveList keeps the live game for StopMoveList to
			// restore.
			boardUtils.movePawn (playMoveNameList [playMoveIndex], currentBoardSetup, playList, true, true);
			if (playColor == 1) {
				blackNotation 		= blackNotation + playMoveNotationList [playMoveIndex] + "\n";
				playColor = 0;
				playMoveCount++;
			} else {
				whiteNotation 		= playMoveCount + ". " + playMoveNotationList [playMoveIndex] + "\n";
				playColor = 1;
			}

			if (playCallback != null) {
				playCallback (whiteNotation, blackNotation);
			}
			playMoveIndex++;
		}

		// The auto-stop notice is raised here so the controller runs on the main thread.
		if (callAutoStop) {
			callAutoStop = false;
			GameTableController.Instance.AutoStopMovePlay ();
		}
	}

	/// <summary>
	/// Snaps every piece back onto its square and drops any selection along with its highlights.
	/// </summary>
	public void OnResume() {
		// Reset the position of the pawn to actual position to recenter the pawn
		int count = pawnsList.Count;
		for (int i = 0; i < count; i++) {
			pawnsList[i].setPawnPosition (false);
		}
		clearAllHighlights ();
		ClearAllDragHighlights ();

		SelectedPawn = null;
	}

	/// <summary>
	/// Returns the first square, in list order, whose centre lies within half a square width on
	/// both axes. For example, with width 100 a point 40 away matches and a point 60 away does not.
	/// Returns null off the board.
	/// </summary>
	public Square GetSquareByPosition(Vector2 position) {
		int count = squaresList.Count;
		float limit = squareSize.x * 0.5f;

		for (int i = 0; i < count; i++) {
			Square square = squaresList [i];
			Vector2 squarePos = square.transform.localPosition;

			float xDistance = Math.Abs(position.x - squarePos.x);
			float yDistance = Math.Abs(position.y - squarePos.y);

			if (xDistance <= limit && yDistance <= limit) {
				return square;
			}
		}

		return null;
	}

	public void clearAllPawns() {
		boardUtils.clearAllPawns (pawnsList);
	}

	public void ClearAllMoveHighlights() {
		boardUtils.ClearAllMoveHighlights(SquaresList);
	}

	public void ClearAllDragHighlights() {
		boardUtils.ClearAllDragHighlights (SquaresList);
	}

	public void ClearAllCheckHighlights() {
		boardUtils.ClearCheckHighlights (SquaresList);
	}

	public void clearAllHighlights() {
		boardUtils.clearAllHighlights (SquaresList);
	}

	/// <summary>
	/// Turning recording off and analysis on leaves the board open and the trays rebuilt. Both
	/// clocks stop and are hidden.
	/// </summary>
	public void GameComplete(GameEnd gameEndMessage) {
		StopAllTimer ();
		IsRecording = false;
		IsAnalysis = true;

		whiteTimer.gameObject.SetActive (false);
		blackTimer.gameObject.SetActive (false);

		// A drawn game gives both sides a draw trophy; any other result gives a trophy to the side
		// whose team id matches winnerId.
		if (gameEndMessage.winState == (int)MessageDataConstants.GameResults.Draw) {
			whiteDrawTrophy.gameObject.SetActive (true);
			blackDrawTrophy.gameObject.SetActive (true);
		} else {
			PlayerList matchPlayers = GlobalData.Instance.GetStoredSocketMessage<PlayerList> ();
			if (matchPlayers.whiteTeamId == gameEndMessage.winnerId) {
				whiteWinTrophy.gameObject.SetActive (true);
			} else {
				blackWinTrophy.gameObject.SetActive (true);
			}
		}
	}
}
