/*
 * One selectable emblem icon in the guild icon list, plus static helpers that map an emblem id to
 * a sprite name, an asset path or a loaded sprite. Init stores the id, clears the info text and
 * picks the matching sprite from the given list. If there is no match, it uses the default emblem
 * sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.Game.Common.Card;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using System;

public class ListItemGuildIconSelect : MonoBehaviour
{
    public Button button;

    public Image background;
    public Image icon;
    public Text info;

    public int id;
    public int category;

    public void Init(int pGuildEmblemID, List<Sprite> iconSpritesRef)
    {
        this.id = pGuildEmblemID;
        info.text = string.Empty;

        // The Image GameObject is renamed to the sprite name, and that name is then the lookup
        // key.
        icon.name = GetIconSpriteName(id);
        Sprite sprite = iconSpritesRef.Find(obj => obj.name.Equals(icon.name));
        if (sprite == null) {
            // If neither the emblem sprite nor the default sprite is in the list, the icon sprite
            // ends up null.
            sprite = iconSpritesRef.Find(obj => obj.name.Equals(GuildEmblemData.DefaultEmblemImage));
        }
        icon.sprite = sprite;
    }

    public static string GetIconSpriteName(int emblemID, int iconCategory = 0)
    {
        GuildEmblemData data = GuildBase.GetGuildEmblemData(emblemID);
        if (data!=null)
        {
            return data.name;
        }
        // An id unknown to GuildBase yields the default emblem name.
        return GuildEmblemData.DefaultEmblemImage;
    }

    public static string GetIconSpriteAssetBunleName(int emblemID, int iconCategory = 0)
    {
        return "singleassets/" + GetIconSpriteName(emblemID);
    }
    public static Sprite GetGuildIcon_Sprite(int emblemID, int iconCategory = 0)
    {
        string path = GetIconSpriteAssetBunleName(emblemID, iconCategory);

        Sprite icon = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
        if (icon == null) {
            // The fallback asks for the default emblem name itself, without the "singleassets/"
            // prefix used for the first lookup.
            icon = AssetManager.Instance.GetAsset(GuildEmblemData.DefaultEmblemImage, typeof(Sprite)) as Sprite;
        }
        return icon;
    }
}
