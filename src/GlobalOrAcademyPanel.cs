/*
 * Fills a polygon chart with one vertex per game format, labelled with the format name and the
 * all-time rating, placed at the player's score ratio in that format. The chart is created in
 * Awake, so SetData must come after it. OnMoreClick passes true to the caller's callback to ask
 * for the full statistics.
 */
using System.Collections.Generic;
using CommonLib;
using Messages;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class GlobalOrAcademyPanel : MonoBehaviour {

	[SerializeField] private GameObject globalImage, academyImage;
	[SerializeField] private Transform polygonHolder;
	[SerializeField] private Text institutionName;

	private Polygon polygon;
	private ProfileInfoResponse profileData;
	private CommonUtils.GenericCallbackWithData moreClickCallback;

	private void Awake () {
		polygon = PrefabHandler.Instance.getNewPrefab<Polygon> (polygonHolder);
	}

	public void SetData (ProfileInfoResponse profileData, CommonUtils.GenericCallbackWithData moreClickCallback) {
		this.profileData = profileData;
		this.moreClickCallback = moreClickCallback;

		List<GameFormatStatistics> academyStatistics = profileData.academyStatistics;
		ABFeatures abfeatures = GlobalData.Instance.GetStoredSocketMessage<ABFeatures> ();

		List<string> vertexNameList = new List<string> ();
		List<float> vertexValueList = new List<float> ();
		int academyStatisticsLength = academyStatistics.Count;
		// Formats are 1-based, so position gfIndex looks for the entry whose gameFormat is gfIndex
		// + 1; the entries may be in any order, and a format with no entry adds no vertex.
		for (int gfIndex = 0; gfIndex < academyStatisticsLength; gfIndex++) {
			WinRatioStatistics winRatio = null;
			for (int index = 0; index < academyStatisticsLength; index++) {
				if ((gfIndex + 1) == academyStatistics[index].winRatio.gameFormat) {
					winRatio = academyStatistics[index].winRatio;
					break;
				}
			}
			if (winRatio != null) {
				vertexNameList.Add (abfeatures.gameFormatList[gfIndex] + "\n(" + profileData.allTimeRatingList[gfIndex] + ")");
				// A draw scores half: ww 3, wb 2, lw 2, lb 1, dw 1, db 1 gives 6 out of 10, or
				// 0.6.
				int total = winRatio.ww + winRatio.wb + winRatio.lw + winRatio.lb + winRatio.dw + winRatio.db;
				float win = winRatio.ww + winRatio.wb + (winRatio.dw + winRatio.db) * 0.5f;
				if (total > 0 && win > 0) {
					vertexValueList.Add (win / total);
				} else {
					// With no games or no score the vertex is put at 0.05 rather than 0, a little
					// off the centre.
					vertexValueList.Add (0.05f);
				}
			}
		}
		polygon.SetData (vertexNameList, vertexValueList);
	}

	/// <summary>
	/// Taken from the chart; ProfileViewPopUp uses it to decide how many statistics tables to
	/// toggle.
	/// </summary>
	public int GetDisplayCount {
		get {
			return polygon.GetDisplayCount;
		}
	}

	public void OnMoreClick () {
		AudioObject.Instance.PlayButtonClick ();
		if (moreClickCallback != null) {
			moreClickCallback (true);
		}
	}
}
