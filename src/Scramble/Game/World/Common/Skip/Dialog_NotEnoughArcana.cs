/*
 * Shows the quest-skip shortage dialog for arcana or skip tickets, choosing the message and title
 * from two flags. On close it closes itself and then runs the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Game;
using CommonLib;

namespace Scramble.Game.World.Common.Skip
{
    /// <summary>
    /// クエストスキップでアルカナが足りない時のダイアログ.
    /// </summary>
    public class Dialog_NotEnoughArcana : DialogBase
    {
        [SerializeField]
        private Button m_closeButton;
        [SerializeField]
        private Text m_messageText;
        [SerializeField]
        private Text m_titleText;

        System.Action m_callback;

        void Start()
        {
        }

        public void Open(bool isnotitem,bool isnotticket, System.Action callback)
        {
            m_callback = callback;


            if (isnotitem)
            {
                m_messageText.text = "クエスト報酬を獲得するための\nアルカナが不足しています\nアルカナ回復を購入しますか？";

            }
            else
            {
                m_messageText.text = "クエスト報酬を獲得するためのアルカナが不足しています\nアルカナ回復を使用しますか？";
            }

            // Runs after the arcana message is chosen, so a ticket shortage replaces that message
            // whatever isnotitem was; the title depends on this flag alone.
            if (isnotticket)
            {
                m_messageText.text = "クエストをスキップするための\nチケットが不足しています";
                m_titleText.text = "チケット不足";
            }
            else
            {
                m_titleText.text = "アルカナ不足";
            }

            // OnClose runs before the callback, and a null callback is skipped.
            m_closeButton.onClick.AddListener(() =>
            {
                OnClose(m_closeButton.gameObject);
                if (m_callback != null)
                {
                    m_callback();
                }
            });

            Init();
        }
    }
}
