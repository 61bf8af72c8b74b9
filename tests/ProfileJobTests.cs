using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;
using GameServer;
using Messages;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Client;

/// <summary>
/// Profiles, members, the leaderboard, seasons, support and settings, from the lobby to what the
/// screen shows; then the rules they rest on.
/// </summary>
public class ProfileJobTests
{
	// ---- steps shared by the tests ----

	/// <summary>Closes the app and starts it again on the same data folder; the saved login leads to the lobby.</summary>
	private static Client restart(Client client)
	{
		// The old client must be disposed before a new one opens the same data folder. The saved
		// login then brings the new one straight to the lobby.
		client.Dispose();
		Client again = new Client(client.Server, client.DataFolder);
		again.InScene((int)BaseController.ControllerType.LobbyController);
		return again;
	}

	private static MenuPopUp menu(Client client)
	{
		Client.Find<MenuBar>().OnMenuClick();
		// Two frames let the menu popup appear before it is looked up.
		client.Frames(2);
		return Client.Popup<MenuPopUp>();
	}

	private static T open<T>(Client client) where T : BasePopup
	{
		client.Until(() => Client.Popup<T>() != null, typeof(T).Name);
		return Client.Popup<T>();
	}

	/// <summary>Closes a popup and waits for its animation, so it can open again.</summary>
	private static void close(Client client, BasePopup popup)
	{
		// An information popup closes through its own button; other popups hide directly.
		if (popup is InformationPopup information)
		{
			information.OnButtonClick();
		}
		else
		{
			popup.hidePopup();
		}
		client.Until(() => !popup.IsOpen, "closing " + popup.GetType().Name);
	}

	private static InputField input(object owner, string field)
	{
		return Client.Field<InputField>(owner, field);
	}

	private static void shows(Client client, string message)
	{
		client.Until(() => Client.Popup<InformationPopup>() != null && TextOf(Client.Popup<InformationPopup>(), "messageText") == message, "the message: " + message);
	}

	private static Texture2D texture(Image image)
	{
		return Client.Field<Texture2D>(image.sprite, "texture");
	}

	/// <summary>Opens my profile's editor with male chosen.</summary>
	private static EditProfile editMyProfile(Client client)
	{
		menu(client).OnProfileClick();
		open<ProfileViewPopUp>(client).OnImageClick();
		EditProfile edit = open<EditProfile>(client);
		Client.Field<Toggle>(edit, "maleButton").isOn = true;
		edit.OnMaleSelected();
		return edit;
	}

	/// <summary>Writes a PNG, red on the left half and blue on the right.</summary>
	private static string writePng(string file, int width, int height)
	{
		byte[] rgba = new byte[width * height * 4];
		for (int i = 0; i < rgba.Length; i += 4)
		{
			// Column (i / 4) % width picks the channel: the left half sets red (offset 0), the
			// right half sets blue (offset 2). With width 200, columns 0 to 99 are red and 100 to
			// 199 are blue. Alpha is always 255.
			rgba[i + ((i / 4) % width < width / 2 ? 0 : 2)] = 255;
			rgba[i + 3] = 255;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		using (FileStream stream = File.Create(file))
		{
			new StbImageWriteSharp.ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
		}
		return file;
	}

	/// <summary>Runs the body with an S3 folder of its own and a 200x160 picture for the file browser.</summary>
	private static void withPictures(Action<string> body)
	{
		// A random folder per run keeps one test's S3 files and picture out of another's.
		string folder = Path.Combine(Path.GetTempPath(), "pictures-" + Path.GetRandomFileName());
		Environment.SetEnvironmentVariable("S3_FOLDER", Path.Combine(folder, "s3"));
		Environment.SetEnvironmentVariable("SFB_OPEN_FILE", writePng(Path.Combine(folder, "picture.png"), 200, 160));
		try
		{
			body(Path.Combine(folder, "s3"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("SFB_OPEN_FILE", null);
			Environment.SetEnvironmentVariable("S3_FOLDER", null);
		}
	}

	/// <summary>Changes the picture from the file the browser answers with, dragged 40 right in a 100x100 frame.</summary>
	private static UploadImagePopUp pickPicture(Client client, EditProfile edit)
	{
		edit.onProfileImageClicked();
		UploadImagePopUp upload = open<UploadImagePopUp>(client);
		ImageCropper cropper = PrefabHandler.Instance.getSingleTonPrefabs<ImageCropper>(PopupLayer.Instance.Layer2);
		upload.onGalleryUploadClicked();
		// The gallery path opens the same singleton cropper on Layer2, with the capture button
		// hidden.
		Assert.Same(cropper, open<ImageCropper>(client));
		Assert.False(Client.Field<GameObject>(cropper, "captureButton").activeSelf);
		Input.mousePosition = new Vector3(0, 0);
		cropper.MouseDown();
		Input.mousePosition = new Vector3(40, 0);
		cropper.MouseDrag();
		cropper.MouseUp();
		cropper.OnCropClick();
		return upload;
	}

	private static UserLinkPrefab row(string name)
	{
		// Only rows active in the hierarchy count, so hidden pooled rows are skipped. The result
		// is null when no row matches.
		return Array.Find(UnityEngine.Object.FindObjectsOfType<UserLinkPrefab>(), link => link.gameObject.activeInHierarchy && TextOf(link, "username") == name);
	}

	private static SinglePlayerProfilePopup openMember(Client client, string name)
	{
		row(name).OnProfileEditClick();
		// The profile popup is a single reused instance. Waiting for firstName to equal the name
		// makes sure it shows this member, not the previous one.
		SinglePlayerProfilePopup popup = PrefabHandler.Instance.getSingleTonPrefabs<SinglePlayerProfilePopup>();
		client.Until(() => popup.IsOpen && input(popup, "firstName").text == name, name + "'s profile");
		return popup;
	}

	/// <summary>Fills what the popup requires of a member with no date of birth or gender yet.</summary>
	private static void fillBirthAndGender(SinglePlayerProfilePopup popup)
	{
		input(popup, "DOBday").text = "5";
		input(popup, "DOBmonth").text = "Mar";
		input(popup, "DOByear").text = "2010";
		Client.Field<Toggle>(popup, "maleButton").isOn = true;
		popup.OnMaleSelected(true);
	}

	/// <summary>The ranks shown, as "rank. name (rating)" in rank order.</summary>
	private static string ranking()
	{
		// Only active rows count.
		RankRow[] rows = Array.FindAll(UnityEngine.Object.FindObjectsOfType<RankRow>(), row => row.gameObject.activeInHierarchy);
		// FindObjectsOfType returns rows in no set order, so they are sorted by the parsed rank
		// number. Parsing after trimming the "." makes "10." sort after "2.".
		Array.Sort(rows, (a, b) => int.Parse(TextOf(a, "rankText").TrimEnd('.')).CompareTo(int.Parse(TextOf(b, "rankText").TrimEnd('.'))));
		return string.Join(" ", Array.ConvertAll(rows, row => TextOf(row, "rankText") + " " + TextOf(row, "nameText") + " " + TextOf(row, "ratingText")));
	}

	private static string buttonText(LeaderboardPopup board, string button)
	{
		return Client.Field<Button>(board, button).GetComponentInChildren<Text>().text;
	}

	/// <summary>Taps the item of the open picker and confirms it.</summary>
	private static void pick(Client client, string item)
	{
		RangeSelectionPopup popup = open<RangeSelectionPopup>(client);
		client.Tap(Client.Field<SnapScroller>(popup, "rangeScroller"), item);
		popup.OnOkayClick();
		client.Until(() => !popup.IsOpen, "the choice made");
	}

	private static Settings openSettings(Client client)
	{
		menu(client).OnSettingsClick();
		Settings settings = open<Settings>(client);
		// Two frames let the settings switches settle before their positions are read.
		client.Frames(2);
		return settings;
	}

	private static bool isOn(Settings settings, string name)
	{
		// A switch reads as on when its hider sits to the right of centre.
		return Client.Field<GameObject>(Client.Field<OnOffSwitch>(settings, name), "onoffhider").transform.localPosition.x > 0;
	}

	/// <summary>A Blitz war of Casey (white) and Blake (black), won by Blake.</summary>
	private static void finishedBlitz(Server server)
	{
		using (Peer casey = new Peer(server, "casey@lakeside.test", "casey123"))
		using (Peer blake = new Peer(server, "blake@lakeside.test", "blake123"))
		{
			War war = casey.CreateWar();
			blake.Join(war);
			// Casey plays white, so Casey resigning makes Blake, on black, the winner.
			casey.Resign(war.BoardId);
			// The wait lets the server finish the board before both peers are disposed.
			Peer.WaitFor(() => server.BoardOfWar(war.Id).Finished, "the resignation");
		}
	}

	private static int age(DateTime dob)
	{
		// Whole days are divided by 365 and truncated, so leap days are ignored. The asserts
		// compare against the view's text with this same rule.
		return (int)((DateTime.Now - dob).TotalDays / 365);
	}

	// ---- from the lobby to the screen ----

	[Fact]
	public void ViewMyProfileAndAnotherPlayers() => Isolated.Run(typeof(ProfileJobTests), nameof(viewProfiles));

	private static void viewProfiles()
	{
		using (Client client = new Client().LogIn("alex@lakeside.test", "alex123"))
		{
			finishedBlitz(client.Server);
			menu(client).OnProfileClick();
			ProfileViewPopUp view = open<ProfileViewPopUp>(client);
			Assert.Equal(new[] { "Alex", "FIDE : 1850", "Lakeside, India" }, new[] { HeaderOf(view), TextOf(view, "fideRating"), TextOf(view, "userAddress") });
			Assert.True(Client.Field<GameObject>(view, "editImage").activeSelf);
			close(client, view);

			menu(client).OnLeaderboardClick();
			open<LeaderboardPopup>(client);
			Array.Find(UnityEngine.Object.FindObjectsOfType<RankRow>(), rankRow => TextOf(rankRow, "nameText") == "Blake").OnViewProfile();
			// The view popup is reused, so the wait is for its header to change to Blake.
			client.Until(() => view.IsOpen && HeaderOf(view) == "Blake", "Blake's profile");
			Assert.Equal("Age :  " + age(new DateTime(2008, 9, 12)) + " yrs", TextOf(view, "userAge"));
			Assert.True(Client.Field<GameObject>(view, "otherUserSpecific").activeSelf);
			Assert.False(Client.Field<GameObject>(view, "editImage").activeSelf);
			List<StatisticsTable> tables = Client.Field<List<StatisticsTable>>(view, "statisticsTableList");
			// Table 0 is all time and table 2 is Blitz, counting Blake's black win. Table 1 has
			// played no games.
			Assert.Equal(new[] { "All Time", "1", "Blitz (1350)", "1", "1", "0" },
				new[] { TextOf(tables[0], "tableName"), TextOf(tables[0], "totalPlayed"), TextOf(tables[2], "tableName"), TextOf(tables[2], "blackWin"), TextOf(tables[2], "totalWin"), TextOf(tables[1], "totalPlayed") });
		}
	}

	[Fact]
	public void EditMyProfileAndChangeThePicture() => Isolated.Run(typeof(ProfileJobTests), nameof(editMyProfileAndPicture));

	private static void editMyProfileAndPicture()
	{
		withPictures(s3 =>
		{
			Server server = Client.StartServer();
			try
			{
				// The client is not in a using block because restart disposes it and hands back
				// its replacement.
				Client client = new Client(server).LogIn("alex@lakeside.test", "alex123");
				EditProfile edit = editMyProfile(client);
				input(edit, "email").text = "blake@lakeside.test";
				edit.onUpdate();
				shows(client, "Email Address already exists");
				close(client, Client.Popup<InformationPopup>());

				input(edit, "email").text = "alex@lakeside.test";
				input(edit, "place").text = "Harbour Town";
				Assert.False(Client.Field<GameObject>(pickPicture(client, edit), "takePictureButton").activeSelf);
				Texture2D cropped = texture(Client.Field<Image>(edit, "profileImage"));
				edit.onUpdate();
				client.Until(() => Client.Popup<EditProfile>() == null && Client.Popup<UploadImagePopUp>() == null, "the saved profile");
				ProfileViewPopUp view = Client.Popup<ProfileViewPopUp>();
				Assert.Equal("Harbour Town, India", TextOf(view, "userAddress"));
				// After saving, the profile view shows the very texture object the editor cropped.
				Assert.Same(cropped, texture(Client.Field<Image>(view, "profilePicture")));
				string key = Path.Combine(s3, "ProfilePics", "Uploaded", "1450.png");
				StbImageSharp.ImageResult uploaded = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(key), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				Assert.Equal(new[] { 100, 100 }, new[] { uploaded.Width, uploaded.Height });
				// In the 100-pixel-wide upload, pixel 89 must be pure red and pixel 90 pure blue.
				// The red/blue edge therefore lands between them, which ties the saved crop to the
				// 40-pixel drag made in pickPicture.
				Assert.Equal(new byte[] { 255, 0, 0, 255 }, new[] { uploaded.Data[89 * 4], uploaded.Data[89 * 4 + 2], uploaded.Data[90 * 4], uploaded.Data[90 * 4 + 2] });

				using (client = restart(client))
				{
					menu(client).OnProfileClick();
					view = open<ProfileViewPopUp>(client);
					// After the restart the picture has to come back from S3, so the wait is for
					// the 100-wide image.
					client.Until(() => texture(Client.Field<Image>(view, "profilePicture"))?.width == 100, "my photo from S3");
					view.OnImageClick();
					edit = open<EditProfile>(client);
					edit.onProfileImageClicked();
					open<UploadImagePopUp>(client).onDeleteImageClicked();
					Assert.Same(CommonSprites.Instance.SingleProfilePicBig, Client.Field<Image>(edit, "profileImage").sprite);
					edit.onUpdate();
					client.Until(() => Client.Popup<EditProfile>() == null, "the saved profile");
					// Saving a removed picture deletes the uploaded key from S3.
					Assert.False(File.Exists(key));
				}
			}
			finally
			{
				server.Stop();
			}
		});
	}

	[Fact]
	public void ACoachListsEditsAddsAndRemovesMembers() => Isolated.Run(typeof(ProfileJobTests), nameof(coachManagesMembers));

	private static void coachManagesMembers()
	{
		using (Client client = new Client().LogIn("alex@lakeside.test", "alex123"))
		{
			menu(client).OnMembersClick();
			UserListPopup list = open<UserListPopup>(client);
			Assert.Equal("casey@lakeside.test", TextOf(row("Casey"), "email"));
			// The coach's own row is not listed among the members.
			Assert.Null(row("Alex"));

			SinglePlayerProfilePopup member = openMember(client, "Blake");
			fillBirthAndGender(member);
			input(member, "firstName").text = "Blake Reed";
			// A cleared FIDE rating still lets the update through.
			input(member, "fideRating").text = string.Empty;
			member.OnUpdate();
			client.Until(() => row("Blake Reed") != null && !member.IsOpen, "the edited row");
			// The stored date keeps the day as typed ("5", not "05").
			Assert.Equal(new[] { "2010-03-5 00:00:00.0", "Male" }, new[] { client.Server.GetUser(1451).Dob, client.Server.GetUser(1451).Gender });

			list.OnAddUsers();
			FetchUserDetailsPopup fetch = open<FetchUserDetailsPopup>(client);
			input(fetch, "inputField").text = "casey@lakeside.test";
			fetch.OnFetchClick();
			// An existing member is refused with the academy's name in the message.
			shows(client, "User 'casey@lakeside.test' is already a member of 'Lakeside Academy'");
			close(client, Client.Popup<InformationPopup>());
			input(fetch, "inputField").text = "erin@lakeside.test";
			fetch.OnFetchClick();
			AddMemberPopup add = open<AddMemberPopup>(client);
			Assert.Equal("erin@lakeside.test", input(add, "email").text);
			input(add, "firstName").text = "Erin";
			fillBirthAndGender(add);
			add.OnAddMember();
			shows(client, "User 'Erin' has been added successfully to 'Lakeside Academy'.");
			Assert.NotNull(row("Erin"));
			// Institution 1 is the academy named in the message above.
			Assert.Contains(client.Server.FindUser("erin@lakeside.test").Academies, membership => membership.InstitutionId == 1);

			openMember(client, "Casey").OnRemoveMember();
			open<ConfirmationPopup>(client).OnYesClick();
			client.Until(() => row("Casey") == null, "Casey's row removed");
			Assert.DoesNotContain(client.Server.GetUser(1452).Academies, membership => membership.InstitutionId == 1);
		}
	}

	[Fact]
	public void TheAcademyLeaderboard() => Isolated.Run(typeof(ProfileJobTests), nameof(academyLeaderboard));

	private static void academyLeaderboard()
	{
		using (Client client = new Client().LogIn("alex@lakeside.test", "alex123"))
		{
			menu(client).OnLeaderboardClick();
			LeaderboardPopup board = open<LeaderboardPopup>(client);
			Assert.Equal("1. Blake (1480) 2. Alex (1450) 3. Casey (1400)", ranking());
			Assert.Equal(new[] { "Lakeside Academy", "Current Season", "Bullet" }, new[] { buttonText(board, "groupButton"), buttonText(board, "durationButton"), buttonText(board, "formatButton") });
			Assert.True(Client.Field<MonoBehaviour>(board, "seasonEndsText").gameObject.activeSelf);
		}
	}

	[Fact]
	public void ASeasonsEndIsAskedForThatSeasonAfterTheNextHasBegun() => Isolated.Run(typeof(ProfileJobTests), nameof(seasonTimer));

	private static void seasonTimer()
	{
		// Season 1 is seeded with a short end time so its timer fires during the test.
		Server server = Client.StartServer(seed => seed["season"]["seasonEndTime"] = 30000);
		using (Client client = new Client(server).LogIn("alex@lakeside.test", "alex123"))
		{
			// Season 2 begins and Alex switches academy, which logs in again: the lobby asks for season 1's results.
			server.StartNextSeason();
			menu(client).OnAcademiesClick();
			client.Until(() => Client.Popup<MyAcademyListPopup>() != null, "academy list");
			Array.Find(UnityEngine.Object.FindObjectsOfType<AcademyView>(), v => Client.Field<Institution>(v, "institution").institutionId == 2).OnSwitchClick();
			Client.Popup<ConfirmationPopup>().OnYesClick();
			// 40 s after the first login, season 1's timer asks again.
			Func<List<long>> asked = () => server.ReceivedMessages().FindAll(t => t.Message is SeasonEndRequest).ConvertAll(t => ((SeasonEndRequest)t.Message).seasonId);
			client.Until(() => asked().Count == 2, "two season-end requests");
			// Both requests name season 1, even though season 2 has begun.
			Assert.Equal(new long[] { 1, 1 }, asked());
		}
		server.Stop();
	}

	[Fact]
	public void SeasonEndResultsShowWhenTheSeasonChanges() => Isolated.Run(typeof(ProfileJobTests), nameof(seasonEndResults));

	private static void seasonEndResults()
	{
		Server server = Client.StartServer();
		try
		{
			Client client = new Client(server).LogIn("casey@lakeside.test", "casey123");
			server.StartNextSeason();
			using (client = restart(client))
			{
				LeaderboardPopup board = open<LeaderboardPopup>(client);
				Assert.Equal(new[] { "Season Details", "Previous Season" }, new[] { HeaderOf(board), buttonText(board, "durationButton") });
				Assert.Equal("1. Blake (1480) 2. Alex (1450) 3. Casey (1400)", ranking());
				// After showing the previous season's results, the client stores the new season
				// id.
				Assert.Equal(2, LocalStorageUtils.getLongValue("SeasonID"));
			}
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ContactSupport() => Isolated.Run(typeof(ProfileJobTests), nameof(contactSupport));

	private static void contactSupport()
	{
		using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
		{
			menu(client).OnSupportClick();
			SupportPopup support = open<SupportPopup>(client);
			Assert.Equal("blake@lakeside.test", input(support, "email").text);
			input(support, "mobile").text = "98765 00002";
			input(support, "subject").text = "Clock";
			input(support, "description").text = "My clock stopped.";
			support.OnSendClick();
			shows(client, "Your support request has been submitted successfully.\nWe will get back to you within 24hrs.");
			client.Until(() => client.Server.SupportRequests().Count == 1, "the request at the server");
			GameServer.SupportRequest request = client.Server.SupportRequests()[0];
			// The spaces typed in the mobile number are gone by the time it reaches the server.
			Assert.Equal(new[] { "1451", "9876500002", "Clock", "My clock stopped." }, new[] { request.PlayerID, request.Mobile, request.Subject, request.Message });
		}
	}

	[Fact]
	public void AMistypedEmailStaysToBeCorrected() => Isolated.Run(typeof(ProfileJobTests), nameof(mistypedEmailKept));

	private static void mistypedEmailKept()
	{
		using (Client client = new Client())
		{
			AccountJobTests.register(client, "9123400099", "robin123");
			// Registering does not leave the client in the lobby, so it is entered here.
			client.InScene((int)BaseController.ControllerType.LobbyController);
			menu(client).OnSupportClick();
			SupportPopup support = open<SupportPopup>(client);
			input(support, "email").text = "robin@lakeside";
			input(support, "subject").text = "Clock";
			input(support, "description").text = "My clock stopped.";
			support.OnSendClick();
			shows(client, "Please enter a valid Email Address");
			// A refused email is left in the field for correction.
			Assert.Equal("robin@lakeside", input(support, "email").text);
		}
	}

	[Fact]
	public void SettingsAreKeptAcrossARestart() => Isolated.Run(typeof(ProfileJobTests), nameof(settingsKept));

	private static void settingsKept()
	{
		Server server = Client.StartServer();
		try
		{
			Client client = new Client(server).LogIn("blake@lakeside.test", "blake123");
			Settings settings = openSettings(client);
			Assert.True(isOn(settings, "soundonoff") && isOn(settings, "vibrationonoff") && isOn(settings, "notificationonoff"));
			settings.SoundClicked();
			settings.VibrationClicked();
			settings.NotificationClicked();
			// Only the notification switch is awaited at the server. Sound and vibration are
			// checked after the restart.
			client.Until(() => !server.GetUser(1451).Notification, "the notification switch at the server");
			using (client = restart(client))
			{
				settings = openSettings(client);
				Assert.False(isOn(settings, "soundonoff") || isOn(settings, "vibrationonoff") || isOn(settings, "notificationonoff"));
				// Turning sound off also reaches the audio player after the restart.
				Assert.False(Client.Field<bool>(AudioObject.Instance, "playSound"));
			}
		}
		finally
		{
			server.Stop();
		}
	}

	// ---- the rules the tests above rest on ----

	[Fact]
	public void DatesOfBirthAreCheckedBeforeTheProfileIsSent() => Isolated.Run(typeof(ProfileJobTests), nameof(datesOfBirthChecked));

	private static void datesOfBirthChecked()
	{
		using (Client client = new Client().LogIn("casey@lakeside.test", "casey123"))
		{
			EditProfile edit = editMyProfile(client);
			edit.onUpdate();
			shows(client, "Date of Birth cannot be left empty");
			// These are refused for different reasons: a birth year two years back, 31 April, 29
			// February in the non-leap 2001, and 30 February.
			string[][] refused = { new[] { "5", "Mar", (DateTime.Now.Year - 2).ToString() }, new[] { "31", "Apr", "2001" }, new[] { "29", "Feb", "2001" }, new[] { "30", "Feb", "2000" } };
			foreach (string[] date in refused)
			{
				input(edit, "DOBday").text = date[0];
				input(edit, "DOBmonth").text = date[1];
				input(edit, "DOByear").text = date[2];
				// The previous refusal left the same message up. Blanking it makes shows wait for
				// the new refusal instead of matching the old text at once.
				Client.Field<Text>(Client.Popup<InformationPopup>(), "messageText").text = string.Empty;
				edit.onUpdate();
				shows(client, "Please enter a valid Date of Birth");
			}
			// Every refusal is made on the client, so no UpdateProfile may reach the server.
			Assert.DoesNotContain(client.Server.ReceivedMessages(), message => message.MessageId == new UpdateProfile().messageId);

			// This relies on the last refused date leaving "Feb" and "2000" in the fields. 29 Feb
			// 2000 exists because 2000 is a leap year, so it is the first date the editor accepts.
			input(edit, "DOBday").text = "29";
			edit.onUpdate();
			client.Until(() => Client.Popup<EditProfile>() == null, "the saved profile");
			Assert.Equal("2000-02-29 00:00:00.0", client.Server.GetUser(1452).Dob);
			Assert.Equal("Age :  " + age(new DateTime(2000, 2, 29)) + " yrs", TextOf(Client.Popup<ProfileViewPopUp>(), "userAge"));
		}
	}

	[Fact]
	public void AMemberMayChangeThePictureOnceAWeek() => Isolated.Run(typeof(ProfileJobTests), nameof(pictureOnceAWeek));

	private static void pictureOnceAWeek()
	{
		withPictures(s3 =>
		{
			using (Client client = new Client().LogIn("blake@lakeside.test", "blake123"))
			{
				// S3 can't be written to (its folder is a file), so the upload fails.
				Environment.SetEnvironmentVariable("S3_FOLDER", Environment.GetEnvironmentVariable("SFB_OPEN_FILE"));
				EditProfile edit = editMyProfile(client);
				pickPicture(client, edit);
				edit.onUpdate();
				shows(client, "Your photo will be validated and will be visible to all within 24hrs.");
				// The failed upload leaves no local copy for this player.
				Assert.False(File.Exists(Path.Combine(client.DataFolder, "ProfilePics", "Uploaded", "1451.png")));
				client.Until(() => Client.Popup<EditProfile>() == null && Client.Popup<UploadImagePopUp>() == null, "the saved profile");
				close(client, Client.Popup<InformationPopup>());
				Client.Popup<ProfileViewPopUp>().OnImageClick();
				open<EditProfile>(client).onProfileImageClicked();
				shows(client, "You cannot change your photo for 7 days.\nContact your Coach or write us at support@academyapp.example for more information.");
				Client.Popup<InformationPopup>().OnButtonClick();
				// Acknowledging the 7-day refusal opens support with the subject filled in.
				Assert.Equal("I want to change my photo", input(open<SupportPopup>(client), "subject").text);

				// This is one minute past the 7-day limit, so the picture chooser opens instead of
				// the refusal.
				LocalStorageUtils.storeLocally("PhotoChangeTime", DateTime.Now.AddDays(-7).AddMinutes(-1).Ticks);
				edit.onProfileImageClicked();
				open<UploadImagePopUp>(client);
			}
		});
	}

	[Fact]
	public void MyProfileOpensAsStoredAndAClearedRatingIsNone() => Isolated.Run(typeof(ProfileJobTests), nameof(profileAsStored));

	private static void profileAsStored()
	{
		using (Client client = new Client().LogIn("casey@lakeside.test", "casey123"))
		{
			menu(client).OnProfileClick();
			ProfileViewPopUp view = open<ProfileViewPopUp>(client);
			view.OnImageClick();
			EditProfile edit = open<EditProfile>(client);
			Assert.True(Client.Field<Toggle>(edit, "femaleButton").isOn);
			close(client, edit);

			view.OnImageClick();
			edit = open<EditProfile>(client);
			input(edit, "fideRating").text = string.Empty;
			input(edit, "DOBday").text = "5";
			input(edit, "DOBmonth").text = "Mar";
			input(edit, "DOByear").text = "2001";
			edit.onUpdate();
			client.Until(() => Client.Popup<EditProfile>() == null, "the saved profile");
			Assert.Equal(new[] { "2001-03-5 00:00:00.0", "Female" }, new[] { client.Server.GetUser(1452).Dob, client.Server.GetUser(1452).Gender });
		}
	}

	[Fact]
	public void ACoachsDiscardedPictureRemovalKeepsThePicture() => Isolated.Run(typeof(ProfileJobTests), nameof(discardedRemoval));

	private static void discardedRemoval()
	{
		withPictures(s3 =>
		{
			using (Client client = new Client().LogIn("alex@lakeside.test", "alex123"))
			{
				// The photo exists before the removal so its survival can be checked after the
				// edits are discarded.
				string photo = writePng(Path.Combine(s3, "ProfilePics", "Uploaded", "1451.png"), 10, 10);
				menu(client).OnMembersClick();
				open<UserListPopup>(client);
				SinglePlayerProfilePopup member = openMember(client, "Blake");
				member.onProfileImageClicked();
				open<UploadImagePopUp>(client).onDeleteImageClicked();
				member.hidePopup();
				// Answering No to the confirmation discards the pending removal.
				open<ConfirmationPopup>(client).OnNoClick();
				client.Until(() => !member.IsOpen, "the discarded edits");
				Assert.True(File.Exists(photo));
			}
		});
	}

	[Fact]
	public void PicturesAreFetchedByTypeAndOthersAreCached() => Isolated.Run(typeof(ProfileJobTests), nameof(picturesByTypeAndCached));

	private static int shownWidth(Client client, long playerId)
	{
		BaseController.Instance.SendViewProfileRequest(playerId);
		ProfileViewPopUp view = open<ProfileViewPopUp>(client);
		// The popup is reused, so the wait is for the response about this player.
		client.Until(() => Client.Field<ProfileInfoResponse>(view, "profileResponse").selectedPlayerId == playerId, "the profile of " + playerId);
		int width = texture(Client.Field<Image>(view, "profilePicture")).width;
		close(client, view);
		return width;
	}

	private static void picturesByTypeAndCached()
	{
		withPictures(s3 =>
		{
			using (Client client = new Client().LogIn("alex@lakeside.test", "alex123"))
			{
				writePng(Path.Combine(s3, "ProfilePics", "Uploaded", "1450.png"), 10, 10);
				writePng(Path.Combine(s3, "ProfilePics", "Validated", "1450.png"), 6, 6);
				writePng(Path.Combine(s3, "ProfilePics", "Uploaded", "1452.png"), 12, 12);
				string validated = writePng(Path.Combine(s3, "ProfilePics", "Validated", "1452.png"), 8, 8);

				// Dana's avatar isn't in S3 at first: the placeholder shows, and the avatar once it is there.
				Assert.Equal(new[] { 10, 8, 2 }, new[] { shownWidth(client, 1450), shownWidth(client, 1452), shownWidth(client, 1453) });
				writePng(Path.Combine(s3, "Avatars", "4.png"), 4, 4);
				Assert.Equal(4, shownWidth(client, 1453));
				File.Delete(validated);
				// Deleting the validated file still shows 8 wide, so the earlier fetch of another
				// player's picture is served from a cache rather than read again.
				Assert.Equal(8, shownWidth(client, 1452));
			}
		});
	}

	[Fact]
	public void TheLeaderboardRanksByEachFilter() => Isolated.Run(typeof(ProfileJobTests), nameof(leaderboardFilters));

	private static void leaderboardFilters()
	{
		using (Client client = new Client().LogIn("alex@lakeside.test", "alex123"))
		{
			ChatGroup juniors = new ChatGroup { groupId = 9001, institutionId = 1, groupName = "Juniors", adminList = new List<long> { 1450 } };
			juniors.membersList = new List<PlayerChat> { new PlayerChat { playerId = 1450, name = "Alex" }, new PlayerChat { playerId = 1452, name = "Casey" } };
			// The group list is fed to the parser as if it came from the server. This gives the
			// group filter a "Juniors" choice with Alex and Casey only.
			SocketMessageParser.Instance.messageReceiver(new ChatGroupList { chatGroupList = new List<ChatGroup> { juniors } }.toJSON());
			menu(client).OnLeaderboardClick();
			LeaderboardPopup board = open<LeaderboardPopup>(client);

			board.OnFormatButtonClick();
			pick(client, "Blitz");
			Assert.Equal("1. Casey (1410) 2. Alex (1400) 3. Blake (1350)", ranking());
			board.OnDurationButtonClick();
			pick(client, "All Time");
			Assert.Equal("1. Alex (1580) 2. Blake (1390) 3. Casey (1300)", ranking());
			// The season's end is shown only for the current season, not for All Time.
			Assert.False(Client.Field<MonoBehaviour>(board, "seasonEndsText").gameObject.activeSelf);
			board.OnGroupButtonClick();
			pick(client, "Juniors");
			Assert.Equal("1. Alex (1580) 2. Casey (1300)", ranking());
		}
	}
}
