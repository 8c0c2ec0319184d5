/*
 * Shows a speaker's message one letter at a time. StartMessage resets the typing state and pulls
 * the first string from the supplier delegate. Each frame, Update then reveals letters: the next
 * letter grows in size until its wait runs out and it is appended. When a string is used up, the
 * next one is pulled. A null from the supplier marks the end, and the next frame calls the
 * finished callback. A mouse click or the skip flag reveals everything at once. Colour and size
 * tags are opened in the display string, and their closing tags are kept in m_endTags so every
 * redraw stays valid rich text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.TalkEngine.Display
{
    public class MessageDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text m_nameText;

        [SerializeField]
        private Text m_bodyText;

        [SerializeField]
        private NextPageIconDisplay m_nextPageIcon;

        private NextMessageSupplier m_supplier;

        private OnFinishedCallback m_finished;

        /// <summary>
        /// Time each letter takes to appear; at about 16.7 ms per frame a letter takes three
        /// frames.
        /// </summary>
        private const float DEFAULT_LETTER_WAIT_MSEC = 50f;

        private bool m_isStarted;

        private string m_displayString;

        /// <summary>
        /// Closing tags for every tag still open, newest first, appended after the visible text on
        /// each redraw.
        /// </summary>
        private string m_endTags;

        private string m_messageBuffer;

        private int m_messageCursor;

        private GameObject m_cachedGameObject;

        private char m_nextLetter;

        private float m_letterWaitSettingMsec;

        /// <summary>
        /// Time spent on the current letter; zero means a new letter has just started.
        /// </summary>
        private float m_letterWaitingMsec;

        private float m_waitTimeMsec;

        private float m_fontSize;

        private bool m_isDisplayAll;

        private bool m_isMouthMove;

        private bool m_isSkip;

        public Text bodyText
        {
            get { return m_bodyText; }
        }

        public ActorDisplay speaker { get; set; }

        public Color defaultColor { get; private set; }

        public string displayName
        {
            get
            {
                return m_nameText.text;
            }

            set
            {
                m_nameText.text = value;
            }
        }

        public bool nextPageIconDisplay
        {
            set
            {
                m_nextPageIcon.isDisplay = value;
            }
        }

        public delegate string NextMessageSupplier();

        public delegate void OnFinishedCallback();

        public void ShowMessage(bool isShow)
        {
            m_cachedGameObject.SetActive(isShow);
        }

        /// <summary>
        /// Clears the typing state but not m_displayString or m_isSkip; call Clear first for an
        /// empty window, and while m_isSkip is still set each message appears at once.
        /// </summary>
        public void StartMessage(NextMessageSupplier supplier, OnFinishedCallback onFinished = null)
        {
            ShowMessage(true);
            ResetSystem();
            m_supplier = supplier;
            m_finished = onFinished;
            m_isStarted = true;
            NextMessage();
        }

        public void Wait(float waitTimeMsec)
        {
            m_waitTimeMsec = waitTimeMsec;
        }

        /// <summary>
        /// A null colour reopens the current body colour as #RRGGBBAA.
        /// </summary>
        public void changeColor(string color)
        {
            if (color == null)
            {
                color = ToRGBAString(bodyText.color);
            }
            
            m_displayString += "<color=" + color + ">";
            // Prepending keeps the nesting right: a colour then a size leaves "</size></color>".
            m_endTags = "</color>" + m_endTags;
        }

        /// <summary>
        /// The integer font size is multiplied by the percent before the float division: size 30 at
        /// 150 gives 45. The new size also becomes the full size of the growing letter.
        /// </summary>
        public void ChangeFontSize(int parcent = 100)
        {
            m_fontSize = m_bodyText.fontSize * parcent / 100f;
            m_displayString += "<size=" + m_fontSize + ">";
            m_endTags = "</size>" + m_endTags;
        }

        public void ChangeMouthMove(bool isMove)
        {
            m_isMouthMove = isMove;
        }

        public void AddLineFeed()
        {
            m_displayString += "\n";
            // The line feed is added to the display string and the text is redrawn with open tags
            // closed; any letter growing at that moment is shown again on the next update.
            bodyText.text = m_displayString + m_endTags;
        }

        /// <summary>
        /// Also reverts the speaker's face motion when a speaker is set.
        /// </summary>
        public void Clear()
        {
            m_displayString = string.Empty;
            bodyText.text = string.Empty;
            ResetSkip();
            if (speaker != null)
            {
                speaker.motion.RevertFaceMotion();
            }
        }

        public void ResetSkip()
        {
            m_isSkip = false;
            nextPageIconDisplay = false;
        }

        private void ResetSystem()
        {
            m_endTags = string.Empty;
            m_messageBuffer = string.Empty;
            m_messageCursor = 0;
            m_nextLetter = '\0';
            m_letterWaitingMsec = 0f;
            m_letterWaitSettingMsec = DEFAULT_LETTER_WAIT_MSEC;
            m_fontSize = m_bodyText.fontSize;
            m_isDisplayAll = false;
        }

        /// <summary>
        /// An empty string is skipped at once, because NextChar finds no letter and asks again.
        /// </summary>
        private void NextMessage()
        {
            m_messageBuffer = m_supplier();

            if (m_messageBuffer == null)
            {
                m_isDisplayAll = true;
                return;
            }
            
            m_messageCursor = 0;
            NextChar();
        }

        /// <summary>
        /// Loads the next letter without showing it; UpdateText or SkipText appends it later.
        /// </summary>
        private void NextChar()
        {
            if (m_messageCursor < m_messageBuffer.Length)
            {
                m_nextLetter = m_messageBuffer[m_messageCursor];
                m_messageCursor++;
            }
            else
            {
                NextMessage();
            }
        }

        /// <summary>
        /// A pending Wait is counted down first, and letters advance only once it has run out.
        /// </summary>
        private void UpdateText()
        {
            float timeMsec = Time.deltaTime * 1000;
            if (0f < m_waitTimeMsec)
            {
                m_waitTimeMsec -= timeMsec;
                if (0f < m_waitTimeMsec)
                {
                    return;
                }
                m_waitTimeMsec = 0f;
            }

            var newLetterTag = string.Empty;

            if (m_letterWaitingMsec == 0f)
            {
                UpdateMouthMove();
            }

            m_letterWaitingMsec += timeMsec;

            // A wait longer than one frame carries no leftover time; the counter restarts at zero.
            if (m_letterWaitSettingMsec <= m_letterWaitingMsec)
            {
                m_displayString += m_nextLetter;
                m_letterWaitingMsec = 0f;
                NextChar();
            }
            else
            {
                // The letter grows with its progress: font size 30 with 20 of 50 ms gone gives
                // size 12, and never less than 2.
                var fontSize = GetNewLetterFontSize(m_letterWaitingMsec / m_letterWaitSettingMsec);
                newLetterTag = "<size=" + fontSize + ">" + m_nextLetter + "</size>";
            }

            bodyText.text = m_displayString + newLetterTag + m_endTags;
        }

        /// <summary>
        /// Pulls and appends every remaining string from the supplier until it returns null.
        /// </summary>
        private void SkipText()
        {
            while (!m_isDisplayAll)
            {
                m_displayString += m_nextLetter;
                NextChar();
            }

            m_waitTimeMsec = 0f;

            m_letterWaitingMsec = 0f;
            bodyText.text = m_displayString + m_endTags;
            m_isSkip = true;
        }

        /// <summary>
        /// The flags are cleared before the callback, so the callback can start another message.
        /// </summary>
        private void Finished()
        {
            m_isDisplayAll = false;
            m_isStarted = false;
            if (m_finished != null)
            {
                m_finished();
            }
        }

        private float GetNewLetterFontSize(float rate)
        {
            float size = m_fontSize * rate;
            if (size < 2f)
            {
                size = 2f;
            }

            return size;
        }

        private void UpdateMouthMove()
        {
            if (null == speaker)
            {
                return;
            }

            if (m_isMouthMove)
            {
            }
        }

        /// <summary>
        /// Each channel is truncated to 0 to 255 and written as two hex digits; opaque white gives
        /// #FFFFFFFF.
        /// </summary>
        private string ToRGBAString(Color c)
        {
            int r = (int)(255 * c.r);
            int g = (int)(255 * c.g);
            int b = (int)(255 * c.b);
            int a = (int)(255 * c.a);
            return string.Format("#{0,0:X2}{1,0:X2}{2,0:X2}{3,0:X2}", r, g, b, a);
        }

        /// <summary>
        /// Captures the inspector text colour before WindowDisplay.Setup can change it.
        /// </summary>
        private void Awake()
        {
            m_cachedGameObject = gameObject;
            defaultColor = bodyText.color;
        }

        private void Start()
        {
        }

        /// <summary>
        /// Finishing takes priority, so the frame after the supplier ends calls Finished even after
        /// a skip.
        /// </summary>
        private void Update()
        {
            if (!m_isStarted)
            {
                return;
            }

            if (m_isDisplayAll)
            {
                Finished();
            }
            else if (m_isSkip || Input.GetMouseButtonDown(0))
            {
                SkipText();
            }
            else
            {
                UpdateText();
            }
        }
    }
}
