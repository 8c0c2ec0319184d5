/*
 * Controls the message window: Setup shows it and sets the body text colour, and ChangeBase picks
 * the window background sprite. The sprite comes either from the speaker's position id or from an
 * explicit window type, as left, right, centre or invisible.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Scramble.Game.TalkEngine.Const;

namespace Scramble.Game.TalkEngine.Display
{
    public class WindowDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image m_windowBaseImage;

        [SerializeField]
        private Sprite m_leftWindowSprite;

        [SerializeField]
        private Sprite m_RightWindowSprite;

        [SerializeField]
        private Sprite m_centerWindowSprite;

        [SerializeField]
        private Sprite m_invisibleWindowSprite;

        [SerializeField]
        private MessageDisplay m_message;

        [SerializeField]
        private bool m_visibleFrontDecorations;

        private GameObject m_cachedGameObject;

        private Transform m_cachedTransform;

        public MessageDisplay message
        {
            get { return m_message; }
        }

        public bool visibleFrontDecorations
        {
            get
            {
                return m_visibleFrontDecorations;
            }

            set
            {
                m_visibleFrontDecorations = value;
            }
        }

        /// <summary>
        /// The lazy fallback lets Setup work before Awake, which Unity delays until an inactive
        /// object is activated.
        /// </summary>
        public GameObject cachedGameObject
        {
            get
            {
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = this.gameObject;
                }

                return m_cachedGameObject;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                {
                    m_cachedTransform = this.transform;
                }

                return m_cachedTransform;
            }
        }

        private void Awake()
        {
            m_cachedGameObject = this.gameObject;
            m_cachedTransform = this.transform;
        }

        private void Start()
        {
        }

        /// <summary>
        /// With no colour, the body text goes back to the colour MessageDisplay captured in its
        /// Awake.
        /// </summary>
        public void Setup(Color? color)
        {
            cachedGameObject.SetActive(true);
            message.bodyText.color = !color.HasValue ? message.defaultColor : color.Value;
        }

        /// <summary>
        /// Does nothing without a base image. Out is tested first, then right, left and centre, so
        /// the first match wins; a position that matches none leaves the sprite unchanged.
        /// </summary>
        public void ChangeBase(int positionId)
        {
            if (m_windowBaseImage == null)
            {
                return;
            }
            
            if (ActorPosition.IsOut(positionId))
            {
                m_windowBaseImage.sprite = m_invisibleWindowSprite;
            }
            else if (ActorPosition.IsRight(positionId))
            {
                ChangeRight();
            }
            else if (ActorPosition.IsLeft(positionId))
            {
                ChangeLeft();
            }
            else if (ActorPosition.IsCenter(positionId))
            {
                ChangeCenter();
            }
        }

        /// <summary>
        /// The Null type leaves the sprite unchanged; this overload expects m_windowBaseImage to be
        /// assigned.
        /// </summary>
        public void ChangeBase(Defines.eWindowType type)
        {
            if(type == Defines.eWindowType.Null)
            {
                return;
            }
            
            if (type == Defines.eWindowType.Out)
            {
                m_windowBaseImage.sprite = m_invisibleWindowSprite;
            }
            else if (type == Defines.eWindowType.Right)
            {
                ChangeRight();
            }
            else if (type == Defines.eWindowType.Left)
            {
                ChangeLeft();
            }
            else if (type == Defines.eWindowType.Center)
            {
                ChangeCenter();
            }
        }

        public void ChangeLeft()
        {
            
            m_windowBaseImage.sprite = m_leftWindowSprite;
        }

        public void ChangeRight()
        {
            m_windowBaseImage.sprite = m_RightWindowSprite;
        }

        public void ChangeCenter()
        {
            m_windowBaseImage.sprite = m_centerWindowSprite;
        }
    }
}
