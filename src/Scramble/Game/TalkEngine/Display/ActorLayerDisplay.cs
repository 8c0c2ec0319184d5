/*
 * Creates one ActorDisplay per label from a prefab and places it under this layer. Actors are
 * looked up by label, and ChangeLine passes a line change to every actor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Display
{
    public class ActorLayerDisplay : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_actorBasePrefab;

        private Dictionary<string, ActorDisplay> m_actors = new Dictionary<string, ActorDisplay>();

        /// <summary>
        /// A label already in use returns null, and the given character is neither activated nor
        /// placed.
        /// </summary>
        public ActorDisplay SetActor(GameObject chara, string label, string pos)
        {
            if (m_actors.ContainsKey(label))
            {
                return null;
            }

            GameObject go = Instantiate(m_actorBasePrefab);
            var actor = go.GetComponentInChildren<ActorDisplay>(true);
            // The actor is registered before SetChara runs; the search includes inactive children.
            m_actors.Add(label, actor);
            chara.SetActive(true);
            actor.SetChara(chara, pos, transform);

            return actor;
        }

        /// <summary>
        /// Null, the literal text "null" and unknown labels all give null instead of throwing.
        /// </summary>
        public ActorDisplay GetActor(string label)
        {
            if (label == null)
            {
                return null;
            }

            if (label == "null")
            {
                return null;
            }

            if (!m_actors.ContainsKey(label))
            {
                return null;
            }

            return m_actors[label];
        }

        /// <summary>
        /// Works on a copied list; the null check skips actors whose objects Unity has destroyed.
        /// </summary>
        public void ChangeLine()
        {
            var list = m_actors.Values.ToList();
            foreach (var a in list)
            {
                if (null != a)
                {
                    a.ChangeLine();
                }
            }
        }

        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
