/*
 * A text label animated by a sibling PopupAnim. The static factory clones a prefab under a parent,
 * resets its local transform, places it by anchored position, activates it and sets its text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    [RequireComponent(typeof(PopupAnim))]
    public class UIComponent_JumpText : MonoBehaviour
    {
        public Text message;

        public PopupAnim popupAnim;

        void Start()
        {
            // Falls back to the sibling component, which RequireComponent makes sure exists.
            if (popupAnim == null)
            {
                popupAnim = GetComponent<PopupAnim>();
            }
        }

        public void SetMessage(string textStr)
        {
            message.text = textStr;
        }

        public static UIComponent_JumpText CreatePopupJumpTextInstance(Transform popupParent, UIComponent_JumpText popupJumpTextPrefab, string plusNumber, Vector3 anchorPosition)
        {
            var instance = GameObject.Instantiate<UIComponent_JumpText>(popupJumpTextPrefab);

            // Setting transform.parent keeps world position, so local position and scale are reset
            // right after.
            instance.transform.parent = popupParent;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;

            instance.gameObject.GetComponent<RectTransform>().anchoredPosition = anchorPosition;

            instance.gameObject.SetActive(true);

            instance.SetMessage(plusNumber);

            return instance;
        }
    }
}
