/*
 * Shows one sprite chosen by a text key, using a list of key and sprite pairs set in the
 * inspector. SetNumber, which is also reached through the Text setter, stores the key, finds the
 * first matching pair and puts its sprite on the target Image. GetSprite runs the same lookup
 * without touching the Image; ImageFontNumber calls it for each digit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Norberex.UI
{
    /// <summary>
    /// Imageを使った文字表記
    /// </summary>
    [Serializable]
    public class ImageFont : MonoBehaviour
    {
        /// <summary>
        /// Each entry pairs a key with its sprite. Keys are matched by exact, case-sensitive string
        /// equality.
        /// </summary>
        [Serializable]
        public class CharData
        {
            public string text;//!<文字
            public Sprite sprite;//!<文字画像Sprite
        }

        #region Private Field

        [SerializeField]
        private Image m_targetImage;//!<Image画像
        [SerializeField]
        private List<CharData> m_fontSpriteList;//!<文字画像リスト
        /// <summary>
        /// This holds the last key passed to SetNumber or GetSprite. GetCharData reads this field
        /// instead of taking a parameter.
        /// </summary>
        private string m_text;//!<表示文字列

        #endregion

        #region Public Field

        public Image TargetImage
        {
            get
            {
                return m_targetImage;
            }
        }

        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // Assigning Text is the same as calling SetNumber.
                SetNumber(value);
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// 値を設定
        /// </summary>
        /// <param name="text"></param>
        public void SetNumber(string text)
        {
            //文字
            m_text = text;

            //文字情報の取得
            CharData charData = GetCharData();
            // If no entry matches, the text is still stored but the Image keeps its previous
            // sprite.
            if (charData == null)
            {
                return;
            }

            if (TargetImage != null)
            {
                TargetImage.sprite = charData.sprite;
            }
        }

        /// <summary>
        /// 文字情報を取得
        /// </summary>
        /// <returns></returns>
        private CharData GetCharData()
        {
            // The scan is linear and the first match wins, so with duplicate keys the earlier
            // entry is used.
            foreach (CharData charData in m_fontSpriteList)
            {
                if (charData.text == m_text)
                {
                    return charData;
                }
            }
            return null;
        }

        /// <summary>
        /// Spriteの取得
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public Sprite GetSprite(string text)
        {
            // Because the key is stored in m_text, GetSprite also changes what Text returns. After
            // ImageFontNumber runs, Text holds the last character it looked up.
            m_text = text;

            //文字画像情報
            CharData charData = GetCharData();

            return charData != null ? charData.sprite : null;
        }

        #endregion
    }
}
