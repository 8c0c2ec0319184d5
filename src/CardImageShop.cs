/*
 * Shows a card as its soul picture. Both Setup paths load "singleassets/soul_" plus the card id
 * from AssetManager, hide the frame, and apply the sprite at once. They skip the base class's
 * movie and skin handling, and ignore limitOver and useSoulImage.
 */
using UnityEngine;

using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Game.Common.Card.Parts;

/// <summary>
/// DawnのCardImageをDNAに転用。
/// </summary>
public class CardImageShop : CardImage
{
    /// <summary>
    /// 画像型を元にカード画像を設定
    /// </summary>
    public override void Setup(CardMasterData cardMasterData)
    {
        isLoaded = false;
        Setup(cardMasterData, false);
    }

    /// <summary>
    /// 貼る画像のタイプが画像の時はこっち。
    /// </summary>
    protected override void Setup(CardMasterData cardMasterData, bool limitOver, bool useSoulImage = false)
    {
        var sprite = AssetManager.Instance.GetAsset("singleassets/soul_" + cardMasterData.id.ToString(), typeof(Sprite)) as Sprite;

        //ソウル画像はフレームを表示しない。
        frameImage.gameObject.SetActive(false);

        // 各画像の反映
        isLoaded = true;
        m_image.sprite = sprite;
        m_image.SetSprite(sprite);

        // マナコストの生成。
        SetupManaCost(cardMasterData);
        SetColor(image.color);

        // SetupManaCost has just shown and filled the cost, so hiding it here keeps the cost out
        // of view whatever useSoulImage holds.
        m_manaCost.gameObject.SetActive(false);
    }
}
