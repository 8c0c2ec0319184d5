/*
 * Plays a sound effect by key and offers cached accessors for this object and its transform.
 * PlaySE looks the key up in the se group of singleassets, calls Stop on that resource, then calls
 * Play.
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Sound;

namespace Scramble.Game.Servant.UI
{
    /// <summary>パワーアップ画面でカードを選んだ際に表示するスキルを持ったカードのパラメータ</summary>
    public class SkillParameter : MonoBehaviour
    {
        private GameObject m_cachedGameObject = null;
        private Transform m_cachedTransform = null;
        /// <summary>キャッシュ用と初期化のためのオブジェクト</summary>
        public GameObject cachedGameObject
        {
            // Fills lazily, so reads before Awake work; Awake fills both caches eagerly.
            get { if (m_cachedGameObject == null) m_cachedGameObject = gameObject; return m_cachedGameObject; }
        }

        /// <summary>キャッシュ用と初期化のためのトランスフォーム</summary>
        public Transform cachedTransform
        {
            get { if (m_cachedTransform == null) m_cachedTransform = transform; return m_cachedTransform; }
        }

        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;
        }

        private void Start()
        {
        }

        public void PlaySE(string seKey)
        {
            var resource = SoundPool.instance.GetResource(seKey, "se", "singleassets");
            SoundSystem.instance.Stop(resource, true);
            SoundSystem.instance.Play(resource);
        }
    }
}
