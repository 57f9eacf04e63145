using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Horizontal pager with three pages (index 0 to 2). Each page is half of the normalized scroll
/// range, so the positions are 0, 0.5 and 1.
/// </summary>
public class IAPScrollerList : ScrollRect
{
    private ScrollRect m_ScrollRect;
    public int index = 0;

    public void leftButtonClick()
    {
        // The component is looked up on each click because the coroutine reads m_ScrollRect and it
        // is never set anywhere else.
        m_ScrollRect = GetComponent<ScrollRect>();
        if (index > 0)
        {
            index--;
            float h = index * (0.5f);
            StartCoroutine(AnimateToScrollX(h, 0.5f));
        }
    }
    public void rightButtonClick()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        if (index < 2)
        {
            index++;
            float h = index * (0.5f);
            StartCoroutine(AnimateToScrollX(h, 0.5f));
        }
    }
    /// <summary>
    /// Eases the horizontal position toward the target over the given time and then snaps exactly
    /// to the target. Clicking again while it runs starts a second coroutine alongside the first.
    /// </summary>
    private IEnumerator AnimateToScrollX(float scrollX, float time)
    {
        float startTime = Time.time;
        float startScrollX =
        m_ScrollRect.horizontalNormalizedPosition;
        float endTime = startTime + time;


        while (Time.time < endTime)
        {

            float relativeProgress = Mathf.InverseLerp(startTime, endTime, Time.time);
            m_ScrollRect.horizontalNormalizedPosition =
            Mathf.Lerp(startScrollX, scrollX, relativeProgress);

            yield return new WaitForEndOfFrame();
        }

        m_ScrollRect.horizontalNormalizedPosition = scrollX;
    }

}
