using UnityEngine;

namespace CommonLib.UI.UGUILibrary
{
    /// <summary>
    /// An item object of an InfinityScrollView; Reload points it at the entry it now shows.
    /// </summary>
    public class InfinityBaseItem : MonoBehaviour
    {
        /// <summary>Height of the entry, for lists whose entries differ in size.</summary>
        public int itemHeight;

        /// <summary>Background that a list may size to the entry.</summary>
        public RectTransform bgImageRect;

        private InfinityScrollView m_infinity;
        private int m_index;

        public virtual void Reload(InfinityScrollView infinity, int _index)
        {
            m_infinity = infinity;
            m_index = _index;
        }

        /// <summary>
        /// Has the list reload this item for the entry it shows.
        /// </summary>
        public virtual void SelfReload()
        {
            if (m_infinity != null)
            {
                m_infinity.ReloadItem(gameObject, m_index);
            }
        }
    }
}
