/*
 * One row of the chat list. It holds one board view per post type and shows only the view matching
 * the row's prefabIndex. Awake numbers each view by its array position. UpdateByTypeIndex
 * activates and fills the matching view, then records the post as viewed in temporary save data.
 * Refresh redraws the active views using the data each one stored.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Scramble.SaveData;

public class SceneRoot_Guild_Chat_ListItem : InfinityBaseItem
{
    /// <summary>
    /// A view's array index is its type index, which is compared with listItemViewData.prefabIndex.
    /// </summary>
    public SceneRoot_Guild_Chat_Board_Base[] prefabsRef;

    public SceneRoot_GuildView_Chat chatViewRef;


    private void Awake()
    {
        for (int i = 0; i < prefabsRef.Length; ++i)
            prefabsRef[i].prefabIndex = i;
    }

    public void UpdateByTypeIndex(ListItemChatBoardViewData listItemViewData, SceneRoot_GuildView_Chat pChatViewRef)
    {
        int prefabTypeIndex = listItemViewData.prefabIndex;
        chatViewRef = pChatViewRef;

        for ( int i = 0; i < prefabsRef.Length; ++i ){
            // Every view gets this row as a back-reference. Board views use it to reach the chat
            // view and the guild scene.
            prefabsRef[i].listItemRef = this;
            prefabsRef[i].gameObject.SetActive( i == prefabTypeIndex );
            if ( i == prefabTypeIndex ) prefabsRef[i].gameObject.SetActive( true );

            if ( i == prefabTypeIndex ){// 表示が有効なときだけ処理する。
                prefabsRef[i].UpdateView(listItemViewData);

                // ViewedBoardリストにある物に関しては、封印しておく。
                if( listItemViewData.boardDataRef != null && listItemViewData.memberDataRef != null ){
                    bool reslut = UserSaveDataUtil.userTempSaveData.guild.AddViewedChatBoard( listItemViewData.memberDataRef.guild_id, listItemViewData.boardDataRef.id, listItemViewData.memberDataRef.guild_name);
                }
            }else{ 
                prefabsRef[i].gameObject.SetActive(false);
            } 
        }
    }


    public void Refresh()
    {
        for (int i = 0; i < prefabsRef.Length; ++i)
        {
            if (prefabsRef[i].gameObject.activeSelf) {
                // Each active view is redrawn from its own stored view data, so no new data is
                // needed.
                prefabsRef[i].UpdateView(prefabsRef[i].listItemViewData);
            }
        }
    }
}
