/*
 * Lets the player pick a game time from three kinds, daily, live and custom, each with its own
 * snap scroller. Awake creates the scrollers and sets the panel positions. SetData builds the
 * label lists from the server's GameTime entries and fixed custom ranges, and Start wires the time
 * type scroller. Scrolling that scroller slides the three panels vertically. Every selection
 * change runs onTimeSelectionChange, which turns the chosen label back into a duration, increment
 * and sub-variation and passes the label to the callback.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class TimeSelectionPanel : MonoBehaviour
{

	[SerializeField]private RectTransform timeTypeScrollParent, liveChessScrollParent,dailyChessScrollParent,customChessScrollParent,liveChessPanel,dailyChessPanel,customChessPanel;
	[SerializeField]private Transform timeTypeScrollHolder,timeValueScrollHolder;
	private SnapScroller timeTypeScroller,liveChessScroller,dailyChessScroller,customDurationScroller, customIncrementScroller;
	private float timePanelHeight,liveChessYPos,dailyChessYPos,customChessYPos;
	/// <summary>
	/// Order matters: index 0 daily, 1 live, 2 custom, matching onTimeSelectionChange and the
	/// panels from top to bottom.
	/// </summary>
	private List<string> timeTypeList = new List<string>{"Daily Chess", "Live Chess", "Custom Time"};
	private List<string> liveTimeList = new List<string>();
	private List<string> dailyTimeList = new List<string>();
	private List<string> customDurationList = new List<string>();
	private List<string> customIncrementList = new List<string>();
	private const string MIN = " min";
	private const string SEC = " sec";
	private  GameTypeData  gameTypeData;
	private List<GameTime> gameTimeList;
	private string selectedTimeType = string.Empty;
	private int selectedTimeTypeIndex=0;
	private long selectedDuration=0,selectedIncrement=0;
	private int selectedSubVariation=0;
	private CommonUtils.GenericCallbackWithData onTimeChangeCallback;

	private void Awake()
	{
		// if daily game not enabled then adjust x pos of both time panel
		ABFeatures abFeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures>();
		if(abFeatures.dailyGameEnabled)
		{
			ViewUtils.SetXPos(timeTypeScrollHolder, -175);
			ViewUtils.SetXPos(timeValueScrollHolder, 125);
		}
		else
		{

			ViewUtils.SetXPos(timeTypeScrollHolder, -500);
			ViewUtils.SetXPos(timeValueScrollHolder, 0);
		}
		// Daily sits one panel height above live and custom one below; the scroll offset moves all
		// three together.
		timePanelHeight = liveChessPanel.sizeDelta.y;
		dailyChessYPos=timePanelHeight;
		liveChessYPos=0;
		customChessYPos=-timePanelHeight;
		timeTypeScroller = PrefabHandler.Instance.getNewPrefab<SnapScroller>(timeTypeScrollParent,true);
		liveChessScroller= PrefabHandler.Instance.getNewPrefab<SnapScroller>(liveChessScrollParent,true);
		dailyChessScroller= PrefabHandler.Instance.getNewPrefab<SnapScroller>(dailyChessScrollParent,true);
		// Both custom scrollers share one parent; SetData later shifts them to x -70 and 70 so
		// they sit side by side.
		customDurationScroller =  PrefabHandler.Instance.getNewPrefab<SnapScroller>(customChessScrollParent,true);
		customIncrementScroller =  PrefabHandler.Instance.getNewPrefab<SnapScroller>(customChessScrollParent,true);
	}


	private void Start()
	{
		// Choosing a type records its index and reports whatever time is already selected in that
		// type's scroller.
		timeTypeScroller.SetData(timeTypeList, (String selectedItem, int selectedIndex)=>{
			selectedTimeType = selectedItem;
			selectedTimeTypeIndex = timeTypeList.IndexOf(selectedTimeType);
			onTimeSelectionChange();
		}, (scrollPosition)=>{
			// set y pos for all panels
			float currentPos = (float)scrollPosition;
			// The scroll position is read as 0 to 1, with the last 3% at each end snapped to the
			// end.
			if(currentPos<0.03f) 
				currentPos=0;
			else if(currentPos>0.97f) 
				currentPos=1;
			// Maps 0..1 to -height..+height. With height 200, 0 gives -200, putting daily at 0 and
			// live at -200; 0.5 keeps live at 0; 1 puts custom at 0.
			currentPos = (currentPos*2-1)*timePanelHeight;
			float liveYPos = liveChessYPos+currentPos;
			float dailyYPos = dailyChessYPos+currentPos;
			float customYPos = customChessYPos+currentPos;

            ViewUtils.SetYPos (liveChessPanel, liveYPos);
			ViewUtils.SetYPos (dailyChessPanel, dailyYPos);
			ViewUtils.SetYPos (customChessPanel, customYPos);
			// A panel stays active only within 95% of a panel height of the centre, e.g. |y| < 190
			// for height 200, so once settled only the centred panel shows.
			float hideShowRefPos=timePanelHeight*0.95f;
			liveChessPanel.gameObject.SetActive(liveYPos>-hideShowRefPos && liveYPos<hideShowRefPos);
			dailyChessPanel.gameObject.SetActive(dailyYPos>-hideShowRefPos && dailyYPos<hideShowRefPos);
			customChessPanel.gameObject.SetActive(customYPos>-hideShowRefPos && customYPos<hideShowRefPos);
		},timeTypeScrollParent.sizeDelta.x);
	}


	/// <summary>
	/// Can be called again for another game type: all four lists are cleared and rebuilt and the
	/// scrollers get the new lists.
	/// </summary>
	public void SetData(GameTypeData gameTypeData,List<GameTime> gameTimeList, CommonUtils.GenericCallbackWithData timeChangeCallback)
	{
		this.gameTypeData = gameTypeData;
		this.gameTimeList = gameTimeList;
		this.onTimeChangeCallback = timeChangeCallback;
		List<int> gameSubVariations = this.gameTypeData.gameSubVariationList;
		int subVariationCount = gameSubVariations.Count;
		int gameTimeLength = this.gameTimeList.Count;
		liveTimeList.Clear();
		dailyTimeList.Clear();
		customDurationList.Clear();
		customIncrementList.Clear();

		// This walk order (sub-variation list, then gameTimeList, then each duration) must match
		// handleTimeSelection, which finds the chosen entry by counting in the same order.
		for(int i=0;i<subVariationCount;i++)
		{
			int gameSubVariation = gameSubVariations[i];
			for(int j=0;j<gameTimeLength;j++)
			{
				GameTime gameTime = this.gameTimeList[j];
				if(gameTime.gameSubVariation != gameSubVariation)
					continue;
				
				int durationLength = gameTime.durationList.Count;
				for(int k=0;k < durationLength;k++)
				{
					long duration = gameTime.durationList[k];
					// incrementList is read at the same index, so it needs at least as many
					// entries as durationList.
					long increment = gameTime.incrementList[k];
                    string timeVal = string.Empty;
					if(gameSubVariation==(int)MessageDataConstants.GameSubVariation.DailyChess)
					{
						// Daily chess durations are milliseconds turned into whole days.
						// 172800000 gives "2 Days".
						duration = duration/1000/60/60/24;
						timeVal = duration+" Day"+(duration>1?"s":string.Empty);
						dailyTimeList.Add(timeVal);
					}
					else
					{
						// Other sub-variations go to the live list as minutes plus any increment
						// in seconds: 180000 and 2000 give "3 mins | 2 sec".
						duration = duration/1000/60;
						timeVal = duration+MIN + (duration>1?"s":string.Empty);
						if(increment>0)
							timeVal += " | "+increment/1000+SEC;
						liveTimeList.Add(timeVal);
					}
				}

			}
		}
		int minCustomDuration,maxCustomDuration,minCustomIncrement,maxCustomIncrement;
		// Game type 1 gets durations of 1 to 60 min and increments of 0 to 60 sec; any other type
		// gets 15 to 120 min and 10 to 120 sec.
		if(this.gameTypeData.gameType == 1)
        {
			minCustomDuration = 1;
            maxCustomIncrement = 60;
            minCustomIncrement = 0;
			maxCustomDuration = 60;
        }
        else
        {
			minCustomDuration = 15;
			maxCustomIncrement = 120;
			minCustomIncrement = 10;
			maxCustomDuration = 120;
        }
			
		for(int i=minCustomDuration;i<=maxCustomDuration;i++)
		{
			// Labels keep the number first, e.g. "15 mins" or "1 sec", which
			// handleCustomTimeSelection relies on when parsing them back.
			customDurationList.Add(i+MIN + (i>1?"s":""));
		}
		for(int i=minCustomIncrement;i<=maxCustomIncrement;i++)
		{
			customIncrementList.Add(i+SEC + (i>1?"s":""));
		}
		liveChessScroller.SetData(liveTimeList, (string selectedItem, int selectedIndex)=>{
			onTimeSelectionChange();
        }, null ,liveChessScrollParent.sizeDelta.x);
		dailyChessScroller.SetData(dailyTimeList, (string selectedItem, int selectedIndex)=>{
			onTimeSelectionChange();
		},null ,dailyChessScrollParent.sizeDelta.x);
		customDurationScroller.SetData(customDurationList, (string selectedItem, int selectedIndex)=>{
			onTimeSelectionChange();
		},null ,150);
		customIncrementScroller.SetData(customIncrementList, (string selectedItem, int selectedIndex)=>{
			onTimeSelectionChange();
		},null ,150);

		ViewUtils.SetXPos(customDurationScroller.transform,-70);
		ViewUtils.SetXPos(customIncrementScroller.transform,70);
	}
	public void ShowingView()
	{
		// Re-reports the current selection so the callback holds it when the view is shown.
		onTimeSelectionChange();
	}

	private void onTimeSelectionChange()
	{
		switch(selectedTimeTypeIndex)
		{
		// The label is turned back into its list position; with duplicate labels IndexOf returns
		// the first, and a missing label gives -1, which matches no entry.
		case 0: handleTimeSelection(dailyTimeList.IndexOf(dailyChessScroller.SelectedItem),dailyChessScroller.SelectedItem,true);break;
		case 1: handleTimeSelection(liveTimeList.IndexOf(liveChessScroller.SelectedItem),liveChessScroller.SelectedItem,false);break;
		case 2: handleCustomTimeSelection();break;
		}
	}
	/// <summary>
	/// Counts entries in SetData's order, skipping daily sub-variations for live or the rest for
	/// daily, so the count lines up with the shown list. A match stores the raw millisecond values
	/// and the sub-variation; with no match nothing is stored or reported.
	/// </summary>
	private void handleTimeSelection(int selectedTimeIndex,string selectedTimeText,bool isDailyChess)
	{
		int timeIndex = 0;
		List<int> gameSubVariations = gameTypeData.gameSubVariationList;
		int subVariationCount = gameSubVariations.Count;
		int gameTimeLength = gameTimeList.Count;
		for(int i=0;i<subVariationCount;i++)
		{
			int gameSubVariation = gameSubVariations[i];
			if(isDailyChess && gameSubVariation!=(int)MessageDataConstants.GameSubVariation.DailyChess || !isDailyChess && gameSubVariation==(int)MessageDataConstants.GameSubVariation.DailyChess)
				continue;
			for(int j=0;j<gameTimeLength;j++)
			{
				GameTime gameTime = gameTimeList[j];
				if(gameTime.gameSubVariation != gameSubVariation)
					continue;
				
				int durationLength = gameTime.durationList.Count;
				for(int k=0;k < durationLength;k++)
				{
					long duration = gameTime.durationList[k];
					long increment = gameTime.incrementList[k];
					if(timeIndex == selectedTimeIndex)
					{
						selectedDuration = duration;
						selectedIncrement = increment;
						selectedSubVariation = gameSubVariation;
						if(onTimeChangeCallback!=null)
							onTimeChangeCallback(selectedTimeText);
						return;
					}
					timeIndex++;
				}

			}
		}
	}
	private void handleCustomTimeSelection()
	{
		
		string durationText = customDurationScroller.SelectedItem;
		string incrementText = customIncrementScroller.SelectedItem;
		int minIndex = durationText.IndexOf(MIN);
		int secIndex = incrementText.IndexOf (SEC);
		 // The number before " min" or " sec" is parsed: "15 mins" gives 900000 ms and "10 secs"
		 // gives 10000 ms.
		 selectedDuration = int.Parse(durationText.Substring(0, minIndex))*60000L;
		 selectedIncrement = int.Parse (incrementText.Substring(0, secIndex))*1000;
		// Sorts the custom duration into a sub-variation: up to 5 min is bullet, up to 10 blitz,
		// under 60 rapid, under a day classic. With at most 120 min, daily chess is never reached
		// here.
		if(selectedDuration<=5*60*1000)
		{
			selectedSubVariation = (int)MessageDataConstants.GameSubVariation.Bullet;
		}
		else if(selectedDuration<=10*60*1000)
		{
			selectedSubVariation = (int)MessageDataConstants.GameSubVariation.Blitz;
		}
		else if(selectedDuration<60*60*1000)
		{
			// 15 mins (900000 ms) lands here; exactly 60 mins (3600000) fails the strict < and
			// becomes Classic.
			selectedSubVariation = (int)MessageDataConstants.GameSubVariation.Rapid;
		}
		else if(selectedDuration<24*60*60*1000)
		{
			selectedSubVariation = (int)MessageDataConstants.GameSubVariation.Classic;
		}
		else
		{
			selectedSubVariation = (int)MessageDataConstants.GameSubVariation.DailyChess;
		}
		if(onTimeChangeCallback!=null)
		{
			// The label is the duration alone when the increment is 0, e.g. "15 mins", otherwise
			// "15 mins | 10 secs".
			string item = durationText;
			if(selectedIncrement>0)
			{
				item += " | "+incrementText;
			}
			onTimeChangeCallback(item);
		}
	}

	/// <summary>
	/// Milliseconds, taken raw from the server list or derived from the custom minutes.
	/// </summary>
	public long SelectedDuration
	{
		get
		{
			return selectedDuration;
		}
	}

	public long SelectedIncrement
	{
		get
		{
			return selectedIncrement;
		}
	}

	public int SelectedSubVariation
	{
		get{
			return selectedSubVariation;
		}
	}

		

}
