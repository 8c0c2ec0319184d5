/*
 * On each click, toggles every YTween on this object and its children. A tween that is running is
 * reset, and an idle one plays the animation with the configured ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Norberex.UI.Button
{
    /// <summary>
    /// Buttonの拡張機能の「YTween」の実装であること
    /// </summary>
    public class CustomButtonYTween : MonoBehaviour, IPointerClickHandler
    {
        #region Private Field

        /// <summary>
        /// This is the ID passed to PlayFromID when an idle tween is started.
        /// </summary>
        [SerializeField]
        private int targetTweenId;//!<ターゲットのTweenのID
        private List<YTween> m_tweens;//!<アニメーション対象のリスト。子オブジェクトに存在するもの。

        private List<YTween> tweens
        {
            get
            {
                // The list is built on first use and then cached, so tweens added later are never
                // included. GetComponentsInChildren includes this object and, by default, skips
                // inactive ones.
                if( m_tweens == null )
                {
                    m_tweens = new List<YTween>(  );
                    m_tweens.AddRange( this.transform.GetComponentsInChildren<YTween>() );
                }

                return m_tweens;
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Click時の処理
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Each tween is decided on its own state, so if some are running and others idle, the
            // running ones reset while the idle ones start.
            foreach(var tween in tweens)
            {
                //アニメーション終了
                if(tween.IsAnimate)
                {
                    tween.ResetTween();
                }//アニメーション再生
                else
                {
                    tween.PlayFromID(targetTweenId, null);
                }
            }
        }
        #endregion
    }
}
