/*
 * One trade row showing the item icon and name, point cost, remaining trade count and deadline,
 * with a trade button that reports the row's index. Setup fills the row and passes the count and
 * deadline text to UpdateTradeNum, which is also called on its own after a trade. When the count
 * reaches zero or the user already owns the item, the row is masked: the matching sold-out overlay
 * is shown and the whole hierarchy is greyed through SetSoldOutColor and GetAllObj.
 */
using UnityEngine;
using System;
using Scramble.Game.Master;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using System.Collections.Generic;

namespace Scramble.Game.ItemTrade
{
	public class ItemTradeContantsView : MonoBehaviour
    {
        [SerializeField]
        private Button m_tradeButton;
        [SerializeField]
        private Image m_bgImage;
        [SerializeField]
        private Image m_pointImage;
        [SerializeField]
        private Image m_buttonImage;
        [SerializeField]
        private Image m_lineImage;
        [SerializeField]
        private MenuParts_ItemIcon icon;
        [SerializeField]
        private Text m_title;
        [SerializeField]
        private Text m_tradeNumText;
        [SerializeField]
        private Text m_tradeTermText;
        [SerializeField]
        private Text m_needsPointText;
        [SerializeField]
        private RectTransform m_rect;

        /// <summary>
        /// Indexed by the integer value of eSoldOutType, so the array order must match that enum.
        /// </summary>
        [SerializeField]
        private GameObject[] m_tradeMaxObjects;
        [SerializeField]
        private GameObject m_tradeMaxParent;

        [SerializeField]
        private Sprite m_rareBGImage;
        [SerializeField]
        private Sprite m_rareButtonImage;
        [SerializeField]
        private Color m_rareColor;

        private int m_index;
        /// <summary>
        /// Deadline text kept from the last UpdateTradeNum so that the mask can show it without the
        /// colour tag.
        /// </summary>
        private string m_baseTradeTermText;

        private const string TradeNumString = "<color=#FDD000FF>{0}</color>";
        private const string TradeTermString = "<color=#EA5550FF>{0}</color>";

        public float height { get { return m_rect.sizeDelta.y; } }

        public void Setup(int index, RewardMasterData.eRewardType type, int master_id, int quantity, string pointImage, int tradeNum, long tradeTerm, int needsPoint, bool isRare, bool isUserOwned, Action<int> onClicked)
        {
            icon.SetupWithRewardType(type, master_id, quantity);
            m_title.text = icon.ItemNameWithQuantity;

            m_index = index;

            // Without a point image path, the point icon is hidden instead of loaded.
            if (!string.IsNullOrEmpty(pointImage))
            {
                m_pointImage.sprite = AssetManager.Instance.GetAsset("spritepackingassets/" + pointImage, typeof(Sprite)) as Sprite;
            }
            else
            {
                m_pointImage.gameObject.SetActive(false);
            }

            // isUserOwned becomes UpdateTradeNum's owned flag, which masks the row as owned.
            var soldOut = UpdateTradeNum(tradeNum, tradeTerm, isUserOwned);
            m_needsPointText.text = needsPoint.ToString();

            // Feature items swap in the rare button and background sprites and tint the line; rows
            // that are not rare keep their current sprites.
            if (isRare)
            {
                m_buttonImage.sprite = m_rareButtonImage;
                m_bgImage.sprite = m_rareBGImage;
                m_lineImage.color = m_rareColor;
            }
            
            // The handler reads m_index at click time, so it reports the index from the latest
            // Setup.
            m_tradeButton.onClick.AddListener(() =>
            {
                onClicked(m_index);
            });
        }

        /// <summary>
        /// Returns MaxTrade when the count is 0 and OnlyItem when the item is owned; ownership wins
        /// when both hold, e.g. count 0 and owned gives OnlyItem. In every other case it returns
        /// None and applies no mask.
        /// </summary>
        public eSoldOutType UpdateTradeNum(int tradeNum, long tradeTerm, bool isUserOwend)
        {
            var soldOut = eSoldOutType.None;
            string tradeString = string.Empty;

            // A negative count means no limit and shows the fixed no-limit text; 0 and above show
            // the count with its suffix.
            if (tradeNum >= 0)
            {
                tradeString = tradeNum.ToString() + "回";

                if (tradeNum == 0)
                {
                    soldOut = eSoldOutType.MaxTrade;
                }
            }
            else
            {
                tradeString = "制限なし";
            }

            // A term of 0 shows the no-limit text; any other value is cast to ulong and formatted
            // as remaining time.
            if (tradeTerm != 0)
            {
                m_baseTradeTermText = RealTimeManager.LeftTimeString((ulong)tradeTerm, false);
            }
            else
            {
                m_baseTradeTermText = "制限なし";
            }

            m_tradeNumText.text = string.Format(TradeNumString, tradeString);
            m_tradeTermText.text = string.Format(TradeTermString, m_baseTradeTermText);

            if (isUserOwend)
            {
                soldOut = eSoldOutType.OnlyItem;
            }

            // Masking is only added here, never removed, so a masked row stays grey and overlaid
            // on later updates.
            if (soldOut != eSoldOutType.None)
            {
                SetObjectMask(soldOut);
            }

            return soldOut;
        }

        private void SetObjectMask(eSoldOutType soldOutType)
        {
            // Overwrites the coloured texts just written: the count reads 0 and the deadline loses
            // its colour tag.
            m_tradeNumText.text = "0";
            m_tradeTermText.text = m_baseTradeTermText;
            SetSoldOutColor();
            m_tradeMaxParent.SetActive(true);

            switch (soldOutType)
            {
                case eSoldOutType.Term:
                    m_tradeMaxObjects[(int)eSoldOutType.Term].SetActive(true);
                    break;
                case eSoldOutType.MaxTrade:
                    m_tradeMaxObjects[(int)eSoldOutType.MaxTrade].SetActive(true);
                    break;
                case eSoldOutType.OnlyItem:
                    m_tradeMaxObjects[(int)eSoldOutType.OnlyItem].SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Greys the row root and every descendant. An object with a ScrambleImage gets grayscale
        /// mode, otherwise an object with a Text turns grey, and objects with neither are left
        /// unchanged.
        /// </summary>
        private void SetSoldOutColor()
        {
            var scrImage = gameObject.GetComponent<ScrambleImage>();
            if (scrImage != null)
            {
                scrImage.grayscaleMode = true;
            }

            var objList = new List<GameObject>();
            GetAllObj(gameObject, ref objList);
            foreach (var obj in objList)
            { 
                var scrambleImage = obj.GetComponent<ScrambleImage>();
                if (scrambleImage != null)
                {
                    scrambleImage.grayscaleMode = true;
                    continue;
                }

                var text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.color = Color.gray;
                    continue;
                }
            }
        }

        private void GetAllObj(GameObject obj, ref List<GameObject> allObjList)
        {
            // GetComponentInChildren checks the object itself first, and every GameObject has a
            // Transform, so this is obj's own transform.
            var trans = obj.GetComponentInChildren<Transform>();
            if (trans.childCount == 0)
            {
                return;
            }

            // Depth-first, pre-order: each child is added before its own children, and the root
            // itself is never added.
            foreach( Transform t in trans )
            {
                allObjList.Add(t.gameObject);
                GetAllObj(t.gameObject, ref allObjList );
            }
        }
    }
}
