/*
 * Fills in a common dialog prefab: title and message text, up to three buttons, and the sizes of
 * their background images. A caller gets it from DialogManager, then sets the title and message
 * and picks the buttons. A button is shown only when it gets a handler, and that handler receives
 * the button's GameObject. Message alignment depends on how the text changes the label's height,
 * and hiding the title moves the message group into the freed space.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary{
// Have widget rect transforms etc.
public class DialogCommon : DialogBase {

    [SerializeField]
    protected RectTransform titleGroupRect;

    [SerializeField]
    protected RectTransform messageGroupRect;

    [SerializeField]
    protected Text title;

    [SerializeField]
    protected Text message;

    [SerializeField]
    protected Text btn1Text;
    [SerializeField]
    protected Text btn2Text;
    [SerializeField]
    protected Text btn3Text;

    public Button btn1;
    public Button btn2;
    public Button btn3;

    public Image title_bg;
    public Image message_bg;
    public Image btn1_bg;
    public Image btn2_bg;
    public Image btn3_bg;

    public RectTransform groupFrame;

    /// <summary>
    /// A null title leaves the prefab's text as it is, while an empty string clears it.
    /// </summary>
    public void SetTitle(string title){
        if(title == null){
            return;
        }
        this.title.text = title;
    }

    public Text text_message{
    	get{
    		return this.message;
    	}
    }

    /// <summary>
    /// Measures the label's preferred height with empty text and then with the message. Text that
    /// adds no height over that measurement is centred, and text that grows it, such as a message
    /// that wraps onto more lines, is left-aligned. A null message changes nothing.
    /// </summary>
    public void SetMessage(string message){
        if(message == null){
            return;
        }
        this.message.text = string.Empty;
        var origin = this.message.preferredHeight;
        this.message.text = message;
        if(origin == this.message.preferredHeight){
            this.message.alignment = TextAnchor.MiddleCenter;
        } else {
            this.message.alignment = TextAnchor.MiddleLeft;
        }
    }

    public void SetMessageAnchor(TextAnchor anchor){
        message.alignment = anchor;
    }

    /// <summary>
    /// Changes only the frame's height and keeps its width; nothing happens when no frame is
    /// assigned.
    /// </summary>
    public void SetHeight(float height){
        if(groupFrame != null){
            groupFrame.sizeDelta = new Vector2(groupFrame.sizeDelta.x,height);
        }
    }

    /// <summary>
    /// Needs both group rects. The message group moves up by half the title group's height, so an
    /// 80-unit title raises it by 40.
    /// </summary>
    public void HiddenTitle(){
        if(titleGroupRect && messageGroupRect){
            titleGroupRect.gameObject.SetActive(false);
            messageGroupRect.anchoredPosition += new Vector2(0f,titleGroupRect.sizeDelta.y * 0.5f);
        }
    }

    /// <summary>
    /// The single button goes in the middle slot, so slots 1 and 3 are hidden.
    /// </summary>
    public void SetOneButton(string pBtnText1, Action<GameObject> pBtnHandler1){
        SetThreeButtons(string.Empty, null, pBtnText1, pBtnHandler1, string.Empty, null );
    }

    /// <summary>
    /// Uses the outer slots 1 and 3 and hides the middle one.
    /// </summary>
    public void SetTwoButtons(string pBtnText1, Action<GameObject> pBtnHandler1,string pBtnText3, Action<GameObject> pBtnHandler3){
        SetThreeButtons(pBtnText1, pBtnHandler1, string.Empty, null, pBtnText3, pBtnHandler3);
    }

    /// <summary>
    /// For each slot, a null handler hides the button, and a null or empty label keeps the prefab's
    /// label text. Each call adds a new click listener that passes the clicked button's GameObject
    /// to its handler.
    /// </summary>
    public void SetThreeButtons(string pBtnText1, Action<GameObject> pBtnHandler1,
                           string pBtnText2, Action<GameObject> pBtnHandler2,
                           string pBtnText3, Action<GameObject> pBtnHandler3){
        if(pBtnHandler1 != null && btn1 != null){
            if(!string.IsNullOrEmpty(pBtnText1)){
                btn1Text.text = pBtnText1;
            }
            btn1.gameObject.SetActive(true);
            btn1.onClick.AddListener( ()=>{
                pBtnHandler1(this.btn1.gameObject);
            });
        } else if(btn1 != null){
            btn1.gameObject.SetActive(false);
        }

        if(pBtnHandler2 != null && btn2 != null){
            if(!string.IsNullOrEmpty(pBtnText2)){
                btn2Text.text = pBtnText2;
            }
            btn2.gameObject.SetActive(true);
            btn2.onClick.AddListener( ()=>{
                pBtnHandler2(this.btn2.gameObject);
            });
        } else if(btn2 != null){
            btn2.gameObject.SetActive(false);
        }

        if(pBtnHandler3 != null && btn3 != null){
            if(!string.IsNullOrEmpty(pBtnText3)){
                btn3Text.text = pBtnText3;
            }
            btn3.gameObject.SetActive(true);
            btn3.onClick.AddListener( ()=>{
                pBtnHandler3(this.btn3.gameObject);
            });
        } else if(btn3 != null){
            btn3.gameObject.SetActive(false);
        }
    }

    public void setTitleBgSize(Vector2 messageBgSize){
        if(title_bg != null){
            var rt = title_bg.GetComponent<RectTransform>();
            rt.sizeDelta = messageBgSize;
        }
    }

    public void setMessageBgSize(Vector2 messageBgSize){
        if(message_bg != null){
            var rt = message_bg.GetComponent<RectTransform>();
            rt.sizeDelta = messageBgSize;
        }
    }

    /// <summary>
    /// Gives every assigned button background the same size; subclasses can override it to size
    /// buttons another way.
    /// </summary>
    public virtual void setButtonSize(Vector2 btnSize){
        if(btn1_bg != null){
            var rt1 = btn1_bg.GetComponent<RectTransform>();
            rt1.sizeDelta = btnSize;
        }
        if(btn2_bg != null){
            var rt2 = btn2_bg.GetComponent<RectTransform>();
            rt2.sizeDelta = btnSize;
        }
        if(btn3_bg != null){
            var rt3 = btn3_bg.GetComponent<RectTransform>();
            rt3.sizeDelta = btnSize;
        }
    }
    }
}
