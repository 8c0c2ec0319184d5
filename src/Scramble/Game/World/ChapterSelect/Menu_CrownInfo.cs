/*
 * Holds a popup about missing crowns. Awake hides it and wires the close button to the close
 * animation, and Setup opens it when a locked chapter is clicked.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.World.ChapterSelect
{
    /// <summary>
    /// クラウン情報
    /// </summary>
    public class Menu_CrownInfo : MonoBehaviour
    {
        [SerializeField]
        private PopupAnim m_popupAnim;


        [SerializeField]
        private MenuParts_ButtonSwitch m_closeBtn;


        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup()
        {
            m_popupAnim.Open( null );
        }

        /// <summary>
        /// Unityコールバック 開始時
        /// </summary>
        void Awake()
        {
            // Starts hidden until Setup opens it.
            gameObject.SetActive( false );
            m_closeBtn.SetOnListener( new UnityAction( () => { m_popupAnim.Close( null ); } ) );
        }
    }
}
