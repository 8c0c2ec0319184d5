/*
 * Keeps the replay menu as a single scene-wide instance. Start registers the first instance and
 * reports any later one, and OnDestroy clears the registration. Close hides the panel and clears
 * every scroll list.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

public class Menu_Replay : MonoBehaviour
{
    [SerializeField]
    GameObject m_dialog;
    [SerializeField]
    UnityEngine.UI.Button m_cloceButton;
    [SerializeField]
    DynamicScrollView[] m_scrollList;
    [SerializeField]
    ReplayScrollItem m_ItemObj;

    static Menu_Replay m_instance = null;

    public static Menu_Replay Instance
    {
        get
        {
            return m_instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (m_instance != null)
        {
            // A second instance is reported and left unregistered.
            SingletonError.MultipleError(this);
            return;
        }

        m_instance = this;
    }

    void OnDestroy()
    {
        // Only the registered instance clears the static reference.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public void Open()
    {
        m_dialog.SetActive(true);
    }

    public void Close()
    {
        m_dialog.SetActive(false);

        // Each scroll list drops its old elements so the next Open starts empty.
        foreach(var scroll in  m_scrollList)
        {
            scroll.ClearOldElements();
        }
    }
}
