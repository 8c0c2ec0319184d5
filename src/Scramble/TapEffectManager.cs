/*
 * Singleton that draws a particle effect under the pointer. A press emits a burst from a pooled
 * effect, holding moves that effect with the pointer, and releasing turns its emission off.
 * Effects move between a free list and an in-use list, and each Update recycles in-use effects
 * before handling input. m_current is the effect tied to the current press. Turning enableEffect
 * off destroys every effect, and turning it back on refills the pool.
 */
namespace Scramble
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class TapEffectManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake and cleared only when that instance is destroyed; the
        /// static Visible and Invisible need it to be set.
        /// </summary>
        public static TapEffectManager Instance { get; private set; }

        [SerializeField]
        private GameObject m_tapEffectPrefab;

        /// <summary>
        /// Number of effects created up front; GetPool creates more on demand, so this is not an
        /// upper bound.
        /// </summary>
        [SerializeField]
        private int m_poolCount = 5;

        [SerializeField]
        private float m_planeDistance = 5;

        [SerializeField]
        private Camera m_camera;

        [SerializeField]
        private int m_orderInLayer = 100;

        private Transform m_cachedCameraTransform;

        private List<TapEffect> m_poolParticles = new List<TapEffect>();

        private List<TapEffect> m_useParticles = new List<TapEffect>();

        private TapEffect m_current;

        private GameObject m_cachedGameObject;

        private Transform m_cachedTransform;

        /// <summary>
        /// Gets the cached GameObject component attached to this GameObject.
        /// </summary>
        public GameObject cachedGameObject
        {
            get
            {
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = gameObject;
                }

                return m_cachedGameObject;
            }
        }

        /// <summary>
        /// Gets the cached Transform component attached to this GameObject.
        /// </summary>
        public Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                {
                    m_cachedTransform = transform;
                }

                return m_cachedTransform;
            }
        }

        private bool m_enableEffect = true;

        /// <summary>
        /// Setting this builds or destroys the pooled effects through SetEnable; assigning the
        /// current value does nothing.
        /// </summary>
        public bool enableEffect
        {
            get { return m_enableEffect; }
            set
            {
                SetEnable(value);
            }
        }

        private void Awake()
        {
            // A second instance reports through SingletonError and returns before initialising, so
            // the existing Instance stays in place.
            if (Instance != null)
            {
                SingletonError.MultipleError(this, true);
                return;
            }

            Instance = this;

            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;
            m_cachedCameraTransform = m_camera.transform;

            InitParticle();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            if (!enableEffect)
            {
                return;
            }

            PoolUpdate();
            InputUpdate();
        }

        private void InputUpdate()
        {
            if (Input.GetMouseButtonDown(0))
            {
                EmitParticle();
            }
            else if (Input.GetMouseButton(0))
            {
                if (m_current == null)
                {
                    EmitParticle();
                }

                // Adding forward times the distance to the screen position sets its depth
                // component when the camera faces along world z. For example, with m_planeDistance
                // 5 the effect sits 5 units in front of the camera.
                var mousePos = m_camera.ScreenToWorldPoint(Input.mousePosition + m_cachedCameraTransform.forward * m_planeDistance);
                m_current.transform.position = mousePos;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On release the emission stops, but the effect stays in the in-use list until its
                // live particles reach zero and PoolUpdate returns it.
                DisableEffect(m_current);
                m_current = null;
            }
            else if (m_current != null)
            {
                // With no button event, any reference left to a held effect is dropped so the next
                // press starts fresh.
                m_current = null;
            }

        }

        private void PoolUpdate()
        {
            for (int i = 0; i < m_useParticles.Count; i++)
            {
                var particle = m_useParticles[i];

                // Iteration stops at the held effect, so it is never recycled or disabled while it
                // follows the pointer; entries after it wait for a later frame.
                if (m_current == particle)
                {
                    break;
                }

                if (particle.isStop)
                {
                    ReturnPool(particle);
                }

                // This check runs whether or not the effect was just recycled: any in-use effect
                // whose emission is all on, other than the held one, is switched off here.
                if (particle.isEmit)
                {
                    DisableEffect(particle);
                }

            }
        }

        private TapEffect GetPool()
        {
            if (m_poolParticles.Count == 0)
            {
                CreateEffect();
            }

            var pool = m_poolParticles.First();
            m_useParticles.Add(pool);

            m_poolParticles.Remove(pool);

            return pool;
        }

        private void ReturnPool(TapEffect particle)
        {
            m_useParticles.Remove(particle);
            m_poolParticles.Add(particle);
        }

        private void CreateEffect()
        {
            // Parented under the manager with its world position kept, then switched off so it
            // sits idle in the free list.
            var go = GameObject.Instantiate(m_tapEffectPrefab, m_cachedTransform, true);
            var tapEffect = new TapEffect(go, m_orderInLayer);

            m_poolParticles.Add(tapEffect);

            DisableEffect(tapEffect);
        }

        private void EmitParticle()
        {
            m_current = GetPool();
            var mousePos = m_camera.ScreenToWorldPoint(Input.mousePosition + m_cachedCameraTransform.forward * 10);
            m_current.transform.position = mousePos;

            // Each system gets emission on and one particle emitted at once, so a tap shows
            // something even if the press ends on the next frame.
            m_current.particles.ForEach(item =>
            {
                var emission = item.emission;

                emission.enabled = true;

                item.Emit(1);
            });
        }

        private void DisableEffect(TapEffect tapEffect)
        {
            if (tapEffect.particles == null || tapEffect.particles.Count == 0)
            {
                return;
            }

            tapEffect.particles.ForEach(item =>
            {
                var emission = item.emission;

                emission.enabled = false;
            });
        }

        private void SetEnable(bool value)
        {
            if (m_enableEffect == value)
            {
                return;
            }

            m_enableEffect = value;

            if (value)
            {
                InitParticle();
            }
            else
            {
                ResetParticle();
            }
        }

        private void InitParticle()
        {
            // Starts at the current free count, so only the shortfall is created; with 2 free and
            // m_poolCount 5, three effects are made.
            int i = m_poolParticles.Count;

            for (; i < m_poolCount; ++i)
            {
                CreateEffect();
            }
        }

        private void ResetParticle()
        {
            // The held effect is dropped along with every pooled and in-use effect, and both lists
            // are emptied so a later InitParticle starts from zero.
            m_current = null;

            m_useParticles.ForEach(item =>
            {
                Destroy(item.gameObject);
            });
            m_poolParticles.ForEach(item =>
            {
                Destroy(item.gameObject);
            });

            m_useParticles.Clear();
            m_poolParticles.Clear();
        }

        private class TapEffect
        {
            public GameObject gameObject;

            public Transform transform;

            public List<ParticleSystem> particles;

            public bool isStop
            {
                get
                {
                    // True when every system has no live particles, and also when the list is
                    // empty.
                    return particles.TrueForAll(item => item.particleCount == 0);
                }
            }

            public bool isEmit
            {
                get
                {
                    return particles.TrueForAll(item => item.emission.enabled);
                }
            }

            public TapEffect(GameObject go, int sortingOrder)
            {
                gameObject = go;
                transform = go.transform;

                // Inactive child systems are included, and each renderer takes the manager's
                // sorting order.
                particles = go.GetComponentsInChildren<ParticleSystem>(true).ToList();
                particles.ForEach(item =>
                {
                    var mr = item.GetComponent<Renderer>();
                    mr.sortingOrder = sortingOrder;
                });
            }
        }

        public static void Visible()
        {
            Instance.enableEffect = true;
        }

        public static void Invisible()
        {
            Instance.enableEffect = false;
        }
    }
}
