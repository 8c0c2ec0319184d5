/*
 * Menu entry that runs a full download through DownloadManager and then closes itself. Open waits
 * for the download to finish before it calls Close. Close only waits one frame and does not run
 * the base class's Close. The GameObject and Transform are cached in Awake, and the getters fill
 * the cache again if it is empty.
 */
using UnityEngine;
using System.Collections;

namespace Scramble.Game.Home
{
    /// <summary>
    /// ダウンロードMenu
    /// </summary>
    public class Menu_Download : Menu_HomeMenu_Child
    {
        private GameObject m_cachedGameObject;
        private Transform m_cachedTransform;

        public GameObject cachedGameObject
        {
            get
            {
                if ((this.m_cachedGameObject == null))
                {
                    this.m_cachedGameObject = this.gameObject;
                }
                return this.m_cachedGameObject;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                if ((this.m_cachedTransform == null))
                {
                    this.m_cachedTransform = this.transform;
                }
                return this.m_cachedTransform;
            }
        }


        private void Awake()
        {
            // Fills both caches up front, so the getters return them without calling gameObject or
            // transform again.
            this.m_cachedGameObject = this.gameObject;
            this.m_cachedTransform = this.transform;
        }

        void Start()
        {

        }

        //====================================================
        //MainMethod
        //====================================================
        /// <summary>
        /// 初期化
        /// </summary>
        public override IEnumerator Setup()
        {
            yield return base.Setup();
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override IEnumerator Open()
        {
            // The download is awaited, so this menu's Open does not finish until every download
            // ends.
            yield return Common.DownloadManager.instance.DownloadAll(false);

            yield return Close();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override IEnumerator Close()
        {
            yield return null;
        }
    }
}
