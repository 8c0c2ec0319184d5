/*
 * Draws a card's picture, either a still sprite or a downloaded movie, plus its mana cost and
 * rarity frame. Every public Setup clears isLoaded and funnels into Setup(master, skin, limitOver,
 * useSoulImage), which activates either the movie object or the image object. The movie path runs
 * PlayMovie, which downloads the file if needed, waits for playback, then builds the cost and
 * frame. The image path builds an asset path from m_imageType, loads the sprite and hands it to
 * Setup(card, sprite). SetupFrame and SetColor share m_referenceMaterial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;

namespace Scramble.Game.Common.Card.Parts
{
    /// <summary>
    /// カード画像
    /// </summary>
    public class CardImage : AbstractCardParts
    {
        /// <summary>
        /// カード描画の設定
        /// </summary>
        [SerializeField]
        private CardViewSettings m_settings = null;
        /// <summary>
        /// カード描画の設定
        /// </summary>
        public CardViewSettings settings { get { return m_settings; } }

        /// <summary>
        /// Only SmaleCard and Soul have still-image paths. SmaleCard, MiddleCard and LargeCard have
        /// movie paths.
        /// </summary>
        public enum eImageType
        {
            None,           // 変化なし
            SmaleCard,      // 小画像
            MiddleCard,     // 中画像
            LargeCard,      // 大画像
            Icon,           // アイコン
            Soul,           // ソウル画像
        }

        /// <summary>
        /// 画像の種類
        /// </summary>
        [SerializeField]
        private eImageType m_imageType;

        /// <summary>
        /// 通常の画像か、動的な画像か
        /// </summary>
        [SerializeField]
        private bool m_isMovie = false;

        /// <summary>
        /// 通常の画像か、動的な画像か
        /// </summary>
        public bool isMovie { get { return m_isMovie; } }

        /// <summary>
        /// 無凸時に名前を表示するか
        /// </summary>
        [SerializeField]
        protected bool m_visibleName = true;

        /// <summary>
        /// ScrambleImage
        /// </summary>
        [SerializeField]
        protected ScrambleImage m_image = null;

        /// <summary>
        /// ScrambleImage
        /// </summary>
        public ScrambleImage image { get { return m_image; } }

        /// <summary>
        /// フレーム
        /// </summary>
        [SerializeField]
        protected Image m_frameImage = null;

        /// <summary>
        /// フレーム
        /// </summary>
        public Image frameImage { get { return m_frameImage; } }

        /// <summary>
        /// MovieAttacher
        /// </summary>
        [SerializeField]
        private MovieAttacher m_movieAttacher = null;

        /// <summary>
        /// Placeholder shown while a movie is loading and hidden once playback starts.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Image m_noneCardImage;

        /// <summary>
        /// マナコスト
        /// </summary>
        [SerializeField]
        protected CardManaCost m_manaCost = null;

        /// <summary>
        /// Set by CardView. It selects the soul asset and hides the mana cost and frame.
        /// </summary>
        public bool useSoulImage { get; set; }

        /// <summary>
        /// The rarity material last chosen by SetupFrame. SetColor multiplies its color into the
        /// frame tint.
        /// </summary>
        private Material m_referenceMaterial = null;

        /// <summary>
        /// 読み込みフラグ
        /// </summary>
        public bool isLoaded { get; protected set; }

        /// <summary>
        /// A non-None type overwrites m_imageType permanently. After one soul load, later plain
        /// loads and frame mask lookups also use Soul.
        /// </summary>
        private string GetImagePath(CardMasterData cardMaster, SkinMasterData skinData, eImageType imageType=eImageType.None)
        {
            if (imageType != eImageType.None)
            {
                m_imageType = imageType;
            }
            return CardImage.GetImagePath(this.m_imageType, cardMaster, skinData);
        }

        /// <summary>
        /// A skin is used only when it is non-null with a non-zero id. limitOver picks the
        /// limit-break file for middle and large cards, and small cards ignore it.
        /// </summary>
        private string GetMoviePath(CardMasterData cardMaster, SkinMasterData skinMasterData, bool limitOver)
        {
            switch (m_imageType)
            {
                case eImageType.SmaleCard:
                    return (skinMasterData == null || skinMasterData.id == 0) ? cardMaster.image_path : skinMasterData.image_path;
                case eImageType.MiddleCard:
                    if (limitOver)
                    {
                        return (skinMasterData == null || skinMasterData.id == 0) ? cardMaster.middle_limitbreak_image_path : skinMasterData.middle_limitbreak_image_path;
                    }
                    else
                    {
                        return (skinMasterData == null || skinMasterData.id == 0) ? cardMaster.middle_image_path : skinMasterData.middle_image_path;
                    }
                case eImageType.LargeCard:
                    if (limitOver)
                    {
                        return (skinMasterData == null || skinMasterData.id == 0) ? cardMaster.large_limitbreak_image_path : skinMasterData.large_limitbreak_image_path;
                    }
                    else
                    {
                        return (skinMasterData == null || skinMasterData.id == 0) ? cardMaster.large_image_path : skinMasterData.large_image_path;
                    }
            }
            // Other image types yield the text "null" rather than a null reference.
            return "null";
        }

        /// <summary>
        /// ムービー再生
        /// </summary>
        private IEnumerator PlayMovie(CardMasterData cardMasterData, SkinMasterData skinMasterData, bool limitOver)
        {
            string path = GetMoviePath(cardMasterData, skinMasterData, limitOver);

            // Hides the movie surface, cost and frame, and shows the placeholder, until the movie
            // is actually playing.
            RawImage raw = m_movieAttacher.GetComponent<RawImage>();
            raw.enabled = false;

            if (m_manaCost)
            {
                m_manaCost.gameObject.SetActive(false);
                m_manaCost.enabled = false;
            }
            if (m_frameImage)
            {
                m_frameImage.enabled = false;
            }
            if (m_noneCardImage != null)
            {
                m_noneCardImage.enabled = true;
            }

            // Waits one frame before checking the path.
            yield return null;

            // An empty path ends the coroutine with the placeholder still shown and isLoaded still
            // false.
            if (string.IsNullOrEmpty(path))
            {
                yield break;
            }

            // A download is requested only if the file is not already present. The loop then polls
            // every frame until it is.
            if (!DownloadManager.instance.IsDownloaded(path))
            {
                DownloadManager.instance.AddRequest(path, false);
                DownloadManager.instance.StartDownload();
            }
            while (true)
            {
                if (DownloadManager.instance.IsDownloaded(path))
                {
                    m_movieAttacher.PlayMovie(ResourceFile.GetFilePath(path), true, null);
                    // isLoaded stays false until the player reports Playing. Only then are the
                    // placeholder, cost and frame updated.
                    while (m_movieAttacher.status != CriMana.Player.Status.Playing)
                    {
                        yield return null;
                    }

                    if (m_noneCardImage != null)
                    {
                        m_noneCardImage.enabled = false;
                    }

                    // 各パーツの反映
                    SetupManaCost(cardMasterData);
                    SetupFrame(cardMasterData);

                    isLoaded = true;
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// In soul mode the cost is hidden. Otherwise it is shown, enabled and filled from the card
        /// data. A missing cost object is skipped.
        /// </summary>
        protected void SetupManaCost(CardMasterData cardMasterData)
        {
            // マナコストの生成。
            if (useSoulImage)
            {
                if (m_manaCost)
                {
                    m_manaCost.gameObject.SetActive(false);
                }
            }
            else if (m_manaCost)
            {
                m_manaCost.gameObject.SetActive(true);
                m_manaCost.enabled = true;
                m_manaCost.Setup(cardMasterData);
            }
        }

        private void SetupFrame(CardMasterData cardMasterData)
        {
            // 読み込み時
            // 稀少度フレームの作成。
            if (useSoulImage)
            {
                if (m_frameImage)
                {
                    m_frameImage.gameObject.SetActive(false);
                }
            }
            else if (m_frameImage)
            {
                m_frameImage.gameObject.SetActive(true);

                // When no material matches the rarity, the frame is disabled and left with its
                // previous sprite and material.
                m_referenceMaterial = settings.GetCardImageShader(cardMasterData.rarity_enum);

                m_frameImage.enabled = m_referenceMaterial != null;
                if (m_referenceMaterial == null) return;

                m_frameImage.sprite = settings.GetCardImageFrameMask(cardMasterData.card_type_enum, m_imageType);
                // On first use the frame still has the default material, so a copy of the
                // reference is made. Later tints then change only this card and not the shared
                // asset. On later calls that copy gets the new shader and properties.
                if (m_frameImage.material == m_frameImage.defaultMaterial)
                {
                    m_frameImage.material = new Material(m_referenceMaterial);
                }
                else
                {
                    m_frameImage.material.shader = m_referenceMaterial.shader;
                    m_frameImage.material.CopyPropertiesFromMaterial(m_referenceMaterial);
                }
            }
        }

        /// <summary>
        /// Overridable entry without a skin. CardImageShop replaces it.
        /// </summary>
        protected virtual void Setup(CardMasterData cardMasterData, bool limitOver, bool useSoulImage = false)
        {
            Setup(cardMasterData, null, limitOver, useSoulImage);
        }

        protected void Setup(CardMasterData cardMasterData, SkinMasterData skinData, bool limitOver, bool useSoulImage = false)
        {
            // Exactly one of the movie object and the image object is active, chosen by m_isMovie.
            if (m_movieAttacher != null)
            {
                m_movieAttacher.gameObject.SetActive(m_isMovie);
            }
            if (m_image != null)
            {
                m_image.gameObject.SetActive(!m_isMovie);
            }

            if (m_isMovie)
            {
                StartCoroutine(PlayMovie(cardMasterData, skinData, limitOver));
            }
            else
            {
                // The soul flag forces the Soul path, and through GetImagePath that choice
                // persists for later calls.
                string imagePath = useSoulImage ? GetImagePath(cardMasterData, skinData, eImageType.Soul) : GetImagePath(cardMasterData, skinData);
                var sprite = AssetManager.Instance.GetAssetSprite(imagePath);

                Setup(cardMasterData, sprite);
            }
        }

        // 画像型を元にカード画像を設定
        public override void Setup(CardMasterData cardMasterData)
        {
            // Clearing isLoaded first lets callers polling CardView.isLoaded wait for the new
            // picture.
            isLoaded    = false;
            Setup(cardMasterData, null, false, useSoulImage);
        }

        public void Setup(CardMasterData cardMasterData, SkinMasterData skinMasterData)
        {
            isLoaded    = false;
            Setup(cardMasterData, skinMasterData, false, useSoulImage);
        }

        public override void Setup(UserCardData userCardData)
        {
            isLoaded    = false;
            var skinData = SkinMasterData.GetMaster(userCardData.skin_id);
            // The limit-break picture is used when limit_break is above zero. The skin comes from
            // skin_id.
            Setup(userCardData.GetCardMaster(), skinData, userCardData.limit_break > 0, useSoulImage);
        }

        public void Setup(UserCardData userCardData, bool isNonMovie)
        {
            isLoaded    = false;
            var skinData = SkinMasterData.GetMaster(userCardData.skin_id);
            // isNonMovie only forces the non-limit-break path. Whether a movie plays still depends
            // on m_isMovie.
            Setup(userCardData.GetCardMaster(), skinData, userCardData.limit_break > 0 && !isNonMovie, useSoulImage);
        }

        /// <summary>
        /// Marks the image loaded at once and does not toggle the movie and image objects.
        /// </summary>
        public void Setup(CardMasterData card, Sprite sprite)
        {
            isLoaded = true;
            m_image.sprite = sprite;
            m_image.SetSprite(sprite);

            SetupManaCost(card);
            SetupFrame(card);

            // Re-applies the current image color so the frame's new material picks up the same
            // tint.
            SetColor(m_image.color);
        }

        public void SetColor(Color color)
        {
            m_image.color = color;
            // The frame is tinted only when it has its own material and a reference exists. For
            // example, reference white times (0.5, 0.5, 0.5, 1) gives (0.5, 0.5, 0.5, 1).
            if (m_frameImage != null && m_frameImage.material != m_frameImage.defaultMaterial && m_referenceMaterial != null)
            {
                m_frameImage.material.SetColor("_Color", m_referenceMaterial.color * color);
            }
        }

        /// <summary>
        /// ムービーの一時停止
        /// </summary>
        /// <param name="sw">true:一時停止	false:再開</param>
        public void PauseMovie( bool sw )
        {
            // Still images have nothing to pause.
            if( isMovie ==  false ) return ;

            m_movieAttacher.PauseMovie( sw );
        }

        /// <summary>
        /// パス取得
        /// </summary>
        public static string GetImagePath(eImageType imageType, CardMasterData cardMaster, SkinMasterData skinData = null)
        {
            // For example, card id 42 in Soul mode gives "singleassets/soul_42". SmaleCard uses
            // the skin's small path only for a non-null skin with a non-zero id.
            switch (imageType)
            {
                case eImageType.SmaleCard:
                    return string.Format("singleassets/{0}", ((skinData == null || skinData.id == 0) ? cardMaster.small_image_path : skinData.small_image_path));
                case eImageType.Soul:
                    return "singleassets/soul_" + cardMaster.id.ToString();
                default:
                    return "null";
            }
        }
    }
}
