/*
 * Shows one of six images for a day mark. The special flag picks the big or the small set, and the
 * past/now/future state picks the image within it.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Game.Common;

public class LoginBonusDayMarkNode : MonoBehaviour
{
    [SerializeField]
    private Image m_MiniPast;
    [SerializeField]
    private Image m_MiniNow;
    [SerializeField]
    private Image m_MiniFuture;

    [SerializeField]
    private Image m_BigPast;
    [SerializeField]
    private Image m_BigNow;
    [SerializeField]
    private Image m_BigFuture;

    private bool m_isSpecialDay;

    public void Setup(bool isPast,bool isNow,bool isSpecial)
    {
        m_isSpecialDay = isSpecial;
        UpdateMark(isPast, isNow);
    }
    
    public void UpdateMark(bool isPast ,bool isNow)
    {
        // Pastは自前でしか判断ができないので
        bool isPastFlg = (isPast && !isNow);
        bool isFutureFlg = (!isPast && !isNow);
        bool isNowFlg = (isNow && !isPastFlg && !isFutureFlg);
        
        // With exactly one state flag true and the special flag choosing the set, exactly one of
        // the six images stays active.
        m_MiniPast.gameObject.SetActive(isPastFlg && !m_isSpecialDay);
        m_MiniNow.gameObject.SetActive(isNowFlg && !m_isSpecialDay);
        m_MiniFuture.gameObject.SetActive(isFutureFlg && !m_isSpecialDay);

        m_BigPast.gameObject.SetActive(isPastFlg && m_isSpecialDay);
        m_BigNow.gameObject.SetActive(isNowFlg && m_isSpecialDay);
        m_BigFuture.gameObject.SetActive(isFutureFlg && m_isSpecialDay);
    }
}
