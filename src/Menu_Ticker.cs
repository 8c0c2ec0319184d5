/*
 * Scrolls an area's ticker messages through one Text element, looping through them in order.
 * SetupTicker loads the area's messages and restarts the scroll coroutine, and ignores a call for
 * the current area. StopTicker ends the scroll and resets the area to NONE, so the same area can
 * be set up again. Each message slides in from x 636 to 0 over a fixed time and pauses. It then
 * scrolls left until it has moved past its estimated width.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

public class Menu_Ticker : MonoBehaviour {

    [SerializeField]
    Text m_textTelop;

    List<string> m_tickerList;

    bool m_isTelopMoving;

    Coroutine m_coroutine;

    /// <summary>
    /// Starts at the enum's zero value and is compared on each SetupTicker call to skip repeats.
    /// </summary>
    TickerNameList.TickerArea m_nowTickerArea;


    [Header( "1秒間に進む文字数" )]
    [SerializeField] float m_telopScrollWordCount = 3.5f;

    [Header( "動くまでの待ち時間" )]
    [SerializeField] float m_telopStopTime = 1f;

    [Header( "早送りの時間" )]
    [SerializeField] float m_fastForwardTime = 1f;

    public void SetupTicker(TickerNameList.TickerArea tickerArea)
    {
        if (m_nowTickerArea == tickerArea)
        {
            return;
        }

        m_nowTickerArea = tickerArea;
        m_tickerList = new List<string>();

        // The old scroll must stop before a new one starts, or two coroutines would move the same
        // text.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        var rt = m_textTelop.GetComponent<RectTransform>();
        var fromPos = rt.anchoredPosition;
        fromPos.x = 0.0f;
        rt.anchoredPosition = fromPos;

        m_textTelop.text = string.Empty;
        m_tickerList.Clear();

        var tickerDataList = TickerNameList.GetTickerData( tickerArea );

        // With no data the ticker stays blank, but the area is still recorded, so another call for
        // it returns early.
        if (tickerDataList == null)
        {
            return;
        }

        for (int i = 0; i < tickerDataList.Length; i++)
        {
            m_tickerList.Add(tickerDataList[i].message);
        }

        m_coroutine = StartCoroutine( ScrollTelop() );
    }

    public void StopTicker(){
        if (m_coroutine != null)
        {
            StopCoroutine( m_coroutine );
        }
        m_nowTickerArea = TickerNameList.TickerArea.NONE;
        var rt = m_textTelop.GetComponent<RectTransform>();
        var fromPos = rt.anchoredPosition;
        fromPos.x = 0.0f;
        rt.anchoredPosition = fromPos;
        m_textTelop.text = string.Empty;

        if (m_tickerList != null)
        {
            m_tickerList.Clear();
        }
    }

    public void SwitchTicker(bool isActive, TickerNameList.TickerArea tickerArea = TickerNameList.TickerArea.NONE )
    {
        if (isActive)
        {
            // Activating with NONE leaves any running ticker untouched.
            if (tickerArea != TickerNameList.TickerArea.NONE)
            {
                SetupTicker(tickerArea);
            }
        }
        else
        {
            StopTicker();


        }
    }

    private IEnumerator ScrollTelop()
    {
        m_isTelopMoving = true;

        var telopRt = m_textTelop.GetComponent<RectTransform>();

        var telopLength = 0.0f;
        var fromPos = 0.0f;
        var toPos = 0.0f;
        var telopScrollSpeed = 0.0f;
        var startTime = 0.0f;
        var telopMessage = string.Empty;

        var messageNo = 0;

        float fromPosFast = 636f;
        float toPosFast = 0.0f;

        while (m_isTelopMoving)
        {
            startTime = Time.time;

            // Wraps to the first message after the last, so the list repeats.
            if (messageNo >= m_tickerList.Count)
            {
                messageNo = 0;
            }

            telopMessage = m_tickerList[messageNo];

            m_textTelop.text = telopMessage;

            // Width is estimated as font size times character count; 30 point text with 20
            // characters gives 600, so toPos is -600.
            telopLength = m_textTelop.fontSize * telopMessage.Length;

            toPos = -telopLength;
            // Seconds for the main scroll, at the configured characters per second: 20 characters
            // at 3.5 take about 5.7 s.
            telopScrollSpeed = telopMessage.Length / m_telopScrollWordCount;

           


            while (m_isTelopMoving)
            {
                var exp = (Time.time - startTime);
                var tFast = exp / m_fastForwardTime;
                var newPosFast = telopRt.anchoredPosition;
                // Mathf.Lerp clamps t, so the text lands exactly on x 0 when the slide ends.
                newPosFast.x = Mathf.Lerp(fromPosFast, toPosFast, tFast);
                telopRt.anchoredPosition = newPosFast;

                if (tFast >= 1.0f)
                {
                    break;
                }
                yield return null;
            }

            yield return new WaitForSeconds( m_telopStopTime );

            // The main scroll is timed from after the pause, not from when the message appeared.
            startTime = Time.time;

            while (m_isTelopMoving)
            {
                var exp = (Time.time - startTime);
                var t = exp / telopScrollSpeed;
                var newPos = telopRt.anchoredPosition;

                newPos.x = Mathf.Lerp( fromPos, toPos, t );

                telopRt.anchoredPosition = newPos;

                if (t >= 1.0f )
                {
                    break;
                }

                yield return null;
            }

             messageNo++;
        }

        // Reached only once m_isTelopMoving is false; it resets the text to x 0 and clears it.
        var pos = telopRt.anchoredPosition;
        pos.x = fromPos;
        telopRt.anchoredPosition = pos;
        m_textTelop.text = string.Empty;
    }

    private void Awake()
    {
        m_textTelop.text = string.Empty;
    }
}
