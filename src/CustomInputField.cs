/*
 * Extends the UI input field so that gaining focus raises the optional tap event, runs the normal
 * selection logic, and then opens the touch-screen keyboard with the current text.
 */
using UnityEngine.EventSystems;

/// <summary>
/// InputFieldの機能拡張
/// </summary>
public class CustomInputField : UnityEngine.UI.InputField
{
    #region Public Field

	public UnityEngine.Events.UnityEvent onTapEvent
	{
        get;
        set;
    }

	#endregion

	#region Public Method

	/// <summary>
	/// テキストボックスがフォーカスされた時に呼ばれる
	/// </summary>
	/// <param name="eventData"></param>
	public override void OnSelect( BaseEventData eventData )
	{
        // The auto-property has no initializer, so the event stays null until a caller assigns
        // one.
        if (this.onTapEvent != null)
        {
            this.onTapEvent.Invoke();
        }

        base.OnSelect( eventData );
		UnityEngine.TouchScreenKeyboard.Open( this.text, UnityEngine.TouchScreenKeyboardType.Default );
	}

	#endregion
}
