/*
 * Asset holding two lookup tables for card drawing. One maps a card type plus image type to a
 * frame mask sprite. The other maps a rarity to a frame material. Each getter returns the first
 * matching entry's value, or null when none matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Scramble.Game.Common.Card.Parts;

namespace Scramble.Game.Common.Card
{
    /// <summary>
    /// カード表示設定
    /// </summary>
    public class CardViewSettings : ScriptableObject
    {
        /// <summary>
        /// カード枠画像のマスク
        /// </summary>
        [Serializable]
        public class CardImageFrameMaskSetting
        {
            /// <summary>
            /// The card type and image type together form the key, and the image type must match
            /// CardImage.m_imageType at lookup time.
            /// </summary>
            public Scramble.Game.Master.CardMasterData.eCardType type;
            public CardImage.eImageType imageType;
            public Sprite mask;
        }

        /// <summary>
        /// カード画像のシェーダ
        /// </summary>
        [Serializable]
        public class CardImageShaderSetting
        {
            public Scramble.Game.Master.CardMasterData.eRarity rarity;
            public Material material;
        }

        public List<CardImageFrameMaskSetting> cardImageFrameMaskSettings;
        public List<CardImageShaderSetting> cardImageShaderSettings;

        public Sprite GetCardImageFrameMask(Scramble.Game.Master.CardMasterData.eCardType type, CardImage.eImageType imageType)
        {
            // When duplicate keys exist, the earliest list entry wins.
            var setting = cardImageFrameMaskSettings.FirstOrDefault((item) => { return item.type == type && item.imageType == imageType; });

            return setting == null ? null : setting.mask;
        }

        public Material GetCardImageShader(Scramble.Game.Master.CardMasterData.eRarity rarity)
        {
            // A null result makes CardImage disable its frame entirely.
            var setting = cardImageShaderSettings.FirstOrDefault((item) => { return item.rarity == rarity; });
            return setting == null ? null : setting.material;
        }
    }
}
