/*
 * A dialog with one text field, a close button and a submit button. Submitting passes the field's
 * text to the stored callback and closes the dialog.
 */
using CommonLib.Data;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using UnityEngine;

public class DialogSimpleInput : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    protected InputField input_Comment;

    [SerializeField]
    protected Button btnClose;

    [SerializeField]
    protected Button btnSubmit;

    public System.Action<string> onSubmitComment;

    void Awake(){
        if(input_Comment != null){
            input_Comment.onValueChanged.AddListener(newValue => {
                OnInputChanged(newValue);
            });
        }
    }

    /// <summary>
    /// Must be called before the buttons do anything; each call adds another pair of click
    /// listeners.
    /// </summary>
    public void InitDataAndView(System.Action<string> pOnSubmitComment)
    {
        onSubmitComment = pOnSubmitComment;
        btnClose.onClick.AddListener(() => {
            OnClose(null);
        });
        btnSubmit.onClick.AddListener(() => {
            OnSubmit();
        });
    }

    public void OnSubmit()
    {
        string comment = input_Comment.text;
        if (onSubmitComment != null)
        {
            onSubmitComment(comment);
        }
        // Closes even when no callback is set.
        OnClose(null);
    }

    /// <summary>
    /// Rewrites the field's text through TextUtil on every edit, using the field's current text
    /// rather than the value passed in.
    /// </summary>
    private void OnInputChanged(string newValue)
    {
        input_Comment.text = TextUtil.ChangeBreakSpaceToNoneBreakSpace(input_Comment.text);
    }
}
