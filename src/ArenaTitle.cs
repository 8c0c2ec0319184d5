/*
 * Shows an arena rank's title image and name. The rank data is passed in directly, or looked up by
 * rank or by point through ArenaRankData's static helpers. All three paths end in
 * SetupWithArenaRankData, which loads the sprite from the single-asset path stored in the data.
 */
using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;
using Scramble.Game.Master;

/// <summary>
/// Titleという名前でランクのテキストと、画像を表示します
/// </summary>
public class ArenaTitle : MonoBehaviour
{
    [SerializeField]
    private Image m_titleImage;

    [SerializeField]
    private Text m_titleText;

    public void SetupWithRank(int rank)
    {
        ArenaRankData data = ArenaRankData.GetWithRank(rank);
        SetupWithArenaRankData(data);
    }
    public void SetupWithPoint(int point)
    {
        ArenaRankData data = ArenaRankData.GetWithPoint(point);
        SetupWithArenaRankData(data);
    }

    public void SetupWithArenaRankData(ArenaRankData arenaData)
    {
        Sprite rankImage = AssetManager.Instance.GetAsset("singleassets/" + arenaData.title_image_path, typeof(Sprite)) as Sprite;
        m_titleImage.sprite = rankImage;
        m_titleText.text = arenaData.name;
    }
}
