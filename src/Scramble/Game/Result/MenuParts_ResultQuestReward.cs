/*
 * Sequences the quest reward results: StartItem hands off to the item popup, and FirstGetTitleIcon
 * shows a dialog for any title or icon rewards. The reward list comes from the same
 * FirstRewardData that the item popup reads. Each entry point invokes its end callback once,
 * either immediately when there is nothing to show or after the related popup or dialog finishes.
 */
using Scramble.Game.Master;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Result
{
    /// <summary>
    /// クエストリザルト（報酬）
    /// </summary>
    public class MenuParts_ResultQuestReward : MonoBehaviour
    {
        [SerializeField] MenuParts_ResultQuestItem m_item;

        System.Action m_endCallback; // 完了時のコールバック


        /// <summary>
        /// アイテム表示が出ているか
        /// </summary>
        public bool isItemActive
        {
            // Becomes true once StartItem has run, because the item popup's Setup activates its
            // GameObject.
            get { return m_item.gameObject.GetActive(); }
        }

        /// <summary>
        /// アイテム演出開始
        /// </summary>
        public void StartItem(System.Action endCallback)
        {
            // Setup must come first: it creates the icons that the open animation walks.
            m_item.Setup();
            m_item.StartOpenAnim(endCallback);
        }

        /// <summary>
        /// タイトル・アイコン演出開始
        /// </summary>
        public void FirstGetTitleIcon(System.Action endCallback)
        {
            TreasureBoxData[] rewards = FirstRewardData.GetData().rewards;

            // タイトル・アイコンの報酬が無い場合は即終了
            int rewardCount = rewards.Where(item => item.type_enum == RewardMasterData.eRewardType.Title || item.type_enum == RewardMasterData.eRewardType.Icon).Count();
            // With no title or icon rewards, endCallback runs synchronously and no coroutine
            // starts.
            if (rewardCount == 0)
            {
                endCallback();
                return;
            }

            StartCoroutine(FirstGetTitleIconFlow(rewards, endCallback));
        }

        /// <summary>
        /// タイトル・アイコン演出
        /// </summary>
        System.Collections.IEnumerator FirstGetTitleIconFlow(TreasureBoxData[] datas, System.Action endCallback)
        {
            // Title rewards carry master_id as the title id and icon rewards carry icon_id; other
            // reward types are left out.
            System.Collections.Generic.List<Dialog_FirstGetTitleIcon.TitleIconData> titleIconDataList = new System.Collections.Generic.List<Dialog_FirstGetTitleIcon.TitleIconData>();

            foreach (var data in datas)
            {
                if (data.type_enum == RewardMasterData.eRewardType.Title)
                {
                    Dialog_FirstGetTitleIcon.TitleIconData titleIconData = new Dialog_FirstGetTitleIcon.TitleIconData();
                    titleIconData.title_id = data.master_id;
                    titleIconDataList.Add(titleIconData);
                }
                else if (data.type_enum == RewardMasterData.eRewardType.Icon)
                {
                    Dialog_FirstGetTitleIcon.TitleIconData titleIconData = new Dialog_FirstGetTitleIcon.TitleIconData();
                    titleIconData.icon_id = data.icon_id;
                    titleIconDataList.Add(titleIconData);
                }
            }

            // This check uses the same filter as the caller's count, so endCallback still runs
            // once even if the list comes up empty.
            if (titleIconDataList.Count == 0)
            {
                endCallback();
                yield break;
            }

            bool isClose = false;
            Dialog_FirstGetTitleIcon.eGetType getType = Dialog_FirstGetTitleIcon.eGetType.QUEST_CLEAR;

            ScrambleDialogUtil.ShowDialog_FirstGetTitleIcon(titleIconDataList.ToArray(), string.Empty, getType, () => {
                isClose = true;
            });
            // Waits until the dialog's close callback sets the flag before reporting completion.
            while (!isClose) { yield return null; }

            endCallback();
        }
    }
}
