/*
 * A three-tab bottom bar that switches between leaderboard, pairing and prizes and reports the
 * chosen tab through a SelectionCallback. Awake lays out the buttons in equal thirds of the screen
 * width. Initiate stores the callback and selects a default tab with isPreselecting set, which
 * silences the click sound and reports the default even when it is already marked. Each Selected
 * method marks its tab, raises its button above the others and, outside preselection, calls back
 * only when the selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentBottomBar : MonoBehaviour
{
    public enum BottomBarItems
    {
        Leaderboard = 0,
        Pairing = 1,
        Prizes = 2
    }

    /// <summary>
    /// isPreselecting tells the receiver whether the selection came from Initiate rather than from
    /// a tap.
    /// </summary>
    public delegate void SelectionCallback(BottomBarItems selectedItem, bool isPreselection);

    [SerializeField] private Button leaderboardButton;
    [SerializeField] private Image leaderboardSelectedImage;
    [SerializeField] private GameObject leaderboardNotifIcon;
    [SerializeField] private Text leaderboardNotifText;
    [SerializeField] private Button pairingButton;
    [SerializeField] private Image pairingSelectedImage;
    [SerializeField] private GameObject pairingNotifIcon;
    [SerializeField] private Text pairingNotifText;
    [SerializeField] private Button prizesButton;
    [SerializeField] private Image prizesSelectedImage;
    [SerializeField] private GameObject prizesNotifIcon;
    [SerializeField] private Text prizesNotifText;

    private bool isPreselecting = false;
    private SelectionCallback selectionCallback;

    void Awake()
    {
        ViewUtils.SetWidth(transform, GameConstants.TOTAL_SCREEN_WIDTH);
        // Example: a width of 1080 gives 360-wide buttons at x = -360, 0 and 360; with centred
        // pivots they fill the bar edge to edge.
        float buttonWidth = GameConstants.TOTAL_SCREEN_WIDTH / 3f;
        ViewUtils.SetWidth(leaderboardButton.transform, buttonWidth);
        ViewUtils.SetWidth(pairingButton.transform, buttonWidth);
        ViewUtils.SetWidth(prizesButton.transform, buttonWidth);

        ViewUtils.SetXPos(leaderboardButton.transform, -buttonWidth);
        ViewUtils.SetXPos(pairingButton.transform, 0);
        ViewUtils.SetXPos(prizesButton.transform, buttonWidth);
    }

    public void Initiate(BottomBarItems defaultSelection, SelectionCallback selectionCallback)
    {
        this.selectionCallback = selectionCallback;
        
        // Must be cleared afterwards. While it is true, the Selected methods skip the sound and
        // pass true to the callback.
        isPreselecting = true;
        switch(defaultSelection)
        {
            case BottomBarItems.Leaderboard:
                SelectedLeaderboard();
                break;
            case BottomBarItems.Pairing:
                SelectedPairing();
                break;
            case BottomBarItems.Prizes:
                SelectedPrizes();
                break;
        }
        isPreselecting = false;
    }

    public void SelectedLeaderboard()
    {
        if (isPreselecting == false)
        {
            AudioObject.Instance.PlayButtonClick();
        }

        // Tapping the already selected tab only plays the click; during preselection the callback
        // still fires, so the receiver gets its initial tab.
        if (leaderboardSelectedImage.gameObject.activeSelf == false)
        {
            clearAllSelection();
            leaderboardSelectedImage.gameObject.SetActive(true);
            // As the last sibling, the selected button renders on top of the other buttons.
            leaderboardButton.transform.SetAsLastSibling();
            sendCallback(BottomBarItems.Leaderboard);
        }
        else if(isPreselecting == true)
        {
            sendCallback(BottomBarItems.Leaderboard);
        }
    }

    public void SelectedPairing()
    {
        if (isPreselecting == false)
        {
            AudioObject.Instance.PlayButtonClick();
        }

        if (pairingSelectedImage.gameObject.activeSelf == false)
        {
            clearAllSelection();
            pairingSelectedImage.gameObject.SetActive(true);
            pairingButton.transform.SetAsLastSibling();
            sendCallback(BottomBarItems.Pairing);
        }
        else if (isPreselecting == true)
        {
            sendCallback(BottomBarItems.Pairing);
        }
    }

    public void SelectedPrizes()
    {
        if (isPreselecting == false)
        {
            AudioObject.Instance.PlayButtonClick();
        }

        if (prizesSelectedImage.gameObject.activeSelf == false)
        {
            clearAllSelection();
            prizesSelectedImage.gameObject.SetActive(true);
            prizesButton.transform.SetAsLastSibling();
            sendCallback(BottomBarItems.Prizes);
        }
        else if (isPreselecting == true)
        {
            sendCallback(BottomBarItems.Prizes);
        }
    }

    private void clearAllSelection()
    {
        leaderboardSelectedImage.gameObject.SetActive(false);
        pairingSelectedImage.gameObject.SetActive(false);
        prizesSelectedImage.gameObject.SetActive(false);
    }

    private void sendCallback(BottomBarItems selected)
    {
        // Without a callback, the selection still changes visually.
        if(selectionCallback != null)
        {
            selectionCallback(selected, isPreselecting);
        }
    }
}
