/*
 * Guild member scroll view that builds one GuildMemberListItem per member, once. Each item gets
 * its 0-based index for the rank badge, and clicks go to a callback that also receives the guild
 * and the full member array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

public class SceneRoot_Guild_ScrollView_GuildMember : DynamicScrollView {

	public GuildBase viewGuildBase { get; set; }
	public GuildMember[] viewGuildMembers { get; set; }

	public Action<GuildBase, GuildMember[] , GuildMember> OnClickMemberListItem { get; set; }
	public bool isInited{get; private set;}
	public override void InitializeList()
	{
		// Later calls return at once, so the list is never rebuilt after the first build.
		if(this.isInited)
		{
			return;
		}
		this.ClearOldElements();
		this.itemList = new List<ScrollItem>();
		if(this.viewGuildMembers != null)
		{
			for(var i = 0; i < this.viewGuildMembers.Length; i++)
			{
				// Items are named by their 1-based position, so the first member's item is "1".
				var item = InitializeNewItem(((i + 1)+"")) as GuildMemberListItem;
				var viewData = new ViewData_GuildMemberListItem();
				viewData.guildMemberRef =this. viewGuildMembers[i];
				viewData.index = i;
				item.UpdateView(viewData);
				
				// The click handler is attached only if the callback is already set at build time.
				// The lambda reads viewGuildBase and viewGuildMembers at click time, not at build
				// time.
				if ( OnClickMemberListItem != null )
				{
					item.OnClickMemberItem = (guildMember) => 
					{
						OnClickMemberListItem(viewGuildBase, viewGuildMembers, guildMember );
					};
				}
				this.itemList.Add(item);
			}
		}
		RefreshListAndContenHeight();
		this.scrollRect.vertical = isVertical;
		this.scrollRect.horizontal = !isVertical;
		isInited = true;
	}
}
