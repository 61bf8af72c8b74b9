/*
 * End-to-end tests drive a logged-in Client through the war lobby screens while Peer users on the
 * same Server act as the other players. Each [Fact] only passes the name of a private static
 * method to Isolated.Run, and that method builds its own server, client and peers in using blocks
 * so each is disposed when its block ends. The helpers open popups through BaseController.Instance
 * and reach UI objects with Client.Field, which looks fields up by their names, so renaming a
 * field such as warList or groupRowList breaks them. Most scenarios set up wars through Peers,
 * wait with Client.Until for the local SQLite store or the server's sent messages, and only then
 * assert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Messages;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;
using static Client;
using ListType = Messages.MessageDataConstants.WarsListType;
using WarBoard = GameServer.Board;

/// <summary>
/// Making, joining, watching and reviewing wars, from the lobby to the screen they end on; the
/// second user is a Peer.
/// </summary>
public class WarJobTests
{
	/// <summary>
	/// The chat group id that tabRules stamps on every fed chat and that oneOfAGroup expects on
	/// Alex's invitation.
	/// </summary>
	private const long LAKESIDE_GROUP = 6;

	/// <summary>
	/// Opens the war zone on the given tab and returns the popup now shown, so callers can read its
	/// lists; opening it again while one is shown is how tabRules switches tabs.
	/// </summary>
	private static WarZonePopup warZone(ListType tab)
	{
		BaseController.Instance.ShowWarZonePopup(tab, null);
		return Client.Popup<WarZonePopup>();
	}

	/// <summary>
	/// Reads the named WarsScrollPanel field of the popup, then its warList, keeping only cards
	/// whose game object is active, so inactive entries never count toward the expected ids.
	/// </summary>
	private static List<GameLinkPrefab> cards(WarZonePopup popup, string panel)
	{
		WarsScrollPanel list = Client.Field<WarsScrollPanel>(popup, panel);
		return Client.Field<List<GameLinkPrefab>>(list, "warList").Where(c => c.gameObject.activeSelf).ToList();
	}

	/// <summary>
	/// The GameLinkID of each active card in the named panel, in panel order; callers that expect
	/// more than one id sort them first.
	/// </summary>
	private static List<long> ids(WarZonePopup popup, string panel)
	{
		return cards(popup, panel).Select(c => c.GameLinkID).ToList();
	}

	/// <summary>
	/// Finds the first active row whose label matches: the group name when the row holds a
	/// ChatGroup, otherwise the player's name. First throws when nothing matches, which fails the
	/// test at once instead of clicking a wrong row.
	/// </summary>
	private static GroupSelectionRow row(TeamSelectionPanel panel, string name)
	{
		return Client.Field<List<GroupSelectionRow>>(panel, "groupRowList")
			.First(r => r.gameObject.activeSelf && name == (r.ChatGroup != null ? r.ChatGroup.groupName : r.Player.name));
	}

	/// <summary>
	/// Clicks a row of the opponents popup and waits for the popup to close on it.
	/// </summary>
	private static void pick(Client client, TeamSelectionPanel panel, string name)
	{
		// The opponents popup must be gone before the caller goes on, because the next step reads
		// panels of the create-war popup that the choice fills in.
		row(panel, name).OnRowClick();
		client.Until(() => Client.Popup<OpponentsSelectionPopup>() == null, "the choice");
	}

	/// <summary>
	/// Shows the create-war flow and waits for the opponents popup; the panel returned is the one
	/// whose sub-panels the callers pick from.
	/// </summary>
	private static OpponentsSelectionPanel openCreateWar(Client client)
	{
		BaseController.Instance.ShowCreateWarPopup();
		client.Until(() => Client.Popup<OpponentsSelectionPopup>() != null, "the opponents popup");
		return Client.Find<OpponentsSelectionPanel>();
	}

	/// <summary>
	/// The create-war popup with a coach's list opponent and live 10 min + 10 s.
	/// </summary>
	private static CreateWarPopUp createOneVsOne(Client client, string opponent)
	{
		// The order matters: the coach list is shown first so its panel holds the rows pick
		// searches, and the time scrollers are tapped only after the opponents popup has closed.
		OpponentsSelectionPanel panel = openCreateWar(client);
		panel.FightACoachClicked();
		pick(client, Client.Field<TeamSelectionPanel>(panel, "fightACoachPanel"), opponent);
		TimeSelectionPanel time = Client.Find<TimeSelectionPanel>();
		// The type scroller is set to Live Chess first so the live scroller's items are the ones
		// offered; the picked "10 mins | 10 sec" shows up in oneVsOneWar as duration 600000 and
		// increment 10000 milliseconds.
		client.Tap(Client.Field<SnapScroller>(time, "timeTypeScroller"), "Live Chess");
		client.Tap(Client.Field<SnapScroller>(time, "liveChessScroller"), "10 mins | 10 sec");
		return Client.Popup<CreateWarPopUp>();
	}

	/// <summary>
	/// The players at the table with their ratings of the war's format, by name.
	/// </summary>
	private static List<string> players()
	{
		// Only views active in the hierarchy count, and the strings are sorted so the assertions
		// do not depend on which side each player sits; e.g. a join gives "Blake 1350" before
		// "Casey 1410".
		return UnityEngine.Object.FindObjectsOfType<PlayerViewGame>().Where(v => v.gameObject.activeInHierarchy).Select(v => TextOf(v, "playerName") + " " + TextOf(v, "playerRating")).OrderBy(n => n).ToList();
	}

	[Fact]
	public void TheWarZoneTabsListMyRunningRequestedWatchableAndFinishedWars() => Isolated.Run(typeof(WarJobTests), nameof(warZoneTabs));

	private static void warZoneTabs()
	{
		Server server = Client.StartServer();
		using (Peer alex = new Peer(server, "alex@lakeside.test", "alex123"))
		using (Peer casey = new Peer(server, "casey@lakeside.test", "casey123"))
		{
			// All made, joined and finished while Blake is away.
			War running, finished;
			// Blake's Peer is disposed at the end of this block, before the Client logs in with
			// the same account further down, so every war here is made while the Client is not
			// connected.
			using (Peer blake = new Peer(server, "blake@lakeside.test", "blake123"))
			{
				running = casey.CreateWar();
				blake.Join(running);
				finished = alex.CreateWar();
				blake.Join(finished);
			}
			War watchable = alex.CreateWar();
			casey.Join(watchable);
			War requested = casey.CreateWar();
			// Waiting for the board to be finished before logging in means the finished war is
			// already completed when the client first loads its links.
			alex.Resign(finished.BoardId);
			Peer.WaitFor(() => server.BoardOfWar(finished.Id).Finished, "the resignation");
			using (Client client = new Client(server).LogIn("blake@lakeside.test", "blake123"))
			{
				// The expected counts follow from the setup: one finished war, Casey's open
				// request, and two running wars, Blake's own and the one between Alex and Casey
				// that Blake can only watch.
				client.Until(() => SQLiteConnection.Instance.GetCompletedGames().Count == 1 && SQLiteConnection.Instance.GetGameRequests().Count == 1
					&& SQLiteConnection.Instance.GetRunningWars().Count == 2, "the links");

				// Each Selected call switches tabs on the same popup, so the four assertions read
				// four different panels of one popup.
				WarZonePopup popup = warZone(ListType.MyRunningWars);
				client.Until(() => ids(popup, "myWarsList").Count > 0, "my wars");
				Assert.Equal(new[] { running.Id }, ids(popup, "myWarsList"));
				popup.SelectedWarRequest();
				Assert.Equal(new[] { requested.Id }, ids(popup, "warRequestsList"));
				popup.SelectedWatchWar();
				Assert.Equal(new[] { watchable.Id }, ids(popup, "watchWarsList"));
				popup.SelectedCompletedWar();
				Assert.Equal(new[] { finished.Id }, ids(popup, "completedWarsList"));
			}
		}
		server.Stop();
	}

	[Fact]
	public void ALiveOneVsOneAsWhiteOpensTheSearchAndInvitesTheOpponent() => Isolated.Run(typeof(WarJobTests), nameof(oneVsOneWar));

	private static void oneVsOneWar()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
		{
			CreateWarPopUp popup = createOneVsOne(client, "Casey");
			OtherOptionsPanel options = Client.Find<OtherOptionsPanel>();
			// While the game is still rated the color cannot be chosen, so this click must bring
			// up the information popup; it is closed before the rating switch is flipped off.
			options.ClickedOnColorHider();
			Assert.Equal("You cannot choose your own color with a Rated Game.", TextOf(Client.Popup<InformationPopup>(), "messageText"));
			Client.Popup<InformationPopup>().OnButtonClick();
			Client.Field<OnOffSwitch>(options, "ratingOnOffSwitch").OnSelectSwitch();
			Client.Field<Toggle>(options, "whiteColor").isOn = true;
			options.WhiteSelected();
			popup.OnPlayButtonClicked();

			client.Until(() => Client.Popup<OpponentsSearchPopup>() != null, "the search popup");
			// The opponent's slot scrolls its pictures as one strip: picture 2 goes down, then
			// comes back in from the top.
			Image picture2 = Field<Image>(Field<List<SearchPlayerProfile>>(Client.Popup<OpponentsSearchPopup>(), "teamBList")[0], "searchPic2");
			// The y of one picture is sampled over 20 frames; needing both a negative and a
			// positive value shows it left downward and came back in from above within that span.
			List<float> heights = new List<float>();
			for (int i = 0; i < 20; i++)
			{
				client.Frames(1);
				heights.Add(picture2.transform.localPosition.y);
			}
			Assert.Contains(heights, y => y < 0);
			Assert.Contains(heights, y => y > 0);
			War war = client.Server.AllWars().Single();
			// These values come from the steps above: white chosen, the live 10 min + 10 s format
			// in milliseconds, and rating switched off.
			Assert.Equal(new object[] { 1, 1, 600000L, 10000L, false }, new object[] { war.ColorPreference, war.Template.gameType, war.Template.duration, war.Template.incrementTime, war.IsRated });
			// Casey is the invited opponent, so the chat Casey receives must carry this war's id
			// and name Blake as its owner.
			SingleChat invitation = casey.Wait<SingleChat>();
			Assert.Equal(war.Id, invitation.gameLink.gameLinkId);
			Assert.Equal("Blake", invitation.chatOwner.name);
		}
	}

	[Fact]
	public void ADailyTeamWarShowsWarCreatedAndItsRequestInTheWarZone() => Isolated.Run(typeof(WarJobTests), nameof(teamWar));

	private static void teamWar()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
		{
			OpponentsSelectionPanel panel = openCreateWar(client);
			// The academy is picked as the opponent first; clicking the row's left panel then
			// reopens the popup to pick Blake's own side from myTeamSelectionPanel.
			pick(client, Client.Field<TeamSelectionPanel>(Client.Field<TeamOpponentSelectionPanel>(panel, "fightInAGroupPanel"), "teamSelectionPanel"), "Lakeside Academy");
			Client.Find<OpponentsSelectionRow>().OnLeftPanelClick();
			pick(client, Client.Field<TeamSelectionPanel>(Client.Popup<OpponentsSelectionPopup>(), "myTeamSelectionPanel"), "Lakeside Academy");
			client.Tap(Client.Field<SnapScroller>(Client.Find<TimeSelectionPanel>(), "timeTypeScroller"), "Daily Chess");
			Client.Popup<CreateWarPopUp>().OnPlayButtonClicked();

			// The popup waited for is the one titled War Created, and its message is checked
			// before it is accepted.
			client.Until(() => Client.Popup<ConfirmationPopup>() != null, "War Created");
			Assert.Equal("You can check the status either in", TextOf(Client.Popup<ConfirmationPopup>(), "messageText"));
			Assert.Equal((int)MessageDataConstants.GameType.TeamVsTeam, alex.Wait<SingleChat>().gameLink.gameTemplate.gameType);
			// Accepting the confirmation opens the war zone on its requests tab, which must list
			// the one war the server now holds.
			Client.Popup<ConfirmationPopup>().OnYesClick();
			Assert.Equal(new[] { client.Server.AllWars().Single().Id }, ids(Client.Popup<WarZonePopup>(), "warRequestsList"));
		}
	}

	[Fact]
	public void TheGroupTabsSwitchMakesAOneVsOneForAnyMemberOfTheGroup() => Isolated.Run(typeof(WarJobTests), nameof(oneOfAGroup));

	private static void oneOfAGroup()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
		{
			TeamOpponentSelectionPanel group = Client.Field<TeamOpponentSelectionPanel>(openCreateWar(client), "fightInAGroupPanel");
			// Flipping the group panel's switch before picking the academy is what turns the war
			// into a one-vs-one open to any member, as the invitation's gameType and groupId then
			// show.
			group.OnSwitchSelect();
			pick(client, Client.Field<TeamSelectionPanel>(group, "teamSelectionPanel"), "Lakeside Academy");
			Client.Popup<CreateWarPopUp>().OnPlayButtonClicked();

			SingleChat invitation = null;
			// The assignment inside the condition keeps the chat Alex first holds, so the
			// assertions below read that same invitation.
			client.Until(() => (invitation = alex.Find<SingleChat>()) != null, "Alex's invitation");
			Assert.Equal(new long[] { (int)MessageDataConstants.GameType.OneVsOne, LAKESIDE_GROUP }, new[] { invitation.gameLink.gameTemplate.gameType, invitation.groupId });
		}
	}

	[Fact]
	public void AWarAgainstTheComputerStartsAtOnce() => Isolated.Run(typeof(WarJobTests), nameof(computerWar));

	private static void computerWar()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		{
			OpponentsSelectionPanel panel = openCreateWar(client);
			panel.FightAComputerClicked();
			// The computer level is picked by its row label; the opponent's view then shows just
			// the number 3 as its name.
			pick(client, Client.Field<TeamSelectionPanel>(panel, "fightAComputerPanel"), "Level - 3");
			Client.Popup<CreateWarPopUp>().OnPlayButtonClicked();

			client.AtTable();
			Assert.Equal("3", TextOf(Client.Find<ComputerViewGame>(), "playerName"));
			// Only Blake appears, since players reads PlayerViewGame views and the computer's view
			// is a ComputerViewGame.
			Assert.Equal(new[] { "Blake 1480" }, players());
			// The time picker's middle item, 5 min; white's clock runs.
			Assert.Equal("00:05:00", ClockOf("blackTimer"));
		}
	}

	[Fact]
	public void AWarIsMadeOfTheVariationPickedFromTheServersList() => Isolated.Run(typeof(WarJobTests), nameof(chess960Only));

	private static void chess960Only()
	{
		// The server's game types offer Chess960 (variation 2) alone.
		Server server = Client.StartServer(changed =>
		{
			// Both version counters are raised to 2 and every game type's variation list is
			// replaced by a one-item JArray, so the client has no other variation to offer.
			changed["abFeatures"]["availableGameTypeVersion"] = changed["availableGameTypes"]["currentVersion"] = 2;
			foreach (JToken type in changed["availableGameTypes"]["availableGameTypeData"])
			{
				type["gameVariationList"] = new JArray(2);
			}
		});
		using (Client client = new Client(server).LogIn("blake@lakeside.test", "blake123"))
		{
			// The war must not be made before the client has stored the server's version 2 game
			// types, otherwise it could still use the list it had before.
			client.Until(() => CommonLib.LocalStorageUtils.getIntValue("availableGameTypeVersion") == 2, "the server's game types");
			OpponentsSelectionPanel panel = openCreateWar(client);
			panel.FightAComputerClicked();
			pick(client, Client.Field<TeamSelectionPanel>(panel, "fightAComputerPanel"), "Level - 3");
			Client.Popup<CreateWarPopUp>().OnPlayButtonClicked();
			client.Until(() => server.AllWars().Count == 1, "the war");
			Assert.Equal((int)MessageDataConstants.GameVariation.Chess960, server.AllWars()[0].Template.gameVariation);
		}
		server.Stop();
	}

	[Fact]
	public void ChallengingAnotherAcademyListsTheAcademiesAndInvitesItsMembers() => Isolated.Run(typeof(WarJobTests), nameof(challengeAcademy));

	private static void challengeAcademy()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer dana = new Peer(client.Server, "dana@riverside.test", "dana123"))
		{
			OpponentsSelectionPanel panel = openCreateWar(client);
			panel.ChallengeAcademyClicked();
			TeamSelectionPanel academies = Client.Field<TeamSelectionPanel>(Client.Field<TeamOpponentSelectionPanel>(panel, "challengeAcademyPanel"), "teamSelectionPanel");
			// The academy rows come in after the panel is shown, so the test waits for any active
			// row before reading the list, which must hold Riverside Academy alone.
			client.Until(() => Client.Field<List<GroupSelectionRow>>(academies, "groupRowList").Any(r => r.gameObject.activeSelf), "the academies");
			Assert.Equal(new[] { "Riverside Academy" }, Client.Field<List<GroupSelectionRow>>(academies, "groupRowList").Where(r => r.gameObject.activeSelf).Select(r => r.ChatGroup.groupName));
			pick(client, academies, "Riverside Academy");
			// After the pick the create-war row shows the chosen academy on its right side.
			Assert.Equal("Riverside Academy", TextOf(Client.Find<OpponentsSelectionRow>(), "rightText"));
			Client.Popup<CreateWarPopUp>().OnPlayButtonClicked();

			SingleChat invitation = null;
			client.Until(() => (invitation = dana.Find<SingleChat>()) != null, "Dana's invitation");
			// The invitation reaches Dana, a Riverside member, with groupId 7 and the one-vs-team
			// type; Blake's own search popup then opens as well.
			Assert.Equal(7, invitation.groupId);
			Assert.Equal((int)MessageDataConstants.GameType.OneVsTeam, invitation.gameLink.gameTemplate.gameType);
			client.Until(() => Client.Popup<OpponentsSearchPopup>() != null, "my search popup");
		}
	}

	[Fact]
	public void JoiningFromTheWarZoneBeginsTheWarForBothPlayers() => Isolated.Run(typeof(WarJobTests), nameof(joinWar));

	private static void joinWar()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
		{
			War war = casey.CreateWar();
			client.Until(() => SQLiteConnection.Instance.GetGameRequestCount() == 1, "the invitation");
			// The invitation must be in the local store first so the requests tab holds exactly
			// one card; Single fails if there are more.
			GameLinkPrefab card = cards(warZone(ListType.WarRequests), "warRequestsList").Single();
			Client.Field<PlayerJoinPanel>(card, "rightPlayerPanel").OnJoinClick();

			client.AtTable();
			Assert.Equal(new[] { "Blake 1350", "Casey 1410" }, players());
			Assert.Equal("00:10:00", ClockOf("blackTimer"));
			// The board must be the standard start position, and the 10 minute clock on black's
			// timer matches the war Casey made.
			Assert.StartsWith("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR", Board.Instance.GetCurrentBoardSetup());
			long boardId = casey.Wait<GameStart>().boardId;
			Assert.Equal(war.BoardId, boardId);
			// Casey sends a second PlayerJoin for the same board; the wait below counts
			// GAMECHATLIST messages to Casey and needs exactly two.
			PlayerJoin rejoin = new PlayerJoin();
			rejoin.boardId = boardId;
			casey.Send(rejoin);
			client.Until(() => client.Server.SentMessages().Count(t => t.PlayerId == casey.PlayerId && t.MessageId == MessageIDConstants.GAMECHATLIST) == 2, "Casey's sequence");
		}
	}

	[Fact]
	public void JoiningAWarAlreadyFullLeavesNoNoticeForTheNextWar() => Isolated.Run(typeof(WarJobTests), nameof(joinFullWar));

	private static void joinFullWar()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
		using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
		{
			War full = casey.CreateWar();
			client.Until(() => SQLiteConnection.Instance.GetGameRequestCount() == 1, "the invitation");
			// The card is taken while the war still has a free seat; Alex then fills it, so
			// Blake's later click is on a war that is already full.
			GameLinkPrefab card = cards(warZone(ListType.WarRequests), "warRequestsList").Single();
			alex.Join(full);
			Client.Field<PlayerJoinPanel>(card, "rightPlayerPanel").OnJoinClick();
			// The server's ACCEPTGAMERESPONSE to player 1451, Blake as tabRules shows, is the
			// answer to the late join; the 30 frames give the client time to handle it.
			client.Until(() => client.Server.SentMessages().Any(m => m.PlayerId == 1451 && m.MessageId == MessageIDConstants.ACCEPTGAMERESPONSE), "the refusal");
			client.Frames(30);

			// A second war is made and at once cancelled by Casey; once its declined status
			// reaches the local store, no information popup may be showing.
			War cancelled = casey.CreateWar();
			casey.Send(new CancelNewGameRequest { gameLinkId = cancelled.Id });
			client.Until(() => SQLiteConnection.Instance.GetGameLinkSingleChat(cancelled.Id).Any(c => c.gameLink.linkStatus == (int)MessageDataConstants.GameLinkStatus.Declined), "the cancelled war");
			Assert.Null(Client.Popup<InformationPopup>());
		}
	}

	[Fact]
	public void CancellingMyRequestClosesTheSearchAndTheLink() => Isolated.Run(typeof(WarJobTests), nameof(cancelRequest));

	private static void cancelRequest()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
		{
			createOneVsOne(client, "Casey").OnPlayButtonClicked();
			client.Until(() => Client.Popup<OpponentsSearchPopup>() != null, "the search popup");
			// Cancelling asks for confirmation, so the search only closes after the Yes click.
			Client.Popup<OpponentsSearchPopup>().OnCancelButton();
			Client.Popup<ConfirmationPopup>().OnYesClick();

			client.Until(() => Client.Popup<OpponentsSearchPopup>() == null, "the search popup to close");
			// Casey's copy of the link must turn to the declined status, proving the cancel
			// reached the server and not only Blake's screen.
			client.Until(() => casey.Find<SingleChat>(c => c.gameLink.linkStatus == (int)MessageDataConstants.GameLinkStatus.Declined) != null, "the closed link");
		}
	}

	[Fact]
	public void WithdrawingAfterJoiningFreesTheSeat() => Isolated.Run(typeof(WarJobTests), nameof(withdraw));

	private static void withdraw()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
		{
			// A one-vs-team war is used here; the withdraw button must be shown on the search
			// popup once Blake has joined it.
			War war = casey.CreateWar((int)MessageDataConstants.GameType.OneVsTeam);
			client.Until(() => SQLiteConnection.Instance.GetGameRequestCount() == 1, "the invitation");
			Client.Field<PlayerJoinPanel>(cards(warZone(ListType.WarRequests), "warRequestsList").Single(), "rightPlayerPanel").OnJoinClick();
			client.Until(() => Client.Popup<OpponentsSearchPopup>() != null, "the search popup");
			Assert.True(Client.Field<Button>(Client.Popup<OpponentsSearchPopup>(), "withdrawButton").gameObject.activeSelf);

			Client.Popup<OpponentsSearchPopup>().OnWithdrawButton();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			client.Until(() => Client.Popup<OpponentsSearchPopup>() == null, "the search popup to close");
			// After the withdrawal the single war has no team B players left and is open again for
			// others to join.
			War after = client.Server.AllWars().Single();
			Assert.Empty(after.TeamB);
			Assert.Equal((int)MessageDataConstants.GameLinkStatus.Open, after.Status);
		}
	}

	/// <summary>
	/// A war the opponent makes and Blake joins, played to 1.e4 e5 while Blake's client is away.
	/// </summary>
	private static War openedWithBlake(Server server, Peer opponent)
	{
		// Disposing Blake's Peer when this returns leaves the account free for the Client that
		// callers log in next.
		using (Peer blake = new Peer(server, "blake@lakeside.test", "blake123"))
		{
			War war = opponent.CreateWar();
			blake.Join(war);
			opponent.Play(war.BoardId, "e2e4");
			blake.Play(war.BoardId, "e7e5");
			return war;
		}
	}

	[Fact]
	public void PlayReentersARunningWarWithItsMoves() => Isolated.Run(typeof(WarJobTests), nameof(reenter));

	private static void reenter()
	{
		Server server = Client.StartServer();
		using (Peer casey = new Peer(server, "casey@lakeside.test", "casey123"))
		{
			openedWithBlake(server, casey);
			using (Client client = new Client(server).LogIn("blake@lakeside.test", "blake123"))
			{
				WarZonePopup popup = warZone(ListType.MyRunningWars);
				// The card list is filled after the popup opens, so the test waits for exactly one
				// running war before pressing Play.
				client.Until(() => cards(popup, "myWarsList").Count == 1, "my running war");
				cards(popup, "myWarsList")[0].OnPlayClick();

				client.AtTable();
				// The board must show the two moves already played, 1.e4 e5, not the start
				// position.
				Assert.StartsWith("rnbqkbnr/pppp1ppp/8/4p3/4P3/8/PPPP1PPP/RNBQKBNR", Board.Instance.GetCurrentBoardSetup());
				Assert.Equal(new[] { "Blake 1350", "Casey 1410" }, players());
			}
		}
		server.Stop();
	}

	[Fact]
	public void AThirdUserWatchesARunningWarAndLeavesIt() => Isolated.Run(typeof(WarJobTests), nameof(watch));

	private static void watch()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		using (Peer alex = new Peer(client.Server, "alex@lakeside.test", "alex123"))
		using (Peer casey = new Peer(client.Server, "casey@lakeside.test", "casey123"))
		{
			War war = alex.CreateWar();
			casey.Join(war);
			// The board is taken from the server so its Spectators list can be checked directly
			// after Blake starts and stops watching.
			WarBoard board = client.Server.BoardOfWar(war.Id);
			alex.Play(board.Id, "e2e4");
			client.Until(() => SQLiteConnection.Instance.GetRunningWars().Count == 1, "the running war");
			cards(warZone(ListType.OtherRunningWars), "watchWarsList").Single().OnWatchClick();

			client.AtTable();
			Assert.True(GameTableController.Instance.IsSpectator);
			Assert.StartsWith("rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR", Board.Instance.GetCurrentBoardSetup());
			// 1451 is Blake's player id, so Blake must be listed as a spectator while at the
			// table.
			Assert.Contains(1451L, board.Spectators);

			// Back in the lobby scene, the server must have removed Blake from the board's
			// spectators.
			client.BackToLobby();
			client.InScene((int)BaseController.ControllerType.LobbyController);
			Assert.Empty(board.Spectators);
		}
	}

	[Fact]
	public void AFinishedWarIsReplayedWithItsResult() => Isolated.Run(typeof(WarJobTests), nameof(review));

	private static void review()
	{
		Server server = Client.StartServer();
		using (Peer alex = new Peer(server, "alex@lakeside.test", "alex123"))
		{
			// Alex resigns while Blake is away.
			War war = openedWithBlake(server, alex);
			alex.Resign(war.BoardId);
			Peer.WaitFor(() => server.BoardOfWar(war.Id).Finished, "the resignation");
			using (Client client = new Client(server).LogIn("blake@lakeside.test", "blake123"))
			{
				client.Until(() => SQLiteConnection.Instance.GetCompletedGames().Count == 1, "the finished war");
				// Opening the completed war loads the game scene and replays it; the winner popup
				// must appear, with the board at the final position after 1.e4 e5.
				cards(warZone(ListType.MyWarsHistory), "completedWarsList").Single().OnCompletedGameClick();

				client.InScene((int)BaseController.ControllerType.GameController);
				client.Until(() => Client.Popup<WinnerPopup>() != null, "the result");
				Assert.StartsWith("rnbqkbnr/pppp1ppp/8/4p3/4P3/8/PPPP1PPP/RNBQKBNR", Board.Instance.GetCurrentBoardSetup());
			}
		}
		server.Stop();
	}

	[Fact]
	public void CheckLiveGameRequests_ReopensTheSearchForMyPendingRequestAfterARestart() => Isolated.Run(typeof(WarJobTests), nameof(restart));

	private static void restart()
	{
		Server server = Client.StartServer();
		string folder;
		using (Client client = new Client(server).LogIn("blake@lakeside.test", "blake123"))
		{
			// The data folder is kept so the second Client starts from the same saved data without
			// calling LogIn.
			folder = client.DataFolder;
			createOneVsOne(client, "Casey").OnPlayButtonClicked();
			client.Until(() => Client.Popup<OpponentsSearchPopup>() != null, "the search popup");
		}
		using (Client client = new Client(server, folder))
		{
			// Two LOGINRESPONSE messages mean the restarted client logged in again from its saved
			// user; the search popup must then reopen with its cancel button showing.
			client.Until(() => server.SentMessages().Count(m => m.MessageId == MessageIDConstants.LOGINRESPONSE) == 2, "the saved user's login");
			client.Until(() => Client.Popup<OpponentsSearchPopup>() != null, "the search popup");
			OpponentsSearchPopup popup = Client.Popup<OpponentsSearchPopup>();
			Assert.True(Client.Field<Button>(popup, "cancelButton").gameObject.activeSelf);
		}
		server.Stop();
	}

	/// <summary>
	/// Starts at the current time in milliseconds and goes up by one on every fed chat, so each
	/// later chat has a strictly larger sentTime than the ones before it.
	/// </summary>
	private static long sentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

	/// <summary>
	/// Builds a link of either class with players named "p" plus their id and a fixed template of
	/// 600000 ms; institutionId defaults to 0.
	/// </summary>
	private static T link<T>(long id, int status, long[] teamA, long[] teamB, int institutionId = 0) where T : BaseGameLink, new()
	{
		T link = new T();
		link.gameLinkId = id;
		link.linkStatus = status;
		link.institutionId = institutionId;
		link.teamAPlayers = teamA.Select(p => (BasePlayer)new PlayerGameLobby { playerId = p, name = "p" + p }).ToList();
		link.teamBPlayers = teamB.Select(p => (BasePlayer)new PlayerGameLobby { playerId = p, name = "p" + p }).ToList();
		link.gameTemplate = new ChatGameTemplate { gameType = 1, gameVariation = 1, gameSubVariation = 2, duration = 600000 };
		return link;
	}

	/// <summary>
	/// Feeds a game-link chat straight into BaseController as if it came from the server; the owner
	/// is the first team A player, so teamA must not be empty.
	/// </summary>
	private static void chat(long id, int status, long[] teamA, long[] teamB, int institutionId = 0)
	{
		SingleChat chat = new SingleChat();
		chat.chatId = id;
		chat.groupId = LAKESIDE_GROUP;
		chat.chatType = MessageDataConstants.CHAT_TYPE_GAME_LINK;
		chat.chatOwner = new PlayerChat { playerId = teamA[0] };
		chat.gameLink = link<ChatGameLink>(id, status, teamA, teamB, institutionId);
		// The increment makes the second chat for link 2 newer than the first, so its status 6 is
		// the one the tabs follow.
		chat.sentTime = ++sentTime;
		BaseController.Instance.OnSingleChat(chat);
	}

	[Fact]
	public void WarZoneTabs_FollowTheLinksLatestStatusMembershipSeatsAndAcademy() => Isolated.Run(typeof(WarJobTests), nameof(tabRules));

	private static void tabRules()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		{
			// The ids are the accounts' player ids; 1451 is Blake, whom the client is logged in
			// as.
			long me = 1451, alex = 1450, casey = 1452;
			chat(1, 1, new[] { casey }, new long[0]);
			chat(2, 1, new[] { casey }, new long[0]);
			chat(2, 6, new[] { casey }, new long[0]);
			chat(3, 2, new[] { alex }, new[] { casey });
			chat(4, 4, new[] { alex }, new[] { casey });
			chat(5, 4, new[] { me }, new[] { casey });
			chat(6, 5, new[] { me }, new[] { casey });
			chat(7, 5, new[] { alex }, new[] { casey });
			chat(8, 1, new[] { casey }, new long[0], 2);
			// A few frames let the fed chats be stored and handled before the popup is opened.
			client.Frames(5);

			WarZonePopup popup = warZone(ListType.MyRunningWars);
			// The real MYWARSRESPONSE is awaited and given ten frames first, so the hand-made
			// response below is the last one the controller handles.
			client.Until(() => client.Server.SentMessages().Any(m => m.MessageId == MessageIDConstants.MYWARSRESPONSE), "the server's list");
			client.Frames(10);
			MyWarsResponse wars = new MyWarsResponse();
			wars.warsList = new List<GameLink> { link<GameLink>(5, 4, new[] { me }, new[] { casey }), link<GameLink>(9, 3, new[] { casey }, new[] { me }),
				link<GameLink>(1, 1, new[] { me }, new long[0]), link<GameLink>(6, 5, new[] { me }, new[] { casey }), link<GameLink>(4, 4, new[] { alex }, new[] { casey }) };
			BaseController.Instance.ReceivedMyWarsResponse(wars);
			// Links 5 and 9 land on my running tab, 9 coming only from the response; link 2 with
			// its latest status, link 3, link 7 without Blake, and link 8 with institution 2
			// appear in none of the four tabs.
			Assert.Equal(new long[] { 5, 9 }, ids(popup, "myWarsList").OrderBy(i => i));
			Assert.Equal(new long[] { 1 }, ids(warZone(ListType.WarRequests), "warRequestsList"));
			Assert.Equal(new long[] { 4 }, ids(warZone(ListType.OtherRunningWars), "watchWarsList"));
			Assert.Equal(new long[] { 6 }, ids(warZone(ListType.MyWarsHistory), "completedWarsList"));
			// Request 1 starts without Blake while the popup is open: it moves on to the watch tab.
			chat(1, 3, new[] { casey }, new[] { alex });
			Assert.Equal(new long[] { 1, 4 }, ids(popup, "watchWarsList").OrderBy(i => i));
		}
	}
}
