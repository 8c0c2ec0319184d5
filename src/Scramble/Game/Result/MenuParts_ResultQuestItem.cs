/*
 * Shows the quest reward items in a popup: Setup activates the panel and creates one icon per
 * reward, then StartOpenAnim opens the popup and plays each icon's "Get" trigger with a fixed
 * delay between them. The close button is wired only at the end of that sequence, or by Skip,
 * which triggers every icon at once. Pressing close reports completion through the stored callback
 * and then plays the popup's close animation. Setup must precede Skip, since Skip walks the icon
 * list that CreateItem builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scramble.Lib;
using Scramble.Lib.Util;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

namespace Scramble.Game.Result
{
    /// <summary>
    /// クエストリザルト（アイテム表示）
    /// </summary>
    public class MenuParts_ResultQuestItem : MonoBehaviour
    {
        [SerializeField, Header("報酬が開く間隔(秒)")] float m_openWaitTimeSeconds = 0.5f;
        [SerializeField] PopupAnim m_popupAnim;
        [SerializeField] Transform m_anchor;
        [SerializeField] GameObject m_itemPrefab;
        [SerializeField] Button m_closeBtn;

        System.Action m_endCallback;
        List<MenuParts_ResultItemIcon> m_itemList;


        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup()
        {
            this.gameObject.SetActive(true);
            CreateItem();
        }

        /// <summary>
        /// 報酬表示演出開始
        /// </summary>
        public void StartOpenAnim(System.Action endCallback)
        {
            m_endCallback = endCallback;
            StartCoroutine(OpenFlow());
        }

        /// <summary>
        /// 報酬表示演出スキップ
        /// </summary>
        public void Skip()
        {
            StopAllCoroutines();
            foreach (MenuParts_ResultItemIcon icon in m_itemList)
            {
                // Re-triggering icons already opened by the coroutine is included; every icon gets
                // the trigger regardless of progress.
                icon.animator.SetTrigger("Get");
            }

            // Skip stops OpenFlow before it adds the close listener, so add it here, once.
            m_closeBtn.onClick.RemoveAllListeners();
            m_closeBtn.onClick.AddListener(() => {
                StartCoroutine(PopupClose());
            });
        }

        /// <summary>
        /// Each reward becomes one prefab instance bound under m_anchor, kept in reward order so
        /// OpenFlow opens them in that order.
        /// </summary>
        void CreateItem()
        {
            m_itemList = new List<MenuParts_ResultItemIcon>();

            TreasureBoxData[] rewards = FirstRewardData.GetData().rewards;

            foreach (var data in rewards)
            {
                GameObject go = GameObject.Instantiate( m_itemPrefab );
                MenuParts_ResultItemIcon icon = go.GetComponent<MenuParts_ResultItemIcon>();
                m_itemList.Add( icon );
                UGUIUtil.BindTransform(m_anchor, go.transform);
                icon.Setup( data, true );
            }
        }

        System.Collections.IEnumerator OpenFlow()
        {
            yield return PopupOpen();

            foreach (var icon in m_itemList)
            {
                yield return new WaitForSeconds(m_openWaitTimeSeconds);
                // After the delay, the trigger is held back until GetActive reports the icon's
                // object as active.
                while (!icon.gameObject.GetActive()) { yield return null; }

                icon.animator.SetTrigger("Get");
            }

            // The close listener is added only after all icons open, so closing is not possible
            // mid-sequence.
            m_closeBtn.onClick.AddListener(() => {
                StartCoroutine(PopupClose());
            });
        }

        /// <summary>
        /// ポップアップ開く演出
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator PopupOpen()
        {
            bool isOpen = false;
            m_popupAnim.Open(() => { isOpen = true; });
            while (!isOpen) { yield return null; }
        }

        /// <summary>
        /// ポップアップ閉じる演出
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator PopupClose()
        {
            // The end callback fires before the close animation starts, so the caller proceeds
            // while the popup is still closing.
            m_endCallback();

            bool isClose = false;
            m_popupAnim.Close(() => { isClose = true; });
            while (!isClose) { yield return null; }
        }
    }
}
