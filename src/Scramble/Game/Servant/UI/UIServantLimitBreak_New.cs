/*
 * Plays the power-up result effect and the count-up rows for each parameter. PowerupEffects
 * collects the rows as they are instantiated, keeps them in on-screen order and exposes them to
 * its state machine. Its Setup chooses the soul or ether effect, sums the cost across the gained
 * levels and gives each changed parameter to the next row. Each PowerupEffectsParameters row then
 * animates its value from old to new as Countup is called, plays or stops a looping sound and
 * sends "NEXT" when it finishes.
 */
using Scramble.Game.Master;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Sound;
using DG.Tweening;
using System.Linq;

namespace Scramble.Game.Servant.UI
{
    /// <summary>
    /// パワーアップ演出
    /// </summary>
    public class PowerupEffects : EffectsBase
    {
        [UnityEngine.SerializeField]
        GameObject[]    m_SoulPowerupEffects;

        [UnityEngine.SerializeField]
        GameObject[]    m_EtherPowerupEffects;

        List<PowerupEffectsParameters> m_effectsParams = new List<PowerupEffectsParameters>();

        /// <summary>
        /// Called once per row; each call re-sorts the whole list and rewrites the FSM array
        /// "params", so the array matches the rows' parent sibling order whatever order they arrive
        /// in.
        /// </summary>
        public void OnInstanceEffectParams(UnityEngine.GameObject go)
        {
            var param = go.GetComponent<PowerupEffectsParameters>();

            param.Init(fsm);

            m_effectsParams.Add(param);

            // 親のインデックスでソート
            m_effectsParams = m_effectsParams.OrderBy(item => item.cachedTransform.parent.GetSiblingIndex()).ToList();

            var array = fsm.FsmVariables.GetFsmArray("params");
            for (int i = 0; i < m_effectsParams.Count; i++)
            {
                array.Set(i, m_effectsParams[i].cachedGameObject);
            }
        }

        public override IEnumerator Setup(UserCardData userCardData, bool isSoulPowerUp, int targetLevel)
        {
            yield return base.Setup(userCardData);

            // パワーアップエフェクトを有効にする
            if (isSoulPowerUp)
            {
                if (m_EtherPowerupEffects != null && 0 < m_EtherPowerupEffects.Length)
                {
                    foreach (GameObject go in m_EtherPowerupEffects)
                    {
                        go.SetActive(false);
                    }     
                }
                
                if (m_SoulPowerupEffects != null && 0 < m_SoulPowerupEffects.Length)
                {
                    foreach (GameObject go in m_SoulPowerupEffects)
                    {
                        go.SetActive(true);
                    }
                }
            }
            else
            {
                if (m_SoulPowerupEffects != null && 0 < m_SoulPowerupEffects.Length)
                {
                    foreach (GameObject go in m_SoulPowerupEffects)
                    {
                        go.SetActive(false);
                    }
                }

                if (m_EtherPowerupEffects != null && 0 < m_EtherPowerupEffects.Length)
                {
                    foreach (GameObject go in m_EtherPowerupEffects)
                    {
                        go.SetActive(true);
                    }
                }
            }

            // Sums the cost of each gained level by rarity, e.g. going from level 5 to 7 adds the
            // rows for 6 and 7; when targetLevel equals the current level the loop does not run
            // and expCount stays 0.
            expCount = 0;
            for (var i = userCardData.level + 1; i <= targetLevel; i++)
            {
                var master = CardCompositeTablesMasterData.GetData(i, (int)userCardData.rarity);
                expCount += isSoulPowerUp ? master.need_medal : master.need_ether;
            }

            beforeLevel.text = userCardData.level.ToString();
            afterLevel.text  = targetLevel.ToString();

            var detailId = userCardData.GetCardMaster().unit_detail_table_id;
            UnitCardParameterData[] cardParamData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitCardParameterData).SearchAll("unit_detail_table_id", detailId) as UnitCardParameterData[];

            int index = 0;

            int paramCount = cardParamData.Length;
            int level = userCardData.level;

            foreach (var param in cardParamData)
            {
                // Values are floored to hundredths before comparing, e.g. 12.345 and 13.0 give
                // 1234 and 1300, so the row starts at 12.34 and adds 0.66; a change smaller than
                // 0.01 is skipped.
                var toInt = Mathf.FloorToInt(param.GetParameterFloat(targetLevel, 25) * 100f);
                var fromInt = Mathf.FloorToInt(param.GetParameterFloat(level, 25) * 100f);

                if (fromInt == toInt)
                    continue;

                var addValue = (toInt - fromInt) / 100f;

                m_effectsParams[index].Setup(param.title, fromInt / 100f, addValue, param.is_float_calc);
                index++;

                // パワーアップ量が合成アイコンを超えた時は無視する
                if (m_effectsParams.Count <= index )
                {
                    break;
                }
            }

            // Unused rows are made transparent, so they neither show nor play sound.
            while (index < m_effectsParams.Count)
            {
                m_effectsParams[index].Disable();
                index++;
            }
        }
    }
}

namespace Scramble.Game
{
    /// <summary>
    /// パワーアップ演出のパラメータ表示
    /// </summary>
    public class PowerupEffectsParameters : MonoBehaviour
    {
        [UnityEngine.SerializeField]
        PlayMakerFSM    m_fsm;

        [UnityEngine.SerializeField]
        CanvasGroup     m_canvasGrouo;

        [UnityEngine.SerializeField]
        Text            m_name;

        [UnityEngine.SerializeField]
        Text            m_value;

        [UnityEngine.SerializeField]
        Text            m_addValue;

        /// <summary>
        /// percent is the count-up progress, from 0 to 1.
        /// </summary>
        bool        m_isFloatMode;
        float       percent;

        GameObject  m_cachedGameObject;
        Transform   m_cachedTransform;

        /// <summary>
        /// Placeholder values until Setup overwrites them.
        /// </summary>
        float value          = 999f;
        float addValue       = 64f;
        /// <summary>
        /// Progress added on each Countup call; at 0.04 a row finishes after about 25 calls.
        /// </summary>
        float framePerSecond = 0.04f;

        List<SoundResource> sounds = new List<SoundResource>();

        public GameObject cachedGameObject
        {
            get
            {
                // Falls back to the component's own object if read before Awake has cached it.
                if (m_cachedGameObject == null)
                    m_cachedGameObject = gameObject;
                return m_cachedGameObject;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                    m_cachedTransform = transform;
                return m_cachedTransform;
            }
        }

        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform  = transform;
        }

        private void PlaySE()
        {
            // Transparent rows stay silent.
            if (m_canvasGrouo.alpha == 0f)
                return;

            var se = SoundPool.instance.GetResource("SE_0005", "se", "singleassets");
            se.isLoop      = true;
            se.dontOverlap = false;
            // Stopping before playing restarts the loop instead of layering a second copy; each
            // played resource is kept so StopSE can stop it.
            SoundSystem.instance.Stop(se, true, 0f);
            SoundSystem.instance.Play(se, null, 0f);
            sounds.Add(se);
        }

        private void StopSE()
        {
            foreach (var se in sounds)
            {
                SoundSystem.instance.Stop(se, true, 0f);
            }
            sounds.Clear();
        }

        private void Countup()
        {
            // The shown value is the start plus the addition scaled by progress, and the remaining
            // addition shrinks by the same part, e.g. 10 plus 5 at 0.4 shows 12 and " + 3".
            var valueInt = Mathf.FloorToInt(value * 100f);
            var addInt   = Mathf.FloorToInt(addValue * 100f);

            if (m_isFloatMode)
                m_value.text = ((valueInt + addInt * percent) / 100f).ToString("0.00");
            else
                m_value.text = ((valueInt + addInt * percent) / 100f).ToString("0");

            var sign = " + ";
            if (addValue < 0f)
                sign = " - ";

            if (m_isFloatMode)
                m_addValue.text = sign + Mathf.Abs(addInt * (1f - percent) / 100f).ToString("0.00");
            else
                m_addValue.text = sign + Mathf.Abs(addInt * (1f - percent) / 100f).ToString("0");

            // This check comes after drawing, so the text at progress 1 is drawn and then replaced
            // by the exact sum; "NEXT" tells the state machine the row is done.
            if (1f <= percent)
            {
                m_value.text = (value + addValue).ToString();
                m_fsm.SendEvent("NEXT");
                m_addValue.enabled = false;
                return;
            }

            // Clamp01 keeps float error from pushing progress past 1.
            percent = Mathf.Clamp01(percent + framePerSecond);
        }

        /// <summary>
        /// Jumps straight to the final value; addValue becomes 0, so the addition text is hidden.
        /// </summary>
        private void Skip()
        {
            value += addValue;
            addValue = 0f;
            m_value.text    = value.ToString();
            m_addValue.text = "+" + addValue.ToString();
            m_addValue.enabled = addValue != 0f;
        }

        public void Init(PlayMakerFSM fsm)
        {
            // Points this row's state machine variable "parent" at the owner's game object.
            var parent = m_fsm.FsmVariables.GetFsmGameObject("parent");
            parent.Value = fsm.gameObject;
        }

        /// <summary>
        /// Resets progress and makes the row fully visible; numbers use up to two decimals here,
        /// while Countup uses fixed formats chosen by isFloatMode.
        /// </summary>
        public void Setup(string _name, float _value, float _addValue, bool isFloatMode = false)
        {
            m_addValue.enabled = true;
            m_canvasGrouo.alpha = 1f;
            m_name.text = _name;
            value    = _value;
            addValue = _addValue;
            m_isFloatMode = isFloatMode;
            percent = 0f;

            m_value.text = value.ToString("0.##");

            var sign = " + ";
            if (addValue < 0f)
                sign = " - ";

            // A negative amount shows " - " with its absolute value, e.g. -1.5 as " - 1.5".
            m_addValue.text = sign + Mathf.Abs(addValue).ToString("0.##");
        }

        public void Disable()
        {
            // Zero alpha hides the row and also makes PlaySE do nothing.
            m_canvasGrouo.alpha = 0f;
        }
    }
}
