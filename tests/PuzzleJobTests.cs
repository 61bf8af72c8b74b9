/*
 * End-to-end tests of the puzzle feature: each [Fact] passes the name of a private static body to
 * Isolated.Run, and that body drives a Client against its in-process Server while Peer objects log
 * other accounts into the same server to send messages or await replies. The helpers near the top
 * turn steps into UI calls: pointer events for dragging and tapping pieces, popup buttons, and
 * waits for a scene, the board or a popup. They depend on call order, because lookups such as
 * Table.Square, Client.Find and card() only work once onBoard or inPuzzlePopup has waited for the
 * matching screen. Assertions read on-screen text through TextOf and HeaderOf, and read messages
 * through the server's ReceivedMessages and SentMessages logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Client;

/// <summary>
/// Creating, solving and discussing puzzles, from the start to what the screen shows, then the
/// rules they rest on.
/// </summary>
public class PuzzleJobTests
{
	/// <summary>
	/// Drags a piece of the creator's palette onto a square, as the pointer events do.
	/// </summary>
	private static void place(string piece, string at)
	{
		// Only palette pieces match, meaning PuzzlePawn is set and no square is assigned yet;
		// First throws when no such piece has the given name, which fails the test at this point.
		SinglePawn pawn = UnityEngine.Object.FindObjectsOfType<SinglePawn>().First(p => p.PuzzlePawn && p.MySquare == null && p.PawnName == piece);
		// The pointer position is set before each handler call, so the press happens over the
		// palette piece and the drags and release happen over the target square.
		Input.mousePosition = pawn.transform.position;
		pawn.MouseDown();
		Input.mousePosition = Table.Square(at).transform.position;
		pawn.MouseDrag();
		pawn.MouseDrag();
		pawn.MouseUp();
	}

	/// <summary>
	/// Taps the piece, again if that only cleared an earlier selection, then the target square.
	/// </summary>
	private static void move(string from, string to)
	{
		Table.Square(from).CurrentPawn.MouseDown();
		// A highlighted target shows the piece is now selected; if the first tap only cleared an
		// earlier selection, nothing is highlighted and a second tap selects the piece.
		if (!Table.Square(to).IsHighlighted)
		{
			Table.Square(from).CurrentPawn.MouseDown();
		}
		Table.Square(to).PointerClick();
	}

	/// <summary>
	/// Every variation built here is named V-1 and pairs square-to-square moves such as "a7g7" with
	/// their notation such as "Qg7#".
	/// </summary>
	private static PuzzleVariation variation(string moveNames, string moveNotations)
	{
		return new PuzzleVariation { moveNames = moveNames, moveNotations = moveNotations, variationName = "V-1" };
	}

	/// <summary>
	/// White to play and mate in one, with the solution Qg7#, for the given players.
	/// </summary>
	private static PostPuzzle mateInOne(params long[] players)
	{
		// The FEN places the white queen on a7, the white king on g6 and the black king on g8,
		// matching the single a7g7 solution; group ids stay empty, so the puzzle goes only to the
		// listed players.
		return new PostPuzzle
		{
			puzzle = new Puzzle { fen = "6k1/Q7/6K1/8/8/8/8/8 w - - 0 1", isWhiteToPlay = true, difficulty = 2, result = 2, moveCount = 1, institutionId = 1 },
			solutions = new List<PuzzleVariation> { variation("a7g7", "Qg7#") },
			selectedGroupIds = new List<long>(),
			selectedPlayerIds = players.ToList()
		};
	}

	/// <summary>
	/// Alex posts the puzzle to Blake through his own connection and, if asked, starts its discussion.
	/// </summary>
	private static long postAsAlex(Server server, bool discuss)
	{
		// The using block closes Alex's connection before the id is returned, so the caller's own
		// client is the only session left for Alex.
		using (Peer alex = new Peer(server, "alex@lakeside.test", "alex123"))
		{
			alex.Send(mateInOne(1451));
			long id = alex.Wait<PostPuzzleResponse>().puzzleLink.puzzle.puzzleId;
			if (discuss)
			{
				alex.Send(new StartPuzzleDiscussionRequest { puzzleId = id });
				// Waiting for the link update with Discussion status ensures the server has
				// switched the puzzle before the caller logs in and looks at it.
				alex.Wait<PuzzleLink>(l => l.status == (int)MessageDataConstants.PuzzleStatus.Discussion);
			}
			return id;
		}
	}

	/// <summary>
	/// The only card the puzzle popup shows.
	/// </summary>
	private static PuzzleLinkPrefab card()
	{
		// Single throws on zero cards or on more than one, so callers must reach a state where
		// exactly one card is visible.
		return UnityEngine.Object.FindObjectsOfType<PuzzleLinkPrefab>().Single();
	}

	private static void openPuzzles(Client client)
	{
		Client.Find<PlayerButtons>().OnClickPuzzles();
		// Five frames give the popup time to open and lay out its cards before the caller reads
		// them.
		client.Frames(5);
	}

	private static void inPuzzlePopup(Client client)
	{
		// Both conditions are required: the lobby scene can be loaded before the puzzle popup
		// exists.
		client.Until(() => client.Scene == (int)BaseController.ControllerType.LobbyController && Client.Popup<PuzzlePopup>() != null, "the puzzle popup");
		client.Frames(5);
	}

	private static void createAsAlex(Client client)
	{
		// The order is login, then the puzzle popup, then the creator, then a wait for its board,
		// because place and move need Board squares to exist.
		client.LogIn("alex@lakeside.test", "alex123");
		openPuzzles(client);
		Client.Popup<PuzzlePopup>().OnCreatePuzzleClick();
		onBoard(client);
	}

	/// <summary>
	/// Taps the move count and the difficulty.
	/// </summary>
	private static void choose(Client client, string moves)
	{
		PuzzleCreator creator = Client.Find<PuzzleCreator>();
		// Client.Field reads the creator's private scroller by field name, and Tap picks the entry
		// whose label is "1 Move", "2 Moves" or "Easy".
		client.Tap(Client.Field<SnapScroller>(creator, "moveNumber"), moves);
		client.Tap(Client.Field<SnapScroller>(creator, "difficulty"), "Easy");
	}

	private static void postTo(Func<GroupSelectionRow, bool> participant)
	{
		// First takes the earliest row that matches, so the predicate must single out the intended
		// group or player row before the post button is pressed.
		UnityEngine.Object.FindObjectsOfType<GroupSelectionRow>().First(participant).OnRowClick();
		Client.Popup<PuzzleParticipantsSelectionPopup>().OnPostPuzzleClick();
	}

	/// <summary>Sets up and solves white's mate in one, as createAndPost's first puzzle does.</summary>
	private static void mateInOne(Client client)
	{
		// Sets up white king g6, white queen a7 and black king g8. Uploading the solution switches
		// to recording moves, so the a7-g7 move becomes the solution.
		place("K", "g6");
		place("Q", "a7");
		place("k", "g8");
		choose(client, "1 Move");
		Client.Find<PuzzleCreator>().OnUploadSolution();
		move("a7", "g7");
	}

	private static void onBoard(Client client)
	{
		client.InScene((int)BaseController.ControllerType.PuzzleController);
		// Waiting for SquaresList as well as the instance stops Table.Square lookups from running
		// before the squares are built.
		client.Until(() => Board.Instance != null && Board.Instance.SquaresList != null, "the board");
		client.Frames(5);
	}

	/// <summary>
	/// Isolated.Run finds the body by nameof, so renaming createAndPost means updating this line
	/// with it.
	/// </summary>
	[Fact]
	public void CreateAndPostAPuzzleReturnsTheOwnerToMyPuzzles() => Isolated.Run(typeof(PuzzleJobTests), nameof(createAndPost));

	private static void createAndPost()
	{
		// Blake's Peer connects before posting so the PuzzleLink pushed to him can be awaited
		// later.
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			createAsAlex(client);
			// Drags the placed king to g5 and back to g6 before releasing; the Assert.Same check
			// requires the same pawn object to end on g6.
			place("K", "g6");
			SinglePawn king = Table.Square("g6").CurrentPawn;
			Input.mousePosition = king.transform.position;
			king.MouseDown();
			Input.mousePosition = Table.Square("g5").transform.position;
			king.MouseDrag();
			Input.mousePosition = Table.Square("g6").transform.position;
			king.MouseDrag();
			king.MouseUp();
			Assert.Same(king, Table.Square("g6").CurrentPawn);
			place("Q", "a7");
			PuzzleCreator creator = Client.Find<PuzzleCreator>();
			// Uploading before the black king is placed has to be refused with an information
			// popup, which must be closed before editing continues.
			creator.OnUploadSolution();
			Assert.Equal("A Puzzle should contain\na Black King", TextOf(Client.Popup<InformationPopup>(), "messageText"));
			Client.Popup<InformationPopup>().OnButtonClick();
			place("k", "g8");
			choose(client, "1 Move");
			// The statement combines side to move, result, move count and difficulty, so it
			// updates from the choices made just before.
			Assert.Equal("White to Play and Mate in 1 Move with Easy Difficulty.", TextOf(creator, "puzzleStatement"));
			creator.OnUploadSolution();
			move("a7", "g7");
			Client.Find<PuzzleSolver>().OnSubmitClick();
			// Posting to the Lakeside Academy group row; the owner is then returned to the popup,
			// where the new card offers "Start Discussion".
			postTo(r => r.ChatGroup != null && r.ChatGroup.groupName == "Lakeside Academy");
			inPuzzlePopup(client);
			Assert.Equal("Start Discussion", TextOf(card(), "solveButtonText"));
			// Blake's connection receives the new link, carrying the exact FEN built on the board
			// and Alex as the owner.
			PuzzleLink link = blake.Wait<PuzzleLink>();
			Assert.Equal("6k1/Q7/6K1/8/8/8/8/8 w - - 0 1", link.puzzle.fen);
			Assert.Equal("Alex", link.puzzle.owner.name);

			// A second puzzle is created from the popup and posted only to player 1451.
			Client.Popup<PuzzlePopup>().OnCreatePuzzleClick();
			onBoard(client);
			mateInOne(client);
			Client.Find<PuzzleSolver>().OnSubmitClick();
			postTo(r => r.Player != null && r.Player.playerId == 1451);
			// Waiting for two PostPuzzle messages makes Last pick the second post and not the
			// first.
			client.Until(() => client.Server.ReceivedMessages().Count(m => m.Message is PostPuzzle) == 2, "the second post");
			PostPuzzle second = (PostPuzzle)client.Server.ReceivedMessages().Last(m => m.Message is PostPuzzle).Message;
			// Both arrays become long[]: the group count 0 widens to long, so the check reads as
			// "no groups, one player, 1451".
			Assert.Equal(new[] { 0, 1451L }, new[] { second.selectedGroupIds.Count, second.selectedPlayerIds.Single() });
		}
	}

	[Fact]
	public void TheParticipantsFollowTheAcademysMembers() => Isolated.Run(typeof(PuzzleJobTests), nameof(participants));

	private static void participants()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			createAsAlex(client);
			mateInOne(client);
			// Each call opens the participant list by submitting, reads the row names sorted
			// alphabetically, then goes Back, so the board is ready for the next call inside
			// client.Until.
			Func<string> rows = () =>
			{
				Client.Find<PuzzleSolver>().OnSubmitClick();
				string names = string.Join(", ", UnityEngine.Object.FindObjectsOfType<GroupSelectionRow>().Select(r => TextOf(r, "groupName")).OrderBy(n => n));
				client.Back();
				return names;
			};
			string all = rows();
			// Blake adds user 1454 to group 6 or removes them from it, and the names on Alex's
			// participant rows are expected to follow these changes.
			Action<bool> eli = join => blake.Send(join ? new AddUserToGroup { groupId = 6, userIdList = new List<long> { 1454 } } : new RemoveUserFromGroup { groupId = 6, userId = 1454 });
			eli(true);
			client.Until(() => rows().Contains("Eli"), "Eli among the participants");
			eli(false);
			// After removal the list must match the first reading exactly, not just stop
			// containing Eli.
			client.Until(() => rows() == all, "Eli's leaving");
			eli(true);
			client.Until(() => rows().Contains("Eli"), "Eli among the participants again");

			// Blake creates the Openings group and adds user 1450; the new group must then appear
			// among Alex's participant rows.
			blake.Send(new CreateGroup { institutionId = 1, groupName = "Openings" });
			long openings = blake.Wait<ChatGroup>(g => g.groupName == "Openings").groupId;
			blake.Send(new AddUserToGroup { groupId = openings, userIdList = new List<long> { 1450 } });
			client.Until(() => rows().Contains("Openings"), "the new group");
			Client.Find<PuzzleSolver>().OnSubmitClick();
			// Openings is selected here, and postTo then selects Lakeside Academy and posts, so
			// two groups are chosen.
			UnityEngine.Object.FindObjectsOfType<GroupSelectionRow>().Single(r => TextOf(r, "groupName") == "Openings").OnRowClick();
			postTo(r => TextOf(r, "groupName") == "Lakeside Academy");
			client.Until(() => client.Server.ReceivedMessages().Any(m => m.Message is PostPuzzle), "the post");
			PostPuzzle posted = (PostPuzzle)client.Server.ReceivedMessages().Single(m => m.Message is PostPuzzle).Message;
			// The sorted ids are expected to read 6 and then the new group's id, and the appended
			// 0 confirms that no single player was chosen.
			Assert.Equal(new[] { 6, openings, 0 }, posted.selectedGroupIds.OrderBy(g => g).Append(posted.selectedPlayerIds.Count));
		}
	}

	[Fact]
	public void TheSolverSeesTheRequestInThePuzzlePopup() => Isolated.Run(typeof(PuzzleJobTests), nameof(seeTheRequest));

	private static void seeTheRequest()
	{
		using (Client client = new Client())
		{
			// Posting happens before Blake logs in, so the lobby badge must already show one
			// pending puzzle at login.
			postAsAlex(client.Server, false);
			client.LogIn("blake@lakeside.test", "blake123");
			Assert.Equal("1", TextOf(Client.Find<PlayerButtons>(), "puzzleNotifText"));
			openPuzzles(client);
			Client.Popup<PuzzlePopup>().SelectedPuzzleRequests();
			PuzzleLinkPrefab request = card();
			// Each expected text is paired by position with the card field it is read from.
			Assert.Equal(new[] { "Easy", "White to Play", "and Mate", "in 1 Moves", "Solve" },
				new[] { "difficultyText", "toPlayText", "result1Text", "movesText", "solveButtonText" }.Select(f => TextOf(request, f)));
		}
	}

	[Fact]
	public void SolveSaveComeBackAndSubmit() => Isolated.Run(typeof(PuzzleJobTests), nameof(solve));

	private static void solve()
	{
		using (Client client = new Client())
		{
			postAsAlex(client.Server, false);
			client.LogIn("blake@lakeside.test", "blake123");
			openPuzzles(client);
			Client.Popup<PuzzlePopup>().SelectedPuzzleRequests();
			card().OnButtonClick();
			onBoard(client);
			// Blake plays a7-b8 and saves it without submitting; waiting for the server's response
			// makes sure the save is stored before he leaves the board.
			move("a7", "b8");
			Client.Find<PuzzleVariationPanel>().OnSaveClick();
			client.Until(() => client.Server.SentMessages().Any(m => m.Message is PuzzleVariationSubmitResponse), "the save");
			client.Back();
			inPuzzlePopup(client);
			// After a save the card offers "Continue", and reopening restores the saved V-1
			// variation.
			Assert.Equal("Continue", TextOf(card(), "solveButtonText"));
			card().OnButtonClick();
			onBoard(client);
			Assert.Equal("V-1", Client.Find<PuzzleVariationPanel>().VariationName);
			Client.Find<PuzzleSolver>().OnSubmitClick();
			client.Until(() => Client.Popup<InformationPopup>() != null, "the answer");
			// Submitting the saved a7-b8 line must produce a "Success" popup, and closing it must
			// leave the card showing "Solved".
			Assert.Equal("Success", HeaderOf(Client.Popup<InformationPopup>()));
			Client.Popup<InformationPopup>().OnButtonClick();
			inPuzzlePopup(client);
			Assert.Equal("Solved", TextOf(card(), "solveButtonText"));
		}
	}

	[Fact]
	public void TheOwnerStartsTheDiscussion() => Isolated.Run(typeof(PuzzleJobTests), nameof(startDiscussion));

	private static void startDiscussion()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			postAsAlex(client.Server, false);
			client.LogIn("alex@lakeside.test", "alex123");
			openPuzzles(client);
			// The owner's card asks for confirmation; after Yes the button turns to "Discuss" and
			// the confirmation closes.
			card().OnButtonClick();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			client.Until(() => TextOf(card(), "solveButtonText") == "Discuss", "the discussion");
			client.Until(() => Client.Popup<ConfirmationPopup>() == null, "the confirmation to close");
			// Blake must receive the link with Discussion status.
			blake.Wait<PuzzleLink>(l => l.status == (int)MessageDataConstants.PuzzleStatus.Discussion);
		}
	}

	[Fact]
	public void BothDiscussTheSubmittedVariationsChatAndShare() => Isolated.Run(typeof(PuzzleJobTests), nameof(discuss));

	private static void discuss()
	{
		using (Client client = new Client())
		using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
		{
			alex.Send(mateInOne(1451));
			long id = alex.Wait<PostPuzzleResponse>().puzzleLink.puzzle.puzzleId;
			using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
			{
				// Blake submits Qb8# through his own connection, which is closed before the
				// discussion starts, so his client login below is his only session.
				blake.Send(new PuzzleVariationSubmitRequest { puzzleId = id, submitType = 2, solutions = new List<PuzzleVariation> { variation("a7b8", "Qb8#") } });
				blake.Wait<PuzzleVariationSubmitResponse>();
			}
			alex.Send(new StartPuzzleDiscussionRequest { puzzleId = id });
			alex.Wait<PuzzleLink>(l => l.status == (int)MessageDataConstants.PuzzleStatus.Discussion);
			alex.Send(new SendPuzzleChat { puzzleId = id, chatMessage = "Welcome" });
			alex.Wait<PuzzleChat>();
			client.LogIn("blake@lakeside.test", "blake123");
			openPuzzles(client);
			card().OnButtonClick();
			onBoard(client);
			MoveSuggestion[] submitted = UnityEngine.Object.FindObjectsOfType<MoveSuggestion>();
			// The order is taken as found: the owner's solution first and Blake's submission
			// second.
			Assert.Equal(new[] { "1. Qg7#", "1. Qb8#" }, submitted.Select(s => TextOf(s, "whiteMoves").Trim()));
			// Showing info on Blake's suggestion has to bring up his player view.
			submitted[1].ShowInfo();
			Assert.Equal("Blake", TextOf(UnityEngine.Object.FindObjectsOfType<PlayerViewGame>().Single(), "playerName"));

			Client.Field<InputField>(Client.Find<TextEnter>(), "chatInput").text = "Nice one";
			Client.Find<TextEnter>().OnSendButtonClick();
			alex.Send(new SendPuzzleChat { puzzleId = id, chatMessage = "Thanks" });
			// Three chat lines are expected: Alex's Welcome from before the login, Blake's Nice
			// one and Alex's Thanks.
			client.Until(() => UnityEngine.Object.FindObjectsOfType<ChatText>().Length == 3, "the chats");
			alex.Wait<PuzzleChat>(c => c.chatMessage == "Nice one");

			// A move played on the board and posted becomes a third suggestion with Blake as
			// sender, and Alex receives it as a chat carrying that variation.
			move("a7", "a8");
			Client.Find<MoveRecorder>().OnPostClick();
			client.Until(() => UnityEngine.Object.FindObjectsOfType<MoveSuggestion>().Length == 3, "the shared variation");
			Assert.Equal("Blake", TextOf(UnityEngine.Object.FindObjectsOfType<MoveSuggestion>()[2], "senderName"));
			Assert.Equal("a7a8", alex.Wait<PuzzleChat>(c => c.variation != null).variation.moveNames);

			// When the owner ends the discussion, Blake's client shows "End of Discussion" and
			// returns him to the popup.
			alex.Send(new EndDiscussionRequest { puzzleId = id });
			client.Until(() => Client.Popup<InformationPopup>() != null, "the end");
			Assert.Equal("End of Discussion", HeaderOf(Client.Popup<InformationPopup>()));
			Client.Popup<InformationPopup>().OnButtonClick();
			inPuzzlePopup(client);
		}
	}

	[Fact]
	public void TheOwnerEndsTheDiscussionAndBothReturn() => Isolated.Run(typeof(PuzzleJobTests), nameof(endDiscussion));

	private static void endDiscussion()
	{
		using (Client client = new Client())
		using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
		{
			// The puzzle is already in discussion, so Alex's card opens the board directly instead
			// of a confirmation.
			postAsAlex(client.Server, true);
			client.LogIn("alex@lakeside.test", "alex123");
			openPuzzles(client);
			card().OnButtonClick();
			onBoard(client);
			Client.Find<GameMenuButton>().OnGameMenuClick();
			Client.Popup<GameMenuPopup>().OnEndDiscussion();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			inPuzzlePopup(client);
			// Once the discussion has ended, the owner's popup shows no cards, and Blake is told
			// through an EndDiscussionResponse.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<PuzzleLinkPrefab>());
			blake.Wait<EndDiscussionResponse>();
		}
	}

	[Fact]
	public void PuzzlePositionChecks() => Isolated.Run(typeof(PuzzleJobTests), nameof(positionChecks));

	private static void positionChecks()
	{
		using (Client client = new Client())
		{
			createAsAlex(client);
			// Each position is set up with white to move and must yield exactly its message; the
			// last one is the mate-in-one position and expects no message.
			foreach ((string placement, string error) in new[]
			{
				("KK5k/8/8/8/8/8/8/8", "A Puzzle should contain\nonly One White King"),
				("k2P4/8/8/8/8/8/8/7K", "Pawns cannot be placed in 8th Rank"),
				("k7/8/8/8/8/PPPPPPPP/P7/7K", "White has more than 8 pawns"),
				("k7/8/8/8/QQ6/PPPPPPPP/8/7K", "White has more Queens than possible"),
				("k7/8/8/8/8/8/8/6NK", "Insufficient pieces to end the game"),
				("7k/8/8/8/8/1q6/8/K7", "White cannot move any pawn"),
				("Q6k/8/8/8/8/8/8/K7", "Black King is already under attack"),
				("6k1/Q7/6K1/8/8/8/8/8", ""),
			})
			{
				Board.Instance.setupBoard(new[] { placement, "w" });
				Assert.Equal(error, Board.Instance.GetPuzzleError(new[] { placement, "w", "-", "-", "0", "1", "-", "-" }));
			}
		}
	}

	[Fact]
	public void ASolutionsVariationsAndTheirNotation() => Isolated.Run(typeof(PuzzleJobTests), nameof(solutionVariations));

	private static void solutionVariations()
	{
		using (Client client = new Client())
		{
			createAsAlex(client);
			place("K", "g6");
			place("Q", "a7");
			place("k", "g8");
			// Choosing "2 Moves" allows the longer line below to count as a solution.
			choose(client, "2 Moves");
			Client.Find<PuzzleCreator>().OnUploadSolution();
			// Each entry is split into source and target squares, so "a7f7" becomes a7 to f7, and
			// each line is saved as its own variation.
			foreach (string[] line in new[] { new[] { "a7g7" }, new[] { "a7g7" }, new[] { "a7f7", "g8h8", "f7g7" }, new[] { "a7a6" }, new[] { "a7f7", "g8h8" } })
			{
				foreach (string m in line)
				{
					move(m.Substring(0, 2), m.Substring(2));
				}
				PuzzleSolver.Instance.CurrentVariation.OnSaveClick();
			}
			// Two submits fail in this order. Each popup's header names the bad variation as
			// "Invalid 'name'", and that panel is removed; the 30 frames let the popups close and
			// the panels refresh.
			foreach (string error in new[] { "A solution should end with Checkmate", "A solution should end with White's move." })
			{
				Client.Find<PuzzleSolver>().OnSubmitClick();
				InformationPopup invalid = Client.Popup<InformationPopup>();
				Assert.Equal(error, TextOf(invalid, "messageText"));
				invalid.OnButtonClick();
				client.Frames(30);
				PuzzleVariationPanel wrong = UnityEngine.Object.FindObjectsOfType<PuzzleVariationPanel>().First(p => "Invalid '" + p.VariationName + "'" == HeaderOf(invalid));
				wrong.OnRemoveClick();
				Client.Popup<ConfirmationPopup>().OnYesClick();
				client.Frames(30);
			}
			Client.Find<PuzzleSolver>().OnSubmitClick();
			postTo(r => r.Player != null && r.Player.playerId == 1451);
			client.Until(() => client.Server.ReceivedMessages().Any(m => m.Message is PostPuzzle), "the post");
			PostPuzzle posted = (PostPuzzle)client.Server.ReceivedMessages().First(m => m.Message is PostPuzzle).Message;
			// Only V-1 and V-3 are posted, each with its move names and notation, e.g. a7f7 g8h8
			// f7g7 becomes "Qf7+ Kh8 Qg7#".
			Assert.Equal(new[] { "V-1 a7g7 Qg7#", "V-3 a7f7 g8h8 f7g7 Qf7+ Kh8 Qg7#" }, posted.solutions.Select(v => v.variationName + " " + v.moveNames + " " + v.moveNotations));
		}
	}

	[Fact]
	public void TheAcademyGlobalFilterHidesCardsWithoutLosingThem() => Isolated.Run(typeof(PuzzleJobTests), nameof(filter));

	private static void filter()
	{
		using (Client client = new Client())
		using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
		{
			List<long> ids = new List<long>();
			// The predicate skips ids already recorded, so each call stores the id of the puzzle
			// it just posted.
			Action<int> post = institution =>
			{
				PostPuzzle puzzle = mateInOne(1451);
				puzzle.puzzle.institutionId = institution;
				alex.Send(puzzle);
				ids.Add(alex.Wait<PostPuzzleResponse>(r => !ids.Contains(r.puzzleLink.puzzle.puzzleId)).puzzleLink.puzzle.puzzleId);
			};
			// P1 and P2 go to institution 1 and P3 to institution 0; Blake then starts solving P1.
			post(1);
			post(1);
			post(0);
			using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
			{
				blake.Send(new SolvePuzzleRequest { puzzleId = ids[0] });
				blake.Wait<SolvePuzzleResponse>();
			}
			client.LogIn("blake@lakeside.test", "blake123");
			openPuzzles(client);
			PuzzlePopup popup = Client.Popup<PuzzlePopup>();
			// Lists the active cards of one panel by their order in ids, e.g. the second posted
			// puzzle shows as "P2 Solve"; hidden cards remain in puzzleList but are left out.
			Func<string, string> shown = panel => string.Join(", ", Client.Field<List<PuzzleLinkPrefab>>(Client.Field<PuzzleScrollPanel>(popup, panel), "puzzleList")
				.Where(c => c.gameObject.activeSelf).OrderBy(c => c.PuzzleID).Select(c => "P" + (ids.IndexOf(c.PuzzleID) + 1) + " " + TextOf(c, "solveButtonText")));
			AcademyGlobalSwitch academyGlobal = Client.Field<AcademyGlobalSwitch>(popup, "academyGlobalSwitch");
			Client.Field<Toggle>(academyGlobal, "globalSwitch").isOn = true;
			academyGlobal.GlobalSelected();
			client.Frames(30);
			alex.Send(new StartPuzzleDiscussionRequest { puzzleId = ids[2] });
			alex.Send(new StartPuzzleDiscussionRequest { puzzleId = ids[0] });
			post(0);
			// With Global selected, only the institution-0 puzzles P3 and P4 are shown, including
			// P4, which was posted after the switch.
			client.Until(() => shown("puzzleRequestList") == "P4 Solve", "the new global puzzle");
			Assert.Equal("P3 Discuss", shown("myPuzzleList"));
			Client.Field<Toggle>(academyGlobal, "bothSwitch").isOn = true;
			academyGlobal.BothSelected();
			// Switching to Both brings the hidden P1 and P2 back, along with the status changes
			// made while they were hidden.
			Assert.Equal(new[] { "P1 Discuss, P3 Discuss", "P2 Solve, P4 Solve" }, new[] { shown("myPuzzleList"), shown("puzzleRequestList") });
		}
	}

	[Fact]
	public void ALinksStatusMovesWithTime() => Isolated.Run(typeof(PuzzleJobTests), nameof(statusWithTime));

	private static void statusWithTime()
	{
		using (Client client = new Client())
		{
			// The 10-second expiry lets the posted links change status within the test's run.
			client.Server.PuzzleExpiryMs = 10000;
			long solving = postAsAlex(client.Server, false);
			postAsAlex(client.Server, false);
			using (Peer blake = new Peer(client.Server, "blake@lakeside.test", "blake123"))
			{
				blake.Send(new SolvePuzzleRequest { puzzleId = solving });
				blake.Wait<SolvePuzzleResponse>();
			}
			client.LogIn("blake@lakeside.test", "blake123");
			openPuzzles(client);
			Func<string[]> buttons = () => UnityEngine.Object.FindObjectsOfType<PuzzleLinkPrefab>().OrderBy(c => c.PuzzleID).Select(c => TextOf(c, "solveButtonText")).ToArray();
			// At first only the puzzle Blake started is shown, and it offers "Continue".
			Assert.Equal(new[] { "Continue" }, buttons());
			object elapsed = Client.Field<object>(card(), "timeElapsed");
			long before = Client.Field<long>(elapsed, "countdownTimeInMilli");
			// The countdown has to grow by at least the second slept while the engine loop was
			// paused, so it follows real time and not frames.
			EngineLoop.Pause(true);
			System.Threading.Thread.Sleep(1000);
			EngineLoop.Pause(false);
			Assert.InRange(Client.Field<long>(elapsed, "countdownTimeInMilli"), before + 1000, before + 3000);
			// Once expired, the card changes to "Discuss" and still reads "Discuss" 700 frames
			// later.
			client.Until(() => buttons().SequenceEqual(new[] { "Discuss" }), "the expiry");
			client.Frames(700);
			Assert.Equal(new[] { "Discuss" }, buttons());
			Client.Popup<PuzzlePopup>().SelectedPuzzleRequests();
			// The unsolved request expires as well, leaving the request list empty.
			client.Until(() => buttons().Length == 0, "the expired request");
		}
	}
}
