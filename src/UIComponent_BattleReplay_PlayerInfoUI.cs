/*
 * Fills a serializable group of battle replay widgets for one player from a BattleHistoryData
 * record: result, guild and lord images, the user icon, text fields, and a row of deck cards.
 * InitDataAndView does all of this in one call and rebuilds the deck row through CreateDeckCards
 * each time, with one card per parent slot. Slots beyond the recorded deck, or whose card id is
 * missing from the card master list, are hidden. The class does not derive from MonoBehaviour, so
 * it creates and destroys objects through UnityEngine.Object.
 */
using System;
using System.Collections.Generic;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

[System.Serializable]
public class UIComponent_BattleReplay_PlayerInfoUI
{
    public Image img_battleResult;
    public Image img_userLord;
    public Image img_guildEmblem;
    public UserIcon userIcon;

    public Text txt_userName;
    public Text txt_userLevel;
    public Text txt_userLordLevel;
    public Text txt_guildName;
    public Text txt_trophyCount;
    
    public GameObject group_userGuild;
    public GameObject group_userLordLevel;

    public List<Transform> deckCardViewParentList;
    public List<CardView> deckCardViewList;

    public void InitDataAndView(BattleHistoryData viewData, CardView deckCardPrefabRef, int userLevel, int guildEmblemID, string guildName, Sprite battleResultSprite)
    {
        // Without deck card data the method returns before touching any widget, so the previous
        // contents stay on screen.
        if (viewData == null || viewData.user_deck_detail == null || viewData.user_deck_detail.user_cards == null)
        {
            return;
        }
        img_guildEmblem.sprite = ListItemGuildIconSelect.GetGuildIcon_Sprite(guildEmblemID);
        img_battleResult.sprite = battleResultSprite;

        // The lord image and the user icon both come from user_icon_id.
        img_userLord.sprite = GetLordImage(viewData.user_icon_id);
        userIcon.Setup(viewData.user_icon_id);
        
        txt_userLevel.text = "" + viewData.user_level;
        txt_guildName.text = guildName;
        txt_userName.text = viewData.user_name;
        txt_trophyCount.text = "" + viewData.BattleResultScore;

        // The lord level group shows only for a level above 0, but the text is set either way.
        group_userLordLevel.SetActive(viewData.user_deck_detail.lord_level > 0);
        txt_userLordLevel.text = "" + viewData.user_deck_detail.lord_level;
            
        // The guild group is hidden whatever guild name and emblem are passed in.
        group_userGuild.SetActive(false);

        #region Deck View        
        // CreateDeckCards destroys the previous instances and replaces deckCardViewList with new
        // ones, so each slot holds a single card.
        CreateDeckCards(deckCardPrefabRef);
        int deckCardCountFromData = viewData.user_deck_detail.user_cards.Length;
        CardMasterList cardMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
        for (int i = 0; i < deckCardViewList.Count; i++)
        {
            CardView item = deckCardViewList[i];
            // Slots pair with recorded cards by index, and slots past the recorded count are
            // hidden in the else branch.
            if (i < deckCardCountFromData)
            {
                int cardID = viewData.user_deck_detail.user_cards[i].card_id;
                int cardLevel = viewData.user_deck_detail.user_cards[i].level;
                // The master list is searched by the card id converted to a string.
                CardMasterData cardData = cardMasterList.Search(cardID.ToString()) as CardMasterData;
                // A card id missing from the master list leaves its slot hidden instead of
                // failing.
                if (cardData == null)
                {
                    item.gameObject.SetActive(false);
                    continue;
                }

                item.Setup(cardData);                
                deckCardViewList[i].gameObject.SetActive(true);


                // カードのステータスを表示しないようにします。
                for (int cardPartListIndex = item.cardParts.Count - 1; cardPartListIndex >= 0; cardPartListIndex--)
                {
                    // Gauge parts are hidden, and the card level part is given the level recorded
                    // for this replay.
                    if (item.cardParts[cardPartListIndex] is PowerUpGauge ||
                        item.cardParts[cardPartListIndex] is LimitBreakGauge)
                    {
                        item.cardParts[cardPartListIndex].gameObject.SetActive(false);
                    }
                    else if (item.cardParts[cardPartListIndex] is CardLevel)
                    {
                        CardLevel cardLevelParts = item.cardParts[cardPartListIndex] as CardLevel;
                        cardLevelParts.SetCardLevel(cardLevel);
                    }
                }
            }
            else
            {
                deckCardViewList[i].gameObject.SetActive(false);
            }
        }
        #endregion
    }

    private Sprite GetLordImage(int iconId)
    {
        // Returns null when the icon has no master entry or when neither sprite loads.
        IconMasterData iconMaster = IconMasterData.GetMaster(iconId);
        if(iconMaster != null )
        {
            Sprite sprite = AssetManager.Instance.GetAsset("singleassets/" + iconMaster.guild_chat_image_name, typeof(Sprite)) as Sprite;
            if( sprite == null )
            {
                // The fallback is image_name with "icon_player_" replaced by "guild_imitation_";
                // for example, icon_player_3 becomes singleassets/guild_imitation_3.
                sprite = AssetManager.Instance.GetAsset("singleassets/" + iconMaster.image_name.Replace("icon_player_", "guild_imitation_"), typeof(Sprite)) as Sprite;
            }
            return sprite;
        }

        return null;
    }

    private void CreateDeckCards(CardView deckCardPrefabRef)
    {
        if (deckCardViewList != null)
        {
            foreach (CardView oldCardView in deckCardViewList)
            {
                if (oldCardView != null)
                {
                    // Destroy removes the old cards at the end of the frame, so they can still
                    // exist while the new cards are placed.
                    UnityEngine.Object.Destroy(oldCardView.gameObject);
                }
            }
        }
        deckCardViewList = new List<CardView>();
        for (int i = 0; i < deckCardViewParentList.Count; i++)
        {
            // Shrinks each slot to 0.6, while the card inside it keeps unit scale, zero rotation
            // and zero position.
            deckCardViewParentList[i].localScale = Vector3.one * 0.6f;
            CardView itemCardView = UnityEngine.Object.Instantiate<CardView>(deckCardPrefabRef);
            itemCardView.transform.SetParent(deckCardViewParentList[i]);
            itemCardView.transform.localEulerAngles = Vector3.zero;
            itemCardView.transform.localPosition = Vector3.zero;
            itemCardView.transform.localScale = Vector3.one;
            itemCardView.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            // ボタンのOnClickをリセット.
            Button button = itemCardView.GetComponentInChildren<Button>(true);
            // GetComponentInChildren with true also searches inactive objects but returns only the
            // first match, so only that Button and that CustomButtonAddition are disabled on each
            // card.
            if (button != null)
            {
                button.enabled = false;
            }
            Norberex.UI.Button.CustomButtonAddition customButtonAddition = itemCardView.GetComponentInChildren<Norberex.UI.Button.CustomButtonAddition>(true);
            if (customButtonAddition != null)
            {
                customButtonAddition.enabled = false;
            }

            deckCardViewList.Add(itemCardView);
        }
    }
}
