/*
 * Plays wars at the game table end to end. Table builds one on a fresh server: every named user
 * logs in as a Peer, the first white one creates the war and the rest join, its preset moves are
 * written into the server's board, and then the client's own Peer is swapped for the real Client,
 * which joins the board as the lobby's Play does. Tests move pieces through the squares' handlers,
 * have peers send messages through Send, and check the client's views alongside what the server
 * received from the client and sent to the peers. Direct changes to the server's board are made
 * under Server.Sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Messages;
using UnityEngine.UI;
using Xunit;
using static Client;
using WarBoard = GameServer.Board;

/// <summary>
/// A running war at the client's table: the seeded users by name play it, the client as one of
/// them and the others as peers. The first white user creates it (white for team A) and the rest
/// join; it starts from the given moves, and the client enters it as the lobby's Play does.
/// </summary>
internal sealed class Table : IDisposable
{
	/// <summary>
	/// Each Table has its own server, stopped last in Dispose after the client and peers are gone.
	/// </summary>
	public readonly Server Server = Client.StartServer();
	public readonly Client Client;
	public readonly Dictionary<string, Peer> Peers = new Dictionary<string, Peer>();
	public readonly WarBoard Board;

	private static string email(string name)
	{
		// Dana and Eli have their own domains and the rest lakeside.test; every password is the
		// lower-case name followed by 123.
		return name.ToLower() + (name == "Dana" ? "@riverside.test" : name == "Eli" ? "@nowhere.test" : "@lakeside.test");
	}

	public Table(string me, string[] white, string[] black, int gameType = 1, string moves = "")
	{
		// The client's own user gets a Peer too, so the war can be created and joined with every
		// seat filled before the Client exists.
		foreach (string name in white.Concat(black))
		{
			Peers[name] = new Peer(Server, email(name), name.ToLower() + "123");
		}
		// The first white user creates the war; Join's second argument says which side each other
		// user takes.
		War war = Peers[white[0]].CreateWar(gameType, true);
		foreach (string name in white.Skip(1).Concat(black))
		{
			Peers[name].Join(war, white.Contains(name));
		}
		// The board exists only after the joins, so this waits for the server to create it.
		Peer.WaitFor(() => Server.BoardOfWar(war.Id) != null, "the board");
		Board = Server.BoardOfWar(war.Id);
		lock (Server.Sync)
		{
			// Set before the client joins, so it enters a game already at these moves.
			Board.Moves = moves;
		}
		Peers[me].Dispose();
		// Removing the client's own Peer leaves Peers, the indexer and Dispose to the other
		// players only.
		Peers.Remove(me);

		// LogIn returns the Client; SendPlayerJoin and AtTable then bring it to the table.
		Client = new Client(Server).LogIn(email(me), me.ToLower() + "123");
		BaseController.Instance.SendPlayerJoin(Board.Id);
		Client.AtTable();
	}

	public Peer this[string name]
	{
		get { return Peers[name]; }
	}

	/// <summary>
	/// A move as the inspector wires it: the piece, then the target square.
	/// </summary>
	public static void Move(string from, string to)
	{
		// MouseDown selects the piece and PointerClick on the target makes the move; a target the
		// piece cannot reach sends nothing.
		Square(from).CurrentPawn.MouseDown();
		Square(to).PointerClick();
	}

	public static Square Square(string name)
	{
		// global:: reaches the client's Board class, since Board inside this class is the server's
		// board field.
		return global::Board.Instance.SquaresList.First(s => s.SquareName == name);
	}

	public void Send(string peer, BaseGameMessage message)
	{
		// Stamps this table's board id so callers need not set it.
		message.boardId = Board.Id;
		Peers[peer].Send(message);
	}

	public void Dispose()
	{
		Client.Dispose();
		foreach (Peer peer in Peers.Values)
		{
			peer.Dispose();
		}
		Server.Stop();
	}
}

/// <summary>
/// Playing at the game table, against the server's stand-in.
/// </summary>
public class GameJobTests
{
	private static List<string> notations()
	{
		// Reads the displayed text of each active notation, as the move list shows it.
		return UnityEngine.Object.FindObjectsOfType<NotationText>().Where(n => n.gameObject.activeSelf).Select(n => TextOf(n, "textView")).ToList();
	}

	[Fact]
	public void MovesArePlayedOnBothBoardsWithNotationClocksAndPromotion() => Isolated.Run(typeof(GameJobTests), nameof(playMoves));

	private static void playMoves()
	{
		// The preset moves leave a white pawn on c6 beside black's b7 pawn.
		using (Table t = new Table("Blake", new[] { "Blake" }, new[] { "Casey" }, moves: "e2e4 d7d5 e4d5 c7c6 d5c6 g8f6"))
		{
			// The a1 rook is blocked by the a2 pawn, so this sends nothing: only c6b7 and b7b8q
			// are later found among Blake's requests.
			Table.Move("a1", "a3");
			Table.Move("c6", "b7");
			MakeMoveResponse mine = null;
			t.Client.Until(() => (mine = t["Casey"].Find<MakeMoveResponse>()) != null, "Blake's move");
			// Black's clock did not run during white's move and stays at 600000 ms, while white's
			// has dropped.
			Assert.Equal(new object[] { "c6b7", 600000L }, new object[] { mine.moveName, mine.blackTimeRemaining });
			Assert.InRange(mine.whiteTimeRemaining, 1, 599999);
			t.Client.Until(() => Board.Instance.GetCurrentBoardSetup() == "rnbqkb1r/pP2pppp/5n2/8/8/8/PPPP1PPP/RNBQKBNR", "the capture");
			// The white clock shows the response's remaining time as hh:mm:ss; 599000 ms would
			// read 00:09:59.
			Assert.Equal(TimeSpan.FromMilliseconds(mine.whiteTimeRemaining).ToString(@"hh\:mm\:ss"), ClockOf("whiteTimer"));

			// Casey replies as the black team through the server.
			t.Send("Casey", new MakeMoveRequest { teamId = t.Board.BlackTeamId, moveName = "b8d7" });
			t.Client.Until(() => Board.Instance.GetCurrentBoardSetup() == "r1bqkb1r/pP1npppp/5n2/8/8/8/PPPP1PPP/RNBQKBNR", "Casey's move");
			Table.Move("b7", "b8");
			// Reaching the last rank opens the promotion popup; picking the queen sends b7b8q.
			Assert.True(PawnPromotionPopup.Instance.gameObject.activeSelf);
			PawnPromotionPopup.Instance.WQSelected();
			t.Client.Until(() => Board.Instance.GetCurrentBoardSetup() == "rQbqkb1r/p2npppp/5n2/8/8/8/PPPP1PPP/RNBQKBNR", "the promotion");
			Assert.Equal(new[] { "c6b7", "b7b8q" }, t.Server.ReceivedMessages().Select(m => m.Message).OfType<MakeMoveRequest>().Where(m => m.playerId == 1451).Select(m => m.moveName));
			// The predicate skips the responses for the two earlier moves that Casey also
			// received.
			Assert.Equal("b7b8q", t["Casey"].Wait<MakeMoveResponse>(r => r.moveName != "c6b7" && r.moveName != "b8d7").moveName);
			Assert.Equal(new[] { "1.e4", "d5", "2.exd5", "c6", "3.dxc6", "Nf6", "4.cxb7", "Nbd7", "5.b8=Q" }, notations());
		}
	}

	private static T[] shown<T>() where T : UnityEngine.Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
	}

	[Fact]
	public void ATeamRecordsAMoveSuggestsItVotesAndPlaysIt() => Isolated.Run(typeof(GameJobTests), nameof(teamMove));

	private static void teamMove()
	{
		// Four white players against Eli: a move made on the board is only recorded, not sent to
		// the server.
		using (Table t = new Table("Blake", new[] { "Alex", "Blake", "Casey", "Dana" }, new[] { "Eli" }, (int)MessageDataConstants.GameType.TeamVsOne))
		{
			Table.Move("e2", "e4");
			Assert.Empty(t.Server.ReceivedMessages().Where(m => m.Message is MakeMoveRequest));
			// Posting turns the recorded move into a suggestion card that the team votes on.
			Client.Find<MoveRecorder>().OnPostClick();
			t.Client.Until(() => shown<MoveSuggestion>().Length == 1, "the suggestion");
			MoveSuggestion card = shown<MoveSuggestion>()[0];
			Assert.Equal(new[] { "Blake", "1. e4" }, new[] { TextOf(card, "senderName"), TextOf(card, "whiteMoves").Trim() });
			card.OnVoteClicked(true);
			// The count is votes over team size; with Blake's own vote it reads 1/4.
			t.Client.Until(() => TextOf(card, "voteCount") == "1/4", "Blake's vote");
			foreach (string peer in new[] { "Alex", "Casey" })
			{
				t.Send(peer, new ChatVoteRequest { chatId = (int)card.ChatID, vote = true });
			}
			// Once Alex and Casey also vote yes, at 3/4, the move is played: a MoveBreak marks it,
			// the recorder disappears and Eli gets e2e4.
			t.Client.Until(() => shown<MoveBreak>().Length == 1, "the move played");
			Assert.Equal("1. e4", TextOf(shown<MoveBreak>()[0], "moveName"));
			Assert.Equal("3/4", TextOf(card, "voteCount"));
			Assert.StartsWith("rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR", Board.Instance.GetCurrentBoardSetup());
			Assert.Empty(shown<MoveRecorder>());
			Assert.Equal("e2e4", t["Eli"].Wait<MakeMoveResponse>().moveName);
		}
	}

	[Fact]
	public void AReplayedSuggestionKeepsItsNumberingOnceTheBoardHasMovedOn() => Isolated.Run(typeof(GameJobTests), nameof(replaySuggestion));

	private static void replaySuggestion()
	{
		// Starts after e2e4, so Alex's suggestion begins with black's first move.
		using (Table t = new Table("Blake", new[] { "Alex", "Blake", "Casey", "Dana" }, new[] { "Eli" }, (int)MessageDataConstants.GameType.TeamVsOne, "e2e4"))
		{
			t.Send("Alex", new SendMoveSuggestion { canVote = true, moveNames = "e7e5 g1f3", moveNotations = "e5 Nf3", startingMoveNumber = 1, isWhiteMove = false });
			t.Client.Until(() => shown<MoveSuggestion>().Length == 1, "the suggestion");
			MoveSuggestion card = shown<MoveSuggestion>()[0];
			string[] posted = { TextOf(card, "whiteMoves"), TextOf(card, "blackMoves") };
			// Eli's real reply moves the board past the start of the suggestion before it is
			// replayed.
			t["Eli"].Play(t.Board.Id, "e7e5");
			t.Client.Until(() => Board.Instance.MoveCount == 1 && Board.Instance.NextMoveColor == "w", "Eli's move");
			// The toggle is set as a click would set it before its handler runs.
			Client.Field<Toggle>(card, "playButton").isOn = true;
			card.OnPlayClicked(true);
			t.Client.Until(() => TextOf(card, "blackMoves") != "", "the replay");
			card.OnStopClicked();
			// After stopping, the card shows the same white and black move texts it had when
			// posted.
			Assert.Equal(posted, new[] { TextOf(card, "whiteMoves"), TextOf(card, "blackMoves") });
		}
	}

	private static GameMenuPopup menu()
	{
		// The popup is read straight after the click, with no frames in between.
		Client.Find<GameMenuButton>().OnGameMenuClick();
		return Client.Popup<GameMenuPopup>();
	}

	/// <summary>
	/// The result popup once it opens: its win type and my first player's rating text.
	/// </summary>
	private static string[] result<T>(Client client) where T : BaseGameEndPopup
	{
		// Waits for the popup, then reads the win type and the rating-change text of the first
		// profile in its winner list, like (1350 + 0).
		client.Until(() => Client.Popup<T>() != null, typeof(T).Name);
		T popup = Client.Popup<T>();
		return new[] { TextOf(popup, "winTypeText"), TextOf(Client.Field<List<BasePlayerView>>(popup, "winnerProfileList")[0], "ratingChangeText") };
	}

	[Fact]
	public void ADeclinedDrawOfferIsToldAndAnAcceptedOneEndsInTheDrawPopup() => Isolated.Run(typeof(GameJobTests), nameof(draw));

	private static void draw()
	{
		using (Table t = new Table("Blake", new[] { "Blake" }, new[] { "Casey" }))
		{
			// Blake offers a draw; it reaches Casey as a GameEndRequest of type 1, which Casey
			// declines.
			menu().OnOfferDraw();
			Assert.Equal("Draw", HeaderOf(Client.Popup<ConfirmationPopup>()));
			Client.Popup<ConfirmationPopup>().OnYesClick();
			t["Casey"].Wait<GameEndRequest>(r => r.requestType == 1);
			t.Send("Casey", new GameEndResponse { acceptType = false });
			t.Client.Until(() => Client.Popup<InformationPopup>() != null, "the decline");
			Assert.Equal("Your opponent rejected the draw offer.", TextOf(Client.Popup<InformationPopup>(), "messageText"));
			Client.Popup<InformationPopup>().OnButtonClick();
			// Both popups must be gone, so the ConfirmationPopup found next is Casey's offer and
			// not the earlier one.
			t.Client.Until(() => Client.Popup<ConfirmationPopup>() == null && Client.Popup<InformationPopup>() == null, "the popups to close");

			t.Send("Casey", new GameEndRequest { requestType = 1 });
			t.Client.Until(() => Client.Popup<ConfirmationPopup>() != null, "Casey's offer");
			Assert.Equal("Your opponent is offering a Draw.\nWould you like to accept it?", TextOf(Client.Popup<ConfirmationPopup>(), "messageText"));
			// Accepting ends the game as a draw for both sides with no rating change.
			Client.Popup<ConfirmationPopup>().OnYesClick();
			Assert.Equal(new[] { "Draw by Agreement", "(1350 + 0)" }, result<DrawPopup>(t.Client));
			Assert.Equal((int)MessageDataConstants.GameResults.Draw, t["Casey"].Wait<GameEnd>().winState);
		}
	}

	[Fact]
	public void AOneVsOnePlayerResignsAndSeesTheLoss() => Isolated.Run(typeof(GameJobTests), nameof(resign));

	private static void resign()
	{
		using (Table t = new Table("Blake", new[] { "Blake" }, new[] { "Casey" }))
		{
			menu().OnResign();
			Assert.Equal("Resign", HeaderOf(Client.Popup<ConfirmationPopup>()));
			Client.Popup<ConfirmationPopup>().OnYesClick();
			// Resigning costs 10 rating points, gives the win to the black team and marks the war
			// completed on the server.
			Assert.Equal(new[] { "Lost by Resignation", "(1350 - 10)" }, result<LosePopup>(t.Client));
			Assert.Equal(t.Board.BlackTeamId, t["Casey"].Wait<GameEnd>().winnerId);
			Assert.Equal((int)MessageDataConstants.GameLinkStatus.Completed, t.Server.AllWars()[0].Status);
		}
	}

	[Fact]
	public void TheOpponentsFlagFallsAndTheWinnerLeavesToTheWarHistory() => Isolated.Run(typeof(GameJobTests), nameof(flag));

	private static void flag()
	{
		using (Table t = new Table("Blake", new[] { "Blake" }, new[] { "Casey" }))
		{
			lock (t.Server.Sync)
			{
				// Black is left 1.5 s, changed under Server.Sync; once white moves, black's clock
				// runs out and white wins on time for 10 points.
				t.Board.BlackTimeMs = 1500;
			}
			Table.Move("e2", "e4");
			Assert.Equal(new[] { "Won by Time", "(1350 + 10)" }, result<WinnerPopup>(t.Client));
			Assert.Equal((int)MessageDataConstants.WinType.Timeout, t["Casey"].Wait<GameEnd>().winType);
			// From the winner popup the lobby opens with the war zone on the tab for the player's
			// own war history.
			Client.Popup<WinnerPopup>().OnToLobbyClick();
			t.Client.InScene((int)BaseController.ControllerType.LobbyController);
			t.Client.Until(() => Client.Popup<WarZonePopup>() != null, "the war zone");
			Assert.Equal(MessageDataConstants.WarsListType.MyWarsHistory, Client.Field<MessageDataConstants.WarsListType>(Client.Popup<WarZonePopup>(), "currentTabType"));
		}
	}

	[Fact]
	public void LeavingARunningOneVsOneResignsAfterTheConfirmation() => Isolated.Run(typeof(GameJobTests), nameof(leave));

	private static void leave()
	{
		using (Table t = new Table("Blake", new[] { "Blake" }, new[] { "Casey" }))
		{
			// In a 1v1 game leaving asks first and its button resigns; Casey's team is then the
			// winner.
			t.Client.BackToLobby();
			Assert.Equal("Resign and go to Lobby.\nAre you sure?", TextOf(Client.Popup<InformationPopup>(), "messageText"));
			Client.Popup<InformationPopup>().OnButtonClick();
			t.Client.InScene((int)BaseController.ControllerType.LobbyController);
			Assert.Equal(t.Board.BlackTeamId, t["Casey"].Wait<GameEnd>().winnerId);
		}
	}

	private static Table teamTable()
	{
		return new Table("Blake", new[] { "Alex", "Blake", "Casey", "Dana" }, new[] { "Eli" }, (int)MessageDataConstants.GameType.TeamVsOne);
	}

	[Fact]
	public void ATeamPlayerCannotLeaveSoSuggestsResignationWhichTheTeamVotes() => Isolated.Run(typeof(GameJobTests), nameof(teamResign));

	private static void teamResign()
	{
		using (Table t = teamTable())
		{
			// In a team game leaving is refused; the popup's button instead posts a resignation
			// suggestion, and three yes votes out of four end the game as a loss.
			t.Client.BackToLobby();
			InformationPopup refusal = Client.Popup<InformationPopup>();
			Assert.Equal(new[] { "You cannot leave the running game.", "Suggest Resignation" }, new[] { TextOf(refusal, "messageText"), TextOf(refusal, "buttonText") });
			refusal.OnButtonClick();
			t.Client.Until(() => shown<GameEndSuggestionPanel>().Length == 1, "the suggestion");
			GameEndSuggestionPanel suggestion = shown<GameEndSuggestionPanel>()[0];
			Assert.True(Client.Field<UnityEngine.UI.Image>(suggestion, "resignIcon").gameObject.activeSelf);
			suggestion.OnVoteClicked(true);
			foreach (string peer in new[] { "Alex", "Dana" })
			{
				t.Send(peer, new ChatVoteRequest { chatId = (int)suggestion.ChatID, vote = true });
			}
			// The first winner profile here shows 1400 before the 10-point loss.
			Assert.Equal(new[] { "Lost by Resignation", "(1400 - 10)" }, result<LosePopup>(t.Client));
			Assert.Equal(t.Board.BlackTeamId, t["Eli"].Wait<GameEnd>().winnerId);
		}
	}

	[Fact]
	public void VacationAndComingBackAreToldInTheGameChat() => Isolated.Run(typeof(GameJobTests), nameof(vacation));

	private static void vacation()
	{
		using (Table t = teamTable())
		{
			menu().OnVacation();
			Assert.Equal("Select your vacation duration", TextOf(Client.Popup<ConfirmationPopup>(), "messageText"));
			// Yes takes the offered duration, which the note shows as 15 days.
			Client.Popup<ConfirmationPopup>().OnYesClick();
			t.Client.Until(() => Client.Popup<ConfirmationPopup>() == null, "the choice to close");
			menu().OnIAmBack();
			// Two notes appear in the game chat, the vacation one with its icon on and the return
			// one with it off; Eli is told the player is available again.
			t.Client.Until(() => shown<GameChatInfoPanel>().Length == 2, "the notes");
			GameChatInfoPanel[] notes = shown<GameChatInfoPanel>();
			Assert.Equal(new[] { "Blake On vacation for 15 days. True", "Blake I am back. False" },
				notes.Select(n => TextOf(n, "senderName") + " " + TextOf(n, "message") + " " + Client.Field<UnityEngine.UI.Image>(n, "vacationIcon").enabled));
			Assert.Equal((int)MessageDataConstants.GameChatType.Available, t["Eli"].Wait<GameChat>(c => c.chatMessage == "I am back.").chatType);
		}
	}

	[Fact]
	public void ChatsGoToTheTeamOrTheOpponentsAndAPredefinedLineToo() => Isolated.Run(typeof(GameJobTests), nameof(chat));

	private static void chat()
	{
		using (Table t = teamTable())
		{
			TextEnter team = Client.Find<TextEnter>();
			foreach (string line in new[] { "", "Push the e-pawn" })
			{
				Client.Field<InputField>(team, "chatInput").text = line;
				team.OnSendButtonClick();
			}
			// The empty line is not sent: only Push the e-pawn appears, and Dana, a teammate,
			// receives it under the white team's id.
			t.Client.Until(() => shown<ChatText>().Length == 1, "the team chat");
			Assert.Equal("Push the e-pawn", TextOf(shown<ChatText>()[0], "message"));
			Assert.Equal(t.Board.WhiteTeamId, t["Dana"].Wait<GameChat>().teamId);

			menu().OnChatWithOpponents();
			t.Client.Frames(2);
			GameChattingPanel panel = Client.Popup<GameChattingPanel>();
			TextEnter opponents = Client.Field<TextEnter>(panel, "textEnter");
			Client.Field<InputField>(opponents, "chatInput").text = "Good luck";
			opponents.OnSendButtonClick();
			// The chat menu lists predefined lines; choosing one sends it like typed text.
			panel.OnChatMenu();
			UnityEngine.Object.FindObjectsOfType<PredefinedChatRow>().First(r => TextOf(r, "predefinedChat") == "We will crush you").OnChatSelect();
			// Three chats from Blake: one to the team and two to the opponents.
			t.Client.Until(() => t.Server.ReceivedMessages().Count(m => m.Message is SendGameChat && m.PlayerId == 1451) == 3, "my chats at the server");
			// teamId -1 sends Eli's line to the other side's chat.
			t.Send("Eli", new SendGameChat { teamId = -1, chatMessage = "Thanks" });
			// Views with empty message text are left out when counting and comparing rows.
			Func<UnityEngine.Component[], string[]> rows = views => views.Select(v => TextOf(v, "messageText")).Where(m => m.Length > 0).ToArray();
			t.Client.Until(() => rows(shown<MyChatView>()).Length == 2 && rows(shown<OpponentsChatView>()).Length == 1, "the chats");
			Assert.Equal(new[] { "Good luck", "We will crush you" }, rows(shown<MyChatView>()));
			Assert.Equal("Thanks", rows(shown<OpponentsChatView>())[0]);
			// Eli got both opponent chats and his own reply, but not the team chat.
			Assert.Equal(new[] { "Good luck", "We will crush you", "Thanks" }, t.Server.SentMessages().Where(m => m.PlayerId == t["Eli"].PlayerId).Select(m => m.Message).OfType<GameChat>().Select(c => c.chatMessage));
		}
	}

	[Fact]
	public void FlippingTheBoardTurnsTheSquaresAndSwapsThePlayers() => Isolated.Run(typeof(GameJobTests), nameof(flip));

	private static void flip()
	{
		using (Table t = new Table("Blake", new[] { "Blake" }, new[] { "Casey" }))
		{
			UnityEngine.Vector2 a1 = Table.Square("a1").transform.localPosition;
			float me = shown<PlayerViewGame>().First(v => TextOf(v, "playerName") == "Blake").transform.localPosition.y;
			menu().OnFlipBoard();
			// Flipping mirrors each square about the board's centre, so a1 moves to minus its
			// position and Blake's player view moves up; a second flip restores a1.
			Assert.Equal(new UnityEngine.Vector2() - a1, (UnityEngine.Vector2)Table.Square("a1").transform.localPosition);
			Assert.True(shown<PlayerViewGame>().First(v => TextOf(v, "playerName") == "Blake").transform.localPosition.y > me);
			menu().OnFlipBoard();
			Assert.Equal(a1, (UnityEngine.Vector2)Table.Square("a1").transform.localPosition);
		}
	}
}
