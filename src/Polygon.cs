/*
 * Writes labels and vertex distances into a UIPolygon chart, either as given or as current over
 * maximum values. Each SetData reads as many entries from its lists as there are label texts, so
 * every list must be at least that long. Start nudges the outer width after a short delay.
 */
using System.Collections.Generic;
using CommonLib;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Polygon : MonoBehaviour {

	[SerializeField] private RectTransform outerPolygon;
	[SerializeField] private UIPolygon polygon;
	[SerializeField] private List<Text> vertexTextList;

	private void Start () {
		// After 0.01 s the width is reduced by half a unit and restored, which raises a size
		// change on the RectTransform while leaving its final size as it was.
		Scene0Controller.Instance.CallAfterDelay (0.01f, () => {
			Vector2 size = outerPolygon.sizeDelta;
			size.x -= 0.5f;
			outerPolygon.sizeDelta = size;
			size.x += 0.5f;
			outerPolygon.sizeDelta = size;
		});
	}

	public void SetData (List<string> vertexNames, List<float> vertexMaxValue, List<float> vertexCurrValue) {
		int size = vertexTextList.Count;
		for (int index = 0; index < size; index++) {
			vertexTextList[index].text = vertexNames[index];
			// For example, a current value of 30 with a maximum of 120 gives a distance of 0.25.
			polygon.VerticesDistances[index] = vertexCurrValue[index] / vertexMaxValue[index];
		}
	}

	public void SetData (List<string> vertexNames, List<float> vertexValues) {
		int size = vertexTextList.Count;
		for (int index = 0; index < size; index++) {
			vertexTextList[index].text = vertexNames[index];
			polygon.VerticesDistances[index] = vertexValues[index];
		}
	}

	public int GetDisplayCount {
		get {
			// One less than the length of the distances array.
			return polygon.VerticesDistances.Length - 1;
		}
	}
}
