/*
 * A vertical picker that centres one text row at a time. SetData fills the rows, reusing earlier
 * ones and making new ones from the template, then sizes them, works out the row geometry and
 * scrolls to the middle item. Each scroll event goes to OnValueChange, which snaps to the nearest
 * row once the drag settles. It then goes to setItemsView, which scales and fades rows by their
 * distance and reports the centred row once per move. Selecting a row's text scrolls that row to
 * the centre.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CommonLib;

public class SnapScroller : MonoBehaviour {

    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform itemsContainer;
    [SerializeField] private ScrollDisplayHolder scrollItem;

    /// <summary>
    /// Rows are kept across SetData calls. Only the first totalItems are in use, and the rest are
    /// hidden at the end of the next scroll-to.
    /// </summary>
    private List<ScrollDisplayHolder> childrenList = new List<ScrollDisplayHolder>();
    private float previousPos;
    private float itemHeight;
    private bool adjustPosition, isAnimating;
    private float startingPos;
    private float boundary;
    private float totalHeight;
    private int totalItems;
    private int direction = 1;
    private float xScaleFactor, yScaleFactor, alphaFactor;
    private string selectedItem = string.Empty;
    private Boolean sentSelectedItem = false;
    private float maxWidth;
    private SnapScrollerCallback dataChangeCallback;
    private CommonUtils.GenericCallbackWithData scrollPositionCallback;

    public delegate void SnapScrollerCallback(string selectedName, int selectedIndex);

    public void SetData(List<string> dataList, SnapScrollerCallback changeCallback, CommonUtils.GenericCallbackWithData scrollCallback = null, float scrollerWidth = 200) {
        dataChangeCallback = changeCallback;
        scrollPositionCallback = scrollCallback;

        var scrollViewCount = childrenList.Count;
        totalItems = dataList.Count;
        var itemsToAdd = dataList.Count - scrollViewCount;
        int i = 0, j = 0;
        // Reused rows get their new text first; rows beyond the new count stay active until
        // autoScrollToTheValue hides them.
        while (j < scrollViewCount && j < totalItems) {
            ScrollDisplayHolder item = childrenList[j];
            item.SetDisplayText(dataList[i], selectedValue);
            item.gameObject.SetActive(true);
            if (maxWidth < item.PreferredWidth + 30) {
                maxWidth = item.PreferredWidth + 30;
            }
            j++;
            i++;
        }

        int k = 0;
        // itemsToAdd is negative when the list shrank, so no rows are made.
        while (k < itemsToAdd) {
            ScrollDisplayHolder item = Instantiate(scrollItem);
            item.transform.SetParent(scrollItem.transform.parent, false);
            item.SetDisplayText(dataList[i], delegate(object selectedItem) {
                SelectValue(selectedItem + string.Empty);
            });
            item.gameObject.SetActive(true);
            childrenList.Add(item);
            // Rows get 30 units of padding, new and reused alike. maxWidth never shrinks between
            // calls.
            if (maxWidth < item.PreferredWidth + 30) {
                maxWidth = item.PreferredWidth + 30;
            }
            k++;
            i++;
        }

        maxWidth = scrollerWidth > maxWidth ? scrollerWidth : maxWidth;
        ViewUtils.SetWidth(transform, maxWidth);

        scrollViewCount = childrenList.Count;
        for (var m = 0; m < scrollViewCount; m++) {
            if (childrenList[m].gameObject.activeSelf) {
                ViewUtils.SetWidth(childrenList[m].transform, maxWidth);
            }
        }

        // Every row is taken to have the template's height.
        itemHeight = scrollItem.GetComponent<RectTransform>().sizeDelta.y;

        //position of the first element to be in the center
        startingPos = itemHeight * 0.5f;
        // startingPos is the container y that centres the first row, and boundary the one that
        // centres the last. With rows 40 high and 5 items they are 20 and 180, and totalHeight is
        // 160.
        boundary = totalItems * itemHeight - startingPos;
        totalHeight = boundary - startingPos;

        //xscalefactor is the amount to be added or removed depending on the position of the container
        xScaleFactor = 0.2f / (itemHeight * 2);
        // Example with rows 40 high: a row 80 units from the centre shows at width 0.8, height 1.1
        // and alpha 0.3.
        yScaleFactor = 0.1f / (itemHeight * 2);
        alphaFactor = 0.7f / (itemHeight * 2);

        // Middle item: 5 items gives index 2, 4 items gives index 1. An empty list has none, so
        // its rows are only hidden.
        var selectedIndex = totalItems / 2 + (totalItems % 2 - 1);
        if (totalItems > 0) {
            autoScrollToTheValue(selectedIndex);
        } else {
            clearAll();
        }
    }

    public void selectedValue(object value) {
        // Concatenation turns the object into its text, with null becoming an empty string.
        SelectValue(value + string.Empty);
    }

    public void SelectValue(string value) {
        // Only rows in use are searched and the first match wins; unknown text does nothing.
        for (var i = 0; i < totalItems; i++) {
            if (value.Equals(childrenList[i].Text)) {
                autoScrollToTheValue(i);
                break;
            }
        }
    }

    private void autoScrollToTheValue(int value) {
        var position = value * itemHeight;
        // The selection is recorded at once, and isAnimating keeps OnValueChange from snapping
        // while the tween runs.
        selectedItem = childrenList[value].Text;
        isAnimating = true;
        itemsContainer.DOLocalMoveY(startingPos + position, 0.5f).OnComplete(() => {
            var scrollViewCount = childrenList.Count;
            for (var i = totalItems; i < scrollViewCount; i++) {
                childrenList[i].gameObject.SetActive(false);
            }
            isAnimating = false;
        });
    }

    public void OnValueChange(Vector2 vector2) {
        // Measured from the first row's centred position, so row i is centred at i times
        // itemHeight.
        var containerYPos = itemsContainer.localPosition.y - startingPos;
        var changeInPosition = Mathf.Abs(containerYPos - previousPos);
        // A change of more than 1% of a row height counts as moving and lets the next centred row
        // be reported again.
        if (changeInPosition > itemHeight * 0.01f) {
            sentSelectedItem = false;
        }
        if (isAnimating == false) {
            // A snap happens on the first event after a move whose change is under 1% of a row,
            // that is, once the scroll has nearly stopped.
            if (adjustPosition && changeInPosition < itemHeight * 0.01f) {
                isAnimating = true;
                adjustPosition = false;
                scrollRect.StopMovement();
                previousPos = 0;
                var newPos = 0f;
                // Rounds to the nearest row. With rows 40 high, 95 has remainder 15 and goes to
                // 80, while 110 has remainder 30 and goes to 120; adding startingPos gives
                // container y 100 and 140.
                var remainder = containerYPos % itemHeight;
                if (remainder < itemHeight * 0.5f) {
                    newPos = containerYPos - remainder;
                } else {
                    newPos = containerYPos + itemHeight - remainder;
                }
                newPos = newPos + startingPos;
                // An overshoot of more than 10% of a row past the first or last row is pulled back
                // to that row.
                if (newPos < startingPos - (itemHeight * 0.1f)) {
                    newPos = startingPos;
                } else if (newPos > boundary + itemHeight * 0.1f) {
                    newPos = boundary;
                }
                itemsContainer.DOLocalMoveY(newPos, 0.5f).OnComplete(() => isAnimating = false);
            } else if (changeInPosition > itemHeight * 0.01f) {
                adjustPosition = true;
            }
        }
        previousPos = containerYPos;
        setItemsView(containerYPos);
    }

    public float MaxWidth { get { return maxWidth; } }

    private void setItemsView(float containerYPos) {
        for (var i = 0; i < totalItems; i++) {
            var itemYPos = i * itemHeight;
            var changeInPosition = Mathf.Abs(containerYPos - itemYPos);
            var widthScale = 1 - changeInPosition * xScaleFactor;
            var heightScale = 1 + changeInPosition * yScaleFactor;
            var alpha = 1 - changeInPosition * alphaFactor;
            childrenList[i].transform.localScale = new Vector3(widthScale, heightScale);
            childrenList[i].SetAlpha(alpha);

            // Alpha above 0.98 means the row is within about 6% of a row height of the centre. The
            // first such row is reported once, until movement resets sentSelectedItem.
            if (!sentSelectedItem && alpha > 0.98f) {
                sentSelectedItem = true;
                selectedItem = childrenList[i].Text;
                if (dataChangeCallback != null) {
                    dataChangeCallback(selectedItem, i);
                }
            }
        }

        if (scrollPositionCallback != null) {
            // 0 at the first item and 1 at the last; a single item is always at 0.
            float value = totalHeight > 0 ? (itemsContainer.localPosition.y - startingPos) / totalHeight : 0;
            scrollPositionCallback(value);
        }
    }

    public string SelectedItem { get { return selectedItem; } }

    private void clearAll() {
        // Hides every row, as SetData does for an empty list.
        var viewsAvailable = childrenList.Count;
        for (var i = 0; i < viewsAvailable; i++) {
            childrenList[i].gameObject.SetActive(false);
        }
    }
}
