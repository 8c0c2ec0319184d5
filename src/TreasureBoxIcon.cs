/*
 * Shows a treasure box image found in master data, either by treasure box id or through an arena
 * rank reward.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

/// <summary>
/// 宝箱アイコン
/// </summary>
public class TreasureBoxIcon : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_treasureBoxImage;

    /// <summary>
    /// 宝箱アイコンのセトアップ
    /// </summary>
    /// <param name="masterId"></param>
    public void SetupWithMasterId(int masterId)
    {
        var master = TreasureBoxMasterData.GetWithId(masterId);
        // A missing master leaves the current sprite unchanged.
        if (master == null) return;

        // The asset path is the singleassets prefix plus the master's image path.
        var sprite = Norberex.BaseSystem.AB.AssetManager.Instance.GetAsset("singleassets/" + master.image_path, typeof(Sprite)) as Sprite;
        m_treasureBoxImage.sprite = sprite;
    }

    /// <summary>
    /// 宝箱アイコンのセトアップ
    /// </summary>
    /// <param name="rank"></param>
    public void SetupSeasonTreasureWithRank(int rank)
    {
        var raidSeasonReward = ArenaRankRewardData.GetWithRank(rank);
        // Only the first reward id for the rank is used, and its reward master_id is then treated
        // as a treasure box id.
        var masterId = raidSeasonReward.GetRewardIds()[0];
        var masterData = RewardMasterData.GetMaster(masterId);
        this.SetupWithMasterId(masterData.master_id);
    }
}
