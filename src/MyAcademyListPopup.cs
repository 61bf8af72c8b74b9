/*
 * Lists the user's institutions in a popup that reuses a pool of AcademyView rows. showPopup reads
 * the stored MyInstitutionsResponse, then fills and shows a row for each entry. It clones the
 * template for entries beyond the pool and sizes the popup from the row count.
 */
using System.Collections.Generic;
using Messages;
using UnityEngine;

public class MyAcademyListPopup : BasePopup
{
    [SerializeField]
    private AcademyView academyView;
    private const int MAX_HEIGHT = 1206;
    private const int MIN_HEIGHT = 120;

    private List<AcademyView> academyList = new List<AcademyView>();

    protected override void Awake()
    {
        base.Awake();
        academyList.Add(academyView);
    }

    public override void showPopup(float autoCloseInSeconds = 0)
    {
        MyInstitutionsResponse myInstitutions = GlobalData.Instance.GetStoredSocketMessage<MyInstitutionsResponse>();
        int dataCount = myInstitutions.institutionList.Count;
        int availableViewCount = academyList.Count;
        // Existing views are hidden, then refilled and shown first, and new views are created
        // only for entries beyond them, so extra views from an earlier, longer list stay hidden.
        clearAll();
        for (int i = 0; i < (dataCount < availableViewCount ? dataCount : availableViewCount); i++)
        {
            academyList[i].SetData(myInstitutions.institutionList[i]);
            academyList[i].gameObject.SetActive(true);
        }
        // Clones are made after the first loop has reactivated the template, so each clone starts
        // active like it.
        for (int i = availableViewCount; i < dataCount; i++)
        {
            AcademyView view = Instantiate(academyView);
            view.SetData(myInstitutions.institutionList[i]);
            view.transform.SetParent(academyView.transform.parent, false);
            academyList.Add(view);
        }

        // Each row takes the template's height plus 10 of spacing. Example: a row height of 100
        // with 5 entries gives 120 + 5 × 110 = 670; larger totals are capped at 1206.
        float rowHeight = academyView.transform.GetComponent<RectTransform>().sizeDelta.y + 10f;
        int height = (int)(MIN_HEIGHT + dataCount * rowHeight);
        if (height > MAX_HEIGHT)
        {
            height = MAX_HEIGHT;
        }
        popupSize.y = height;
        updateView();
        base.showPopup(autoCloseInSeconds);
    }

    private void clearAll()
    {
        int count = academyList.Count;
        for (int i = 0; i < count; i++)
        {
            academyList[i].gameObject.SetActive(false);
        }
    }
}
