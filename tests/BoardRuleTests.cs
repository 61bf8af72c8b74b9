/*
 * Checks the client's chess rules on a live 1v1 table by loading positions into Board.Instance and
 * playing moves through MovePawnResponse. position loads a FEN and starts the game, targets reads
 * what BoardUtils highlights for a piece, setup exposes the board's FEN fields, and notations and
 * checkShown read what the table displays.
 */
using System;
using System.Linq;
using Messages;
using Xunit;

/// <summary>
/// The board's rules the game table rests on, on a live table set to positions given as FEN.
/// </summary>
public class BoardRuleTests
{
	/// <summary>
	/// A 1v1 table where the client plays white.
	/// </summary>
	private static Table table()
	{
		return new Table("Blake", new[] { "Blake" }, new[] { "Casey" });
	}

	private static void position(string fen)
	{
		// The FEN given has three fields; the suffix adds en passant, halfmove and fullmove counts
		// and two more fields that this board's FENs carry, where CreateMoveList puts a move's
		// notation and long form.
		Board.Instance.SetupInitialBoard(fen + " - 0 1 - -", true, 600000);
		Board.Instance.StartTheGame();
	}

	private static string[] setup()
	{
		// The current FEN split on spaces: index 2 holds the castling rights and index 3 the en
		// passant square.
		return Client.Field<string[]>(Board.Instance, "currentBoardSetup");
	}

	/// <summary>
	/// The squares BoardUtils offers the piece on a square, in board order.
	/// </summary>
	private static string targets(string square)
	{
		// Highlights with the piece's own colour, then lists the highlighted squares in
		// SquaresList order, rank 1 first and a to h within a rank, as c1 d1 f1 g1 d2 e2 f2 shows.
		SinglePawn pawn = Table.Square(square).CurrentPawn;
		new BoardUtils().highlightPossibleSquares(pawn, setup(), pawn.PawnColor);
		return string.Join(" ", Board.Instance.SquaresList.Where(s => s.IsHighlighted).Select(s => s.SquareName));
	}

	private static void play(string moves)
	{
		foreach (string move in moves.Split(' '))
		{
			// Moves are long algebraic, with a trailing piece letter for a promotion.
			Board.Instance.MovePawnResponse(move, false, true);
		}
	}

	private static string[] notations()
	{
		// Prefix holds the move number for white's moves, like 2., and field 6 of each FEN holds
		// the move's notation, so black's moves read bare, like Kc8.
		return UnityEngine.Object.FindObjectsOfType<NotationText>().Where(n => n.gameObject.activeSelf).Select(n => n.Prefix + n.FEN.Split(' ')[6]).ToArray();
	}

	private static bool checkShown(string square)
	{
		return Client.Field<UnityEngine.UI.Image>(Table.Square(square), "checkHighlight").gameObject.activeSelf;
	}

	[Fact]
	public void LegalTargets_FollowThePieceAPinAndACheck() => Isolated.Run(typeof(BoardRuleTests), nameof(legalTargets));

	private static void legalTargets()
	{
		using (table())
		{
			position("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq");
			Assert.Equal(new[] { "f3 h3", "e3 e4", "" }, new[] { targets("g1"), targets("e2"), targets("c1") });
			position("4r1k1/8/8/8/8/8/R3N3/4K3 w -");
			// The e2 knight is pinned by the e8 rook and has no targets.
			Assert.Equal(new[] { "", "d1 f1 d2 f2" }, new[] { targets("e2"), targets("e1") });
			position("4r1k1/8/8/8/8/8/R7/4K3 w -");
			// In check along the e-file, the a2 rook's only target is the block on e2, and the
			// king keeps off the file.
			Assert.Equal(new[] { "e2", "d1 f1 d2 f2" }, new[] { targets("a2"), targets("e1") });
		}
	}

	[Fact]
	public void CheckAndCheckmate_AreMarkedInTheNotationAndOnTheKing() => Isolated.Run(typeof(BoardRuleTests), nameof(checkAndMate));

	private static void checkAndMate()
	{
		using (table())
		{
			position("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq");
			play("e2e4 f7f6 d1h5");
			Assert.Equal("2.Qh5+", notations().Last());
			Assert.True(checkShown("e8"));
			position("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq");
			play("f2f3 e7e5 g2g4 d8h4");
			// Fool's mate: the mate sign replaces the check sign, black's move carries no number,
			// and the mated king has no targets.
			Assert.Equal("Qh4#", notations().Last());
			Assert.True(checkShown("e1"));
			Assert.Equal("", targets("e1"));
		}
	}

	[Fact]
	public void Castling_MovesTheRookDropsTheRightsAndNeverCrossesAnAttackedSquare() => Isolated.Run(typeof(BoardRuleTests), nameof(castling));

	private static void castling()
	{
		using (table())
		{
			position("r3k2r/8/8/8/8/8/8/R3K2R w KQkq");
			Assert.Equal("c1 d1 f1 g1 d2 e2 f2", targets("e1"));
			play("e1g1");
			// Castling moves the rook too and removes only that side's rights, so KQkq becomes kq
			// and then -; castles are written with zeros.
			Assert.Equal(new[] { "R4RK1", "kq" }, new[] { Board.Instance.GetCurrentBoardSetup().Split('/')[7], setup()[2] });
			play("e8c8");
			Assert.Equal(new[] { "2kr3r", "-" }, new[] { Board.Instance.GetCurrentBoardSetup().Split('/')[0], setup()[2] });
			Assert.Equal(new[] { "1.0-0", "0-0-0" }, notations());

			// The black rook on f8 covers f1 and f2, so castling to g1 is not offered though c1
			// still is.
			position("4kr2/8/8/8/8/8/8/R3K2R w KQ");
			Assert.Equal("c1 d1 d2 e2", targets("e1"));
			play("a1a2");
			// Moving the a1 rook drops the queen-side right alone, leaving K.
			Assert.Equal("K", setup()[2]);
		}
	}

	[Fact]
	public void EnPassant_IsOfferedOnlyRightAfterTheDoubleStepBesideAPawn() => Isolated.Run(typeof(BoardRuleTests), nameof(enPassant));

	private static void enPassant()
	{
		using (table())
		{
			position("4k3/p2p4/8/4P3/8/8/8/4K3 b -");
			// a7a5 passes no white pawn, so no en passant square is set; d7d5 lands beside e5, so
			// d6 is, and the capture removes the d5 pawn.
			play("a7a5");
			Assert.Equal("-", setup()[3]);
			play("e1e2 d7d5");
			Assert.Equal("d6", setup()[3]);
			Assert.Equal("d6 e6", targets("e5"));
			play("e5d6");
			Assert.Equal("4k3/8/3P4/p7/8/8/4K3/8", Board.Instance.GetCurrentBoardSetup());
			Assert.Equal("3.exd6", notations().Last());
		}
	}

	[Fact]
	public void Promotion_BecomesThePieceNamedWithItsColour() => Isolated.Run(typeof(BoardRuleTests), nameof(promotion));

	private static void promotion()
	{
		using (table())
		{
			position("4k3/8/8/8/8/8/1p6/R3K3 b -");
			Assert.Equal("a1 b1", targets("b2"));
			// The letter's case does not set the colour: n and Q both give black pieces, while the
			// notation writes the piece in upper case.
			play("b2a1n");
			Assert.Equal("4k3/8/8/8/8/8/8/n3K3", Board.Instance.GetCurrentBoardSetup());
			Assert.Equal(new[] { "bxa1=N" }, notations());
			position("4k3/8/8/8/8/8/1p6/R3K3 b -");
			play("b2a1Q");
			Assert.Equal("4k3/8/8/8/8/8/8/q3K3", Board.Instance.GetCurrentBoardSetup());
		}
	}

	[Fact]
	public void MoveList_NumbersThePairsAndNamesTheRookThatMoved() => Isolated.Run(typeof(BoardRuleTests), nameof(moveList));

	private static void moveList()
	{
		using (table())
		{
			position("1k6/8/8/R7/8/8/4K3/R6R w -");
			// Rooks on a1 and h1 both reach d1, so the file names the mover; rooks on a1 and a5
			// both reach a3, so the rank does. Afterwards black is to move, which is not the
			// client.
			play("h1d1 b8c8 a1a3");
			Assert.Equal(new[] { "1.Rhd1", "Kc8", "2.R1a3" }, notations());
			Assert.Equal(new object[] { 2, "b", false }, new object[] { Board.Instance.MoveCount, Board.Instance.NextMoveColor, Board.Instance.IsMyMove });
			string last = "rnbqkbnr/pppp1ppp/8/4p3/4P3/8/PPPP1PPP/RNBQKBNR b - - 0 1 e5 e7e5";
			// Each FEN is followed by the move's notation and long form, and the last FEN comes
			// back as given.
			Assert.Equal(new[] { "rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR w - - 0 1 e4 e2e4", last }, Board.Instance.CreateMoveList("e2e4 e7e5", "e4 e5", last, false).Single());
		}
	}

	[Fact]
	public void Clocks_AfterAMoveTheMoverPausesAndTheOtherRuns() => Isolated.Run(typeof(BoardRuleTests), nameof(clocks));

	private static void clocks()
	{
		using (Table t = table())
		{
			// The response goes straight to GameTableController with white at 590000 ms; ten
			// frames later white's clock still shows exactly that while black's has started below
			// 600000.
			GameTableController.Instance.OnMakeMoveResponse(new MakeMoveResponse { boardId = t.Board.Id, moveName = "e2e4", whiteTimeRemaining = 590000, blackTimeRemaining = 600000 });
			t.Client.Frames(10);
			// Reads the countdown from the private fields of the named Timer.
			Func<string, long> left = timer => Client.Field<long>(Client.Field<object>(Client.Field<Timer>(Board.Instance, timer), "timerText"), "countdownTimeInMilli");
			Assert.Equal(590000, left("whiteTimer"));
			Assert.InRange(left("blackTimer"), 590001, 599999);
		}
	}
}
