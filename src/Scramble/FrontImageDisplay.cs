/*
 * Keeps labelled UI images as children of this object and controls which one draws on top.
 * SetFrontImage builds an Image sized to its sprite and records it with a depth under its label.
 * SetVisibleFrontImage can show or hide an entry and change its depth. After either call,
 * UpdateDepth reorders the registered children so that a higher depth draws later. Awake must run
 * before SetFrontImage, because the new images are parented to cachedTransform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble
{
    public class FrontImageDisplay : MonoBehaviour
    {
        /// <summary>
        /// One registered image: its object, its RectTransform and the depth UpdateDepth sorts on.
        /// </summary>
        public struct Data
        {
            public GameObject gameObject { get; set; }

            public RectTransform rectTransform { get; set; }

            public int depth { get; set; }
        }

        /// <summary>
        /// Keyed by label, so each label is registered at most once; entries are never removed, and
        /// ClearFrontImages only hides them.
        /// </summary>
        private Dictionary<string, Data> m_frontImages = new Dictionary<string, Data>();

        public GameObject cachedGameObject { get; private set; }

        public Transform cachedTransform { get; private set; }

        /// <summary>
        /// Returns null and creates nothing when the label is already registered; otherwise returns
        /// the new object.
        /// </summary>
        public GameObject SetFrontImage(Sprite sprite, string label, Vector2 pos, int depth, Vector2 pivot)
        {
            if (m_frontImages.ContainsKey(label))
            {
                return null;
            }

            GameObject go = new GameObject();
            go.name = label;
            var image = go.AddComponent<Image>();
            image.sprite = sprite;
            var rt = image.GetComponent<RectTransform>();
            rt.SetParent(cachedTransform, false);
            // The image takes the sprite's pixel size, so a 128x64 sprite rect gives a sizeDelta
            // of (128, 64); pos is local because the parent was set with worldPositionStays false.
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            rt.anchoredPosition = pos;
            rt.pivot = pivot;

            // The stored depth is set in Data below, and UpdateDepth reorders by it right after;
            // SetVisibleFrontImage can change it later.
            rt.SetSiblingIndex(depth);

            var item = new Data
            {
                gameObject = go,
                rectTransform = rt,
                depth = depth
            };
            m_frontImages.Add(label, item);

            // Any earlier sibling index is overridden here, so the final order comes from the
            // stored depths alone.
            UpdateDepth();

            return go;
        }

        /// <summary>
        /// Null, empty or unknown labels are ignored; the default depth of -1 keeps the stored
        /// depth.
        /// </summary>
        public void SetVisibleFrontImage(string label, bool visible, int depth = -1)
        {
            if (string.IsNullOrEmpty(label))
            {
                return;
            }

            if (!m_frontImages.ContainsKey(label))
            {
                return;
            }

            var item = m_frontImages[label];
            item.gameObject.SetActive(visible);

            if (depth != -1)
            {
                item.depth = depth;
            }

            // Data is a struct, so the changed copy must be written back for the new depth to be
            // kept.
            m_frontImages[label] = item;

            UpdateDepth();
        }

        /// <summary>
        /// Entries stay registered, so SetFrontImage with the same label still returns null
        /// afterwards.
        /// </summary>
        public void ClearFrontImages()
        {
            foreach (var item in m_frontImages.Values)
            {
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each entry is moved to the last sibling slot in ascending depth order, so the highest
        /// depth ends up last and draws on top; depths 5, 1, 3 end in the order 1, 3, 5. Children
        /// not in the dictionary end up before all registered images.
        /// </summary>
        private void UpdateDepth()
        {
            var items = m_frontImages.Values.OrderBy(item => item.depth);
            foreach (var item in items)
            {
                item.rectTransform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// SetFrontImage parents to cachedTransform, which is only set here.
        /// </summary>
        private void Awake()
        {
            cachedGameObject = gameObject;
            cachedTransform = transform;
        }

        private void Start()
        {
        }
    }
}
