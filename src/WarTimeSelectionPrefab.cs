/*
 * Builds the war time options from a time panel, an opponents row and an options panel, and keeps
 * a NewGameCreationRequest in step with them. SetData gives each part the shared request and
 * routes time changes to onTimeChange, which copies duration, increment and sub-variation into the
 * request's gameTemplate. When the opponents row changes the game type, onGameTypeChange reloads
 * the time panel for that type and tells the options panel whether play is against the computer.
 * Awake must run before SetData, because it creates the parts that SetData fills.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;

public class WarTimeSelectionPrefab : MonoBehaviour
{
	[SerializeField]private Transform scrollParent;
	[SerializeField]private OtherOptionsPanel otherOptionsPanel;
	private GameTypeData gameTypeData;
    private int opponentsTypeValue;
    private const int TIME_HEADER_HEIGHT = 50;
    private const int GAP_BETWEEN_ITEMS = 15;

    private TimeSelectionPanel timeSelectionPanel;
    private OpponentsSelectionRow opponentsSelectionRow;
    private NewGameCreationRequest gameCreationRequest;
    private BroadCastNewGameRequest broadcastGameRequest;
    private CommonUtils.GenericCallback gameTypeChangeCallback;
    private CommonUtils.GenericCallbackWithData durationChangeCallback;

	private void Awake()
	{
        // Both children go under scrollParent and are moved to the front in turn, so the opponents
        // row ends up first and the time panel second.
        timeSelectionPanel = PrefabHandler.Instance.getNewPrefab<TimeSelectionPanel>(scrollParent, true);
        timeSelectionPanel.transform.SetAsFirstSibling();
        opponentsSelectionRow = PrefabHandler.Instance.getNewPrefab<OpponentsSelectionRow>(scrollParent, true);
        opponentsSelectionRow.transform.SetAsFirstSibling();
	}
	public void SetData(GameTypeData data,int opponentsTypeIndex, List<GameTime> gameTimes,NewGameCreationRequest gameCreationRequest,BroadCastNewGameRequest broadCastNewGameRequest,
		CommonUtils.GenericCallbackWithData durationChangeCallback,CommonUtils.GenericCallbackWithData gameVariationChangeCallback,CommonUtils.GenericCallback gameTypeChangeCallback)
	{
		this.gameTypeData = data;
        this.gameCreationRequest = gameCreationRequest;
        this.broadcastGameRequest = broadCastNewGameRequest;
        // Each SetData starts the broadcast request with an empty group list.
        this.broadcastGameRequest.groupIds = new List<long>();
        this.gameTypeChangeCallback = gameTypeChangeCallback;
        this.durationChangeCallback = durationChangeCallback;

        string[] opponentsTypeParts = this.gameTypeData.opponentsType[opponentsTypeIndex].Split('_');
        opponentsTypeValue =  int.Parse(opponentsTypeParts[1]);

        timeSelectionPanel.SetData(gameTypeData, gameTimes, onTimeChange);
        otherOptionsPanel.SetData(gameTypeData.gameVariationList, this.gameCreationRequest, gameVariationChangeCallback);
        opponentsSelectionRow.SetData(this.gameCreationRequest, this.broadcastGameRequest, onGameTypeChange);
	}

    public void OpenOpponentsSelectionPopup()
    {
        opponentsSelectionRow.OnRightPanelClick();
    }

    private void onGameTypeChange()
    {
        // The game types are read back from the message stored in local storage under
        // "availableGameTypeData", not from the data given to SetData.
        AvailableGameTypesResponse availableGameTypes = SocketMessageParser.Instance.GetMessage<AvailableGameTypesResponse>(LocalStorageUtils.getStringValue("availableGameTypeData"));
        List<GameTypeData> gameTypeList = availableGameTypes.availableGameTypeData;
        int gameTypeCount = gameTypeList.Count;

        for (int j = 0; j < gameTypeCount; j++)
        {
            // Only the type matching the request's template is loaded, and ShowingView then writes
            // its current time into the request; if no type matches, the time panel keeps its old
            // lists.
            if (gameCreationRequest.gameTemplate.gameType == gameTypeList[j].gameType)
            {
                timeSelectionPanel.SetData(gameTypeList[j], availableGameTypes.availableGameTime, onTimeChange);
                timeSelectionPanel.ShowingView();
                break;
            }
        }
        otherOptionsPanel.VsComputer = opponentsSelectionRow.ComputerLevel>0;
        if(gameTypeChangeCallback!=null)
            gameTypeChangeCallback();
    }

    public void ShowingView()
    {
        timeSelectionPanel.ShowingView();
        opponentsSelectionRow.ShowingView();
        otherOptionsPanel.ShowingView();
    }

   

    private void onTimeChange(object timeValue)
	{
        gameCreationRequest.gameTemplate.duration = timeSelectionPanel.SelectedDuration;
        gameCreationRequest.gameTemplate.incrementTime = timeSelectionPanel.SelectedIncrement;
        gameCreationRequest.gameTemplate.gameSubVariation = timeSelectionPanel.SelectedSubVariation;
        // Only daily chess marks move time as considered.
        gameCreationRequest.gameTemplate.isMoveTimeConsidered = timeSelectionPanel.SelectedSubVariation == (int)MessageDataConstants.GameSubVariation.DailyChess;
        // Listeners get the time panel's label, e.g. "15 mins | 10 secs", after the request has
        // been updated.
        if (durationChangeCallback != null)
            durationChangeCallback(timeValue);
	}
    public BasePlayer SelectedSingleOpponent
    {
        get
        {
            return opponentsSelectionRow.SelectedSingleOpponent;
        }
    }
}
