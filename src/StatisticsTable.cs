/*
 * Fills a statistics panel's text cells from six counters and sets the panel's height. SetData
 * reads the counters and ratings from a per-format statistics message, shows the current rating in
 * the title and the highest rating in its own cell, and uses the taller height. SetTotalData takes
 * the six counters directly, uses a fixed title and uses the shorter height, as there is no rating
 * row to show. Both methods split the counters into totals, a white column and a black column in
 * the same way, and both store the chosen height in actualPanelHeight and panelHeight.
 */
using UnityEngine;
using UnityEngine.UI;
using Messages;

public class StatisticsTable : MonoBehaviour
{
	[SerializeField] RectTransform mySize;
	[SerializeField] RectTransform body;
	[SerializeField] RectTransform header;

	[SerializeField] Image arrow;

	[SerializeField] Text tableName;
	[SerializeField] Text totalPlayed;
	[SerializeField] Text totalWin;
	[SerializeField] Text totalLose;
	[SerializeField] Text totalDraw;

	[SerializeField] Text whitePlayed;
	[SerializeField] Text whiteWin;
	[SerializeField] Text whiteLose;
	[SerializeField] Text whiteDraw;

	[SerializeField] Text blackPlayed;
	[SerializeField] Text blackWin;
	[SerializeField] Text blackLose;
	[SerializeField] Text blackDraw;

	[SerializeField] Text highestRating;

	/// <summary>
	/// The two heights differ by 60 units. In both cases the body is sized to the chosen height
	/// minus the header's height.
	/// </summary>
	private const int PANEL_HEIGHT_WITH_RATING = 375;
	private const int PANEL_HEIGHT_WITHOUT_RATING = 315;

	private int actualPanelHeight;
	private ValueConstants.AnimationDirection animateDirection;
	private float panelHeight;
	private float moveDuration = 0.2f;

	public void SetData (GameFormatStatistics statistics, string formatName)
	{
		WinRatioStatistics stat = statistics.winRatio;

		// The title is the format name followed by the current rating in parentheses. For example,
		// a rating of 1500 gives "name (1500)".
		tableName.text = formatName + " " + "(" + statistics.currentRating + ")";

		// The totals add up the six counters. For example, ww=3, wb=2, lw=1, lb=0, dw=1 and db=1
		// show 8 played, 5 won, 1 lost and 2 drawn.
		totalPlayed.text = "" + (stat.ww + stat.wb + stat.lw + stat.lb + stat.dw + stat.db);
		totalWin.text = "" + (stat.ww + stat.wb);
		totalLose.text = "" + (stat.lw + stat.lb);
		totalDraw.text = "" + (stat.dw + stat.db);

		// The white column uses ww, lw and dw, and the black column uses wb, lb and db. Because of
		// this, the two column totals always add up to the overall played count.
		whitePlayed.text = "" + (stat.ww + stat.lw + stat.dw);
		whiteWin.text = "" + stat.ww;
		whiteLose.text = "" + stat.lw;
		whiteDraw.text = "" + stat.dw;

		blackPlayed.text = "" + (stat.wb + stat.lb + stat.db);
		blackWin.text = "" + stat.wb;
		blackLose.text = "" + stat.lb;
		blackDraw.text = "" + stat.db;

		highestRating.text = "" + statistics.highestRating;

		// Unlike SetTotalData, this method resizes only the body, so mySize keeps whatever height
		// it already had.
		panelHeight = actualPanelHeight = PANEL_HEIGHT_WITH_RATING;
		ViewUtils.SetHeight (body, PANEL_HEIGHT_WITH_RATING - header.sizeDelta.y);
	}

	public void SetTotalData (int ww, int wb, int lw, int lb, int dw, int db)
	{
		tableName.text = "All Time";

		totalPlayed.text = "" + (ww + wb + lw + lb + dw + db);
		totalWin.text = "" + (ww + wb);
		totalLose.text = "" + (lw + lb);
		totalDraw.text = "" + (dw + db);

		whitePlayed.text = "" + (ww + lw + dw);
		whiteWin.text = "" + ww;
		whiteLose.text = "" + lw;
		whiteDraw.text = "" + dw;

		blackPlayed.text = "" + (wb + lb + db);
		blackWin.text = "" + wb;
		blackLose.text = "" + lb;
		blackDraw.text = "" + db;

		panelHeight = actualPanelHeight = PANEL_HEIGHT_WITHOUT_RATING;
		// The outer rect gets the full height, and the body gets what is left below the header.
		// For example, a 60-unit header leaves 255.
		ViewUtils.SetHeight (mySize, PANEL_HEIGHT_WITHOUT_RATING);
		ViewUtils.SetHeight (body, PANEL_HEIGHT_WITHOUT_RATING - header.sizeDelta.y);
	}

	public void OnHeaderClick()
	{
	}
}
