/*
 * Treats the detail's button_image_path as an index into its parts, so "1" selects m_partList[1],
 * and forwards all arguments to that part.
 */
using UnityEngine;
using Scramble.Game.Master;
using System;

namespace Scramble.Game.Gacha.Top
{
    public class GachaButtonGroup : MonoBehaviour
    {
        [SerializeField]
        private GachaButtonParts[] m_partList;

        public void Setup(int gachaId, GachaDetailData data, int buttonCount, bool isOpen, Action<int, int> onRollCB)
        {
            var part = m_partList[int.Parse(data.button_image_path)];
            part.Setup(gachaId, data, buttonCount, isOpen, onRollCB);
        }
    }
}
