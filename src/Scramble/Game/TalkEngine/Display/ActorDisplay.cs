/*
 * Holds one character model on stage and drives it. SetChara puts the model under m_actorTransform
 * at a named position and collects its materials. It then tints the model white at front positions
 * and gray at back ones. MoveTo and ChangeLine move the model between position ids with tweens and
 * redo the tint. The motion methods pass through to LordMotion. SetChara must come first, because
 * it sets positionId, the material list and the animator.
 */
using System.Collections.Generic;
using Scramble.Game.Lord;
using Scramble.Game.TalkEngine.Const;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Display
{
    public class ActorDisplay : MonoBehaviour
    {
        [SerializeField]
        private Transform m_actorTransform;

        [SerializeField]
        private YTweenGroup m_tweenGroup;

        [SerializeField]
        private YTweenPosition m_otherTween;

        [SerializeField]
        private LordMotion m_lordMotion;

        public LordMotion motion
        {
            get
            {
                return m_lordMotion;
            }
        }

        public int positionId { get; private set; }

        public bool moveMouse { get; set; }

        /// <summary>
        /// Filled by SetChara and never cleared, so a second SetChara adds the new model's
        /// materials to the old ones.
        /// </summary>
        private List<Material> materials = new List<Material>();

        public void SetChara(GameObject chara, string pos, Transform parent)
        {
            moveMouse = true;

            gameObject.SetActive(true);
            var layer = gameObject.layer;
            gameObject.layer = layer;

            // Every child, inactive ones included, is moved to this object's layer so the model
            // renders with the actor object.
            var transes = chara.GetComponentsInChildren<Transform>(true);
            foreach (var t in transes)
            {
                t.gameObject.layer = layer;
            }

            var renderers = chara.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                // Renderer.materials hands back per-renderer instances, so changing their colour
                // affects only this model.
                foreach (var material in renderer.materials)
                {
                    materials.Add(material);
                }
            }

            // The animator must be set before Init below.
            motion.animator = chara.GetComponentInChildren<Animator>();
            chara.transform.SetParent(m_actorTransform);
            positionId = ActorPosition.GetPositionId(pos);
            transform.SetParent(parent, false);
            m_actorTransform.localPosition = ActorPosition.GetPosition(positionId);
            m_actorTransform.localEulerAngles = ActorPosition.GetRotation(positionId);

            m_lordMotion.Init();

            // Positions that are neither front nor back keep their current material colours.
            if (ActorPosition.IsFront(positionId))
            {
                ActiveColor();
            }
            else if (ActorPosition.IsBack(positionId))
            {
                DisableColor();
            }
        }

        public void MoveTo(string pos)
        {
            MoveTo(ActorPosition.GetPositionId(pos));
        }

        /// <summary>
        /// Moving to the current id does nothing; otherwise the rotation changes at once while the
        /// position is tweened.
        /// </summary>
        public void MoveTo(int posId)
        {
            if (positionId != posId)
            {
                m_actorTransform.localEulerAngles = ActorPosition.GetRotation(posId);
                StartMove(positionId, posId);
                positionId = posId;
            }
        }

        public void ChangeLine()
        {
            MoveTo(ActorPosition.GetLineChangedPositionId(positionId));
        }

        public void StartFaceMotion(string motionName)
        {
            m_lordMotion.StartFaceMotion(motionName);
        }

        public void StartBodyMotion(string motionName)
        {
            m_lordMotion.StartBodyMotion(motionName);
        }

        public void SetEnabledBlandShake(string blandName, bool value)
        {
            m_lordMotion.SetEnabledBlandShake(blandName, value);
        }

        public void ResetBlendShake()
        {
        }

        /// <summary>
        /// Stocks the current face motion and then reverts to it.
        /// </summary>
        public void ReplayMotion()
        {
            m_lordMotion.StockFaceMotion();
            m_lordMotion.RevertFaceMotion();
        }

        public void Idle()
        {
            m_lordMotion.Idle();
        }

        public void ActiveColor()
        {
            foreach (var material in materials)
            {
                material.color = Color.white;
            }
        }

        public void DisableColor()
        {
            foreach (var material in materials)
            {
                material.color = Color.gray;
            }
        }

        /// <summary>
        /// The mouth moves only when both value and moveMouse are true; SetChara sets moveMouse to
        /// true.
        /// </summary>
        public void SetEnabledMouth(bool value)
        {
            m_lordMotion.MoveMouth(value && moveMouse);
        }

        /// <summary>
        /// The tween id packs both positions: moving from id 2 to id 5 asks for tween 205.
        /// </summary>
        private void StartMove(int before, int after)
        {
            // When TweenPlaySelect returns false, a plain position tween between the two table
            // positions is played under id 999.
            if (!m_tweenGroup.TweenPlaySelect((before * 100) + after, OnFinishMove))
            {
                m_otherTween.From = ActorPosition.GetPosition(before);
                m_otherTween.To = ActorPosition.GetPosition(after);
                m_otherTween.PlayFromID(999, OnFinishMove);
            }

            // The tint changes as the move starts, not when it finishes.
            if (ActorPosition.IsFront(after))
            {
                ActiveColor();
            }
            else if (ActorPosition.IsBack(after))
            {
                DisableColor();
            }
        }

        private void OnFinishMove()
        {
        }

        private void Start()
        {
        }
    }
}
