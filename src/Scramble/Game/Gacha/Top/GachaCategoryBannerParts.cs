/*
 * Page view for one category banner entry: Load looks up the gacha by the page's id, shows the
 * sprite named from the gacha's button_image_url, then yields one frame.
 */
using System.Collections;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using UnityEngine;

namespace Scramble.Game.Gacha.Top
{
    public class GachaCategoryBannerParts : FingerChasePage
    {
        public class PageData : PageDataBase
        {
            public int id;
        }

        [SerializeField]
        private ScrambleImage m_image;

        protected override IEnumerator Load(PageDataBase data)
        {
            var pageData = data as PageData;
            var gachaData = GachaMasterData.GetWithId(pageData.id);

            var assetManager = AssetManager.Instance;
            // The same suffix also names the header image in GachaPage, under a different prefix.
            var sprite = assetManager.GetAsset("singleassets/banner_gacha_btn" + gachaData.button_image_url, typeof(Sprite)) as Sprite;

            m_image.SetSprite(sprite);

            yield return null;
        }
    }
}
