/*
 * Exposes a message window's name text, body text, character image, canvas group and arrow cursor
 * to other code, and swaps the character sprite by index. IsOpen is only stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageController : MonoBehaviour
{

    [SerializeField]
    Text m_textName;

    [SerializeField]
    Text m_textInfo;

    [SerializeField]
    ScrambleImage m_scrambleImage;

    [SerializeField]
    CanvasGroup m_canvasGroup;

    [SerializeField]
    GameObject m_arrowCursor;

    [SerializeField]
    Sprite[] m_characterSprites;

    public Text TextName { get { return m_textName; } }

    public Text TextInfo { get { return m_textInfo; } }

    public ScrambleImage CharacterImage { get { return m_scrambleImage; } }

    public CanvasGroup MyCanvasGroup { get { return m_canvasGroup; } }

    public GameObject ArrowCursor { get { return m_arrowCursor; } }

    public bool IsOpen { get; set; }

    /// <summary>
    /// An out-of-range index, including a negative one, clears the sprite. Native size is applied
    /// only when a sprite is set, so a cleared image keeps its last size.
    /// </summary>
    public void SetCharacterImage(int number)
    {
        Sprite spr = null;
        if (0 <= number && number < m_characterSprites.Length) {
            spr = m_characterSprites[number];
        }

        if (this.CharacterImage != null) {
            this.CharacterImage.sprite = spr;
            if (spr != null) {
                this.CharacterImage.SetNativeSize();
            }
        }
    }

}
