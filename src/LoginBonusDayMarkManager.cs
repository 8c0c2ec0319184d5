/*
 * Builds one mark per day by cloning a hidden template under the template's own parent. Each clone
 * is flagged as past, today or future and as special or not. Setup destroys any clones from an
 * earlier call before building new ones. UpdateDay later moves the past/today boundary on the
 * existing marks and keeps their special flags.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Game.Common;

public class LoginBonusDayMarkManager : MonoBehaviour {
    LoginBonusDayMarkNode[] m_MarkArray;

    [SerializeField]
    LoginBonusDayMarkNode m_tempNode;

    /// <summary>
    /// Destroys earlier clones so repeated Setup calls don't stack marks, and hides the template so
    /// that only the clones show.
    /// </summary>
    private void Init()
    {
        if (m_MarkArray != null)
        {
            for (int i = 0; i < m_MarkArray.Length; ++i)
            {
                Destroy(m_MarkArray[i].gameObject);
            }
            m_MarkArray = null;
        }
        m_tempNode.gameObject.SetActive(false);
    }

    public void Setup(int nowDay,int maxDay,int[] specialDays)
    {
        Init();
        // One mark per day, with 0-based index i standing for day i + 1.
        m_MarkArray = new LoginBonusDayMarkNode[maxDay];
        int index = 0;
        for (int i = 0; i < m_MarkArray.Length; ++i)
        {
            m_MarkArray[i] = Instantiate<LoginBonusDayMarkNode>(m_tempNode);
            m_MarkArray[i].name = "MarkNode" + i;
            m_MarkArray[i].transform.SetParent(m_tempNode.transform.parent, false);
            m_MarkArray[i].transform.localPosition = Vector3.zero;
            m_MarkArray[i].transform.localScale = Vector3.one;

            bool specialFlg = false;
            // specialDays holds 0-based indices in ascending order. The cursor advances only on a
            // match, so for {2, 6} index 2 matches, then 6; an entry that is out of order is never
            // reached.
            if (index < specialDays.Length && specialDays[index] == i)
            {
                specialFlg = true;
                index++;
            }
            // nowDay is 1-based: nowDay 3 makes indices 0 and 1 past, index 2 today and the rest
            // future.
            m_MarkArray[i].Setup(i < nowDay -1, i == nowDay -1, specialFlg );
            m_MarkArray[i].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Requires Setup to have run first, since it walks m_MarkArray; the special flags from Setup
    /// stay as they were.
    /// </summary>
    public void UpdateDay(int nowDay)
    {
        for (int i = 0; i < m_MarkArray.Length; ++i)
        {
            m_MarkArray[i].UpdateMark(i < nowDay - 1, i == nowDay - 1);
        }
    }

}
