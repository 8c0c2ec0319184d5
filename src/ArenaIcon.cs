/*
 * Shows an arena rank as an icon sprite, plus optional rank name and point texts that are filled
 * only when assigned in the Inspector. Rank data comes from the ArenaRankData list in
 * ServerDataPool, looked up by point or by rank. The icon sprite is loaded from a single-asset
 * path built from the rank number.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;
using Scramble.Lib.Util;
using Scramble.Lib;
using Scramble.Lib.Api;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

/// <summary>
/// アリーナのランクを表示するアイコン
/// </summary>
public class ArenaIcon : MonoBehaviour
{
    [SerializeField]
    private ScrambleImage m_iconImage;

    [Header("以下、必要なら放り込む")]

    [SerializeField]
    private Text m_ArenaNameText;       // アリーナのランク表示

    [SerializeField]
    private Text m_ArenaPointText;      // アリーナポイント表示

    /// <summary>
    /// ランクの表示込みでセットアップを行います
    /// </summary>
    /// <param name="point"></param>
    public void SetupWithPoint(int point, bool isGray = false)
    {
        ArenaRankDataList listData =
            ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;
        // The rank is derived from the point total here, so a caller holding only points needs no
        // rank boundaries.
        ArenaRankData data = listData.GetWithPoint(point);
        SetArenaIcon(data.rank, isGray);
        if (m_ArenaNameText != null) m_ArenaNameText.text = data.name;

        // アリーナポイントを設定
        if (m_ArenaPointText != null) m_ArenaPointText.text = point.ToString();
    }

    /// <summary>
    /// Unlike SetupWithPoint, this reads the rank list only when a name text is assigned, and it
    /// never writes the point text.
    /// </summary>
    public void Setup(int rank, bool isGray = false)
    {
        SetArenaIcon(rank, isGray);
        if (m_ArenaNameText != null)
        {
            ArenaRankDataList listData =
                ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;
            ArenaRankData data = listData.GetWithRank(rank);
            m_ArenaNameText.text = data.name;
        }
    }

    private void SetArenaIcon(int rank, bool isGray = false)
    {
        string path = GetIconImagePath(rank);
        AssetManager am = AssetManager.Instance;
        Sprite sprite = am.GetAsset("singleassets/" + path, typeof(Sprite)) as Sprite;
        m_iconImage.SetSprite(sprite);
        m_iconImage.grayscaleMode = isGray;
    }


    private string GetIconImagePath(int rank)
    {
        // The D2 format pads to two digits, so rank 3 gives icon_arena_03 and rank 12 gives
        // icon_arena_12. SetArenaIcon then prefixes singleassets/.
        return "icon_arena_" + rank.ToString("D2");
    }
}
