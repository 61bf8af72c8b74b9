/*
 * Drives the tournament screens end to end against a test server started from a JSON seed, which
 * individual tests edit before it starts. Every [Fact] hands a private body, by type and method
 * name, to Isolated.Run. Each body calls inLobby, which starts the server, logs one user in, runs
 * the checks and always stops the server. Bodies press the screens' own handlers, wait with
 * client.Until for asynchronous results, and read labels and private fields through Client
 * helpers. Peer logs other seeded players in to send or receive time-slot messages and to play
 * moves as the opponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;
using static Client;
using PairingStatus = Messages.MessageDataConstants.PairingLinkStatus;

/// <summary>
/// The tournament lobby and its tables, from the lobby to what the screen shows.
/// </summary>
public class TournamentJobTests
{
	/// <summary>
	/// Logs the user in ("blake" = blake@lakeside.test / blake123) against a server on the seed,
	/// changed by seed if given, and runs the body in the lobby.
	/// </summary>
	private static void inLobby(string user, Action<Client> body, Action<JObject> seed = null)
	{
		// A null seed becomes a no-op edit, so the server starts on its seed unchanged.
		Server server = Client.StartServer(seed ?? (changed => { }));
		// The finally stops the server even when login or an assertion throws, after the using
		// block has disposed the client.
		try
		{
			using (Client client = new Client(server))
			{
				// Only dana signs in under the riverside domain; each user's password is the name
				// followed by 123.
				client.LogIn(user + (user == "dana" ? "@riverside.test" : "@lakeside.test"), user + "123");
				body(client);
			}
		}
		finally
		{
			server.Stop();
		}
	}

	private static void openTournament(Client client)
	{
		// Clicks the lobby's tournament button and requires the client to reach the
		// TournamentController scene, so callers must be in the lobby.
		Client.Find<PlayerButtons>().OnClickTournament();
		client.InScene((int)BaseController.ControllerType.TournamentController);
	}

	[Fact]
	public void TheTournamentButtonOpensTheTournamentLobby() => Isolated.Run(typeof(TournamentJobTests), nameof(openTheTournamentLobby));

	private static void openTheTournamentLobby()
	{
		inLobby("blake", client =>
		{
			// The tournament button is already visible before it is pressed.
			Assert.True(Client.Field<Button>(Client.Find<PlayerButtons>(), "tournamentButton").gameObject.activeSelf);
			openTournament(client);
			TournamentInfoView info = Client.Find<TournamentInfoView>();
			Assert.Equal("Lakeside Winter Open", TextOf(info, "tournamentName"));
			Assert.Equal("Dec 12 - Dec 20", TextOf(info, "startAndEndDate"));
			Assert.Equal("6 / 16", TextOf(info, "playersJoined"));
			Assert.Equal("2 / 3", TextOf(info, "roundsInfo"));
			Assert.Equal("Current Round : 2", TextOf(info, "runningRound"));
		});
	}

	[Fact]
	public void WithNoTournamentTheButtonSaysNoTournament() => Isolated.Run(typeof(TournamentJobTests), nameof(noTournament));

	private static void noTournament()
	{
		inLobby("blake", client =>
		{
			Client.Find<PlayerButtons>().OnClickTournament();
			// With the seeded tournament list emptied, the click leads to a popup instead of the
			// tournament scene.
			client.Until(() => Client.Popup<InformationPopup>() != null, "the information popup");
			Assert.Equal("No Tournament", HeaderOf(Client.Popup<InformationPopup>()));
			Assert.Equal((int)BaseController.ControllerType.LobbyController, client.Scene);
		}, seed => seed["tournaments"] = new JArray());
	}

	[Fact]
	public void TheLobbyShowsStandingsPairingsAndPrizes() => Isolated.Run(typeof(TournamentJobTests), nameof(standingsPairingsAndPrizes));

	private static void standingsPairingsAndPrizes()
	{
		inLobby("blake", client =>
		{
			openTournament(client);
			// Only the prize rows are awaited; the standings and pairing below are read without a
			// wait of their own.
			client.Until(() => Client.Find<PrizeInfoRow>() != null, "the prizes");
			RankRow mine = Client.Field<RankRow>(Client.Find<TournamentLeaderboard>(), "myOtherRank");
			// The user's own row is kept apart from the others, at rank 2 with 1 point; the
			// standings test lists the rest.
			Assert.Equal("2.|Blake|1", TextOf(mine, "rankText") + "|" + TextOf(mine, "nameText") + "|" + TextOf(mine, "ratingText"));
			PairingLink table = Client.Field<PairingLink>(Client.Find<TournamentPairing>(), "pairingLink");
			Assert.Equal("Table Number : 1", TextOf(table, "tableNumberText"));
			Assert.Equal("Sat 10:00 AM", TextOf(table, "currentTimeSlotText"));
			// Table 1 is the user's own, the one myTable returns in later tests.
			Assert.True(table.AmIPartOfGame);
			PrizeInfoRow first = Client.Find<PrizeInfoRow>();
			Assert.Equal("1|Rs. 3,000", TextOf(first, "prizePosition") + "|" + TextOf(first, "cashPrize"));
		});
	}

	[Fact]
	public void ARoundNotStartedSaysToWaitForItsPairing() => Isolated.Run(typeof(TournamentJobTests), nameof(roundNotStarted));

	private static void roundNotStarted()
	{
		inLobby("blake", client =>
		{
			openTournament(client);
			Text wait = Client.Field<Text>(Client.Find<TournamentPairing>(), "roundYetToStart");
			// With the seeded item's startsIn raised, the pairing panel shows this text once it
			// has loaded.
			client.Until(() => wait.gameObject.activeSelf, "the wait message");
			Assert.Equal("Please wait for the Round 2 Pairing.", wait.text);
		}, seed => seed["tournaments"][0]["item"]["startsIn"] = 86400000);
	}

	/// <summary>
	/// Opens the lobby and waits for the user's own table.
	/// </summary>
	private static PairingLink myTable(Client client)
	{
		openTournament(client);
		// Callers open time-change popups or answer slot messages right after this returns, so
		// both the user's pairing and the stored slot list must be present.
		client.Until(() => TournamentLobbyController.Instance.MyPairingItem != null && GlobalData.Instance.GetStoredSocketMessage<Messages.AvailableTimeSlotResponse>() != null, "my table and the slots");
		return Client.Field<PairingLink>(Client.Find<TournamentPairing>(), "pairingLink");
	}

	[Fact]
	public void ATimeSlotRequestAcceptedByTheOpponentMovesThePairing() => Isolated.Run(typeof(TournamentJobTests), nameof(requestAccepted));

	private static void requestAccepted()
	{
		inLobby("blake", client =>
		{
			// Alex logs in as the opponent at table 1 and is disposed when the block ends.
			using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
			{
				PairingLink table = myTable(client);
				table.OnTimeChangeClick();
				client.Until(() => Client.Popup<TimeslotChangeRequestPopup>() != null, "the request popup");
				Client.Popup<TimeslotChangeRequestPopup>().OnRequestTimeSelect();
				// The confirmation is read at once, with no wait, right after the request is sent.
				Assert.Equal("Time Requested", HeaderOf(Client.Popup<InformationPopup>()));
				client.Until(() => alex.Find<Messages.TimeSlotChangeRequest>() != null, "the relayed request");
				Messages.TimeSlotChangeRequest request = alex.Find<Messages.TimeSlotChangeRequest>();
				// The user picked slot 2, which the acceptance below names as Sat 04:00 PM.
				Assert.Equal(2, request.slotID);
				// The answer echoes the request's tournament, table, round and slot back, with
				// accept set.
				alex.Send(new Messages.TimeSlotChangeResponse { tID = request.tID, tableNumber = request.tableNumber, currentRound = request.currentRound, slotID = request.slotID, respondedPlayerID = alex.PlayerId, accept = true });
				client.Until(() => HeaderOf(Client.Popup<InformationPopup>()) == "Change Accepted", "the answer");
				Assert.Equal("Your opponent has Accepted Your Request. Your new timeslot is\nSat 04:00 PM", TextOf(Client.Popup<InformationPopup>(), "messageText"));
				// The pairing's own label updates separately from the popup and is awaited on its
				// own.
				client.Until(() => TextOf(table, "currentTimeSlotText") == "Sat 04:00 PM", "the moved pairing");
			}
		});
	}

	[Fact]
	public void AcceptingTheOpponentsRequestMovesThePairingForBoth() => Isolated.Run(typeof(TournamentJobTests), nameof(acceptOpponentsRequest));

	private static void acceptOpponentsRequest()
	{
		inLobby("blake", client =>
		{
			using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
			{
				PairingLink table = myTable(client);
				// Alex asks for slot 3 on the user's table 1 in round 2, with the same tID used
				// for the user's table elsewhere in this class.
				alex.Send(new Messages.TimeSlotChangeRequest { tID = 701, tableNumber = 1, currentRound = 2, slotID = 3, requestedPlayerID = alex.PlayerId });
				client.Until(() => Client.Popup<TimeslotChangeResponsePopup>() != null, "the response popup");
				TimeslotChangeResponsePopup popup = Client.Popup<TimeslotChangeResponsePopup>();
				// New slot first, current slot second: slot 3 shows as Sun 10:00 AM against the
				// unchanged Sat 10:00 AM.
				Assert.Equal("Sun 10:00 AM|Sat 10:00 AM", TextOf(popup, "newTimeSlotText") + "|" + TextOf(popup, "currentTimeSlotText"));
				popup.OnAcceptTimeSlot();
				client.Until(() => alex.Find<Messages.TimeSlotChangeResponse>() != null, "the relayed answer");
				// Accepting sends alex a response with accept set.
				Assert.True(alex.Find<Messages.TimeSlotChangeResponse>().accept);
				client.Until(() => TextOf(table, "currentTimeSlotText") == "Sun 10:00 AM", "the moved pairing");
			}
		});
	}

	[Fact]
	public void RegisterSendsTheSupportForm() => Isolated.Run(typeof(TournamentJobTests), nameof(register));

	private static void register()
	{
		// Dana, from the riverside domain, is offered registration: the register button and a
		// Register Now prompt appear as soon as the tournament opens.
		inLobby("dana", client =>
		{
			openTournament(client);
			Assert.True(Client.Field<UnityEngine.GameObject>(Client.Find<TournamentInfoView>(), "registerButton").activeSelf);
			Assert.Equal("Register Now", HeaderOf(Client.Popup<InformationPopup>()));
			// The prompt's button opens the support form with the subject filled in.
			Client.Popup<InformationPopup>().OnButtonClick();
			SupportPopup form = Client.Popup<SupportPopup>();
			Assert.Equal("Register for Online Tournament", Client.Field<InputField>(form, "subject").text);
			Client.Field<InputField>(form, "mobile").text = "9876500004";
			Client.Field<InputField>(form, "description").text = "Please register me.";
			// Mobile and description are filled first; sending puts up a Support Requested
			// message.
			form.OnSendClick();
			Assert.Equal("Support Requested", HeaderOf(Client.Popup<InformationPopup>()));
			// Okay only closes it: the Register Now prompt's callback was spent on Register.
			Client.Popup<InformationPopup>().OnButtonClick();
			client.Until(() => Client.Popup<InformationPopup>() == null, "the message closed");
			Assert.Null(Client.Popup<SupportPopup>());
			// The request reaches the server asynchronously, so it is polled until exactly one is
			// recorded.
			client.Until(() => client.Server.SupportRequests().Count == 1, "the support request");
			Assert.Equal("Register for Online Tournament", client.Server.SupportRequests()[0].Subject);
		});
	}

	[Fact]
	public void AFinishedTournamentShowsItsWinnersAfterLogin() => Isolated.Run(typeof(TournamentJobTests), nameof(results));

	private static void results()
	{
		inLobby("blake", client =>
		{
			// With the tournament seeded as finished, the result popup comes up right after login,
			// without the tournament being opened.
			client.Until(() => Client.Popup<TournamentResultPopup>() != null, "the result popup");
			TournamentCategoryWinners open = Client.Find<TournamentCategoryWinners>();
			Assert.Equal("Open", TextOf(open, "categoryName"));
			TournamentWinnerRow second = Client.Field<TournamentWinnerRow>(open, "secondPrizeRow");
			// The second-place row joins position, prize, name and points; Blake is the
			// second-place player.
			Assert.Equal("2|Rs. 2,000|Blake|Points : 1 / 3", TextOf(second, "prizePosition") + "|" + TextOf(second, "cashPrize") + "|" + TextOf(second, "playerName") + "|" + TextOf(second, "pointsGained"));
		}, seed => seed["tournaments"][0]["finished"] = true);
	}

	[Fact]
	public void TheInfoIconShowsTheRules() => Isolated.Run(typeof(TournamentJobTests), nameof(rules));

	private static void rules()
	{
		inLobby("blake", client =>
		{
			openTournament(client);
			Client.Find<InfoIcon>().OnInfoClicked();
			// The rules popup opens directly from the info icon.
			Assert.NotNull(Client.Popup<TournamentRulesPopup>());
		});
	}

	[Fact]
	public void ARejectKeepsTheSlotAndACounterSendsTheUsersOwnRequest() => Isolated.Run(typeof(TournamentJobTests), nameof(rejectAndCounter));

	private static void rejectAndCounter()
	{
		inLobby("blake", client =>
		{
			using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
			{
				myTable(client);
				// Alex rejects with no request of the user's pending; the message still reports
				// the current slot, Sat 10:00 AM.
				alex.Send(new Messages.TimeSlotChangeResponse { tID = 701, tableNumber = 1, currentRound = 2, slotID = 2, respondedPlayerID = alex.PlayerId, accept = false });
				client.Until(() => HeaderOf(Client.Popup<InformationPopup>()) == "Change Rejected", "the answer");
				Assert.Equal("Your opponent has Rejected Your Request. Your game starts at\nSat 10:00 AM", TextOf(Client.Popup<InformationPopup>(), "messageText"));

				alex.Send(new Messages.TimeSlotChangeRequest { tID = 701, tableNumber = 1, currentRound = 2, slotID = 3, requestedPlayerID = alex.PlayerId });
				client.Until(() => Client.Popup<TimeslotChangeResponsePopup>() != null, "the response popup");
				// Counter opens the user's own request popup instead of answering alex's slot 3.
				Client.Popup<TimeslotChangeResponsePopup>().OnCounterTimeSlot();
				client.Until(() => Client.Popup<TimeslotChangeRequestPopup>() != null, "the request popup");
				Client.Popup<TimeslotChangeRequestPopup>().OnRequestTimeSelect();
				// Picking slot 2 sends the user's request; the filter on slot 2 picks out that
				// counter request.
				client.Until(() => alex.Find<Messages.TimeSlotChangeRequest>(r => r.slotID == 2) != null, "the counter request");
				// Countering also closes the response popup.
				client.Until(() => Client.Popup<TimeslotChangeResponsePopup>() == null, "the response popup closed");
			}
		});
	}

	/// <summary>
	/// Every pairing built here has selected slot 1 (Sat 10:00 AM) and Morgan, 1462, as team B;
	/// team A's single player is 1451 unless given.
	/// </summary>
	private static Messages.PairingItem pairing(int table, int status, long startsIn, long teamA = 1451, Messages.TimeSlot requested = null)
	{
		return new Messages.PairingItem
		{
			tableNumber = table, gameStatus = status, gameStartsIn = startsIn, requestedTimeSlot = requested,
			selectedTimeSlot = new Messages.TimeSlot { slotID = 1, slotName = "Sat 10:00 AM" },
			teamAPlayers = new List<Messages.TournamentPlayer> { new Messages.TournamentPlayer { playerId = teamA, name = "A" } },
			teamBPlayers = new List<Messages.TournamentPlayer> { new Messages.TournamentPlayer { playerId = 1462, name = "Morgan" } }
		};
	}

	[Fact]
	public void APairingsButtonsFollowItsStatusAndTime() => Isolated.Run(typeof(TournamentJobTests), nameof(pairingButtons));

	private static void pairingButtons()
	{
		inLobby("blake", client =>
		{
			myTable(client);
			const long HOUR = 3600000;
			// The pairing response is fed straight to the controller rather than sent by the
			// server.
			TournamentLobbyController.Instance.OnPairingListResponse(new Messages.PairingListResponse
			{
				currentRound = 2,
				pairingList = new List<Messages.PairingItem>
				{
					pairing(8, 5, 0), pairing(1, 1, 2 * HOUR), pairing(2, 1, HOUR / 2), pairing(3, 1, 2 * HOUR, 1451, new Messages.TimeSlot { slotID = 2, slotName = "Sat 04:00 PM" }),
					pairing(4, 2, 0), pairing(5, 2, 0, 1460), pairing(6, 3, 0), pairing(7, 4, 0), pairing(9, 1, 2 * HOUR, 1451, new Messages.TimeSlot { slotID = 0 })
				}
			});
			// Each row becomes its visible button names joined by spaces, with the result text
			// appended directly.
			string[] buttons = { "playButton", "watchButton", "completedGamesButton", "timeChangeButton" };
			IEnumerable<string> shown = Client.Field<List<PairingLink>>(Client.Find<TournamentPairing>(), "pairingList")
				.Select(link => string.Join(" ", buttons.Where(b => Client.Field<Button>(link, b).gameObject.activeSelf)) + TextOf(link, "resultText"));
			// Matched by table number 1 to 9: table 1, two hours out, offers a time change; table
			// 2, half an hour out, and table 3, with slot 2 already requested, offer nothing;
			// tables 4 and 5 differ only in team A's player and show play versus watch; statuses
			// 3, 4 and 5 show completed games, 4 and 5 with results; table 9, whose requested slot
			// has id 0, offers a time change again.
			Assert.Equal(new[] { "timeChangeButton", "", "", "playButton", "watchButton", "completedGamesButton", "completedGamesButton1  -  0", "completedGamesButton0  -  1", "timeChangeButton" }, shown);
		});
	}

	[Fact]
	public void ATeamTablesFourPlayersEachTakeTheirOwnPlace() => Isolated.Run(typeof(TournamentJobTests), nameof(teamTable));

	private static void teamTable()
	{
		inLobby("blake", client =>
		{
			PairingLink table = myTable(client);
			// The table gets 20 frames before its seats are read.
			client.Frames(20);
			List<PlayerViewNonGame> teamA = Client.Field<List<PlayerViewNonGame>>(table, "playerAList");
			// With gameType 2 seeded, four team A views are active, each at its own position.
			Assert.Equal(4, teamA.Count(v => v.gameObject.activeSelf));
			Assert.Equal(4, teamA.Select(v => v.transform.localPosition).Distinct().Count());
		}, seed => seed["tournaments"][0]["item"]["template"]["gameType"] = 2);
	}

	[Fact]
	public void StandingsListTheOthersInOrderAndTheUserApart() => Isolated.Run(typeof(TournamentJobTests), nameof(standings));

	private static void standings()
	{
		inLobby("blake", client =>
		{
			openTournament(client);
			TournamentLeaderboard board = Client.Find<TournamentLeaderboard>();
			// Five rows: every ranked player but the user, whose rank 2 is shown apart.
			client.Until(() => Client.Field<List<RankRow>>(board, "otherRankList").Count == 5, "the standings");
			// Rows are ordered by their place in the hierarchy, which is display order, not the
			// list's order.
			IEnumerable<string> others = Client.Field<List<RankRow>>(board, "otherRankList").OrderBy(row => row.transform.GetSiblingIndex())
				.Select(row => TextOf(row, "rankText") + TextOf(row, "nameText") + " " + TextOf(row, "ratingText"));
			Assert.Equal(new[] { "1.Alex 1", "3.Riley 0.5", "4.Jordan 0.5", "5.Casey 0", "6.Morgan 0" }, others);
			// An empty leaderboard response, fed directly, shows the no-users message and hides
			// every row.
			TournamentLobbyController.Instance.OnTournamentLeaderboardResponse(new Messages.TournamentLeaderboardResponse { playerList = new List<Messages.TournamentPlayer>() });
			Assert.True(Client.Field<UnityEngine.GameObject>(board, "noUsersMessage").activeSelf);
			Assert.DoesNotContain(Client.Field<List<RankRow>>(board, "otherRankList"), row => row.gameObject.activeSelf);
		});
	}

	/// <summary>
	/// Waits for the table's start sequence and returns its tournament info: name|round|table.
	/// </summary>
	private static string gameInfo(Client client)
	{
		client.AtTable();
		TournamentGameInfoView info = Client.Find<TournamentGameInfoView>();
		// The round and table labels each hold a line break, as the expected strings show.
		return TextOf(info, "tournamentName") + "|" + TextOf(info, "currentRound") + "|" + TextOf(info, "tableNumber");
	}

	private static PairingLink tableLink(Client client, int table, PairingStatus status)
	{
		client.InScene((int)BaseController.ControllerType.TournamentController);
		List<PairingLink> links = Client.Field<List<PairingLink>>(Client.Find<TournamentPairing>(), "pairingList");
		// PairingData can be null on a link with no pairing, hence the ?.; the wait holds until
		// the table reaches the status asked for.
		client.Until(() => links.Any(l => l.PairingData?.tableNumber == table && l.PairingData.gameStatus == (int)status), "table " + table);
		// The link is chosen by table alone, since the wait has just seen it with the right
		// status.
		return links.First(l => l.PairingData?.tableNumber == table);
	}

	[Fact]
	public void ATablesGameIsWatchedReviewedAndPlayedFromItsPairing() => Isolated.Run(typeof(TournamentJobTests), nameof(tableGames));

	private static void tableGames()
	{
		inLobby("blake", client =>
		{
			openTournament(client);
			tableLink(client, 2, PairingStatus.Running).OnWatchClick();
			Assert.Equal("Lakeside Winter Open|Current Round\n2|Table Number\n2", gameInfo(client));
			// Watching leaves the user a spectator at table 2.
			Assert.True(GameTableController.Instance.IsSpectator);
			// Table 2 is Casey (white) against Dana, who resigns.
			long board = client.Server.BoardOfTable(701, 2).Id;
			using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
			using (Peer dana = new Peer(client.Server, "dana@riverside.test", "dana123"))
			{
				// One move each, then a resignation, ends the game in team A's win.
				casey.Play(board, "e2e4");
				dana.Play(board, "e7e5");
				dana.Resign(board);
				client.Until(() => Client.Popup<DrawPopup>() != null, "the result");
			}
			// The peers are gone once the result is shown; the popup's lobby button returns to the
			// tournament pairings.
			Client.Popup<DrawPopup>().OnToLobbyClick();

			PairingLink review = tableLink(client, 2, PairingStatus.TeamAWon);
			Assert.Equal("1  -  0", TextOf(review, "resultText"));
			review.OnCompletedGameClick();
			client.InScene((int)BaseController.ControllerType.GameController);
			client.Until(() => Client.Popup<DrawPopup>() != null, "the result, as to a spectator");
			// The board holds the position after e2e4 and e7e5; only the start of the setup string
			// is compared.
			Assert.StartsWith("rnbqkbnr/pppp1ppp/8/4p3/4P3/8/PPPP1PPP/RNBQKBNR", Board.Instance.GetCurrentBoardSetup());
			Client.Popup<DrawPopup>().OnToLobbyClick();
			// This time the lobby button leads to the lobby, where myTable can press the
			// tournament button again.
			client.InScene((int)BaseController.ControllerType.LobbyController);

			myTable(client).OnPlayClick();
			// The user's own table 1 is played rather than watched.
			Assert.Equal("Lakeside Winter Open|Current Round\n2|Table Number\n1", gameInfo(client));
		}, seed =>
		{
			seed["tournaments"][0]["timeSlots"][0]["startsIn"] = 0;
			seed["tournaments"][0]["players"][2]["points"] = 0.5;
			seed["tournaments"][0]["players"][3]["playerId"] = 1453;
		});
	}
}
