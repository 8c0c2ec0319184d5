/*
 * Plays the treasure box opening: an optional opening movie, then the reward icons are shown one
 * by one, then the panel closes. Setup resets the skip and fade flags, then either goes through
 * SetMovie or starts the OpenFlow coroutine directly; both paths end in OpenFlow. OpenFlow waits
 * for the opening tutorial, builds hidden icons with SetItem, then reveals them in order, pausing
 * between them until Skip sets m_isSkip. Setup switches the close button off and Skip switches it
 * on; Awake binds Skip as the off listener and Close as the on listener, and Close runs the
 * caller's callback after a fade or popup close.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Common.OutGame;
using Scramble.Game.Common.Performance;
using Scramble.Game.Sound;

using Scramble.Game.Result;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Scramble.Lib.Util;

public class MenuParts_TreasureOpen : MonoBehaviour
{

    /// <summary>
    /// Pause after each ordinary reward is revealed; it is no longer applied once m_isSkip is set.
    /// </summary>
    [SerializeField, Header("報酬が開く間隔(秒)")]
    float m_openWaitTimeSeconds = 0.5f;

    /// <summary>
    /// Longer pause used instead of m_openWaitTimeSeconds for rewards flagged is_reward_up, also
    /// dropped once m_isSkip is set.
    /// </summary>
    [SerializeField, Header("報酬アップの報酬が開く間隔(秒)")]
    float m_openRewardUpWaitTimeSeconds = 1.5f;

    [SerializeField]
    MenuParts_ButtonSwitch m_closeBtn;

    [SerializeField]
    CommonLib.UI.UGUILibrary.PopupAnim m_popupAnim;

    [SerializeField]
    Transform m_itemAnchor;

    [SerializeField]
    GameObject m_itemPrefab;

    /// <summary>
    /// Column X positions; GetPos takes an icon's column as its index modulo this array's length.
    /// </summary>
    [SerializeField]
    float[] m_posX;

    /// <summary>
    /// Row Y positions that GetPos indexes with row 0, 1 or 2, so at least three entries are needed
    /// once nine or more rewards are shown.
    /// </summary>
    [SerializeField]
    float[] m_posY;

    [SerializeField]
    MovieAttacher m_movie;

    [SerializeField]
    GameObject m_mask;

    /// <summary>
    /// Caller callback, run once the close fade or popup close finishes; it may be null.
    /// </summary>
    Action m_closeCB;
    /// <summary>
    /// Icons created by SetItem in sorted reward order; null before the first SetItem and after
    /// RemoveAllItem.
    /// </summary>
    List<MenuParts_ResultItemIcon> m_itemList;
    /// <summary>
    /// Set by Skip, which drops the per-item pauses and keeps the soul overflow dialog from showing
    /// a second time; each Setup resets it.
    /// </summary>
    bool m_isSkip;
    /// <summary>
    /// Chooses between a screen fade-out and the popup close animation in Close.
    /// </summary>
    bool m_isFade;

    /// <summary>
    /// Starts one opening run; waitAnimTime is an extra delay before each card performance, and
    /// playMovie sends the run through SetMovie, which still ends in OpenFlow.
    /// </summary>
    public void Setup(int treasureBoxId, TreasureBoxData[] rewardDatas, Action closeCB, bool isFade = false, float waitAnimTime = 0, bool playMovie = false)
    {
        m_closeBtn.GetButton().enabled = true;
        gameObject.SetActive(true);

        m_closeCB = closeCB;
        m_isSkip = false;
        m_isFade = isFade;

        if (playMovie)
        {
            SetMovie(treasureBoxId, rewardDatas, waitAnimTime);
        }
        else
        {
            m_movie.gameObject.SetActive(false);
            StartCoroutine(OpenFlow(rewardDatas, waitAnimTime));
        }

        // Switched off for the reveal, so a press now goes to Skip until Skip switches the button
        // on.
        m_closeBtn.SwitchButton(false);
    }

    void SetMovie(int treasureBoxId, TreasureBoxData[] rewardDatas, float waitAnimTime)
    {
        var sdp = ServerDataPool.Instance;
        // The master record gives the movie path; when no record is found, the else branch opens
        // the rewards without a movie.
        var master = sdp.GetList(ServerDataPool.eDataType.TreasureBoxMasterData).Search(treasureBoxId.ToString()) as TreasureBoxMasterData;

        if (master != null)
        {
            m_movie.gameObject.SetActive(true);
            // OpenFlow starts only from the completion callback, so the reward reveal waits until
            // the movie has finished.
            m_movie.PlayMovie(ResourceFile.GetFilePath("OutGame/Common/" + master.movie_path), false, () =>
            {
                // 動画再生終了後の挙動
                m_movie.gameObject.SetActive(false);
                StartCoroutine(OpenFlow(rewardDatas, waitAnimTime));
            });

            // The opening sound starts together with the movie, not when the rewards appear.
            var se = SoundNameList.GetResource(SoundNameList.SE.RESULT_OPEN_TREASURE_BOX);
            SoundSystem.instance.Play(se);
        }
        else
        {
            // データが取ってこれなかった動画再生しない
            m_movie.gameObject.SetActive(false);
            StartCoroutine(OpenFlow(rewardDatas, waitAnimTime));
        }
    }

    /// <summary>
    /// Clears icons from an earlier run, then creates one hidden icon per reward so OpenFlow can
    /// reveal them in order.
    /// </summary>
    void SetItem(TreasureBoxData[] rewardDatas)
    {
        RemoveAllItem();
        m_itemList = new List<MenuParts_ResultItemIcon>();

        // ゴールド、プレミアムの報酬を後に表示するためソートする
        TreasureBoxData[] sortRewardData = rewardDatas.OrderBy(item => item.type).ToArray();

        foreach (var data in sortRewardData)
        {
            var obj = GameObject.Instantiate(m_itemPrefab);
            UGUIUtil.BindTransform(m_itemAnchor, obj.transform);

            var view = obj.GetComponent<MenuParts_ResultItemIcon>();
            m_itemList.Add(view);

            view.Setup(data, false);
            obj.gameObject.SetActive(false);
        }
    }

    IEnumerator OpenFlow(TreasureBoxData[] rewardDatas, float waitAnimTime = 0)
    {
        // The tutorial must close before the icons are built, and Skip is called at the end so the
        // button switches on even when nobody pressed it.
        m_popupAnim.Open();

        m_mask.gameObject.SetActive(true);

        // 宝箱開封のチュートリアルの再生が終わるのを待機
        TutorialManager.Instance.StartFirstTutorial(
            TutorialManager.eTips.TREASURE_OPEN
        );
        // Checked once per frame until the tips window for the opening tutorial has closed.
        while (TutorialTipsManager.Instance.isOpen)
        {
            yield return null;
        }

        SetItem(rewardDatas);

        int count = 0;

        foreach (var item in m_itemList)
        {
            item.gameObject.SetActive(true);
            // Reward-up items play the AddReward animation and all others play Get; the same flag
            // also picks the longer pause below.
            if (item.itemData.is_reward_up)
            {
                item.animator.SetTrigger("AddReward");
            }
            else
            {
                item.animator.SetTrigger("Get");
            }

            // pos is the fixed layout slot for this index and serves as the start point of the
            // header absorption effect; the icon's own transform is not read.
            Vector3 pos = GetPos(count);
            if (item.itemData.type_enum == RewardMasterData.eRewardType.Card)
            {
                // This delay and the wait for the card performance still happen after a skip; only
                // the pause at the end of each item is dropped.
                if (waitAnimTime > 0)
                {
                    yield return new WaitForSeconds(waitAnimTime);
                }

                bool isClose = false;
                // New cards get the first-get performance and owned cards get the limit break
                // performance with the overlap result's soul value; either way the loop resumes
                // only when the callback sets isClose.
                if (item.itemData.is_new)
                {
                    Menu_CommonPerformance.Instance.Setup_FirstGetCard(item.itemData.master_id, () => isClose = true);
                }
                else
                {
                    Menu_CommonPerformance.Instance.Setup_LimitBreak(item.itemData.master_id, item.itemData.quantity, item.itemData.card_overlap_result.soul, () => isClose = true);
                }

                while (!isClose)
                {
                    yield return null;
                }
            }
            else if (item.itemData.type_enum == RewardMasterData.eRewardType.EXP)
            {
                Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.EXP, pos, item.itemData.quantity);
            }
            else if (item.itemData.type_enum == RewardMasterData.eRewardType.Gold)
            {
                Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD, pos, item.itemData.quantity);
            }
            else if (item.itemData.type_enum == RewardMasterData.eRewardType.RedStone)
            {
                Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, pos, item.itemData.quantity);
            }

            // Once skipped, the remaining items are revealed one per loop pass with no pause,
            // apart from card performances.
            if (!m_isSkip)
            {
                var waitTime = (item.itemData.is_reward_up) ? m_openRewardUpWaitTimeSeconds : m_openWaitTimeSeconds;
                yield return new WaitForSeconds(waitTime);
            }

            count++;
        }

        // Ends the run the same way a manual skip does; if the player has already skipped, Skip
        // does not check for the dialog again.
        Skip();
    }

    /// <summary>
    /// Example with a four-entry m_posX: index 5 gives column 1 and row 1, and index 9 gives column
    /// 1 and row 2. Rows switch at indices 4 and 8 whatever the length of m_posX, and every index
    /// from 8 up uses row 2.
    /// </summary>
    Vector3 GetPos(int index)
    {
        int x = index % m_posX.Length;

        int line = 2;
        line = (index < 8) ? 1 : line;
        line = (index < 4) ? 0 : line;

        float xx = m_posX[x];
        float yy = m_posY[line];

        return new Vector3(xx, yy, 0f);
    }

    /// <summary>
    /// DestroyImmediate removes the old icons within this call, before SetItem creates new ones
    /// under the same anchor; a null list means there is nothing to clear.
    /// </summary>
    void RemoveAllItem()
    {
        if (m_itemList == null)
        {
            return;
        }

        for (int i = 0; i < m_itemList.Count; i++)
        {
            DestroyImmediate(m_itemList[i].gameObject);
        }
        m_itemList = null;
    }

    void Awake()
    {
        // Bound once here, so every later Setup reuses the same two handlers and only switches the
        // button state.
        m_closeBtn.SetOnListener(Close);
        m_closeBtn.SetOffListener(Skip);
    }

    /// <summary>
    /// m_isFade picks the path; either way the callback runs only after the animation completes,
    /// and a null callback is skipped.
    /// </summary>
    void Close()
    {
        if (m_isFade)
        {
            FadeManager.Instance.FadeOut(-1, () =>
            {
                if (m_closeCB != null)
                {
                    m_closeCB();
                }
            });
        }
        else
        {
            m_popupAnim.Close(() =>
            {
                if (m_closeCB != null)
                {
                    m_closeCB();
                }
            });
        }
    }

    /// <summary>
    /// Can run twice in one opening, from the button and at the end of OpenFlow; only the first
    /// call checks for a soul overflow exchange and shows its dialog, because m_isSkip is set right
    /// after.
    /// </summary>
    void Skip()
    {
        if (!m_isSkip)
        {
            SoulOverflowData soulOverflowData = SoulOverflowData.GetData();

            if (soulOverflowData != null && soulOverflowData.isExchange)
            {
                ScrambleDialogUtil.ShowDialog_SoulLimitEtherChange(soulOverflowData);
            }
        }

        m_isSkip = true;
        // Switching the button on means the next press goes to Close, and hiding the mask ends the
        // input block set up in OpenFlow.
        m_closeBtn.SwitchButton(true);
        m_mask.gameObject.SetActive(false);
    }

}
