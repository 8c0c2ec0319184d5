/*
 * A ScrollRect that tells a tap from a drag and can scroll an item into view. OnBeginDrag records
 * the pointer start position, onDrag fires on each drag event, and when the drag ends a movement
 * under MAX_DISTANCE raises onClick and anything longer raises onEndDrag. Each event passes the
 * nearest DragObject on or above the pressed object. Fit runs a coroutine that moves the content
 * along m_fitAnimation over m_fitDuration seconds of real time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Scramble.Game.Common.UI
{
	public class CustomScrollRect : ScrollRect
	{
		public class ClickButtonEvent : UnityEvent<CustomScrollRect, DragObject> { }

		private const float MAX_DISTANCE = 20;

		private float _tolleranceTopHeight = 100;

		[SerializeField] private float m_fitDuration = 0.2f;
		[SerializeField] private AnimationCurve m_fitAnimation;

		/// <summary>ドラッグ中であるか</summary>
		public bool dragging { get; private set; }

		/// <summary>開始位置</summary>
		public Vector2 startPosition { get; private set; }

		/// <summary>ドラッグ最大移動可能距離のずれもどし</summary>
		public float tolleranceTopHeight
		{
			get
			{
				return _tolleranceTopHeight;
			}
			set
			{
				_tolleranceTopHeight = value;
			}
		}

		public ClickButtonEvent onClick = new ClickButtonEvent();		// クリック時
		public ClickButtonEvent onDrag = new ClickButtonEvent();		// ドラッグ中
		public ClickButtonEvent onEndDrag = new ClickButtonEvent();		// ドラッグ終了時

		private float m_startTime;

		public override void OnBeginDrag(PointerEventData eventData)
		{
			dragging = true;
			startPosition = eventData.position;

			base.OnBeginDrag(eventData);
		}

		public override void OnDrag(PointerEventData eventData)
		{
			base.OnDrag(eventData);

			// GetComponentInParent searches the pressed object and its parents, so obj is null
			// when none of them has a DragObject.
			DragObject obj = eventData.pointerPressRaycast.gameObject.GetComponentInParent<DragObject>();
			onDrag.Invoke(this,  obj);
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			dragging = false;

			// Both positions are screen pointer positions. For example, a move from (100, 200) to
			// (110, 210) is about 14.1, which is under 20 and raises onClick.
			float distance = Vector2.Distance(startPosition, eventData.position);

			DragObject obj = eventData.pointerPressRaycast.gameObject.GetComponentInParent<DragObject>();
			if (distance < MAX_DISTANCE) onClick.Invoke(this, obj);
			else onEndDrag.Invoke(this, obj);
		}

		/// <summary>
		/// 指定のオブジェクトを画面上部に差し替えます。
		/// Contentの子オブジェクトでないと動かない。
		/// </summary>
		/// <param name="target">Target.</param>
		public void Fit(RectTransform target)
		{
			StartCoroutine(Animation(target));
		}

		private IEnumerator Animation(RectTransform target)
		{
			m_startTime = Time.realtimeSinceStartup;

			// The target's position is taken in this scroll rect's local space, and its y value is
			// compared against the tolerance and the view height below.
			Vector3 pos = transform.InverseTransformPoint(target.position);
			RectTransform rect = GetComponent<RectTransform>();

			Vector2 from = content.anchoredPosition;
			Vector2 to = Vector2.zero;

			// 上が表示外の場合
			if (pos.y > -tolleranceTopHeight)
			{
				// If the target is higher than -tolleranceTopHeight, the content shifts so that
				// the target sits at that line. For example, with a tolerance of 100 and pos.y of
				// -40, the content moves by -60.
				to = content.anchoredPosition + Vector2.up * (-tolleranceTopHeight - pos.y);
			}
			// 下が表示外の場合
			else if (pos.y - target.sizeDelta.y < -rect.sizeDelta.y)
			{
				// If the target's lower edge is below the view's height, the content shifts so
				// that this edge aligns with the bottom. If neither case applies, nothing moves.
				to = content.anchoredPosition + Vector2.up * (-(rect.sizeDelta.y - target.sizeDelta.y) - pos.y);
			}
			else
			{
				yield break;
			}

			while (true)
			{
				// Uses realtimeSinceStartup, so the fit ignores timeScale. The loop ends only when
				// the curve value reaches 1, so the curve must end at 1 or more.
				float time = (Time.realtimeSinceStartup - m_startTime) / m_fitDuration;
				float curve = m_fitAnimation.Evaluate(time);

				content.anchoredPosition = Vector2.Lerp(from, to, curve);

				if (curve >= 1) yield break;
				yield return null;
			}
		}
	}
}
