/*
 * Fills one row of the premium login bonus list. When no bonus detail is given, Init shows a
 * purchase-time row built from the gacha pass data. Otherwise it shows a per-step row whose item
 * text is rebuilt from the login reward master found in ServerDataPool. The row's icon is chosen
 * by how many reward slots resolved, and UpdateView leaves the row as Init set it.
 */
using System;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Lib.Api;

public class PremiumLoginNode : ScrollItem
{

    //===============================================
    // Serialized Members
    //===============================================

    [SerializeField]
    private Text m_titleText;

    [SerializeField]
    private Text m_itemListText;

    [SerializeField]
    private MenuParts_ItemIcon m_itemIcon;

    [SerializeField]
    private ScrambleImage m_itemIconImage;

    [SerializeField]
    private Transform m_itemAnchor;

    #region 初期化

    private void Start()
    {
        
    }
    /// <summary>
    /// Must run once per row after instantiation. gachaPass is read only when data is null, so
    /// detail rows may pass null for it.
    /// </summary>
    public void Init(PremiumLoginBonusesDetailsMasterData data, ShopGachaPassportData gachaPass)
    {
        // A null detail marks the header row for the purchase itself, so gachaPass must then be
        // non-null because its stone count is read.
        if (data == null)
        {
            m_titleText.text = "購入時";
            m_itemListText.text = "皇石×" + gachaPass.getStoneCount + "(有償)";
            m_itemIconImage.sprite = AssetManager.Instance.GetAssetSprite("singleassets/icon_item_card_0002");
        }
        else
        {
            // Every letter n in the prefab's title text is replaced by the step number, so a
            // second Init on the same node finds no n left and keeps the first step.
            m_titleText.text = m_titleText.text.Replace("n", data.step.ToString());
            // The description stays as the item text only when the reward master list is missing;
            // a found reward entry overwrites or extends it below.
            m_itemListText.text = data.description;
            LoginRewardMasterList loginList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LoginRewardMasterData) as LoginRewardMasterList;
            if (loginList != null)
            {
                // The reward row is matched on login_reward_table_id; a miss falls through to the
                // fixed stone text further down.
                LoginRewardMasterData loginReward = loginList.Search("login_reward_table_id" , data.login_reward_table_id) as LoginRewardMasterData;
                if (loginReward != null)
                {
                    // Counts how many of the five reward slots resolve to a master; a slot with no
                    // master adds no line.
                    int masterCount = 0;
                    RewardMasterData master = RewardMasterData.GetMaster(loginReward.reward_id1);
                    if (master != null)
                    {
                        // Slot one replaces the description. When slot one has no master, later
                        // slots are appended under the description instead.
                        m_itemListText.text = master.name + "×" + master.quantity;
                        masterCount++;
                    }
                    RewardMasterData master2 = RewardMasterData.GetMaster(loginReward.reward_id2);
                    if(master2 != null)
                    {
                        m_itemListText.text = m_itemListText.text + "\n" + master2.name + "×" + master2.quantity;
                        masterCount++;
                    }
                    RewardMasterData master3 = RewardMasterData.GetMaster(loginReward.reward_id3);
                    if(master3 != null)
                    {
                        m_itemListText.text = m_itemListText.text + "\n" + master3.name + "×" + master3.quantity;
                        masterCount++;
                    }
                    RewardMasterData master4 = RewardMasterData.GetMaster(loginReward.reward_id4);
                    if(master4 != null)
                    {
                        m_itemListText.text = m_itemListText.text + "\n" + master4.name + "×" + master4.quantity;
                        masterCount++;
                    }
                    RewardMasterData master5 = RewardMasterData.GetMaster(loginReward.reward_id5);
                    if(master5 != null)
                    {
                        m_itemListText.text = m_itemListText.text + "\n" + master5.name + "×" + master5.quantity;
                        masterCount++;
                    }
                    // Two or more resolved slots pick the icon_item_card_8001 sprite, and zero or
                    // one picks icon_item_card_0002. For example, slots 1 and 3 resolving gives a
                    // count of 2 and the 8001 sprite.
                    if (masterCount >= 2)
                        m_itemIconImage.sprite = AssetManager.Instance.GetAssetSprite("singleassets/icon_item_card_8001");
                    else
                        m_itemIconImage.sprite = AssetManager.Instance.GetAssetSprite("singleassets/icon_item_card_0002");
                }
                else
                {
                    // With no matching reward entry, the row shows a fixed 600-stone text and the
                    // same sprite as the header row.
                    m_itemListText.text = "皇石×600(有償)";
                    m_itemIconImage.sprite = AssetManager.Instance.GetAssetSprite("singleassets/icon_item_card_0002");
                }
            }
        }
    }

    /// <summary>
    /// スクロールビュー生成時に参照が取れるので行いたい処理をこんばーと
    /// </summary>
    public override void UpdateView(System.Object viewData = null)
    {
    }

    #endregion
}
