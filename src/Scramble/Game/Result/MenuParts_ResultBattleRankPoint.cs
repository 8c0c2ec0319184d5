/*
 * Animates the arena rank point gauge on the battle result screen, from the point held at battle
 * start up or down to the user's current point. Setup reads both values from ServerDataPool and
 * draws the gauge at the starting point. StartPointGauge then runs a count-up or count-down
 * coroutine that walks the gauge one rank band at a time, changing the rank name and icon at each
 * boundary, and calls the stored end callback when it finishes. Skip stops that coroutine and its
 * looping sound and jumps the display to the final point. Rank bands come from ArenaRankDataList,
 * and the top rank is drawn on the band of the rank below it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.Result
{
    public class MenuParts_ResultBattleRankPoint : MonoBehaviour
    {
        [SerializeField]
        private Text m_rankNameText = null;

        [SerializeField]
        private ArenaIcon m_arenaIcon = null;

        [SerializeField]
        private Text m_rankPointNoText = null;

        [SerializeField]
        private Text m_nextRankPointText = null;

        [SerializeField]
        private GameObject m_notRateObj = null;

        [SerializeField]
        private Image m_gauge = null;

        [SerializeField]
        private Animator m_animator = null;

        /// <summary>
        /// Set by StartPointGauge and invoked when a flow finishes, or at once when there is
        /// nothing to animate; Skip does not invoke it.
        /// </summary>
        private Action m_endCallback;

        /// <summary>
        /// Target point, read in Setup from the user data and clamped to 0 or more.
        /// </summary>
        private int m_nowPoint;
        /// <summary>
        /// Starting point, read in Setup from the battle start data or overwritten by
        /// SetupEventQuestMatch.
        /// </summary>
        private int m_prevPoint;
        /// <summary>
        /// Looping point sound started by a flow and kept so Skip can stop it; it stays null until
        /// a flow has passed its first 0.5 s wait.
        /// </summary>
        private SoundResource m_pointRes;

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void Setup() {
            // Negative stored points are clamped to 0, so both ends of the animation start at 0 or
            // above.
            m_nowPoint = NowPoint();
            if (m_nowPoint < 0) {
                m_nowPoint = 0;
            }
            m_prevPoint = PrevPoint();
            if (m_prevPoint < 0) {
                m_prevPoint = 0;
            }
            // Only draws rank, icon and gauge at the starting point; the animation waits for
            // StartPointGauge.
            SetStartGauge();
        }

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void SetupEventQuestMatch() {
            //レートを変動させないように変更
            m_notRateObj.SetActive(true);
            //開始レートと終了レートを同じにする
            m_prevPoint = NowPoint();

            // The start is taken as the raw current point, without Setup's clamp and without
            // touching m_nowPoint; when Setup already ran with a non-negative point, start and
            // target match, so the gauge is drawn at the current point and StartPointGauge calls
            // back at once.
            SetStartGauge();
        }

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void StartPointGauge(Action endCallback) {
            // Stored before branching because the equal case and both flows all call it.
            m_endCallback = endCallback;
            // Nothing to animate, so the callback runs synchronously inside this call.
            if (m_prevPoint == m_nowPoint) {
                m_endCallback();
                return;
            }

            if (m_prevPoint < m_nowPoint) {
                StartCoroutine(PointUpFlow());
            } else {
                StartCoroutine(PointDownFlow());
            }
        }

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void Skip() {
            // Stopping a flow mid-way leaves its looping sound playing, so that sound is stopped
            // separately when one was started.
            StopAllCoroutines();
            if (m_pointRes != null) {
                SoundSystem.instance.Stop(m_pointRes, true);
            }
            // Jumps straight to the final point's rank and gauge; m_endCallback is not called
            // here.
            SetFinishGauge();
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private void SetStartGauge() {
            // Band for the starting point: MaxPoint gives the next rank's requirement and MinPoint
            // this rank's.
            int maxPoint = MaxPoint(m_prevPoint);
            int minPoint = MinPoint(m_prevPoint);
            PointForceSet(m_prevPoint, maxPoint, minPoint);
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private void SetFinishGauge() {
            int maxPoint = MaxPoint(m_nowPoint);
            int minPoint = MinPoint(m_nowPoint);
            PointForceSet(m_nowPoint, maxPoint, minPoint);
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private void PointForceSet(int point, int maxPoint, int minPoint) {
            ArenaRankData arenaRankData = ArenaRank(point);
            // Fill is the point's fraction of its band: with a band from 1000 to 1200 and point
            // 1100, the gauge is 0.5 and the next-rank text shows 100.
            m_gauge.fillAmount = (float)(point - minPoint) / (float)(maxPoint - minPoint);
            // MAX appears once the point reaches the band's upper end, which for the top rank is
            // the top rank's own requirement.
            m_nextRankPointText.text = (maxPoint <= point) ? "MAX" : (maxPoint - point).ToString();
            m_rankPointNoText.text = point.ToString();

            m_rankNameText.text = arenaRankData.name;
            m_arenaIcon.Setup(arenaRankData.rank, false);
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private IEnumerator PointUpFlow() {
            ArenaRankData arenaRankData = ArenaRank(m_prevPoint);
            int workPoint = m_prevPoint;
            int minPoint = MinPoint(workPoint);
            int maxPoint = MaxPoint(workPoint);
            int arenaMaxPoint = ArenaMaxPoint();
            // t is the position inside the current band, 0 at this rank's requirement and 1 at the
            // next rank's, matching PointForceSet's fill.
            float t = (float)(workPoint - minPoint) / (float)(maxPoint - minPoint);

            // Short pause before counting; the looping sound starts only after it, so Skip during
            // this wait finds m_pointRes unset.
            yield return new WaitForSeconds(0.5f);
            SoundResource pointRes = SoundNameList.GetResource(SoundNameList.SE.RESULT_POINT);
            pointRes.isLoop = true;
            SoundSystem.instance.Play(pointRes);
            m_pointRes = pointRes;

            while (workPoint < m_nowPoint) {
                // t advances by one full band per second whatever the band's width, so wider bands
                // count more points per frame.
                t += Time.deltaTime / 1.0f;
                // Mathf.Lerp clamps t to 0..1, so workPoint cannot pass maxPoint inside a band.
                workPoint = (int)Mathf.Lerp(minPoint, maxPoint, t);
                // Stops on the target and rewinds t to match, so the gauge ends exactly on
                // m_nowPoint and the loop exits.
                if (m_nowPoint < workPoint) {
                    workPoint = m_nowPoint;
                    t = (float)(workPoint - minPoint) / (float)(maxPoint - minPoint);
                }
                m_rankPointNoText.text = workPoint.ToString();

                //１周したので、レートアップの演出
                if (1.0f <= t) {
                    // Band completed: since Lerp clamps, workPoint equals maxPoint here, so the
                    // rank shown is the one holding maxPoint + 1 and the new band is computed from
                    // the old upper end, e.g. leaving 1000–1200 the next band starts at 1200.
                    SoundResource rankRes = SoundNameList.GetResource(SoundNameList.SE.RESULT_LEVEL_UP);
                    SoundSystem.instance.Play(rankRes);

                    arenaRankData = ArenaRank(maxPoint + 1);
                    m_rankNameText.text = arenaRankData.name;
                    m_arenaIcon.Setup(arenaRankData.rank, false);

                    minPoint = MinPoint(workPoint);
                    maxPoint = MaxPoint(workPoint);

                    //最大になったので、ゲージ演出終了
                    if (maxPoint == arenaMaxPoint && maxPoint <= workPoint) {
                        m_gauge.fillAmount = 1.0f;
                        m_nextRankPointText.text = "MAX";

                        while (workPoint < m_nowPoint) {
                            // e.g. counting from 2000 to 2035 shows 2010, 2020, 2030, then clamps
                            // to 2035.
                            workPoint += 10;
                            if (m_nowPoint < workPoint) {
                                workPoint = m_nowPoint;
                            }
                            m_rankPointNoText.text = workPoint.ToString();
                            yield return null;
                        }

                        SoundSystem.instance.Stop(pointRes, true);
                        m_endCallback();
                        yield break;
                    }

                    // Restarts the fill at the bottom of the new band.
                    t = 0.0f;
                }

                // Lerp from 0 to 1 only clamps t into the range the fill accepts.
                m_gauge.fillAmount = Mathf.Lerp(0.0f, 1.0f, t);
                m_nextRankPointText.text = (maxPoint - workPoint).ToString();
                yield return null;
            }

            // The loop ended on the target: stop the looping sound and write the final texts from
            // m_nowPoint.
            SoundSystem.instance.Stop(pointRes, true);
            m_rankPointNoText.text = m_nowPoint.ToString();
            m_nextRankPointText.text = (maxPoint - m_nowPoint).ToString();
            m_endCallback();
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private IEnumerator PointDownFlow() {
            ArenaRankData arenaRankData = ArenaRank(m_prevPoint);
            int workPoint = m_prevPoint;
            int minPoint = MinPoint(workPoint);
            int maxPoint = MaxPoint(workPoint);
            int arenaMaxPoint = ArenaMaxPoint();
            float t = (float)(workPoint - minPoint) / (float)(maxPoint - minPoint);

            yield return new WaitForSeconds(0.5f);
            SoundResource pointRes = SoundNameList.GetResource(SoundNameList.SE.RESULT_POINT);
            pointRes.isLoop = true;
            SoundSystem.instance.Play(pointRes);
            m_pointRes = pointRes;

            // Runs while above the target; each pass moves t down by one band per second.
            while (m_nowPoint < workPoint) {
                //１周したので、レートダウンの演出
                if (t <= 0.0f) {
                    arenaRankData = ArenaRank(minPoint - 1);
                    m_rankNameText.text = arenaRankData.name;
                    m_arenaIcon.Setup(arenaRankData.rank, false);

                    if (workPoint != 0) {
                        --workPoint;
                    }
                    minPoint = MinPoint(workPoint);
                    maxPoint = MaxPoint(workPoint);
                    // The lower band's gauge restarts from its full end.
                    t = 1.0f;
                }

                //１周したタイミングで最大値の場合、終了
                if (1.0f <= t && maxPoint == arenaMaxPoint) {
                    m_gauge.fillAmount = 1.0f;
                    m_nextRankPointText.text = "MAX";

                    // Points above the top requirement are counted down 10 per frame with the
                    // gauge held full, until the top requirement or the target is reached, e.g.
                    // 2035 toward a target of 1900 with top 2000 shows 2025, 2015, 2005, 1995.
                    while (maxPoint < workPoint && m_nowPoint < workPoint) {
                        workPoint -= 10;
                        if (workPoint < m_nowPoint) {
                            workPoint = m_nowPoint;
                        }
                        m_rankPointNoText.text = workPoint.ToString();
                        yield return null;
                    }

                    // Target reached inside the top rank, so the flow finishes here.
                    if (m_nowPoint == workPoint) {
                        SoundSystem.instance.Stop(pointRes, true);
                        m_endCallback();
                        yield break;
                    }

                    // Otherwise drop into the rank below the top. minPoint and maxPoint are kept:
                    // for the top rank MinPoint already returns the second-last rank's
                    // requirement, so this band is the second-last rank's band.
                    arenaRankData = ArenaRank(maxPoint - 1);
                    m_rankNameText.text = arenaRankData.name;
                    m_arenaIcon.Setup(arenaRankData.rank, false);
                    if (workPoint != 0) {
                        --workPoint;
                    }
                    t = 1.0f;

                }

                t -= Time.deltaTime / 1.0f;
                workPoint = (int)Mathf.Lerp(minPoint, maxPoint, t);
                // Same clamp as the upward flow in reverse: the point stops on the target and t is
                // rewound to match.
                if (workPoint < m_nowPoint) {
                    workPoint = m_nowPoint;
                    t = (float)(workPoint - minPoint) / (float)(maxPoint - minPoint);
                }
                m_rankPointNoText.text = workPoint.ToString();

                m_gauge.fillAmount = Mathf.Lerp(0.0f, 1.0f, t);
                m_nextRankPointText.text = (maxPoint - workPoint).ToString();
                yield return null;
            }

            // Final texts are written from m_nowPoint so the display ends on the exact target.
            SoundSystem.instance.Stop(pointRes, true);
            m_rankPointNoText.text = m_nowPoint.ToString();
            m_nextRankPointText.text = (maxPoint - m_nowPoint).ToString();

            m_endCallback();
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        //独自RATE値を取得する
        private int NowPoint() {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // Current point, read from the first UserData entry.
            UserData userData = serverDataPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            return userData.arena_point;
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        //開始時点の独自RATE値を取得する
        private int PrevPoint() {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // Starting point of the animation, read from the first BattleStartData entry.
            BattleStartData battleStartData = serverDataPool.GetList(ServerDataPool.eDataType.BattleStartData).GetAtIdx(0) as BattleStartData;
            return battleStartData.arena_point;
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        //pointが属するランクの次ランクに必要なRATE値を返す
        private int MaxPoint(int point) {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            ArenaRankDataList arenaRankList = serverDataPool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;

            ArenaRankData arenaRank = arenaRankList.GetWithPoint(point);
            // The next rank is looked up by rank number; when none exists the point is in the top
            // rank and its own requirement is returned, which PointForceSet then shows as MAX.
            ArenaRankData arenaRankMax = arenaRankList.GetWithRank(arenaRank.rank + 1);

            //最大値の時は現在の値をそのまま返す
            if (arenaRankMax == null) {
                return arenaRank.required_point;
            }

            return arenaRankMax.required_point;
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        //pointが属するランクに必要なRATE値を返す
        private int MinPoint(int point) {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            ArenaRankDataList arenaRankList = serverDataPool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;

            ArenaRankData arenaRank = arenaRankList.GetWithPoint(point);
            // When no rank matches the point, the band starts at 0.
            if (arenaRank == null) {
                return 0;
            }

            ArenaRankData arenaRankEnd = arenaRankList.GetAtIdx(arenaRankList.GetCount() - 1) as ArenaRankData;
            // The last list entry is taken as the top rank, and for it the band starts at the
            // second-last entry's requirement, e.g. requirements 0, 1000, 2000 give point 2500 the
            // band 1000 to 2000 instead of an empty one; the list needs two entries for this.
            if (arenaRankEnd.rank == arenaRank.rank) {
                arenaRank = arenaRankList.GetAtIdx(arenaRankList.GetCount() - 2) as ArenaRankData;
            }

            return arenaRank.required_point;
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        //最上位ランクに必要なRATE値を返す
        private int ArenaMaxPoint() {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            ArenaRankDataList arenaRankList = serverDataPool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;

            // The last list entry is taken as the top rank.
            ArenaRankData arenaRank = arenaRankList.GetAtIdx(arenaRankList.GetCount() - 1) as ArenaRankData;
            return arenaRank.required_point;
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        //pointが属するランクのデータを返す
        private ArenaRankData ArenaRank(int point) {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            ArenaRankDataList arenaRankList = serverDataPool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;

            ArenaRankData arenaRank = arenaRankList.GetWithPoint(point);
            // A point matching no rank falls back to the rank for point 0.
            if (arenaRank == null) return arenaRankList.GetWithPoint(0);

            return arenaRank;
        }
    }
}
