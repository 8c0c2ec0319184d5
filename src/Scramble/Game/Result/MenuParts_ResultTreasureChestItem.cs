/*
 * Displays the chest found on the result screen. Setup looks up the chest's master data by id,
 * fills the found and cost texts, loads the chest sprites and picks an opening sound by chest
 * type. The openTreasureBox setter wires the button, openCost exposes the cost the parent compares
 * with arcana, and PlayTreasureBoxSE plays the chosen sound when called from outside.
 */
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using System;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
    /// <summary>
    /// リザルトの宝箱アイテム
    /// </summary>
    public class MenuParts_ResultTreasureChestItem : MonoBehaviour
    {
        /// <summary>宝箱の絵</summary>
        [SerializeField]
        private Image m_treasureImage;

        /// <summary>宝箱（開いた）の絵</summary>
        [SerializeField]
        private Image	m_treauureOpenImage;

        /// <summary>テキスト文言（宝箱の発見）</summary>
        [SerializeField]
        private Text m_treasureText;

        /// <summary>テキスト文言（宝箱の消費）</summary>
        [SerializeField]
        private Text m_openCostText;

        /// <summary>
        /// Exposed through openTreasureBtn so the parent can enable and disable it together with
        /// its other buttons.
        /// </summary>
        [SerializeField]
        private Button m_treasureBtn;

        /// <summary>テキスト文言</summary>
        [SerializeField]
        private string m_treasureStr = "{0}を発見しました";

        /// <summary>消費数文言</summary>
        [SerializeField]
        private string m_openCostStr = "{0}消費";

        /// <summary>宝箱を開けたときのSE</summary>
        private SoundNameList.SE m_se = SoundNameList.SE.RESULT_SMALL_TREASURE_BOX;

        /// <summary>ボタン</summary>
        public Button openTreasureBtn
        {
            get { return m_treasureBtn; }
        }

        /// <summary>宝箱を開けるときの処理</summary>
        public Action openTreasureBox
        {
            set
            {
                // Code listeners are cleared first so repeated assignments do not stack. The given
                // action then runs before the button sound plays.
                m_treasureBtn.onClick.RemoveAllListeners();
                m_treasureBtn.onClick.AddListener(() =>
                {
                    value();
                });

                var res = SoundNameList.GetResource(SoundNameList.SE.GENERAL_STRONG);
                m_treasureBtn.onClick.AddListener(() =>
                {
                    SoundSystem.instance.Play(res);
                });
            }
        }

        /// <summary>宝箱を開けるのに必要な消費ゲンの数</summary>
        private int m_openCost;

        /// <summary>宝箱を開けるのに必要な消費ゲンの数</summary>
        public int openCost
        {
            get { return m_openCost; }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="treasureBoxId">宝箱マスタの宝箱ID</param>
        /// <param name="openCost">開けるのに必要なゲン</param>
        public void Setup(int treasureBoxId, int openCost)
        {
            // 宝箱データを検索してセットアップを移譲する
            ServerDataPool sPool = ServerDataPool.Instance;
            // The master is searched by the id as a string. The cost comes from the caller, not
            // from the master data.
            TreasureBoxMasterData treasureBoxData = sPool.GetList(ServerDataPool.eDataType.TreasureBoxMasterData).Search(treasureBoxId.ToString()) as TreasureBoxMasterData;
            m_openCost = openCost;

            // テキストの設定
            m_openCostText.text = string.Format(m_openCostStr, m_openCost);
            // The format strings take the cost and the master name, so the cost string with 3
            // shows the 3 in front of the consume word.
            m_treasureText.text = string.Format(m_treasureStr, treasureBoxData.name);

            // プレハブに画像割当
            AssetManager am = AssetManager.Instance;
            // The sprite path is the master image path placed under the singleassets prefix.
            m_treasureImage.sprite = am.GetAsset("singleassets/" + treasureBoxData.image_path, typeof(Sprite)) as Sprite;
            m_treauureOpenImage.sprite = am.GetAsset("singleassets/" + treasureBoxData.image_path , typeof(Sprite)) as Sprite;

            // SE
            m_se = GetSe(treasureBoxData.type_enum);
        }

        /// <summary>
        /// Guild event, large rare and middle rare chests map to their own sounds. Every other type
        /// uses the small chest sound, which is also the field's value before Setup.
        /// </summary>
        private SoundNameList.SE GetSe(TreasureBoxMasterData.eType type)
        {
            switch (type)
            {
                case TreasureBoxMasterData.eType.GUILD_EVENT:
                    return SoundNameList.SE.RESULT_EVENT_TREASURE_BOX;
                case TreasureBoxMasterData.eType.LEARGE_RARE:
                    return SoundNameList.SE.RESULT_LEARGE_TREASURE_BOX;
                case TreasureBoxMasterData.eType.MIDDLE_RARE:
                    return SoundNameList.SE.RESULT_MIDDLE_TREASURE_BOX;
                default:
                    return SoundNameList.SE.RESULT_SMALL_TREASURE_BOX;
            }
        }

        /// <summary>
        /// 宝箱のSEを再生する
        /// </summary>
        public void PlayTreasureBoxSE()
        {
            // Plays whichever sound Setup selected, or the small chest sound if Setup has not run.
            var res = SoundNameList.GetResource(m_se);
            SoundSystem.instance.Play(res);
        }
    }
}
