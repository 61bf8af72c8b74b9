/*
 * Applies chess moves to the scene's board and derives what follows from them: legal-target
 * highlighting, check and mate detection, algebraic notation and FEN-style position strings.
 * movePawn moves the piece, rewrites the caller's setup tokens, asks HasCheck whether the opponent
 * king is attacked and OpponentHasMove whether a reply exists, then stores the position in the
 * move list and calls setForNextMove. Legal targets come from highlightPossibleSquares, whose
 * per-piece routines pass each candidate through validateSquareAndHighlight and collect accepted
 * squares in highlightedSquareList, the shared state that OpponentHasMove counts. CreateMoveList
 * replays stored move strings on a plain grid instead of the scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads squares and pieces through Board.Instance on every call and keeps only the highlight list
/// itself, so its methods work only once the board's SquaresList and ActivePawnsList are filled.
/// SquaresList is indexed as (rank - 1) * TOTAL_COLUMNS + column, with rank 1 first.
/// </summary>
public class BoardUtils {

    /// <summary>
    /// Squares accepted as legal targets since the last clearAllHighlights, filled by
    /// validateSquareAndHighlight and by the castling checks in checkKingMove. OpponentHasMove
    /// treats a non-empty list as proof that a piece has a move; highlightPossibleSquares clears it
    /// on entry, so the count reflects one piece at a time.
    /// </summary>
    private List<Square> highlightedSquareList = new List<Square> ();

    public BoardUtils () {

    }

    /// <summary>
    /// Plays moveName, written as start square, end square and an optional promotion letter
    /// ("e2e4", "e7e8q"), on the board and records it. currentBoardSetup is the split position
    /// string and is rewritten in place. Its side-to-move token still names the mover while
    /// notation and check are computed, and it is flipped only near the end. The finished position
    /// string goes into moveList, one pair per full move, with white's string in slot 0 and black's
    /// in slot 1.
    /// </summary>
    public void movePawn (string moveName, string[] currentBoardSetup, List<string[]> moveList, bool animate, bool playSound) {
        // For "e7e8q" this gives startSquare "e7", endSquare "e8" and promotionPiece "q"; a
        // four-character name gives an empty promotion.
        string startSquare = moveName.Substring (0, 2);
        string endSquare = moveName.Substring (2, 2);
        string promotionPiece = moveName.Length > 4 ? moveName.Substring (4, 1) : string.Empty;
        SinglePawn  movingPawn = GetSquareByName (startSquare).CurrentPawn;

        // A move from an empty square leaves the board, the setup tokens and the move list
        // untouched.
        if (movingPawn == null) {
            return;
        }
        // Old check highlights are removed now because check is recomputed for the new position
        // further down, where the attacked king is highlighted again.
        HighlightMove (moveName);
        ClearCheckHighlights (Board.Instance.SquaresList);

        Board.Instance.SelectedPawn = movingPawn;

        Square endSq = GetSquareByName (endSquare);

        // Piece letters encode color by case, uppercase for white, so the promotion letter is
        // recased to the mover's color before it becomes the pawn's new name; "e2e1Q" played by
        // black becomes "q".
        if (movingPawn.IsWhitePawn) {
            promotionPiece = promotionPiece.ToUpper ();
        } else {
            promotionPiece = promotionPiece.ToLower ();
        }

        // The starting notation is the piece letter; the pawn and castling branches below replace
        // it.
        string notation = movingPawn.PawnName.ToUpper ();
        string notationMove = endSq.SquareName.ToLower ();
        string notationConflictResolver = string.Empty;
        // A king on the target square is not counted as a capture, so CapturedPiece, the "x"
        // marker and the capture-based halfmove reset do not apply to it.
        bool notationIsCapturedPiece = endSq.CurrentPawn != null && !endSq.CurrentPawn.PawnName.ToUpper ().Equals ("K");

        if (notationIsCapturedPiece) {
            Board.Instance.CapturedPiece (endSq.CurrentPawn.PawnName, false);
        }

        Square startSq = movingPawn.MySquare;
        // Square names are a column letter followed by the row number, so "e4" gives row 4 here
        // and the column index of "e" below; rows are 1-based, columns 0-based.
        int startSquareRow = int.Parse (startSq.SquareName.Substring (1));
        string startSquareColumnName = startSq.SquareName.Substring (0, 1);
        int startSquareColumn = GetColumnIndex (startSquareColumnName);
        int endSquareRow = int.Parse (endSq.SquareName.Substring (1));
        string endSquareColumnName = endSq.SquareName.Substring (0, 1);
        int endSquareColumn = GetColumnIndex (endSquareColumnName);

        // The old target is kept to recognise an en passant capture in this move. The token itself
        // is reset to "-" because only a double pawn step in this same move may set a new one.
        string previousEnPassant = currentBoardSetup[GameConstants.EN_PASSANT_INDEX];
        currentBoardSetup[GameConstants.EN_PASSANT_INDEX] = "-";

        // The halfmove counter goes up by default; a capture resets it here and a pawn move below.
        int noOfMovesWOCaptureOrPawnAdvance = notationIsCapturedPiece ? 0 : int.Parse (currentBoardSetup[GameConstants.HALF_MOVE_INDEX]) + 1;

        // Everything about the destination's old occupant (the capture flag and the CapturedPiece
        // call) is gathered before this call relocates the piece.
        movingPawn.moveTo (endSq, animate);

        // Pawn moves reset the halfmove clock and write notation without a piece letter: the start
        // column for a capture ("exd5") and nothing for a push ("e4").
        if (movingPawn.PawnName.ToUpper ().Equals ("P")) {

            noOfMovesWOCaptureOrPawnAdvance = 0;

            if (notationIsCapturedPiece) {
                notation = startSquareColumnName.ToLower ();
            } else {
                notation = string.Empty;
            }

            // Promotion, en passant and a double step exclude one another here. A promotion
            // renames the moving piece and appends "=" plus the uppercase letter, so "d7e8q"
            // capturing on e8 reads "dxe8=Q".
            if (promotionPiece.Length > 0) {
                movingPawn.PawnName = promotionPiece;
                notationMove = notationMove + "=" + promotionPiece.ToUpper ();
            } else if (!previousEnPassant.Equals ("-") && endSq.SquareName.Equals (previousEnPassant)) {
                Square epSq = GetSquareByName (endSq.SquareName.Substring (0, 1) + (startSquareRow));
                epSq.CurrentPawn.remove (); // remove the captured pawn
                notation = startSquareColumnName.ToLower ();
                notationIsCapturedPiece = true;
            } else if (Mathf.Abs (startSquareRow - endSquareRow) == 2) {
                int epRow = endSquareRow - 1;
                string twinPawnName = "p";
                if (!movingPawn.IsWhitePawn) {
                    epRow = endSquareRow + 1;
                    twinPawnName = "P";
                }

                Square adjacentSquare1 = null;
                // Edge columns have only one neighbour; the bounds keep COLUMN_NAMES in range for
                // the first and last columns.
                if (startSquareColumn > 0) {
                    adjacentSquare1 = GetSquareByName (GameConstants.COLUMN_NAMES[startSquareColumn - 1] + endSquareRow);
                }

                Square adjacentSquare2 = null;
                if (startSquareColumn < GameConstants.TOTAL_COLUMNS - 1) {
                    adjacentSquare2 = GetSquareByName (GameConstants.COLUMN_NAMES[startSquareColumn + 1] + endSquareRow);
                }

                if ((adjacentSquare1 != null && adjacentSquare1.CurrentPawn != null && adjacentSquare1.CurrentPawn.PawnName.Equals (twinPawnName))
                    || (adjacentSquare2 != null && adjacentSquare2.CurrentPawn != null && adjacentSquare2.CurrentPawn.PawnName.Equals (twinPawnName))) {
                    currentBoardSetup[GameConstants.EN_PASSANT_INDEX] = startSquareColumnName.ToLower () + epRow;
                }
            }

        } else if (movingPawn.PawnName.ToUpper ().Equals ("K")) {

            // King moves consult the mover's castling letters, uppercase for white and lowercase
            // for black; "KQkq" gives both rights to either side.
            string castleRightsString = currentBoardSetup[GameConstants.CASTLING_INDEX];
            string kingSideToken = "K";
            string queenSideToken = "Q";
            bool kingSideCastleRightAvailable = castleRightsString.Contains (kingSideToken);
            bool queenSideCastleRightAvailable = castleRightsString.Contains (queenSideToken);

            string rookName = "R";
            string kingName = "K";

            int initialKingSquareRow = GameConstants.WHITE_ROW;
            if (!movingPawn.IsWhitePawn) {
                kingSideToken = "k";
                queenSideToken = "q";
                kingSideCastleRightAvailable = castleRightsString.Contains (kingSideToken);
                queenSideCastleRightAvailable = castleRightsString.Contains (queenSideToken);
                rookName = "r";
                kingName = "k";
                initialKingSquareRow = GameConstants.BLACK_ROW;
            }

            // Castling is recognised only when the king lands on its home row in the kingside or
            // queenside castle column and the matching right is still present; otherwise it is an
            // ordinary king move.
            if (initialKingSquareRow == endSquareRow) {
                // castling logic
                List<Square> tempSqList = Board.Instance.SquaresList;
                if (endSquareColumn == GameConstants.KING_SIDE_CASTLE_COL_INDEX && kingSideCastleRightAvailable) {
                    // check for kingside castling
                    Square rookSq = null;
                    // The kingside rook is searched from the last column inward. A piece other
                    // than the own rook at column 5 or further left ends the search without a
                    // rook, while non-rooks right of column 5 are passed over.
                    int initialRookSquareColumn = 5;

                    for (int i = GameConstants.TOTAL_COLUMNS - 1; i > 0; i--) {
                        Square tempSq = tempSqList[(startSquareRow - 1) * GameConstants.TOTAL_COLUMNS + i];

                        if (tempSq.CurrentPawn != null) {
                            if (rookName.Equals (tempSq.CurrentPawn.PawnName)) {
                                rookSq = tempSq;
                                break;
                            } else if (i <= initialRookSquareColumn) {
                                // incorrect game notation has been passed
                                break;
                            }
                        }
                    }

                    if (rookSq != null) {
                        // Determines which squares between the rook and column 5 must be free. A
                        // rook at column 7 gives a start of 4 and an end of 6, so only column 5 is
                        // inspected; a rook at or left of column 5 keeps its own column as the
                        // start and 5 as the end.
                        int rookStartSquare = GetColumnIndex (rookSq.SquareName[0] + string.Empty);
                        int rookEndSquare = 5;
                        if (rookStartSquare > rookEndSquare) {
                            rookStartSquare = 4;
                            rookEndSquare = GetColumnIndex (rookSq.SquareName[0] + string.Empty) - 1;
                        }

                        bool castleReachable = true;

                        for (int i = rookStartSquare + 1; i < rookEndSquare; i++) {
                            SinglePawn pawn = tempSqList[(startSquareRow - 1) * GameConstants.TOTAL_COLUMNS + i].CurrentPawn;
                            // The own king and the rook itself are tolerated on the inspected
                            // squares. Any other piece cancels the castle notation and leaves the
                            // rook in place, so the move is written as a plain king move.
                            if (pawn != null && !pawn.PawnName.Equals (kingName) && !pawn.MySquare.Equals (rookSq)) {
                                // unallowed pawn is between source and dest baord squares
                                castleReachable = false;
                                break;
                            }
                        }

                        // On success the notation is only "0-0", written with zeros, and the rook
                        // is moved to column 5 of the mover's row with the same animation flag as
                        // the king.
                        if (castleReachable) {
                            notation = string.Empty;
                            notationMove = "0-0";
                            rookSq.CurrentPawn.moveTo (GetSquareByName (GameConstants.COLUMN_NAMES[5] + startSquareRow), animate);
                        }

                    }

                } else if (endSquareColumn == GameConstants.QUEEN_SIDE_CASTLE_COL_INDEX && queenSideCastleRightAvailable) {
                    // check for queenside castling
                    Square rookSq = null;
                    // The queenside rook is searched from column 0 rightward; a non-rook piece at
                    // column 3 or beyond ends the search without a rook.
                    int initialRookSquareColumn = 3;

                    for (int i = 0; i < GameConstants.TOTAL_COLUMNS; i++) {
                        Square tempSq = tempSqList[(startSquareRow - 1) * GameConstants.TOTAL_COLUMNS + i];

                        if (tempSq.CurrentPawn != null) {
                            if (rookName.Equals (tempSq.CurrentPawn.PawnName)) {
                                rookSq = tempSq;
                                break;
                            } else if (i >= initialRookSquareColumn) {
                                // incorrect game notation has been passed
                                break;
                            }
                        }
                    }

                    if (rookSq != null) {
                        // A rook at column 0 keeps start 0 and end 3, so columns 1 to 3 are
                        // inspected, the end being inclusive here. A rook right of column 3
                        // switches to start 2 and an end one left of the rook.
                        int rookStartSquare = GetColumnIndex (rookSq.SquareName[0] + string.Empty);
                        int rookEndSquare = 3;
                        if (rookStartSquare > rookEndSquare) {
                            rookStartSquare = 2;
                            rookEndSquare = GetColumnIndex (rookSq.SquareName[0] + string.Empty) - 1;
                        }

                        bool castleReachable = true;

                        for (int i = rookStartSquare + 1; i <= rookEndSquare; i++) {
                            SinglePawn pawn = tempSqList[(startSquareRow - 1) * GameConstants.TOTAL_COLUMNS + i].CurrentPawn;
                            if (pawn != null && !pawn.PawnName.Equals (kingName) && !pawn.MySquare.Equals (rookSq)) {
                                // unallowed pawn is between source and dest baord squares
                                castleReachable = false;
                                break;
                            }
                        }

                        if (castleReachable) {
                            notation = string.Empty;
                            notationMove = "0-0-0";
                            // The queenside rook lands on column 3 and the notation becomes
                            // "0-0-0".
                            rookSq.CurrentPawn.moveTo (GetSquareByName (GameConstants.COLUMN_NAMES[3] + startSquareRow), animate);
                        }

                    }

                }
            }

            // castling logic end

            int kingSideTokenIndex = castleRightsString.IndexOf (kingSideToken, System.StringComparison.Ordinal);
            // Every king move, castling or not, removes both of the mover's letters. White moving
            // from "KQkq" leaves "kq", and "KQ" becomes empty and is then written as "-".
            if (kingSideTokenIndex > -1) {
                castleRightsString = castleRightsString.Remove (kingSideTokenIndex, 1);
            }

            int queenSideTokenIndex = castleRightsString.IndexOf (queenSideToken, System.StringComparison.Ordinal);
            if (queenSideTokenIndex > -1) {
                castleRightsString = castleRightsString.Remove (queenSideTokenIndex, 1);
            }

            if (castleRightsString.Length == 0) {
                castleRightsString = "-";
            }

            currentBoardSetup[GameConstants.CASTLING_INDEX] = castleRightsString;
        } else {

            // get the twin pawns if available
            List<SinglePawn> twinPawns = GetAllTwinPawns (movingPawn);

            // Moving a rook drops the right on its side of the own king: a white rook left of the
            // king removes "Q", one right of it removes "K". This runs on every rook move;
            // removing a letter that is already absent changes nothing.
            if (movingPawn.PawnName.ToUpper ().Equals ("R")) {
                string castleRightsString = currentBoardSetup[GameConstants.CASTLING_INDEX];
                string kingName = "K";
                string queenName = "Q";
                if (!movingPawn.IsWhitePawn) {
                    kingName = "k";
                    queenName = "q";
                }

                // GetPawnByName returns the first active piece with that exact letter, so the own
                // king has to be on the board here.
                Square kingSq = GetPawnByName (kingName).MySquare;
                int kingSquareColumn = GetColumnIndex (kingSq.SquareName[0] + string.Empty);

                if (startSquareColumn < kingSquareColumn) {
                    int queenIndex = castleRightsString.IndexOf (queenName, System.StringComparison.Ordinal);
                    if (queenIndex > -1) {
                        castleRightsString = castleRightsString.Remove (queenIndex, 1);
                    }
                } else {
                    int kingIndex = castleRightsString.IndexOf (kingName, System.StringComparison.Ordinal);
                    if (kingIndex > -1) {
                        castleRightsString = castleRightsString.Remove (kingIndex, 1);
                    }
                }

                if (castleRightsString.Length == 0) {
                    castleRightsString = "-";
                }

                currentBoardSetup[GameConstants.CASTLING_INDEX] = castleRightsString;

                // A twin that can also reach the destination forces a prefix. The first such twin
                // gives the start column if the columns differ and the start row if they are
                // equal. Knights on b1 and f1 playing to d2 give "Nbd2"; rooks on a1 and a3
                // playing a1 to a2 give "R1a2".
                foreach (SinglePawn twinPawn in twinPawns) {
                    // startSq is passed as the square to ignore, so the moving piece's old square
                    // does not block the twin's line.
                    if (canRookAttackSquare (twinPawn, endSq, startSq)) {
                        // A non-empty resolver means an earlier twin already matched, so the full
                        // start square is used and the loop ends.
                        if (notationConflictResolver.Length > 0) {
                            notationConflictResolver = startSquareColumnName.ToLower () + startSquareRow;
                            break;
                        } else {
                            notationConflictResolver = getNotationConflictResolver (notationConflictResolver, startSquareColumnName, startSquareRow, twinPawn.MySquare.SquareName.Substring (0, 1));
                        }
                    }
                }
            } else if (movingPawn.PawnName.ToUpper ().Equals ("B")) {
                // Bishops follow the same pattern; a twin on the other square color never passes
                // canBishopAttackSquare because the diagonal test fails.
                foreach (SinglePawn twinPawn in twinPawns) {
                    if (canBishopAttackSquare (twinPawn, endSq, startSq)) {
                        if (notationConflictResolver.Length > 0) {
                            notationConflictResolver = startSquareColumnName.ToLower () + startSquareRow;
                            break;
                        } else {
                            notationConflictResolver = getNotationConflictResolver (notationConflictResolver, startSquareColumnName, startSquareRow, twinPawn.MySquare.SquareName.Substring (0, 1));
                        }
                    }
                }
            } else if (movingPawn.PawnName.ToUpper ().Equals ("N")) {
                // Knights jump, so canKnightAttackSquare gets neither a hurdle nor an ignored
                // square.
                foreach (SinglePawn twinPawn in twinPawns) {
                    if (canKnightAttackSquare (twinPawn, endSq)) {
                        if (notationConflictResolver.Length > 0) {
                            notationConflictResolver = startSquareColumnName.ToLower () + startSquareRow;
                            break;
                        } else {
                            notationConflictResolver = getNotationConflictResolver (notationConflictResolver, startSquareColumnName, startSquareRow, twinPawn.MySquare.SquareName.Substring (0, 1));
                        }
                    }
                }
            } else if (movingPawn.PawnName.ToUpper ().Equals ("Q")) {
                // Queens combine the rook and bishop reach tests with the same ignored start
                // square.
                foreach (SinglePawn twinPawn in twinPawns) {
                    if (canQueenAttackSquare (twinPawn, endSq, startSq)) {
                        if (notationConflictResolver.Length > 0) {
                            notationConflictResolver = startSquareColumnName.ToLower () + startSquareRow;
                            break;
                        } else {
                            notationConflictResolver = getNotationConflictResolver (notationConflictResolver, startSquareColumnName, startSquareRow, twinPawn.MySquare.SquareName.Substring (0, 1));
                        }
                    }
                }
            }
        }

        movingPawn = null;

        // Written only after the branches because a pawn move may have reset the value computed
        // before the move. The en passant and castling tokens are already final, so the reply
        // search in OpponentHasMove judges the opponent's en passant captures and castles by the
        // new rights.
        currentBoardSetup[GameConstants.HALF_MOVE_INDEX] = noOfMovesWOCaptureOrPawnAdvance + string.Empty;

        // identify opponent's next move
        bool opponentCanMove = OpponentHasMove (currentBoardSetup);


        // The side-to-move token still names the mover, and HasCheck given a color tests that
        // color's pieces against the other king, so this lists the mover's pieces that now attack
        // the opponent king.
        List<SinglePawn> attackingPawns = HasCheck(currentBoardSetup[GameConstants.MOVE_COLOR_INDEX]);
        if (attackingPawns.Count > 0) {
            string kingName = currentBoardSetup[GameConstants.MOVE_COLOR_INDEX].Equals ("w") ? "k" : "K";
            Square kingSquare = GetPawnByName(kingName).MySquare;
            kingSquare.HighlightCheck ();
        }

        // Check with at least one reply adds "+", check with none adds "#"; without check no
        // marker is added, whether or not the opponent can move.
        string mate = attackingPawns.Count > 0 ? (opponentCanMove ? "+" : "#") : string.Empty;

        if (playSound) {
            // The capture sound plays for ordinary and en passant captures alike, since both set
            // notationIsCapturedPiece.
            AudioObject.Instance.PlaySound (notationIsCapturedPiece ? AudioObject.Instance.PAWN_KILL : AudioObject.Instance.PAWN_MOVE);
        }

        // The parts join as prefix, disambiguator, capture mark, destination and check marker. A
        // knight from b1 capturing on d2 with check and a twin on f1 gives "N" + "b" + "x" + "d2"
        // + "+" = "Nbxd2+".
        string currentMoveNotation = notation + notationConflictResolver + (notationIsCapturedPiece ? "x" : string.Empty) + notationMove + mate;
        currentBoardSetup[GameConstants.MOVE_NOTATION_INDEX] = currentMoveNotation;
        currentBoardSetup[GameConstants.MOVE_VALUE_INDEX] = moveName;

        // The stored string is the live board's placement followed by every setup token after
        // index 0. It therefore also carries the notation and move value written just above, with
        // the color token still naming the mover and the move number not yet advanced.
        string currentMove = GetCurrentBoardSetup ();
        for (int i = 1; i < currentBoardSetup.Length; i++) {
            currentMove = currentMove + " " + currentBoardSetup[i];
        }

        // store fen to the movelist array
        if (currentBoardSetup[GameConstants.MOVE_COLOR_INDEX].Equals ("b")) {
            int moveCount = int.Parse (currentBoardSetup[GameConstants.MOVE_COUNT_INDEX]);
            currentBoardSetup[GameConstants.MOVE_COUNT_INDEX] = (moveCount + 1) + string.Empty;
            currentBoardSetup[GameConstants.MOVE_COLOR_INDEX] = "w";

            // When black moves first into an empty list, a pair whose white half is "..." is
            // created so black's string still lands in slot 1.
            if (moveList.Count == 0) {
                string[] emptyMove = new string[] {
                    "...",
                    null
                };
                moveList.Add (emptyMove);
            }

            moveList[moveList.Count - 1][1] = currentMove;
        } else {
            moveList.Add (new string[] { currentMove, null });
            currentBoardSetup[GameConstants.MOVE_COLOR_INDEX] = "b";
        }

        // The notation table and the turn state are refreshed only after the move list holds the
        // new string.
        updateMoveNotation (moveList);

        setForNextMove (currentBoardSetup);
    }

    /// <summary>
    /// Hands the turn to the color token of currentBoardSetup, which movePawn has already flipped,
    /// re-enables input and removes target highlights.
    /// </summary>
    public void setForNextMove (string[] currentBoardSetup) {
        Board.Instance.MoveColor = currentBoardSetup[GameConstants.MOVE_COLOR_INDEX];

        Board.Instance.EnableBoardAccess = true; // enable move only after previous animations are over

        clearAllHighlights (Board.Instance.SquaresList);

        // The clock is updated only during live play; recording, move playback and analysis leave
        // it alone.
        if (!Board.Instance.IsRecording && !Board.Instance.IsPlayingMove && !Board.Instance.IsAnalysis)
            Board.Instance.UpdateTimer ();
    }

    /// <summary>
    /// Playback and analysis do not touch the table. While recording, the whole list goes to
    /// RecordMove; otherwise AppendMoveNotation receives it.
    /// </summary>
    private void updateMoveNotation (List<string[]> moveList) {
        // Update move notation table in Games Table screen
        if (!Board.Instance.IsPlayingMove && !Board.Instance.IsAnalysis) {
            if (Board.Instance.IsRecording) {
                GameTableController.Instance.RecordMove (moveList);
            } else {
                GameTableController.Instance.AppendMoveNotation (moveList);
            }
        }
    }

    /// <summary>
    /// Serialises the live board into the placement field of a FEN string, top row first. With 8
    /// columns, a row holding rooks on the first and last squares and nothing between reads "r6r".
    /// Rows are joined by "/" with none after the last.
    /// </summary>
    public string GetCurrentBoardSetup () {
        string currentMove = string.Empty;
        for (int row = GameConstants.TOTAL_ROWS - 1; row >= 0; row--) {
            int noPawnsCount = 0;
            int count = 0;

            while (count < GameConstants.TOTAL_COLUMNS) {
                // Row is 0-based here, so row * TOTAL_COLUMNS + count follows the rank-1-first
                // order of SquaresList.
                SinglePawn tempPawn = Board.Instance.SquaresList[row * GameConstants.TOTAL_COLUMNS + count].CurrentPawn;

                if (tempPawn == null) {
                    noPawnsCount++;
                } else {
                    // A run of empty squares is flushed as a digit before the next piece letter
                    // and once more at the row end.
                    if (noPawnsCount > 0) {
                        currentMove += noPawnsCount;
                    }
                    noPawnsCount = 0;
                    currentMove += tempPawn.PawnName;
                }
                count++;
            }
            if (noPawnsCount > 0) {
                currentMove += noPawnsCount;
            }
            if (row > 0) {
                currentMove += "/";
            }
        }

        return currentMove;
    }

    // Remove pawns/queens/rooks/knights/bishops/kings that may be generated at run time while the game is played

    public void clearAllPawns (List<SinglePawn> pawnsList) {
        // Each piece is told to remove itself. A null list is ignored, and the count is taken once
        // before the loop.
        if (pawnsList != null) {
            int size = pawnsList.Count;
            for (int i = 0; i < size; i++) {
                pawnsList[i].remove ();
            }
        }
    }

    /// <summary>
    /// Clears earlier move highlights through Board.Instance, then marks both squares named by the
    /// first four characters of moveName.
    /// </summary>
    public void HighlightMove (string moveName) {
        Board.Instance.ClearAllMoveHighlights ();

        string startSquare = moveName.Substring (0, 2);
        string endSquare = moveName.Substring (2, 2);
        GetSquareByName (startSquare).HighlightMove ();
        GetSquareByName (endSquare).HighlightMove ();
    }

    /// <summary>
    /// Each of these clear routines ignores a null list and calls one removal method per square.
    /// </summary>
    public void ClearAllMoveHighlights (List<Square> squaresList) {
        if (squaresList != null) {
            int size = squaresList.Count;
            for (int i = 0; i < size; i++) {
                squaresList[i].RemoveMoveHighlight ();
            }
        }
    }

    public void ClearAllDragHighlights (List<Square> squaresList) {
        if (squaresList != null) {
            int size = squaresList.Count;
            for (int i = 0; i < size; i++) {
                squaresList[i].RemoveDragHighlight ();
            }
        }
    }

    /// <summary>
    /// Besides un-highlighting every square, it empties highlightedSquareList; when the square list
    /// is null, the collected targets are kept.
    /// </summary>
    public void clearAllHighlights (List<Square> squaresList) {
        if (squaresList != null) {
            int size = squaresList.Count;
            for (int i = 0; i < size; i++) {
                squaresList[i].RemoveHighlight ();
            }

            highlightedSquareList.Clear ();
        }
    }

    public void ClearCheckHighlights (List<Square> squaresList) {
        if (squaresList != null) {
            int size = squaresList.Count;
            for (int i = 0; i < size; i++) {
                squaresList[i].RemoveCheckHighlight ();
            }
        }
    }

    /// <summary>
    /// Highlights the legal targets of selectedPawn for the side moveColor and collects them in
    /// highlightedSquareList, starting from a cleared board. The own king's square is looked up
    /// first because every non-king candidate is tested against it; kings test each destination
    /// instead. A null piece only clears highlights.
    /// </summary>
    public void highlightPossibleSquares (SinglePawn selectedPawn, string[] boardSetup, string moveColor) {

        clearAllHighlights (Board.Instance.SquaresList);

        if (selectedPawn == null) {
            return;
        }

        selectedPawn.MySquare.SelectionHighlight ();

        Square kingSquare = GetPawnByName (moveColor.Equals ("w") ? "K" : "k").MySquare;

        // Dispatch is by case-sensitive letter; a name outside these twelve letters gets the
        // selection highlight but no targets.
        switch (selectedPawn.PawnName) {
            case "p":
            case "P":
                checkPawnMove (selectedPawn, boardSetup, moveColor, kingSquare);
                break;
            case "r":
            case "R":
                checkRookMove (selectedPawn, boardSetup, moveColor, kingSquare);
                break;
            case "n":
            case "N":
                checkKnightMove (selectedPawn, boardSetup, moveColor, kingSquare);
                break;
            case "b":
            case "B":
                checkBishopMove (selectedPawn, boardSetup, moveColor, kingSquare);
                break;
            case "q":
            case "Q":
                checkQueenMove (selectedPawn, boardSetup, moveColor, kingSquare);
                break;
            case "k":
            case "K":
                checkKingMove (selectedPawn, boardSetup, moveColor);
                break;
        }
    }

    /// <summary>
    /// Pawn targets are one row forward if empty, two rows from the start row if both squares are
    /// empty, and the forward diagonals when occupied or equal to the en passant target. White
    /// starts from row 2; black starts from TOTAL_ROWS - 1 and moves downward.
    /// </summary>
    private void checkPawnMove (SinglePawn selectedPawn, string[] boardSetup, string moveColor, Square kingSquare) {

        int inc = 1;
        int doubleMoveRow = 2;
        if (moveColor.Equals ("b")) {
            inc = -1;
            doubleMoveRow = GameConstants.TOTAL_ROWS - 1;
        }

        int currentRow = int.Parse (selectedPawn.MySquare.SquareName.Substring (1));
        string currentColName = selectedPawn.MySquare.SquareName.Substring (0, 1);
        int currentColIndex = GetColumnIndex (currentColName);

        // verify the next square and highlight if available
        Square nextSquare = GetSquareByName (currentColName + (currentRow + inc));
        if (nextSquare.CurrentPawn == null) {

            // make sure selected square does not put the king in check
            validateSquareAndHighlight(nextSquare, moveColor, kingSquare, selectedPawn.MySquare);


            // The two-row step is examined only inside the empty-first-square branch, so a blocked
            // pawn cannot jump. White on row 2 targets 2 + 2 = 4; black on row 7 of 8 targets 7 -
            // 2 = 5.
            if (currentRow == doubleMoveRow) {
                // validate two squares ahead
                Square nextNextSquare = GetSquareByName (currentColName + (doubleMoveRow + inc * 2));
                if (nextNextSquare.CurrentPawn == null) {
                   
                 // make sure selected square does not put the king in check
                 validateSquareAndHighlight(nextNextSquare, moveColor, kingSquare, selectedPawn.MySquare);

                }
            }
        }

        // highlight adjacent squares as well if pawn is available to get killed
        string enpassantSq = boardSetup[GameConstants.EN_PASSANT_INDEX];
        // Diagonals are offered for any occupant, and validateSquareAndHighlight then rejects
        // own-color pieces. GetSquareByName returns null for a row beyond the board, which the
        // null test covers.
        if (currentColIndex > 0) {
            Square adjacentSquare1 = GetSquareByName (GameConstants.COLUMN_NAMES[currentColIndex - 1] + (currentRow + inc));
            if (adjacentSquare1 != null && ((adjacentSquare1.SquareName.Equals (enpassantSq)) || (adjacentSquare1.CurrentPawn != null))) {
                // make sure selected square does not put the king in check
                 validateSquareAndHighlight(adjacentSquare1, moveColor, kingSquare, selectedPawn.MySquare);
               
            }
        }
        if (currentColIndex < GameConstants.TOTAL_COLUMNS - 1) {
            Square adjacentSquare2 = GetSquareByName (GameConstants.COLUMN_NAMES[currentColIndex + 1] + (currentRow + inc));
            if (adjacentSquare2 != null && ((adjacentSquare2.SquareName.Equals (enpassantSq)) || (adjacentSquare2.CurrentPawn != null))) {
                // make sure selected square does not put the king in check
                 validateSquareAndHighlight(adjacentSquare2, moveColor, kingSquare, selectedPawn.MySquare);
            }
        }
    }

    /// <summary>
    /// Walks the four straight rays away from the rook. Each square is validated before the
    /// blocking test, so the first occupied square on a ray is still offered as a capture target,
    /// with own pieces filtered later, and the ray then stops.
    /// </summary>
    private void checkRookMove (SinglePawn selectedPawn, string[] boardSetup, string moveColor, Square kingSquare) {
        int currentRow = int.Parse (selectedPawn.MySquare.SquareName.Substring (1));
        string currentColName = selectedPawn.MySquare.SquareName.Substring (0, 1);
        int currentColIndex = GetColumnIndex (currentColName);

        // move vertically positive
        for (int i = currentRow + 1; i <= GameConstants.TOTAL_ROWS; i++) {
            Square nextSquare = GetSquareByName (currentColName + i);
            // make sure selected square does not put the king in check
            validateSquareAndHighlight (nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
            if (nextSquare.CurrentPawn != null) {
                break;
            }
        }

        // move vertically negative
        for (int i = currentRow - 1; i > 0; i--) {
            Square nextSquare = GetSquareByName (currentColName + i);
            // make sure selected square does not put the king in check
            validateSquareAndHighlight(nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
            if (nextSquare.CurrentPawn != null) {
                break;
            }
        }

        // move horizontally positive
        for (int i = currentColIndex + 1; i < GameConstants.TOTAL_COLUMNS; i++) {
            Square nextSquare = GetSquareByName (GameConstants.COLUMN_NAMES[i] + currentRow);
            validateSquareAndHighlight (nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
            if (nextSquare.CurrentPawn != null) {
                break;
            }
        }

        // move horizontally negative
        for (int i = currentColIndex - 1; i >= 0; i--) {
            Square nextSquare = GetSquareByName (GameConstants.COLUMN_NAMES[i] + currentRow);
            validateSquareAndHighlight (nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
            if (nextSquare.CurrentPawn != null) {
                break;
            }
        }

    }

    /// <summary>
    /// Knight targets come straight from the offset table through highlightWithPositionArray, since
    /// knights jump and need no ray walking.
    /// </summary>
    private void checkKnightMove (SinglePawn selectedPawn, string[] boardSetup, string moveColor, Square kingSquare) {
        int currentRow = int.Parse (selectedPawn.MySquare.SquareName.Substring (1));
        string currentColName = selectedPawn.MySquare.SquareName.Substring (0, 1);
        int currentColIndex = GetColumnIndex (currentColName);

        // The position array holds column and row offsets, one pair per row, and all of its rows
        // are read.
        highlightWithPositionArray (moveColor, currentColIndex, currentRow
            , GameConstants.POSSIBLE_KNIGHT_SQUARES, GameConstants.TOTAL_POSSIBLE_KNIGHT_SQUARES, kingSquare, selectedPawn.MySquare);
    }

    /// <summary>
    /// Uses the same ray scheme as checkRookMove on the four diagonals. Each loop stops at the
    /// board edge (columns 0 to TOTAL_COLUMNS - 1, rows 1 to TOTAL_ROWS) or after the first
    /// occupied square.
    /// </summary>
    private void checkBishopMove(SinglePawn selectedPawn, string[] boardSetup, string moveColor, Square kingSquare) {
        int currentRow = int.Parse(selectedPawn.MySquare.SquareName.Substring(1));
        string currentColName = selectedPawn.MySquare.SquareName.Substring(0, 1);
        int currentColIndex = GetColumnIndex(currentColName);

        // move horizontally positive, vertically positive
        for (int i = currentColIndex + 1, j = currentRow + 1; i < GameConstants.TOTAL_COLUMNS && j <= GameConstants.TOTAL_ROWS;
            i++, j++) {
                Square nextSquare = GetSquareByName(GameConstants.COLUMN_NAMES[i] + j);
                // make sure selected square does not put the king in check
                validateSquareAndHighlight(nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
                if (nextSquare.CurrentPawn != null) {
                    break;
                  }
        }

        // move horizontally positive, vertically negative
        for (int i = currentColIndex + 1, j = currentRow - 1; i < GameConstants.TOTAL_COLUMNS && j > 0; i++, j--) {
                Square nextSquare = GetSquareByName(GameConstants.COLUMN_NAMES[i] + j);
                // make sure selected square does not put the king in check
                validateSquareAndHighlight(nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
                if (nextSquare.CurrentPawn != null) {
                    break;
                }
            }

        // move horizontally negative, vertically negative
        for (int i = currentColIndex - 1, j = currentRow - 1; i >= 0 && j > 0; i--, j--) {
                Square nextSquare = GetSquareByName(GameConstants.COLUMN_NAMES[i] + j);
                // make sure selected square does not put the king in check
                validateSquareAndHighlight(nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
                if (nextSquare.CurrentPawn != null) {
                    break;
                }
            }

        // move horizontally negative, vertically positive
        for (int i = currentColIndex - 1, j = currentRow + 1; i >= 0 && j <= GameConstants.TOTAL_ROWS; i--, j++) {
                Square nextSquare = GetSquareByName(GameConstants.COLUMN_NAMES[i] + j);
                // make sure selected square does not put the king in check
                validateSquareAndHighlight(nextSquare, moveColor, kingSquare, selectedPawn.MySquare);
                if (nextSquare.CurrentPawn != null) {
                    break;
                }
            }
    }

    /// <summary>
    /// A queen's targets are the union of the rook and bishop rays; both passes add to the same
    /// highlight list.
    /// </summary>
    private void checkQueenMove(SinglePawn selectedPawn, string[] boardSetup, string moveColor, Square kingSquare) {
        checkRookMove(selectedPawn, boardSetup, moveColor, kingSquare);
        checkBishopMove(selectedPawn, boardSetup, moveColor, kingSquare);
    }

    /// <summary>
    /// King targets are the one-step offsets, each tested by whether the destination itself is
    /// attacked, followed by castling squares when the king is not attacked now.
    /// </summary>
    private void checkKingMove (SinglePawn selectedPawn, string[] boardSetup, string moveColor) {
        int currentRow = int.Parse (selectedPawn.MySquare.SquareName.Substring (1));
        string currentColName = selectedPawn.MySquare.SquareName.Substring (0, 1);
        int currentColIndex = GetColumnIndex (currentColName);

        // The king's own square is passed as kingSquare, but highlightWithPositionArray swaps in
        // each destination for a king, so that argument does not decide the test.
        highlightWithPositionArray (moveColor, currentColIndex, currentRow
            , GameConstants.POSSIBLE_KING_SQUARES, GameConstants.TOTAL_POSSIBLE_KING_SQUARES, selectedPawn.MySquare, selectedPawn.MySquare);

        // castling conditions
        string currentColor = moveColor.Equals ("w") ? "b" : "w";

        // HasCheck(color, square) asks whether color's pieces attack square. currentColor is the
        // opponent here, so castling is looked at only while the king is not attacked.
        if (HasCheck (currentColor, selectedPawn.MySquare).Count == 0) {
            string castleRightsString = boardSetup[GameConstants.CASTLING_INDEX];
            bool kingSideCastleAvailable = castleRightsString.Contains ("K");
            bool queenSideCastleAvailable = castleRightsString.Contains ("Q");
            string rookName = "R";
            string kingName = "K";

            int initialKingSquareRow = GameConstants.WHITE_ROW;

            if (moveColor.Equals ("b")) {
                kingSideCastleAvailable = castleRightsString.Contains ("k");
                queenSideCastleAvailable = castleRightsString.Contains ("q");
                rookName = "r";
                kingName = "k";
                initialKingSquareRow = GameConstants.BLACK_ROW;
            }

            List<Square> tempSqList = Board.Instance.SquaresList;

            if (kingSideCastleAvailable) {
                // check for kingside castling

                Square pawnSquare = GetSquareByName (GameConstants.COLUMN_NAMES[GameConstants.KING_SIDE_CASTLE_COL_INDEX] + currentRow);
                // pawnSquare is where the king lands when castling and is the square that gets
                // highlighted; column 5 serves as the limit of the rook search, as in movePawn.
                Square emptySquare = GetSquareByName (GameConstants.COLUMN_NAMES[5] + currentRow);

                int initialRookSquareColumn = GetColumnIndex (emptySquare.SquareName[0] + string.Empty);
                Square rookSq = null;

                // This is the same rook search as in movePawn, except that the loop also reaches
                // column 0.
                for (int i = GameConstants.TOTAL_COLUMNS - 1; i >= 0; i--) {
                    Square tempSq = tempSqList[(currentRow - 1) * GameConstants.TOTAL_COLUMNS + i];

                    if (tempSq.CurrentPawn != null) {
                        if (rookName.Equals (tempSq.CurrentPawn.PawnName)) {
                            rookSq = tempSq;
                            break;
                        } else if (i <= initialRookSquareColumn) {
                            // incorrect game notation has been passed
                            break;
                        }
                    }
                }

                // The rook's path to column 5 must hold nothing but the own king; a rook at column
                // 7 gives start 4 and end 6, so column 5 alone is inspected.
                if (rookSq != null) {
                    int rookStartColumn = GetColumnIndex (rookSq.SquareName[0] + string.Empty);
                    int rookEndColumn = 5;
                    if (rookStartColumn > rookEndColumn) {
                        rookStartColumn = 4;
                        rookEndColumn = GetColumnIndex (rookSq.SquareName[0] + string.Empty) - 1;
                    }

                    bool castleReachable = true;

                    for (int i = rookStartColumn + 1; i < rookEndColumn; i++) {
                        SinglePawn pawn = tempSqList[(currentRow - 1) * GameConstants.TOTAL_COLUMNS + i].CurrentPawn;
                        if (pawn != null && !pawn.PawnName.Equals (kingName)) {
                            // unallowed pawn is between source and dest baord squares
                            castleReachable = false;
                            break;
                        }
                    }

                    // The king's path runs toward the castle column. For a king left of it, the
                    // columns from one right of the king up to the castle column are inspected: a
                    // king at 4 with a castle column of 6 checks 5 and 6. A king right of it uses
                    // start 5 and an end one left of the king.
                    if (castleReachable) {
                        int kingStartColumn = currentColIndex;
                        int kingEndColumn = GameConstants.KING_SIDE_CASTLE_COL_INDEX;

                        if (kingStartColumn > kingEndColumn) {
                            kingStartColumn = 5;
                            kingEndColumn = currentColIndex - 1;
                        }

                        bool underCheck = true;

                        for (int i = kingStartColumn + 1; i <= kingEndColumn; i++) {
                            Square tempSq = GetSquareByName (GameConstants.COLUMN_NAMES[i] + currentRow);

                            // A square fails if it holds anything but the own rook or king, or if
                            // any opponent piece attacks it.
                            if (tempSq.CurrentPawn != null
                                && !tempSq.CurrentPawn.PawnName.Equals (rookName)
                                && !tempSq.CurrentPawn.PawnName.Equals (kingName)
                                || HasCheck (currentColor, tempSq, tempSq).Count > 0) {
                                underCheck = false;
                                break;
                            }
                        }

                        // underCheck stays true only if every inspected square passed. The castle
                        // square is then highlighted and added to highlightedSquareList, so it
                        // also counts as an available move for OpponentHasMove.
                        if (underCheck) {
                            highlightedSquareList.Add (pawnSquare);
                            pawnSquare.HighlightSquare ();
                        }
                    }
                }
            }

            // Queenside mirrors kingside, with column 3 as the rook limit and the queenside castle
            // column as the king's landing square.
            if (queenSideCastleAvailable) {
                // check for queenside castling
                Square pawnSquare = GetSquareByName (GameConstants.COLUMN_NAMES[GameConstants.QUEEN_SIDE_CASTLE_COL_INDEX] + currentRow);
                Square emptySquare = GetSquareByName (GameConstants.COLUMN_NAMES[3] + currentRow);

                int initialRookSquareColumn = GetColumnIndex (emptySquare.SquareName[0] + string.Empty);
                Square rookSq = null;

                for (int i = 0; i < GameConstants.TOTAL_COLUMNS; i++) {
                    Square tempSq = tempSqList[(currentRow - 1) * GameConstants.TOTAL_COLUMNS + i];

                    if (tempSq.CurrentPawn != null) {
                        if (rookName.Equals (tempSq.CurrentPawn.PawnName)) {
                            rookSq = tempSq;
                            break;
                        } else if (i >= initialRookSquareColumn) {
                            // incorrect game notation has been passed
                            break;
                        }
                    }
                }

                if (rookSq != null) {
                    int rookStartColumn = GetColumnIndex (rookSq.SquareName[0] + string.Empty);
                    int rookEndColumn = 3;
                    if (rookStartColumn > rookEndColumn) {
                        rookStartColumn = 2;
                        rookEndColumn = GetColumnIndex (rookSq.SquareName[0] + string.Empty) - 1;
                    }

                    bool castleReachable = true;

                    // Here the rook path includes column 3: a rook at column 0 needs columns 1 to
                    // 3 free of all but the own king.
                    for (int i = rookStartColumn + 1; i <= rookEndColumn; i++) {
                        SinglePawn pawn = tempSqList[(currentRow - 1) * GameConstants.TOTAL_COLUMNS + i].CurrentPawn;
                        if (pawn != null && !pawn.PawnName.Equals (kingName)) {
                            // unallowed pawn is between source and dest baord squares
                            castleReachable = false;
                            break;
                        }
                    }

                    if (castleReachable) {
                        int kingStartColumn = currentColIndex;
                        int kingEndColumn = GameConstants.QUEEN_SIDE_CASTLE_COL_INDEX;

                        // With the castle column left of the king, a king at 4 gets start 1 and
                        // end 3, so columns 2 and 3 are checked for occupants and attacks.
                        if (kingStartColumn > kingEndColumn) {
                            kingStartColumn = 1;
                            kingEndColumn = currentColIndex - 1;
                        }

                        bool underCheck = true;

                        for (int i = kingStartColumn + 1; i <= kingEndColumn; i++) {
                            Square tempSq = GetSquareByName (GameConstants.COLUMN_NAMES[i] + currentRow);

                            if (tempSq.CurrentPawn != null
                                && !tempSq.CurrentPawn.PawnName.Equals (rookName)
                                || HasCheck (currentColor, tempSq, tempSq).Count > 0) {
                                underCheck = false;
                                break;
                            }
                        }

                        if (underCheck) {
                            highlightedSquareList.Add (pawnSquare);
                            pawnSquare.HighlightSquare ();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offsets come from positionArray, with the column delta in [i, 0] and the row delta in [i,
    /// 1], for the first totalPossibleSquares rows. Destinations off the board are skipped before
    /// any lookup.
    /// </summary>
    private void highlightWithPositionArray (string moveColor, int currentColIndex, int currentRow
        , int[, ] positionArray, int totalPossibleSquares, Square kingSquare, Square currentPawnSquare) {
        // For a king, the destination itself is the square that must not be attacked, so it
        // replaces kingSquare per target; other pieces keep the supplied own-king square.
        bool isKing = currentPawnSquare.CurrentPawn.PawnName.ToUpper().Equals ("K");

        for (int i = 0; i < totalPossibleSquares; i++) {
            int visibleColIndex = currentColIndex + positionArray[i, 0];
            int visibleRow = currentRow + positionArray[i, 1];

            if (visibleColIndex >= 0 && visibleColIndex < GameConstants.TOTAL_COLUMNS
                && visibleRow > 0 && visibleRow <= GameConstants.TOTAL_ROWS) {

                Square moveSquare = GetSquareByName (GameConstants.COLUMN_NAMES[visibleColIndex] + visibleRow);
                validateSquareAndHighlight(moveSquare, moveColor, isKing ? moveSquare : kingSquare, currentPawnSquare);
            }
        }
    }

    /// <summary>
    /// Accepts moveSquare as a target if it is empty or holds an opponent piece and the own king is
    /// not attacked afterwards. The new position is imitated without moving anything: moveSquare
    /// counts as a blocker and the mover's square as empty. With king e1, rook e2 and enemy rook
    /// e8, rook to d2 is rejected because e8 reaches e1, rook to e5 is accepted because e5 blocks,
    /// and capturing on e8 is accepted because that attacker is dropped.
    /// </summary>
    private void validateSquareAndHighlight (Square moveSquare, string moveColor,
        Square kingSquare, Square currentPawnSquare) {
        string opponentColor = moveColor.Equals ("w") ? "b" : "w";
        if (moveSquare != null) {
            if (moveSquare.CurrentPawn == null || !moveSquare.CurrentPawn.PawnColor.Equals (moveColor)) {
                // make sure no check is encountered after the move
                List<SinglePawn> attackingPawns = HasCheck(opponentColor, kingSquare, moveSquare, currentPawnSquare);
                // Attackers standing on moveSquare would be captured by this move, so they are
                // removed; i is stepped back after each removal so the next element is not
                // skipped.
                for (int i = 0; i < attackingPawns.Count; i++) {
                    if (moveSquare.Equals (attackingPawns[i].MySquare)) {
                        attackingPawns.Remove (attackingPawns[i]);
                        i--;
                    }
                }

                if (attackingPawns.Count == 0) {
                    highlightedSquareList.Add (moveSquare);
                    moveSquare.HighlightSquare ();
                }
            }
        }
    }

    /// <summary>
    /// A linear search by name that returns null for names not on the board, such as a column or
    /// row past the edge; the off-board null checks elsewhere depend on this.
    /// </summary>
    public Square GetSquareByName (string squareName) {
        List<Square> squaresList = Board.Instance.SquaresList;
        int squareListCount = squaresList.Count;
        for (int i = 0; i < squareListCount; i++) {
            if (squaresList[i].SquareName.Equals (squareName)) {
                return squaresList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first active piece whose name matches exactly, or null. Because case encodes
    /// color, "K" and "k" find different kings.
    /// </summary>
    public SinglePawn GetPawnByName (string pawnName) {
        List<SinglePawn> pawnsList = Board.Instance.ActivePawnsList;
        int pawnsListCount = pawnsList.Count;
        for (int i = 0; i < pawnsListCount; i++) {
            if (pawnsList[i].PawnName.Equals (pawnName)) {
                return pawnsList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Collects the same-letter, and so same-color, pieces, excluding the given instance by
    /// reference; used for notation disambiguation.
    /// </summary>
    public List<SinglePawn> GetAllTwinPawns (SinglePawn pawn) {
        List<SinglePawn> twinPawns = new List<SinglePawn> ();

        List<SinglePawn> pawnsList = Board.Instance.ActivePawnsList;
        int pawnsListCount = pawnsList.Count;
        for (int i = 0; i < pawnsListCount; i++) {
            if (pawnsList[i].PawnName.Equals (pawn.PawnName) && pawnsList[i] != pawn) {
                twinPawns.Add (pawnsList[i]);
            }
        }

        return twinPawns;
    }

    /// <summary>
    /// Decides whether the side that did not make the last move has any legal move by running
    /// highlightPossibleSquares for each of its pieces and stopping at the first that yields a
    /// target. The color token is expected to still name the mover, as in movePawn. The search
    /// replaces any highlighting shown before and clears its own at the end.
    /// </summary>
    public bool OpponentHasMove (string[] currentBoardSetup) {
        bool hasMove = false;

        string moveColor = "w".Equals (currentBoardSetup[GameConstants.MOVE_COLOR_INDEX]) ? "b" : "w";
        List<SinglePawn> pawnsList = Board.Instance.ActivePawnsList;
        int pawnsListCount = pawnsList.Count;
        for (int i = 0; i < pawnsListCount; i++) {
            SinglePawn pawn = pawnsList[i];
            if (pawn.PawnColor.Equals (moveColor)) {
                highlightPossibleSquares (pawn, currentBoardSetup, moveColor);

                // available move

                if (highlightedSquareList.Count > 0) {
                    hasMove = true;
                    break;
                } else {
                    // A piece without targets still had its selection highlight set, so that
                    // highlight is removed before the next piece.
                    pawn.MySquare.RemoveHighlight ();
                }
            }
        }

        clearAllHighlights (Board.Instance.SquaresList);



        return hasMove;
    }

    /// <summary>
    /// Lists pieces of color moveColor that attack attackSquare, which defaults to the other side's
    /// king. hurdleSquare is treated as occupied and ignoreSquare as empty, but only in the rook,
    /// bishop and queen path tests; pawn, knight and king attacks ignore both. With moveColor "w",
    /// the attackers are the uppercase letters and the default target is "k".
    /// </summary>
    public List<SinglePawn> HasCheck (string moveColor, Square attackSquare = null,
    Square hurdleSquare = null, Square ignoreSquare = null) {
        List<SinglePawn> attackingPawns = new List<SinglePawn> ();

        List<SinglePawn> allPawns = Board.Instance.ActivePawnsList;
        int allPawnsCount = allPawns.Count;

        // kingName is the king being attacked; opponentKingName is the attacking side's own king,
        // which attacks adjacent squares.
        string kingName = "k";
        string pawnName = "P";
        string rookName = "R";
        string knightName = "N";
        string bishopName = "B";
        string queenName = "Q";
        string opponentKingName = "K";

        if (moveColor.Equals ("b")) {
            kingName = "K";
            pawnName = "p";
            rookName = "r";
            knightName = "n";
            bishopName = "b";
            queenName = "q";
            opponentKingName = "k";
        }

        // check if king is under attack
        Square kingSquare = attackSquare == null ? GetPawnByName (kingName).MySquare : attackSquare;
        // Every active piece is tested, including the defender's own, but only letters of the
        // attacking color can match.
        for (int k = 0; k < allPawnsCount; k++) {
            SinglePawn tempPawn = allPawns[k];

            if ((tempPawn.PawnName.Equals (pawnName) && canPawnAttackSquare (tempPawn, kingSquare))
                || (tempPawn.PawnName.Equals (rookName)
                    && canRookAttackSquare (tempPawn, kingSquare, hurdleSquare, ignoreSquare))
                || (tempPawn.PawnName.Equals (knightName) && canKnightAttackSquare (allPawns[k], kingSquare))
                || (tempPawn.PawnName.Equals (bishopName)
                    && canBishopAttackSquare (allPawns[k], kingSquare, hurdleSquare, ignoreSquare))
                || (tempPawn.PawnName.Equals (queenName)
                    && canQueenAttackSquare (allPawns[k], kingSquare, hurdleSquare, ignoreSquare))
                || (tempPawn.PawnName.Equals (opponentKingName) && canKingAttackSquare (allPawns[k], kingSquare))) {

                attackingPawns.Add (tempPawn);
            }
        }

        return attackingPawns;
    }

    /// <summary>
    /// The incoming resolver value is discarded. The result is the start column in lowercase when
    /// the twin stands in another column, otherwise the start row: ("b", 1, "f") gives "b" and
    /// ("a", 1, "a") gives "1".
    /// </summary>
    private string getNotationConflictResolver (string notationConflictResolver, string currentCol,
        int currentRow, string conflictCol) {
        if (!currentCol.Equals (conflictCol)) {
            notationConflictResolver = currentCol.ToLower ();
        } else {
            notationConflictResolver = currentRow + string.Empty;
        }

        return notationConflictResolver;
    }

    /// <summary>
    /// True when attackSquare is one row ahead in the pawn's direction and one column to either
    /// side: a white pawn on d4 attacks c5 and e5, a black one on d4 attacks c3 and e3. Forward
    /// pushes are not attacks.
    /// </summary>
    private bool canPawnAttackSquare (SinglePawn pawn, Square attackSquare) {
        var sourceSquare = pawn.MySquare.SquareName.Substring (0, 1);
        var sourceSquareColumn = GetColumnIndex (sourceSquare);
        var sourceSquareRow = int.Parse (pawn.MySquare.SquareName.Substring (1));

        var destSquare = attackSquare.SquareName.Substring (0, 1);
        var destSquareColumn = GetColumnIndex (destSquare);
        var destSquareRow = int.Parse (attackSquare.SquareName.Substring (1));

        var inc = pawn.IsWhitePawn ? 1 : -1;
        var attackSquarePositive = sourceSquareRow + inc;

        return (attackSquarePositive == destSquareRow)
            && (destSquareColumn == sourceSquareColumn + 1 || destSquareColumn == sourceSquareColumn - 1);
    }

    /// <summary>
    /// Rook reach along a shared column or row. Squares strictly between source and target block
    /// the line when they are the hurdleSquare, or are occupied and not the ignoreSquare. The
    /// target itself is never inspected, so an occupied target still counts as reachable.
    /// </summary>
    private bool canRookAttackSquare (SinglePawn pawn, Square attackSquare
        , Square hurdleSquare, Square ignoreSquare = null) {

        bool canAttackSquare = true;

        var sourceSquare = pawn.MySquare.SquareName.Substring (0, 1);
        var sourceSquareRow = int.Parse (pawn.MySquare.SquareName.Substring (1));

        var destSquare = attackSquare.SquareName.Substring (0, 1);
        var destSquareRow = int.Parse (attackSquare.SquareName.Substring (1));

        if (sourceSquare.Equals (destSquare)) {
            // pawn can move vertically - row
            int rowStart = sourceSquareRow;
            int rowEnd = destSquareRow;

            // The bounds are ordered so that the loop runs upward whichever way the rook faces.
            if (rowStart > rowEnd) {
                rowStart = destSquareRow;
                rowEnd = sourceSquareRow;
            }

            for (int i = rowStart + 1; i < rowEnd; i++) {
                var hurdle = GetSquareByName (sourceSquare + i);

                if (hurdle.Equals (hurdleSquare) || (!hurdle.Equals (ignoreSquare) && hurdle.CurrentPawn != null)) {
                    canAttackSquare = false;
                    break;
                }
            }
        } else if (sourceSquareRow == destSquareRow) {
            // pawn can move horizontally - column
            int colStart = GetColumnIndex (sourceSquare);
            int colEnd = GetColumnIndex (destSquare);

            if (colStart > colEnd) {
                var temp = colStart;
                colStart = colEnd;
                colEnd = temp;
            }

            for (int i = colStart + 1; i < colEnd; i++) {
                var hurdle = GetSquareByName (GameConstants.COLUMN_NAMES[i] + sourceSquareRow);

                if (hurdle.Equals (hurdleSquare) || (!hurdle.Equals (ignoreSquare) && hurdle.CurrentPawn != null)) {
                    canAttackSquare = false;
                }
            }
        } else {
            // neither row nor column is identical
            canAttackSquare = false;
        }

        return canAttackSquare;
    }

    /// <summary>
    /// Diagonal reach: equal absolute column and row differences mean a diagonal, and each square
    /// between is checked with the same hurdle and ignore rules as the rook test. From c1 to f4
    /// both differences are 3, so d2 and e3 are inspected.
    /// </summary>
    private bool canBishopAttackSquare (SinglePawn pawn, Square attackSquare
        , Square hurdleSquare, Square ignoreSquare = null) {
        bool canAttackSquare = true;

        var sourceSquare = pawn.MySquare.SquareName.Substring (0, 1);
        var sourceSquareColumn = GetColumnIndex (sourceSquare);
        var sourceSquareRow = int.Parse (pawn.MySquare.SquareName.Substring (1));

        var destSquare = attackSquare.SquareName.Substring (0, 1);
        var destSquareColumn = GetColumnIndex (destSquare);
        var destSquareRow = int.Parse (attackSquare.SquareName.Substring (1));

        var columnDiff = destSquareColumn - sourceSquareColumn;
        // The sign variables turn the differences into absolute values and step directions; a zero
        // difference gets sign 1.
        var columnDiffSign = columnDiff < 0 ? -1 : 1;

        var rowDiff = destSquareRow - sourceSquareRow;
        var rowDiffSign = rowDiff < 0 ? -1 : 1;

        // if both diffs are same or abs value then it's a diagonal move
        if ((columnDiff * columnDiffSign == rowDiff * rowDiffSign)) {
            for (int i = 1; i < columnDiff * columnDiffSign; i++) {
                var hurdle = GetSquareByName (GameConstants.COLUMN_NAMES[sourceSquareColumn + (i * columnDiffSign)] + (sourceSquareRow + (i * rowDiffSign)));

                if (hurdle.Equals (hurdleSquare) || (!hurdle.Equals (ignoreSquare) && hurdle.CurrentPawn != null)) {
                    canAttackSquare = false;
                }
            }
        } else {
            canAttackSquare = false;
        }

        return canAttackSquare;
    }

    /// <summary>
    /// L-shaped reach, two columns and one row apart or one and two; pieces in between do not
    /// matter.
    /// </summary>
    private bool canKnightAttackSquare (SinglePawn pawn, Square attackSquare) {
        var sourceSquare = pawn.MySquare.SquareName.Substring (0, 1);
        var sourceSquareColumn = GetColumnIndex (sourceSquare);
        var sourceSquareRow = int.Parse (pawn.MySquare.SquareName.Substring (1));

        var destSquare = attackSquare.SquareName.Substring (0, 1);
        var destSquareColumn = GetColumnIndex (destSquare);
        var destSquareRow = int.Parse (attackSquare.SquareName.Substring (1));

        var columnDiff = Mathf.Abs (destSquareColumn - sourceSquareColumn);
        var rowDiff = Mathf.Abs (destSquareRow - sourceSquareRow);

        return (columnDiff == 2 && rowDiff == 1) || (columnDiff == 1 && rowDiff == 2);
    }

    /// <summary>
    /// Queen reach is rook reach or bishop reach with the same hurdle and ignore squares.
    /// </summary>
    private bool canQueenAttackSquare (SinglePawn pawn, Square attackSquare
        , Square hurdleSquare, Square ignoreSquare = null) {
        return canRookAttackSquare (pawn, attackSquare, hurdleSquare, ignoreSquare)
            || canBishopAttackSquare (pawn, attackSquare, hurdleSquare, ignoreSquare);
    }

    /// <summary>
    /// True when both differences are at most one, which is the attacking king's reach; castling is
    /// not treated as an attack.
    /// </summary>
    private bool canKingAttackSquare (SinglePawn pawn, Square attackSquare) {
        var sourceSquare = pawn.MySquare.SquareName.Substring (0, 1);
        var sourceSquareColumn = GetColumnIndex (sourceSquare);
        var sourceSquareRow = int.Parse (pawn.MySquare.SquareName.Substring (1));

        var destSquare = attackSquare.SquareName.Substring (0, 1);
        var destSquareColumn = GetColumnIndex (destSquare);
        var destSquareRow = int.Parse (attackSquare.SquareName.Substring (1));

        var columnDiff = Mathf.Abs (destSquareColumn - sourceSquareColumn);
        var rowDiff = Mathf.Abs (destSquareRow - sourceSquareRow);

        return ((columnDiff == 0 || columnDiff == 1) && (rowDiff == 0 || rowDiff == 1));
    }

    /// <summary>
    /// Rebuilds a move list from space-separated move names and their notations, pairing them white
    /// then black, by replaying the moves on a private grid rather than the scene. The last entry's
    /// string is replaced by lastFen, the caller's complete position, because replayed strings
    /// carry only placeholder castling, en passant and halfmove tokens. moveNotations needs at
    /// least as many entries as moveNames.
    /// </summary>
    public List<string[]> CreateMoveList (string moveNames, string moveNotations, string lastFen
    , List<string[]> moveList, bool appendFromExisting) {

        List<string[]> newMoveList = new List<string[]> ();

        string[] fen;
        // When appending, replay starts from the newest stored string of the existing list:
        // black's slot if filled, else white's. Otherwise it starts from INITIAL_BOARD. The
        // returned list holds only the new pairs.
        if (appendFromExisting && moveList.Count > 0) {
            string[] moveGroup = moveList[moveList.Count - 1];
            if (moveGroup[1] != null) {
                fen = moveGroup[1].Split (' ');
            } else {
                fen = moveGroup[0].Split (' ');
            }
        } else {
            fen = GameConstants.INITIAL_BOARD.Split (' ');
        }

        string[] moves = moveNames.Split (' ');
        string[] moveNotationsArray = moveNotations.Split (' ');
        // boardSetup is indexed [row, column] with row 0 at the bottom; an empty string marks an
        // empty square.
        string[, ] boardSetup = new string[GameConstants.TOTAL_ROWS, GameConstants.TOTAL_COLUMNS];
        string[] initialBoardSetup = fen[GameConstants.BOARD_SETUP_INDEX].Split ('/');

        // Placement rows arrive top row first, so rowCount walks the split text while row counts
        // down. count indexes characters and colCount indexes squares: with 8 columns, "3p4"
        // leaves columns 0 to 2 empty, puts "p" in column 3 and leaves columns 4 to 7 empty.
        for (int row = GameConstants.TOTAL_ROWS - 1, rowCount = 0; row >= 0; row--, rowCount++) {
            char[] columns = initialBoardSetup[rowCount].ToCharArray ();

            int colCount = 0;
            int count = 0;
            while (colCount < GameConstants.TOTAL_COLUMNS) {
                string charStr = columns[count] + string.Empty;

                // Letters are pieces; any other character is read as a run of empty squares.
                if (System.Text.RegularExpressions.Regex.IsMatch (charStr, "[a-zA-Z]")) {
                    boardSetup[row, colCount] = charStr;
                } else {
                    int num = int.Parse (charStr);

                    for (int i = colCount; i < (colCount + num); i++) {
                        boardSetup[row, i] = string.Empty;
                    }

                    colCount += (num - 1); // col count is incremented finally
                }

                colCount++;
                count++;
            }
        }

        string moveColor = "w";
        // The move number resumes from the stored value; the start position's value is already the
        // first move's. A stored "w" in an existing list means black's half comes first, so the
        // first pair opens with "..." and keeps the same number.
        int moveCount = int.Parse (fen[GameConstants.MOVE_COUNT_INDEX]) + (appendFromExisting && moveList.Count > 0 ? 1 : 0);

        if (appendFromExisting && moveList.Count > 0 && "w".Equals (fen[GameConstants.MOVE_COLOR_INDEX])) {
            moveColor = "b";
            moveCount--;
        }

        // Builds one pair per iteration. White's move uses i and the extra i++ moves on to
        // black's, so i advances by two; a trailing white move leaves slot 1 null.
        for (int i = 0, len = moves.Length; i < len; i++) {
            string[] eachMoveArray = new string[2];
            // Only the first pair can start with "...", since moveColor is reset to "w" after it.
            if ("b".Equals (moveColor)) {
                eachMoveArray[0] = "...";
            } else {
                // Each generated string carries the color that made the move, matching how
                // movePawn stores positions before flipping the color token, and both halves of a
                // pair share moveCount.
                eachMoveArray[0] = GetFenFromTheMove (boardSetup, "w", moveCount, moves[i], moveNotationsArray[i]);
                i++;
            }

            if (i < len) {
                eachMoveArray[1] = GetFenFromTheMove (boardSetup, "b", moveCount, moves[i], moveNotationsArray[i]);
            }
            newMoveList.Add (eachMoveArray);

            moveColor = "w";
            moveCount++;
        }

        // The final half-move's string is swapped for lastFen; slot 1 is chosen when black's half
        // exists, else slot 0.
        string[] lastMoveGroup = newMoveList[newMoveList.Count - 1];
        if (lastMoveGroup[1] != null && lastMoveGroup[1].Length > 0) {
            lastMoveGroup[1] = lastFen;
        } else {
            lastMoveGroup[0] = lastFen;
        }

        newMoveList[newMoveList.Count - 1] = lastMoveGroup;

        return newMoveList;
    }

    /// <summary>
    /// Applies one move to the grid in place and returns the resulting position string. moveName is
    /// in "e2e4" form plus an optional promotion letter, and the grid must hold the position from
    /// before the move.
    /// </summary>
    private string GetFenFromTheMove (string[, ] boardSetup, string moveColor,
        int moveCount, string moveName, string moveNotation) {

        string currentFen = string.Empty;

        // Each coordinate is one character, so a row is matched against a single ROW_NAMES entry.
        string startColumnName = moveName.Substring (0, 1);
        string startRow = moveName.Substring (1, 1);
        string destColumnName = moveName.Substring (2, 1);
        string destRow = moveName.Substring (3, 1);

        int startPosRow = 0;
        int startPosCol = 0;
        int destPosRow = 0;
        int destPosCol = 0;

        // Finds 0-based grid indices by matching the characters against ROW_NAMES and
        // COLUMN_NAMES; a character that matches nothing leaves its index at 0.
        for (int row = 0; row < GameConstants.TOTAL_ROWS; row++) {
            if (GameConstants.ROW_NAMES[row].Equals (startRow)) {
                for (int col = 0; col < GameConstants.TOTAL_COLUMNS; col++) {
                    if (GameConstants.COLUMN_NAMES[col].Equals (startColumnName)) {
                        startPosRow = row;
                        startPosCol = col;
                        break;
                    }
                }
            }

            if (GameConstants.ROW_NAMES[row].Equals (destRow)) {
                for (int col = 0; col < GameConstants.TOTAL_COLUMNS; col++) {
                    if (GameConstants.COLUMN_NAMES[col].Equals (destColumnName)) {
                        destPosRow = row;
                        destPosCol = col;
                    }
                }
            }
        }

        string pawn = boardSetup[startPosRow, startPosCol];

        // A promotion letter replaces the pawn's letter, and its case follows moveColor: "e7e8q"
        // played by white writes "Q" on e8.
        string pawnMakingMove = moveName.Length > 4 ? moveName.Substring (4, 1) : pawn;
        pawnMakingMove = "w".Equals (moveColor) ? pawnMakingMove.ToUpper () : pawnMakingMove.ToLower ();

        // The destination's old content is read before it is overwritten, so the en passant test
        // below can see whether the square was empty.
        string destPawn = boardSetup[destPosRow, destPosCol];
        boardSetup[destPosRow, destPosCol] = pawnMakingMove;
        boardSetup[startPosRow, startPosCol] = string.Empty;

        // if pawn makes en passant move, make adj pawn empty
        if ("P".Equals (pawn.ToUpper ())) {
            // A pawn changing column onto an empty square is taking en passant, so the pawn beside
            // it, on the start row in the destination column, is cleared.
            if (startPosCol != destPosCol && (destPawn == null
                || destPawn.Length == 0)) {
                boardSetup[startPosRow, destPosCol] = string.Empty;
            }
        } else if ("K".Equals (pawn.ToUpper ())) {
            int posDiff = destPosCol - startPosCol; // if positive - king side castle else queen side
            // A king shift of more than one column is castling. The rook moves from column 0 to 3
            // on the queenside, or from the last column to two left of it on the kingside, which
            // is 7 to 5 with 8 columns.
            if (Mathf.Abs (posDiff) > 1) {
                // castling has happened
                int rookInitialPos = 0;
                int rookFinalPos = 3;
                if (posDiff > 1) {
                    rookInitialPos = GameConstants.TOTAL_COLUMNS - 1;
                    rookFinalPos = rookInitialPos - 2;
                }

                boardSetup[startPosRow, rookFinalPos] = boardSetup[startPosRow, rookInitialPos];
                boardSetup[startPosRow, rookInitialPos] = string.Empty;
            }
        }

        // Serialised the same way as GetCurrentBoardSetup, but from the grid.
        for (int row = GameConstants.TOTAL_ROWS - 1; row >= 0; row--) {
            int noPawnsCount = 0;
            int count = 0;

            while (count < GameConstants.TOTAL_COLUMNS) {
                string currentPawn = boardSetup[row, count];

                if (currentPawn == null || currentPawn.Length == 0) {
                    noPawnsCount++;
                } else {
                    if (noPawnsCount > 0) {
                        currentFen += noPawnsCount;
                    }
                    noPawnsCount = 0;
                    currentFen += currentPawn;
                }
                count++;
            }
            if (noPawnsCount > 0) {
                currentFen += noPawnsCount;
            }
            if (row > 0) {
                currentFen += "/";
            }
        }

        // The token array is as long as INITIAL_BOARD's. Index 0 is skipped in the join because
        // the placement already opens the string, and castling, en passant and halfmove are
        // written as "-", "-" and "0" rather than tracked.
        int fenLength = GameConstants.INITIAL_BOARD.Split (' ').Length;
        string[] remainingFenTokens = new string[fenLength];
        remainingFenTokens[GameConstants.MOVE_COLOR_INDEX] = moveColor;
        remainingFenTokens[GameConstants.MOVE_COUNT_INDEX] = moveCount + string.Empty;
        remainingFenTokens[GameConstants.MOVE_NOTATION_INDEX] = moveNotation;
        remainingFenTokens[GameConstants.MOVE_VALUE_INDEX] = moveName;
        remainingFenTokens[GameConstants.CASTLING_INDEX] = "-";
        remainingFenTokens[GameConstants.EN_PASSANT_INDEX] = "-";
        remainingFenTokens[GameConstants.HALF_MOVE_INDEX] = "0";

        for (int i = 1; i < fenLength; i++) {
            currentFen = currentFen + " " + remainingFenTokens[i];
        }

        return currentFen;
    }

    /// <summary>
    /// Returns the position of columnName in COLUMN_NAMES, or -1 for an unknown name.
    /// </summary>
    private int GetColumnIndex (string columnName) {
        for (int i = 0; i < GameConstants.TOTAL_COLUMNS; i++) {
            if (GameConstants.COLUMN_NAMES[i].Equals (columnName)) {
                return i;
            }
        }
        return -1;
    }

}
