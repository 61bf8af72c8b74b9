/*
 * Win result popup with a star burst. Start hides the rays by scaling them to zero and scatters
 * copies of the star images at random around the centre. onOpenComplete starts endless tweens that
 * grow and spin the rays, spin the small stars, and fly the big stars outward while fading them.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using DG.Tweening;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class WinnerPopup : BaseGameEndPopup
{
    [SerializeField]private Image winRays;
    [SerializeField]private List<Image> stars;
    [SerializeField]private Image bigStar;
    /// <summary>
    /// Each star template yields this many images, the template plus 14 clones, so 4 templates give
    /// 60 stars.
    /// </summary>
    private const int REPEAT_COUNT=15;
    private List<Image> starList = new List<Image>();
    private List<Image> bigStarList = new List<Image>();


    private void Start()
    {
	
    winRays.transform.localScale = Vector3.zero;
        int startCount = stars.Count;
        int totalStar = startCount * REPEAT_COUNT;
        int minAngle = 0;
        int maxAngle = 360;
        int minDis = 100;
        int maxDis = 350;
        for (int i = 0; i < startCount; i++)
        {
            starList.Add(stars[i]);
            setStarPosition(stars[i], minAngle, maxAngle, minDis, maxDis);
            for (int j = 1; j < REPEAT_COUNT; j++)
            {
                Image starImg = Image.Instantiate(stars[i]);
                starImg.transform.SetParent(stars[i].transform.parent,false);
                starList.Add(starImg);
                setStarPosition(starImg, minAngle, maxAngle, minDis, maxDis);
            }
        }
        // 45 clones of bigStar are made; the template itself is not added to bigStarList and gets
        // no tween.
        for (int i = 0; i < 45; i++)
        {
            Image bigStarImg = Image.Instantiate(bigStar);
            bigStarImg.transform.SetParent(bigStar.transform.parent, false);
            bigStarList.Add(bigStarImg);
            setStarPosition(bigStarImg, minAngle, maxAngle, minDis, maxDis);
        }
    }

    private void setStarPosition(Image star,int minAngle,int maxAngle,int minDistance,int maxDistance)
    {
        // Integer Random.Range excludes the maximum, so angles are 0 to 359 and distances 100 to
        // 349; the point uses distance times the sine and cosine of the angle.
        float angle = UnityEngine.Random.Range(minAngle, maxAngle);
        float distance = UnityEngine.Random.Range(minDistance, maxDistance);
        Vector2 pos = new Vector2(distance * Mathf.Sin(angle), distance * Mathf.Cos(angle));
        star.transform.localPosition = pos;
    }
    protected override void onOpenComplete()
    {
        base.onOpenComplete();
        float delay = 0.3f;
        float rotateTimer = 10;
        float starMoveDuration = 1;
        // The rays grow from zero to full size over 0.3 s, then turn 180 degrees every 10 s
        // without end; Incremental loops continue from the last angle rather than jumping back.
        winRays.transform.DOScale(1, delay).OnComplete(() =>
        {
            winRays.transform.DORotate(new Vector3(0, 0, 180), rotateTimer, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        });

        int starcount = starList.Count;
        for (int i = 0; i < starcount; i++)
        {
            // Small stars spin 180 degrees per second, ten times the rays' speed.
            starList[i].transform.DORotate(new Vector3(0, 0, 180), rotateTimer / 10, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        }
        int minAngle = 0;
        int maxAngle = 360;
        int minDistance = 250;
        int maxDistance = 450;
        starcount = bigStarList.Count;
        for (int i = 0; i < starcount; i++)
        {
            // Each big star gets one random target 250 to 449 out, reused by every loop of its
            // sequence.
            float angle = UnityEngine.Random.Range(minAngle, maxAngle);
            float distance = UnityEngine.Random.Range(minDistance, maxDistance);
            Vector2 pos = new Vector2(distance * Mathf.Sin(angle), distance * Mathf.Cos(angle));
           
            // Each big star starts at the centre; after a 3 s delay it moves to its target over 1
            // s while fading to transparent.
            bigStarList[i].transform.localPosition = Vector3.zero;
            Color col = bigStarList[i].color;
            col.a = 0;
			DG.Tweening.Sequence sequence = DG.Tweening.DOTween.Sequence ();
			sequence.SetDelay (3.0f);
			sequence.Join(bigStarList [i].DOColor(col, starMoveDuration).SetEase(Ease.InQuad));
			sequence.Join(bigStarList[i].transform.DOLocalMove(pos, starMoveDuration).SetEase(Ease.OutQuad));
			sequence.SetLoops (-1);
        }
    }
}
