/*
 * Lays out four feature buttons (war zone, tournament, chat and puzzle) and keeps their count
 * badges current. Awake hides all four, then picks which to show and a matching position table
 * from the stored A/B features message and the screen orientation. It then activates and places
 * the chosen buttons in list order. Start fills the war zone, chat and puzzle badges, and the
 * update methods can be called again when counts change.
 */
using Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerButtons : MonoBehaviour
{
    [SerializeField] private Button warZoneButton;
    [SerializeField] private GameObject warZoneNotifIcon;
    [SerializeField] private Text warZoneNotifText;

    [SerializeField] private Button puzzleButton;
    [SerializeField] private GameObject puzzleNotifIcon;
    [SerializeField] private Text puzzleNotifText;

    [SerializeField] private Button chatButton;
    [SerializeField] private GameObject chatNotifIcon;
    [SerializeField] private Text chatNotifText;

    [SerializeField] private Button tournamentButton;
    [SerializeField] private GameObject tournamentNotifIcon;
    [SerializeField] private Text tournamentNotifText;

    /// <summary>
    /// Position tables are indexed by button order in Awake: war zone, then tournament if enabled,
    /// then chat, then puzzle.
    /// </summary>
    private readonly Vector2[] NON_TOURNAMENT_PORTRAIT_POSITIONS = new Vector2[]{new Vector2(0, 180), new Vector2(-170, -150), new Vector2(175, -150)};
    /// <summary>
    /// In portrait with tournaments this gives war zone (-170, 180), tournament (175, 180), chat
    /// (-170, -150) and puzzle (175, -150), a 2 by 2 grid.
    /// </summary>
    private readonly Vector2[] TOURNAMENT_PORTRAIT_POSITIONS = new Vector2[]{new Vector2(-170, 180), new Vector2(175, 180), new Vector2(-170, -150), new Vector2(175, -150)};

    /// <summary>
    /// Landscape tables place the buttons in one row at y = 0, about 345 units apart.
    /// </summary>
    private readonly Vector2[] NON_TOURNAMENT_LANDSCAPE_POSITIONS = new Vector2[]{new Vector2(-345, 0), new Vector2(0, 0), new Vector2(345, 0)};
    private readonly Vector2[] TOURNAMENT_LANDSCAPE_POSITIONS = new Vector2[]{new Vector2(-515, 0), new Vector2(-170, 0), new Vector2(175, 0), new Vector2(520, 0)};

	private readonly Vector2[] NON_ACADEMIC_NON_TOURNAMENT_POSITIONS = new Vector2[]{new Vector2(0,0)};
	private readonly Vector2[] NON_ACADEMIC_TOURNAMENT_POSITIONS = new Vector2[]{new Vector2(-170,0),new Vector2(175,0)};

    void Awake()
    {
        List<Button> buttons = new List<Button>();

        // All four start hidden, so only the buttons added to the list below are shown.
        warZoneButton.gameObject.SetActive(false);
        tournamentButton.gameObject.SetActive(false);
        chatButton.gameObject.SetActive(false);
        puzzleButton.gameObject.SetActive(false);

        buttons.Add(warZoneButton);

        Vector2[] positions;

		Messages.ABFeatures abFeatures = GlobalData.Instance.GetStoredSocketMessage<Messages.ABFeatures>();
		// The tournament button goes second, which shifts chat and puzzle to the last two slots of
		// the four-slot table.
		if(abFeatures.tournamentEnabled)
        {
            buttons.Add(tournamentButton);

            if (GlobalData.Instance.IsLandscape)
            {
                positions = TOURNAMENT_LANDSCAPE_POSITIONS;
            }
            else
            {
                positions = TOURNAMENT_PORTRAIT_POSITIONS;
            }
            buttons.Add(chatButton);
            buttons.Add(puzzleButton);
        }
        else
        {
            if (GlobalData.Instance.IsLandscape)
            {
                positions = NON_TOURNAMENT_LANDSCAPE_POSITIONS;
            }
            else
            {
                positions = NON_TOURNAMENT_PORTRAIT_POSITIONS;
            }
            // Without tournaments the three-slot table is used; in portrait, war zone sits alone
            // at (0, 180) above chat and puzzle.
            buttons.Add(chatButton);
            buttons.Add(puzzleButton);
        }

        int len = buttons.Count;

        for(int i = 0; i < len; i++)
        {
            buttons[i].gameObject.SetActive(true);
			// positions[i] must exist for every shown button, and each branch's table has exactly
			// as many entries as that branch adds buttons.
			ViewUtils.SetPosition(buttons[i].transform, positions[i]);
        }
    }

    void Start()
    {
        UpdateWarZoneNotif();
        UpdateChatNotif();
        UpdatePuzzleNotif();
    }

    public void UpdateWarZoneNotif()
    {
        int warzoneCount = SQLiteConnection.Instance.GetGameRequestCount();
		
		// The badge appears only for a positive count; zero hides it and empties the text.
		if (warzoneCount > 0)
		{
			warZoneNotifIcon.SetActive (true);
			warZoneNotifText.text = warzoneCount + "";
		}
		else
		{
			warZoneNotifIcon.SetActive (false);
			warZoneNotifText.text = "";
		}
    }

    public void UpdateChatNotif()
    {
        int chatCount = SQLiteConnection.Instance.GetUnreadChatCount(0);

		if (chatCount > 0)
		{
			chatNotifIcon.SetActive (true);
			chatNotifText.text = chatCount + "";
		}
		else
		{
			chatNotifIcon.SetActive (false);
			chatNotifText.text = "";
		}
    }

    public void UpdatePuzzleNotif()
    {
        int puzzleCount = GameData.Instance.GetPuzzleRequestCount();

		if (puzzleCount > 0)
		{
			puzzleNotifIcon.SetActive (true);
			puzzleNotifText.text = puzzleCount + "";
		}
		else
		{
			puzzleNotifIcon.SetActive (false);
			puzzleNotifText.text = "";
		}
    }

    public void OnClickWarZone()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowWarZonePopup(MessageDataConstants.WarsListType.MyRunningWars, warZoneButton.gameObject);
        TrackingUtility.Instance.logEvent("WarZoneBtnClick","","");
    }

    public void OnClickChat()
    {
        AudioObject.Instance.PlayButtonClick();
		// Chat opens when an institution id above 0 is set, or else when the profile list query
		// returns at least one profile. Otherwise an information popup says there is no one to
		// chat with.
		if(GlobalData.Instance.CurrentInstitutionID > 0 || SQLiteConnection.Instance.GetUserProfilesList(GlobalData.Instance.CurrentInstitutionID, true, false).Count > 0)
		{
			BaseController.Instance.OpenChatWindow();
            TrackingUtility.Instance.logEvent("ChatBtnClick","","");
		}
		else
		{
			InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2,true);
			informationPopup.SetMessage("No Friends","You do not have any friends to chat with. Please make some friends by playing games and chat.","Okay");
			informationPopup.showPopup(0.0f);
		}
    }

    public void OnClickPuzzles()
    {
        AudioObject.Instance.PlayButtonClick();
        BaseController.Instance.ShowPuzzlePopup(MessageDataConstants.PuzzleListType.MyPuzzles, puzzleButton.gameObject);
        TrackingUtility.Instance.logEvent("PuzzleBtnClick","","");
    }

    public void OnClickTournament()
    {
        AudioObject.Instance.PlayButtonClick();
        // A tournament click requests the list through the base controller rather than opening a
        // popup directly.
        BaseController.Instance.TournamentListRequest();
    }
}
