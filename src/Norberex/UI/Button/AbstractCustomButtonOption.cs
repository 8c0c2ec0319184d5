/*
 * Base class for behaviors that CustomButton on the same GameObject collects in its Start and then
 * drives. The button sets targetGraphic, calls StartButtonObject once and UpdateButtonObject every
 * frame, and forwards each pointer event to the matching virtual method here. Every hook is empty,
 * so a subclass overrides only what it needs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Norberex.UI.Button
{
    public abstract class AbstractCustomButtonOption : MonoBehaviour
    {
        /// <summary>
        /// カスタムボタンの対象なるグラフィック.
        /// </summary>
        public Graphic targetGraphic { get; set; }
        /// <summary>
        /// CustomButtonが設定されているゲームオブジェクト.
        /// ターゲットグラフィックが省略された場合、自分自身のゲームオブジェクトを返す.
        /// </summary>
        protected GameObject targetGameObject
        {
            get
            {
                // Uses Unity's overloaded null check, so a destroyed graphic also falls back to
                // this component's own GameObject.
                return null == targetGraphic ? gameObject : targetGraphic.gameObject;
            }
        }

        /// <summary>
        /// カスタムボタンにスタートの処理の追加.
        /// </summary>
        public virtual void StartButtonObject() { }

        /// <summary>
        /// カスタムボタンに更新の処理の追加.
        /// </summary>
        public virtual void UpdateButtonObject() { }

        /// <summary>
        /// 押したときの処理.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }

        /// <summary>
        /// 離したときの処理.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }

        /// <summary>
        /// カーソルが乗ったときの処理.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }

        /// <summary>
        /// カーソルが離れたときの処理.
        /// </summary>
        public virtual void OnPointerExit(PointerEventData eventData) { }

        /// <summary>
        /// ボタンがクリックされたときの処理.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }

    }
}
