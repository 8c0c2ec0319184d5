/*
 * Shows a guild icon picker that closes after a single icon is chosen. InitDataAndView copies the
 * sprite list from the reference view into the view that is displayed, stores the caller's
 * callback and initialises that view with OnIconSelect. A selection is forwarded to the callback
 * before the dialog closes. The close button, wired in Awake, closes the dialog without calling
 * the callback.
 */
using System;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ギルドアイコンダイアログ.
/// </summary>
public class Dialog_GuildEmblemSelect : DialogBase
{
    /// <summary>
    /// 閉じるボタン.
    /// </summary>
    public Button btn_close;
    /// <summary>
    /// ギルドのアイコンセレクトビュー.
    /// </summary>
    public GuildIconSelectListView guildIconSelectViewRef;
    /// <summary>
    /// ギルドのアイコンセレクトビュー.
    /// </summary>
    public GuildIconSelectListView guildIconSelectView;

    /// <summary>
    /// ギルドアイコンを取得.
    /// </summary>
    public Action<ListItemGuildIconSelect> onIconChanged;

    private void Awake()
    {
        // Add ButtonClickEventHandler
        this.btn_close.onClick.AddListener(() =>
        {
            this.OnClose(null);
        });
    }

    /// <summary>
    /// 初期化&表示.
    /// </summary>
    /// <param name="pOnIconSelected">P on icon selected.</param>
    public void InitDataAndView(Action<ListItemGuildIconSelect> pOnIconSelected)
    {
        // The sprite list is copied before Init so the view is built from the reference view's
        // sprites.
        this.guildIconSelectView.iconSpriteListRef  = this.guildIconSelectViewRef.iconSpriteListRef;

        this.onIconChanged = pOnIconSelected;

        this.guildIconSelectView.Init(this.OnIconSelect);
    }

    public ListItemGuildIconSelect iconSelect { get; set; }
    public void OnIconSelect(ListItemGuildIconSelect selectIcon)
    {
        if (this.onIconChanged != null)
        {
            this.onIconChanged(selectIcon);
        }

        // The dialog closes whether or not a callback was registered.
        this.OnClose(null);
    }
    
}
