/*
 * A popup plays a wishing clip, then shows a text and a button; the button plays a thank-you clip,
 * and the popup hides when that clip ends. Both clips render through one RawImage whose texture is
 * swapped per clip. Awake hides the text, button and image until the first clip is ready, and
 * Start launches the coroutine that waits for it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class WishingVideoPopup : BasePopup
{
    [SerializeField]
    private VideoPlayer wishingVideo;
    [SerializeField]
    private VideoPlayer thankYouVideo;

    [SerializeField]
    private RawImage videoHolder;
    [SerializeField]
    private GameObject wishCysafenText;
    [SerializeField]
    private GameObject wishCysafenButton;

    protected override void Awake()
    {
        base.Awake();
        wishCysafenText.SetActive(false);
        wishCysafenButton.SetActive(false);
        videoHolder.gameObject.SetActive(false);
    }

    private void Start()
    {
        StartCoroutine(playWishingVideo());
    }

    /// <summary>
    /// Prepares both clips up front so the thank-you clip is likely ready when the button is
    /// pressed. The wishing clip plays once it is prepared, checked every second.
    /// </summary>
    private IEnumerator playWishingVideo()
    {
        wishingVideo.Prepare();
        thankYouVideo.Prepare();
        WaitForSeconds waitTime = new WaitForSeconds(1f);
        while (!wishingVideo.isPrepared)
        {
            yield return waitTime;
        }
        videoHolder.gameObject.SetActive(true);
        videoHolder.texture = wishingVideo.texture;
        wishingVideo.loopPointReached += wishingVideoFinished;
        wishingVideo.Play();
    }
    /// <summary>
    /// Stops the finished clip and swaps the video for the prompt text and button.
    /// </summary>
    private void wishingVideoFinished(VideoPlayer player)
    {
        player.Stop();
        videoHolder.gameObject.SetActive(false);
        wishCysafenText.SetActive(true);
        wishCysafenButton.SetActive(true);
    }

    /// <summary>
    /// Runs from the button; the thank-you clip's preparation starts in the coroutine but is not
    /// awaited here.
    /// </summary>
    public void PlayThankYouVideo()
    {
        AudioObject.Instance.PlayButtonClick();
        wishCysafenText.SetActive(false);
        wishCysafenButton.SetActive(false);
        videoHolder.gameObject.SetActive(true);
        videoHolder.texture = thankYouVideo.texture;
        thankYouVideo.loopPointReached += thankYouVideoFinished;
        thankYouVideo.Play();
    }
    /// <summary>
    /// The end of the thank-you clip closes the popup.
    /// </summary>
    private void thankYouVideoFinished(VideoPlayer player)
    {
        player.Stop();
        hidePopup();
    }
}
