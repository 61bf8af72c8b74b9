/*
 * Collects the rated, color, rating-range and game-variation choices for a new game and writes
 * each one straight into the NewGameCreationRequest handed to SetData. SetData must run before
 * ShowingView or any click handler, because they all write to that request. Awake also builds the
 * rating switch, and its callback writes to the same request. Rating and variation choices are
 * picked from RangeSelectionPopup lists, and the chosen label text is parsed back into numbers.
 * Turning rating on forces the random color and locks the other two toggles behind colorHider.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CommonLib;
using Messages;

public class OtherOptionsPanel : MonoBehaviour
{
	[SerializeField]
	private Text				minRatingText;
	[SerializeField]
	private Text				maxRatingText;
	[SerializeField]
	private Text				myRatingText;
	[SerializeField]
	private Text				gameTypeText1;
	[SerializeField]
	private Text				gameTypeText2;
	[SerializeField]
	private Transform			onOffSwitchHolder;
	[SerializeField]
	private Toggle				randomColor;
	[SerializeField]
	private Toggle				whiteColor;
	[SerializeField]
	private Toggle				blackColor;
	[SerializeField]
	private Image				colorHider;
	[SerializeField]
	private GameObject			ratingHider;
	[SerializeField]
	private GameObject			ratedAndColorSelectionRow;
	[SerializeField]
	private GameObject			ratingRangeAndGameTypeRow;
	[SerializeField]
	private GameObject			withoutRatingGameTypeRow;

	/// <summary>
	/// Display names for the variation ids passed to SetData, in the given order; the game type
	/// popup lists these and the first one is the default.
	/// </summary>
	private List<string>		gameVariationList = new List<string>();
	private NewGameCreationRequest	gameCreationRequest;
	private OnOffSwitch			ratingOnOffSwitch;
	/// <summary>
	/// Panel heights chosen by IsRatedView: the smaller when only the standalone game-type row
	/// shows, the larger when the rating range row shows instead.
	/// </summary>
	private const int			WITHOUT_RATING_HEIGHT = 226;
	private const int			WITH_RATING_HEIGHT = 264;
	/// <summary>
	/// Called with the variation name every time setGameVariation runs, including the default that
	/// SetData sets.
	/// </summary>
	private CommonUtils.GenericCallbackWithData gameVariationChangeCallback;
	/// <summary>
	/// Follows the switch; the switch callback and ShowingView copy it into the request.
	/// </summary>
	private bool				isRatedGame;

	private void Awake()
	{
		// The switch is created under onOffSwitchHolder. Its callback is the only place a rated
		// game is turned off, which unlocks white and black and hides colorHider.
		ratingOnOffSwitch = PrefabHandler.Instance.getNewPrefab<OnOffSwitch>(onOffSwitchHolder);
		ratingOnOffSwitch.SetChangeCallback((bool isOn) =>
			{
				if (isOn)
				{
					selectedRatedGame();
				}
				else
				{
					isRatedGame								= false;
					whiteColor.interactable					= true;
					blackColor.interactable					= true;
					colorHider.gameObject.SetActive(false);
				}
				gameCreationRequest.isRated 				= isRatedGame;
			});
	}

	public void SetData(List<int> gameVariations, NewGameCreationRequest gameCreationRequest, CommonUtils.GenericCallbackWithData variationChangeCallback)
	{
		this.gameCreationRequest						= gameCreationRequest;
		this.gameVariationChangeCallback				= variationChangeCallback;
		gameVariationList.Clear();
		int gameVariationCount							= gameVariations.Count;
		for(int i = 0; i < gameVariationCount; i++)
		{
			// Variation ids are 1-based, so id 1 reads GAME_VARIATIONS_LIST[0]. An id of 0 or past
			// the list's end makes the index throw, and gameVariations must hold at least one id
			// for the default below.
			gameVariationList.Add(ValueConstants.GAME_VARIATIONS_LIST[gameVariations[i] - 1]);
		}

		// Every new request starts in the short layout, with the rating range row hidden and the
		// variation shown in the other row.
		IsRatedView										= false;
		ratingHider.SetActive(false);
		ratingOnOffSwitch.SetState(true, true);
		// The default range is 200 below and 200 above. The setters drop the sign, so both
		// minRating and maxRating store 200.
		setMinRating("-" + 200);
		setMaxRating("+" + 200);
		setGameVariation(gameVariationList[0]);
	}

	/// <summary>
	/// Setting true covers the switch with ratingHider, whose click explains why, and turns the
	/// switch off. Setting false uncovers the switch and turns it on. There is no getter.
	/// </summary>
	public bool VsComputer
	{
		set
		{
			ratingHider.SetActive(value);
			ratingOnOffSwitch.SetState(!value, true);
		}
	}

	private bool IsRatedView
	{
		set
		{
			int panelHeight									= 0;
			if(value)
			{
				panelHeight									= WITH_RATING_HEIGHT;
				ratingRangeAndGameTypeRow.SetActive(true);
				withoutRatingGameTypeRow.SetActive(false);
			}
			else
			{
				panelHeight									= WITHOUT_RATING_HEIGHT;
				ratingRangeAndGameTypeRow.SetActive(false);
				withoutRatingGameTypeRow.SetActive(true);
			}
			ViewUtils.SetHeight(transform, panelHeight);
		}
	}

	/// <summary>
	/// Rebuilds the request fields from what the panel shows: both rating labels, the variation
	/// label, the color toggles and isRatedGame.
	/// </summary>
	public void ShowingView()
	{
		setMinRating(minRatingText.text);
		setMaxRating(maxRatingText.text);
		setGameVariation(gameTypeText1.text);
		// The toggles are checked in this order, so random wins if more than one is on. If none is
		// on, colorPreference keeps its earlier value.
		if(randomColor.isOn)
		{
			BothSelected();
		}
		else if(whiteColor.isOn)
		{
			WhiteSelected();
		}
		else if(blackColor.isOn)
		{
			BlackSelected();
		}
		gameCreationRequest.isRated							= isRatedGame; 
	}

	private void selectedRatedGame()
	{
		isRatedGame											= true;
		if(gameCreationRequest != null)
		{
			gameCreationRequest.isRated						= isRatedGame;
		}
		// colorSelected turns random on and locks it. The next two lines lock white and black as
		// well, so all three stay locked until rating is switched off.
		colorSelected(randomColor);
		whiteColor.interactable								= false;
		blackColor.interactable								= false;
		colorHider.gameObject.SetActive(true);
	} 

	public void ClickedOnColorHider()
	{
		InformationPopup popup								= PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
		popup.SetMessage("Rated Game", "You cannot choose your own color with a Rated Game.", "Okay");
		popup.showPopup();
	}

	public void ClickedOnRatingHider()
	{
		InformationPopup popup								= PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
		popup.SetMessage("Unrated Game", "You cannot play a rated game against Computer.", "Okay");
		popup.showPopup();
	}
	
	/// <summary>
	/// The preference is written even when this toggle is off. The swap through colorSelected only
	/// happens for a toggle that is on and still interactable.
	/// </summary>
	public void BothSelected()
	{
		gameCreationRequest.colorPreference 				= 3;
		if(randomColor.isOn && randomColor.interactable)
		{
			colorSelected(randomColor);
		}
	}

	public void WhiteSelected()
	{
		gameCreationRequest.colorPreference 				= 1;
		if(whiteColor.isOn && whiteColor.interactable)
		{
			colorSelected(whiteColor);
		}
	}

	public void BlackSelected()
	{
		gameCreationRequest.colorPreference 				= 2;
		if(blackColor.isOn && blackColor.interactable)
		{
			colorSelected(blackColor);
		}
	}




	/// <summary>
	/// Makes the three toggles act as one group: all are turned off and unlocked, then only the
	/// chosen one is turned on and locked so it cannot be clicked off. It is locked before it is
	/// turned on, and the Selected handlers skip colorSelected for a locked toggle.
	/// </summary>
	private void colorSelected(Toggle selected)
	{
		randomColor.isOn									= false;
		whiteColor.isOn										= false;
		blackColor.isOn										= false;
		randomColor.interactable							= true;
		whiteColor.interactable								= true;
		blackColor.interactable								= true;
		selected.interactable								= false;
		selected.isOn										= true;
	}

	public void OnGameTypeClick()
	{
		RangeSelectionPopup popup							= PrefabHandler.Instance.getNewPrefab<RangeSelectionPopup>(PopupLayer.Instance.Layer2);
		// The popup preselects the current label, and the chosen name is applied only when its
		// Okay is pressed.
		popup.SetData("Game Type", gameTypeText1.text, gameVariationList, (selectedItem, selectedIndex) =>
		{
			setGameVariation(selectedItem);
		});
		popup.showPopup();
	}

	public void OnMinRatingClick()
	{
		showRatingSelectionPopup(true);
	}

	public void OnMaxRatingClick()
	{
		showRatingSelectionPopup(false);
	}

	private void showRatingSelectionPopup(bool isMinRating)
	{
		// Starts with the maximum settings and switches all three values for the minimum.
		Text textBox										= maxRatingText;
		string symbol										= "+";
		string headerText									= "Maximum Rating";
		if(isMinRating)
		{
			textBox											= minRatingText;
			symbol											= "-";
			headerText										= "Minimum Rating";
		}

		// Choices come from the stored ABFeatures ratingRange. A negative entry becomes "No Limit"
		// and any other gets the sign, so 100 becomes "+100" for max or "-100" for min.
		ABFeatures abFeatures								= GlobalData.Instance.GetStoredSocketMessage<ABFeatures>();
		List<string> ratingList								= new List<string>();
		int rangeCount										= abFeatures.ratingRange.Count;
		for(int i = 0; i < rangeCount; i++)
		{
			if(abFeatures.ratingRange[i] < 0)
			{
				ratingList.Add("No Limit");
			}
			else
			{
				ratingList.Add(symbol + abFeatures.ratingRange[i]);
			}
		}

		string currentString								= textBox.text;
		// A label of "-" means no limit, so the popup is told to preselect "No Limit".
		if("-".Equals(currentString))
		{
			currentString = "No Limit";
		}

		RangeSelectionPopup popup							= PrefabHandler.Instance.getNewPrefab<RangeSelectionPopup>(PopupLayer.Instance.Layer2);
		popup.SetData(headerText, currentString, ratingList, (selectedItem, selectedIndex) =>
		{
			string newString								= string.Empty;
			// "No Limit" is stored back as "-", which the setters turn into -1.
			if(selectedItem.Equals("No Limit"))
			{
				newString									= "-";
			}
			else
			{
				newString 									= selectedItem;
			}
			if(isMinRating)
			{
				setMinRating(newString);
			}
			else
			{
				setMaxRating(newString);
			}
		});
		popup.showPopup();
	}

	/// <summary>
	/// The label is either "-", stored as -1, or a sign followed by digits. The first character is
	/// dropped and the rest parsed, so "-150" stores 150. Text of any other shape makes int.Parse
	/// throw.
	/// </summary>
	private void setMinRating(string ratingText)
	{
		minRatingText.text									= ratingText;
		int minRating										= -1;
		if(!"-".Equals(ratingText))
		{
			minRating										= int.Parse(ratingText.Substring(1));
		}
		gameCreationRequest.minRating						= minRating;
	}

	/// <summary>
	/// Same label format as setMinRating; "+300" stores 300 and "-" stores -1.
	/// </summary>
	private void setMaxRating(string ratingText)
	{
		maxRatingText.text									= ratingText;
		int maxRating										= -1;
		if(!"-".Equals(ratingText))
		{
			maxRating										= int.Parse(ratingText.Substring(1));
		}
		gameCreationRequest.maxRating						= maxRating;
	}

	private void setGameVariation(string variationString)
	{
		// Both game-type labels are kept equal, because ShowingView and the game type popup only
		// read gameTypeText1.
		gameTypeText1.text		  							= gameTypeText2.text = variationString;
		// Stored as the variation id given to SetData, the name's 1-based place in
		// GAME_VARIATIONS_LIST; an unknown string becomes 0 because IndexOf returns -1.
		gameCreationRequest.gameTemplate.gameVariation  	= ValueConstants.GAME_VARIATIONS_LIST.IndexOf(variationString) + 1;
		if(gameVariationChangeCallback != null)
		{
			gameVariationChangeCallback(variationString);
		}
	}
}
