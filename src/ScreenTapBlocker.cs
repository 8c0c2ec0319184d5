/*
 * On first access, finds its instance at a fixed path below Main.RootTrans and caches it;
 * SetActive shows or hides the blocking object.
 */
using UnityEngine;

public class ScreenTapBlocker : MonoBehaviour
{
    private static ScreenTapBlocker m_inst = null;
    public static ScreenTapBlocker Instance
    {
        get
        {
            if (m_inst == null)
            {
                m_inst = Main.RootTrans.Find("UIRoot/OverlayCanvas/ScreenTapBlocker").GetComponent<ScreenTapBlocker>();
            }

            return m_inst;
        }
    }

    public GameObject m_BlockObject;
    public void SetActive(bool isTrue)
    {
        m_BlockObject.SetActive(isTrue);
    }

}
