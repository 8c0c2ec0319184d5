/*
 * Item icon variant with a write-only isClear flag that shows or hides its clear marker object.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.World.Common.Detail
{
    public class QuestItemIcon : MenuParts_ItemIcon
    {
        [SerializeField]
        GameObject m_isClear;

        public bool isClear { set { m_isClear.SetActive(value); } }
    }
}
