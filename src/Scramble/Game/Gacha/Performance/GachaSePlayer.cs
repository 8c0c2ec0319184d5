/*
 * Plays and stops the gacha sound effects and unit voices for the presentation steps. Callers push
 * state in through write-only properties: the rolled card ids, the star level and a skip flag.
 * Setting the skip flag to true stops everything in the se and voice groups at once, and each play
 * method returns early while it is set. GetSe maps the local eGachaSE kinds onto SoundNameList.SE
 * entries, with INVALID as the fallback.
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Sound;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// ガチャSE再生
    /// </summary>
    public class GachaSePlayer : MonoBehaviour
    {
        /// <summary>
        /// SEの種類
        /// </summary>
        private enum eGachaSE
        {
            /// <summary>
            /// Each kind matches one of the sound effects GachaLoad preloads and is mapped to it by
            /// GetSe.
            /// </summary>
            BLUE_MAGIC,
            GOLD_MAGIC,
            RAINBOW_MAGIC,
            CARD_APPEAR,
            BLUE_STAR,
            RED_STAR,
            N_CARD,
            R_CARD,
            SR_CARD,
            UR_CARD,
            REVERSAL_CARD,
        }

        /// <summary>
        /// カードの情報
        /// </summary>
        private int[] m_cardIds;

        /// <summary>
        /// 星の概念
        /// </summary>
        private int m_star;

        /// <summary>
        /// スキップ
        /// </summary>
        private bool m_isSkip;

        /// <summary>カードのID</summary>
        public int[] cardIds { set { m_cardIds = value; } }

        /// <summary>星の概念</summary>
        public int star { set { m_star = value; } }

        /// <summary>スキップ</summary>
        public bool isSkip
        {
            set
            {
                m_isSkip = value;
                // Only true stops sounds; setting false just lets play calls through again.
                if (value == true)
                {
                    StopAllSE();
                }
            }
        }

        /// <summary>
        /// SE再生
        /// </summary>
        private void PlaySE(eGachaSE se)
        {
            // Sound names are looked up through GetSe, so each kind plays its preloaded sound
            // effect.
            if (m_isSkip == true)
            {
                return;
            }
            var resource = SoundNameList.GetResource(GetSe(se));
            SoundSystem.instance.Play(resource);
        }

        private void PlayStarSE()
        {
            if (m_isSkip == true)
            {
                return;
            }

            // Star 1 plays the blue sound and 2 the red one; 0 and any other value play nothing.
            if (m_star == 0)
            {
                return;
            }
            else if (m_star == 1)
            {
                PlaySE(eGachaSE.BLUE_STAR);
            }
            else if (m_star == 2)
            {
                PlaySE(eGachaSE.RED_STAR);
            }
        }

        /// <summary>
        /// 君主書の召喚なら君主音声再生
        /// </summary>
        private void PlayUnitVoice(int count)
        {
            if (m_isSkip == true)
            {
                return;
            }

            // Any voice still playing is stopped first so two voices do not overlap.
            SoundSystem.instance.StopGroup("voice");

            //君主のマスターデータ
            var cardMaster = CardMasterData.GetMaster(m_cardIds[count - 1]);
            var unitMaster = cardMaster.GetUnitMaster();

            //ロードも含めて再生する
            var path = unitMaster.spawn_voice;
            // The voice is fetched through SoundPool under the voice group and the "singleassets"
            // bundle, using spawn_voice as stored.
            var resource = SoundPool.instance.GetResource(path, "voice", "singleassets");
            SoundSystem.instance.Play(resource);
        }

        /// <summary>
        /// SE停止
        /// </summary>
        private void StopSE(eGachaSE se)
        {
            // Stopping is not gated by the skip flag, unlike playing.
            var resource = SoundNameList.GetResource(GetSe(se));
            SoundSystem.instance.Stop(resource);
        }

        /// <summary>
        /// SE停止
        /// </summary>
        private void StopAllSE()
        {
            SoundSystem.instance.StopGroup("se");
            SoundSystem.instance.StopGroup("voice");
        }

        /// <summary>
        /// 種類からSE取得
        /// </summary>
        private SoundNameList.SE GetSe(eGachaSE se)
        {
            switch (se)
            {
                case eGachaSE.BLUE_MAGIC:
                    return SoundNameList.SE.GACHA_BLUE_MAGIC;
                case eGachaSE.GOLD_MAGIC:
                    return SoundNameList.SE.GACHA_GOLD_MAGIC;
                case eGachaSE.RAINBOW_MAGIC:
                    return SoundNameList.SE.GACHA_RAINBOW_MAGIC;
                case eGachaSE.CARD_APPEAR:
                    return SoundNameList.SE.GACHA_CARD_APPEAR;
                case eGachaSE.BLUE_STAR:
                    return SoundNameList.SE.GACHA_BLUE_STAR;
                case eGachaSE.RED_STAR:
                    return SoundNameList.SE.GACHA_RED_STAR;
                case eGachaSE.N_CARD:
                    return SoundNameList.SE.GACHA_N_CARD;
                case eGachaSE.R_CARD:
                    return SoundNameList.SE.GACHA_R_CARD;
                case eGachaSE.SR_CARD:
                    return SoundNameList.SE.GACHA_SR_CARD;
                case eGachaSE.UR_CARD:
                    return SoundNameList.SE.GACHA_UR_CARD;
                case eGachaSE.REVERSAL_CARD:
                    return SoundNameList.SE.GACHA_REVERSAL_CARD;
                // Any value outside the enum falls through to INVALID.
                default:
                    break;
            }

            return SoundNameList.SE.INVALID;
        }
    }
}
