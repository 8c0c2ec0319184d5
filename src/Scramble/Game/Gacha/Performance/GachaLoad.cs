/*
 * Loads what the gacha presentation needs before it plays. Load shows the mask and preloads the
 * gacha sound effects. It then queues one download per rolled card for each of three card file
 * patterns and one spawn voice per card, and waits until the download manager stops downloading.
 * Outside the tutorial it then builds the active lord's model under an anchor. Requests are only
 * queued by the request helpers and are started by Download, so every AddRequest must come before
 * it. The model is exposed through lord so the presage step can drive its Animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Scramble.Game.Sound;
using Scramble.Lib.Util;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// ガチャ用ローダー
    /// </summary>
    public class GachaLoad : MonoBehaviour
    {
        /// <summary>
        /// Shown while the lord model is being built and hidden again once the model's Animator has
        /// been re-enabled.
        /// </summary>
        [SerializeField]
        private GameObject m_presageObj;

        /// <summary>
        /// Parent the lord model is bound to; kept inactive while the model and its child layers
        /// are being set up.
        /// </summary>
        [SerializeField]
        private Transform m_lordAnchor;

        /// <summary>
        /// マスク
        /// </summary>
        [SerializeField]
        private GachaMask m_mask;

        /// <summary>
        /// 君主モデル
        /// </summary>
        public GameObject lord { get; private set; }
        /// <summary>
        /// Layer name resolved with LayerMask.NameToLayer and applied to the model root and to
        /// every child transform.
        /// </summary>
        private const string LORD_LAYER = "str_act_01";

        /// <summary>
        /// ロード開始
        /// </summary>
        /// <param name="isTutorial"></param>
        public IEnumerator Load(bool isTutorial = false)
        {
            // The mask stays at full opacity for the whole load and is hidden only at the end,
            // after the loading menu is dismissed.
            m_mask.SetActive(true);

            //SEを事前に読み込む
            LoadSE();

            // Each pattern gets a card's master_id in place of {0}; the two .usm paths are queued
            // as plain files and the .png path as an asset bundle.
            DownloadRequestCard("Card/card_{0}_m.usm", false);
            DownloadRequestCard("Card/card_{0}_m_movie.usm", false);
            DownloadRequestCard("singleassets/ui/inoutgame/image/card_s/card_{0}_s.png", true);
            // The voice path is built from each card's unit spawn_voice in lower case, not from
            // the card id.
            DownloadRequestVoice("singleassets/sound/voice/{0}.wav");

            // Blocks until every request queued above has been processed.
            yield return Download();

            // In the tutorial no model is generated, so lord keeps its earlier value;
            // PerformanceFlow reads lord only outside the tutorial.
            if (isTutorial == false)
            {
                yield return LoadLord();
            }

            Menu_NowLoading.Instance.Deactive(true);
            m_mask.SetActive(false);
        }

        private void LoadSE()
        {
            SoundNameList.Load(SoundNameList.SE.GACHA_BLUE_MAGIC, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_GOLD_MAGIC, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_RAINBOW_MAGIC, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_CARD_APPEAR, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_BLUE_STAR, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_RED_STAR, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_N_CARD, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_R_CARD, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_SR_CARD, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_UR_CARD, false);
            SoundNameList.Load(SoundNameList.SE.GACHA_REVERSAL_CARD, false);
        }

        /// <summary>
        /// Queues one request per entry of GachaRollData.GetAllCardData, e.g. master_id 1234 with
        /// "Card/card_{0}_m.usm" gives "Card/card_1234_m.usm"; a card listed twice is requested
        /// twice.
        /// </summary>
        private void DownloadRequestCard(string pathStr, bool isAssetBundle)
        {
            var datas = GachaRollData.GetAllCardData();
            foreach (var v in datas)
            {
                //リクエスト作成
                string path = string.Format(pathStr, v.master_id);
                DownloadManager.instance.AddRequest(path, isAssetBundle);
            }
        }

        private void DownloadRequestVoice(string pathStr)
        {
            var datas = GachaRollData.GetAllCardData();
            foreach (var v in datas)
            {
                //ユニットマスター取得
                var cardMaster = CardMasterData.GetMaster(v.master_id);
                var unitMaster = cardMaster.GetUnitMaster();

                //リクエスト作成
                string path = string.Format(pathStr, unitMaster.spawn_voice.ToLower());
                DownloadManager.instance.AddRequest(path, true);
            }
        }

        /// <summary>
        /// Starts the queued requests and polls isDownloading once per frame, with no timeout,
        /// returning on the first frame it reads false.
        /// </summary>
        private IEnumerator Download()
        {
            DownloadManager.instance.StartDownload();

            while (DownloadManager.instance.isDownloading == true)
            {
                yield return null;
            }
        }

        private IEnumerator LoadLord()
        {
            if (lord != null)
            {
                // Removes a model left by an earlier load at once, so a repeated load does not
                // leave two models under the anchor.
                DestroyImmediate(lord);
            }

            m_presageObj.SetActive(true);
            m_lordAnchor.gameObject.SetActive(false);

            //君主入手
            var lordData = UserLordsData.GetData();
            lord = LordModelLoader.Instance.GenerateLordModel(lordData.ActiveLoadData.lord_id);
            lord.layer = LayerMask.NameToLayer(LORD_LAYER);

            //描画レイヤー変更
            UGUIUtil.BindTransform(m_lordAnchor, lord.transform);
            var anim = lord.GetComponent<Animator>();
            // GetComponentsInChildren includes the root itself, so the root's layer is set here as
            // well as above.
            var tr = lord.transform.GetComponentsInChildren<Transform>();
            for (var i = 0; i < tr.Length; i++)
            {
                tr[i].gameObject.layer = LayerMask.NameToLayer(LORD_LAYER);
            }

            //Animatorの再生バグ修正のためにAnimatorをリセット
            m_lordAnchor.gameObject.SetActive(true);
            lord.SetActive(false);
            anim.enabled = false;

            yield return null;

            lord.SetActive(true);

            yield return null;

            anim.enabled = true;

            m_presageObj.SetActive(false);
        }
    }
}
