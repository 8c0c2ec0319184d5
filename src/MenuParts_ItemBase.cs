/*
 * Builds a reward item cell from a prefab and fills it according to a numeric reward type, a
 * quantity and a master ID. Generate instantiates the prefab and either sets it up at once or
 * leaves setup to a later Setup call. Both paths end in RewardImageSetup, which either picks a
 * sprite by asset path or builds a CardView under the card anchor.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_ItemBase : MonoBehaviour
{
    [SerializeField] private Text m_quantityText;
    [SerializeField] private Text m_cardText;
    [SerializeField] private Image m_rewardImage;
    [SerializeField] private Image m_bagImage;
    [SerializeField] private GameObject m_effectObj;
    [SerializeField] private GameObject m_itemIcon;
    [SerializeField] private GameObject m_cardIcon;
    [SerializeField] private GameObject m_itemPoint;
    [SerializeField] private GameObject m_cardPoint;
    [SerializeField] private CardView m_cardPrefab;
    [SerializeField] private Transform m_cardAnchor;

    /// <summary>
    /// Returns null for a missing prefab; the prefab must carry this component on its root for
    /// GetComponent to find it.
    /// </summary>
    public static MenuParts_ItemBase Generate(int type, int quantity, int masterID, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        // パーツの生成
        var obj = Instantiate(prefab);
        var com = obj.GetComponent<MenuParts_ItemBase>();
        com.RewardImageSetup(type, quantity, masterID);
        return com;
    }

    public static MenuParts_ItemBase Generate(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        // パーツの生成
        var obj = Instantiate(prefab);
        var com = obj.GetComponent<MenuParts_ItemBase>();
        return com;
    }


    /// <summary>
    ///     セットアップ
    /// </summary>
    public void Setup(int type, int quantity, int masterID)
    {
        RewardImageSetup(type, quantity, masterID);
    }

    public void SetEffect(bool isEnable)
    {
        // Needs an Animator on the same GameObject; the animator and the effect object are toggled
        // together.
        GetComponent<Animator>().enabled = isEnable;
        m_effectObj.SetActive(isEnable);
    }

    //報酬のタイプを見て、画像を正しく表示する
    private void RewardImageSetup(int type, int quantity, int masterID)
    {
        // Quantity text and the hidden card point are set for every type, including types whose
        // case does nothing.
        m_quantityText.text = quantity.ToString();
        m_cardPoint.SetActive(false);

        var assetMan = AssetManager.Instance;
        switch (type)
        {
            // Types 1 to 3 only swap the reward sprite for a fixed asset path; unlisted types and
            // empty cases keep the prefab's sprite.
            case 1:
                m_rewardImage.sprite = assetMan.GetAsset("item/img_redstone_L", typeof(Sprite)) as Sprite;
                break;
            case 2:
                m_rewardImage.sprite = assetMan.GetAsset("item/img_gold", typeof(Sprite)) as Sprite;
                break;
            case 3:
                m_rewardImage.sprite = assetMan.GetAsset("item/img_bp_l", typeof(Sprite)) as Sprite;
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                m_itemPoint.SetActive(false);
                // Card rewards hide the item visuals, build a CardView from the card master and
                // parent it to m_cardAnchor; the count badge appears only for a non-zero quantity.
                CardMasterData cardMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData).Search(masterID.ToString()) as CardMasterData;
                CardView view = CardView.Generate(cardMaster, m_cardPrefab, null);
                UGUIUtil.BindTransform(m_cardAnchor, view.transform);
                m_itemIcon.SetActive(false);
                if (quantity != 0)
                {
                    m_cardIcon.SetActive(true);
                    m_cardText.text = quantity.ToString();
                }
                break;
            case 7:
                break;
            case 8:
                ItemMasterData itemMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemMasterData).Search(masterID.ToString()) as ItemMasterData;

                // Only item master 1001 gets its own sprite; other items keep the prefab's image.
                if (itemMaster.id == 1001)
                {
                    m_rewardImage.sprite = assetMan.GetAsset("item/img_stamina_hael", typeof(Sprite)) as Sprite;
                }
                break;
            case 9:
                break;
            case 10:
                break;
            case 23:
                m_itemPoint.SetActive(false);
                // Skin rewards resolve the skin's card first and build the CardView with both
                // masters; otherwise this matches the card case.
                SkinMasterData skin = SkinMasterData.GetMaster(masterID);
                CardMasterData cardMaster2 = CardMasterData.GetMaster(skin.card_id);
                CardView view2 = CardView.Generate(cardMaster2, skin, m_cardPrefab, null);
                UGUIUtil.BindTransform(m_cardAnchor, view2.transform);
                m_itemIcon.SetActive(false);
                if (quantity != 0)
                {
                    m_cardIcon.SetActive(true);
                    m_cardText.text = quantity.ToString();
                }
                break;
        }
    }
}
