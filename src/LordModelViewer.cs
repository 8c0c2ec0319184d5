/*
 * Spins a model about its local Y axis while an on-screen left or right button is held. Start
 * registers PointerDown entries that each set one side's flag, plus one shared PointerUp entry
 * that clears both. Update then rotates the model by a fixed step every frame while a flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LordModelViewer : MonoBehaviour
{
    [SerializeField]
    private Transform m_LordObjectTrans;

    [SerializeField]
    [Range(0f, 5f)]
    private float m_RotateSpeed = 1.1f;

    private bool m_LeftButtonPush = false;
    private bool m_RightButtonPush = false;
    [SerializeField]
    private EventTrigger m_btnCursorRight;
    [SerializeField]
    private EventTrigger m_btnCursorLeft;

	// Use this for initialization
	void Start ()
    {
        // 右ボタンのイベント処理
	    {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => {
                OnPushRightButton();
            });
            m_btnCursorRight.triggers.Add(entry);
        }
        // 左ボタンのイベント処理
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => {
                OnPushLeftButton();
            });
            m_btnCursorLeft.triggers.Add(entry);
        }
        // 左右ボタンのボタン解除処理
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerUp;
            entry.callback.AddListener((data) => {
                OnReleaseCursorButton();
            });
            m_btnCursorRight.triggers.Add(entry);
            // The same PointerUp entry is added to both buttons, so releasing either one stops
            // rotation in both directions.
            m_btnCursorLeft.triggers.Add(entry);
        }
	}

    // Update is called once per frame
    void Update()
    {
        if (m_RightButtonPush)
        {
            // Right wins when both flags are set. The step is applied per frame, so speed follows
            // frame rate: 1.1 degrees at 60 fps is 66 degrees a second.
            RotateModel(true);
        }
        else if (m_LeftButtonPush)
        {
            RotateModel(false);
        }
    }

    private void RotateModel(bool isRight)
    {
        Vector3 localRotVal = m_LordObjectTrans.localEulerAngles;
        float addVal = m_RotateSpeed;
        if (isRight)
        {
            // Right lowers the angle and left raises it; for example, y 90 at speed 1.1 becomes
            // 88.9 after one frame of a right press.
            addVal *= -1f;
        }
        localRotVal.y += addVal;

        m_LordObjectTrans.localEulerAngles = localRotVal;
    }

    /// <summary>右ボタン押下処理</summary>
    public void OnPushRightButton()
    {
        m_RightButtonPush = true;
    }
    /// <summary>左ボタン押下処理</summary>
    public void OnPushLeftButton()
    {
        m_LeftButtonPush = true;
    }
    /// <summary>カーソルボタン（左右共通）解除</summary>
    public void OnReleaseCursorButton()
    {
        m_LeftButtonPush = false;
        m_RightButtonPush = false;
    }
}
