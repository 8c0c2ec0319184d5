/*
 * Plays show and hide animations on a popup UI object with coroutines. Open or OpenAnim starts
 * OpenAnimCR, and Close or CloseAnimCR starts CloseAnimCR. Each first calls CheckUpdate to resolve
 * the target RectTransform and the curve tweener. It then either plays an Animator state for a
 * fixed time or steps a tween each frame through OnTweenUpdate, which sets scale, rotation or
 * curve-driven position, scale, rotation and fade. When a run ends, the isOpening and isClosed
 * flags change, a message goes to eventReceiver, the stored callback runs, and the object may be
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CommonLib.UI.UGUILibrary
{
    public class PopupAnim : MonoBehaviour
    {
        /// <summary>
        /// Optional. When set while rectTransform is unassigned, the curve tween moves this
        /// object's RectTransform instead, and it gets the completion messages through SendMessage.
        /// </summary>
        public GameObject eventReceiver;

        //機能部分I//
        public enum AnimType
        {
            scale_normal = 0,
            rotate_from_back = 1,
            move_from_right = 2,
            move_from_left = 3,

            /// <summary>
            /// Uses the open and close curve groups of an AnimationCurveTweener; CheckUpdate builds
            /// one from the dialog template if none is on the object.
            /// </summary>
            animation_Curve = 4,

            /// <summary>
            /// Needs animtor; CheckUpdate switches to scale_normal when it is null.
            /// </summary>
            animator = 5,
        }

        [HideInNormalInspector]
        public AnimType animType = AnimType.animation_Curve;
        [HideInNormalInspector]
        public EaseTypeUtil.EaseType animEaseTypeShow = EaseTypeUtil.EaseType.easeOutBack;
        [HideInNormalInspector]
        public EaseTypeUtil.EaseType animEaseTypeHide = EaseTypeUtil.EaseType.easeInBack;

        /// <summary>
        /// Run length in seconds: the tween divides elapsed time by it, and the animator path waits
        /// this long before completing; animTimeHide does the same for closing.
        /// </summary>
        [HideInNormalInspector]
        public float animTimeShow = 0.3f;
        [HideInNormalInspector]
        public float animTimeHide = 0.2f;
        /// <summary>
        /// Scale at tween value 0 for scale_normal and rotate_from_back, rising linearly to 1 at
        /// value 1.
        /// </summary>
        [HideInNormalInspector]
        public float animStartScale = 0.5f;

        public CanvasGroup _fadePanel;

        public bool autoDestroy = false;

        //アニメーション終了時に、メッセージ飛ばしたり、消したり。
        public string event_OnCompleteOpen = "OnCompleteOpen";
        /// <summary>
        /// Names sent to eventReceiver with argument true when a run finishes; an empty name sends
        /// nothing.
        /// </summary>
        public string event_OnCompleteClose = "OnCompleteClose";


        [HideInNormalInspector]
        public bool DebugMode;

		/// <summary>
		/// Together with isClosed this gates the coroutines: an open is skipped when isOpening is
		/// true and isClosed is false, and a close in the reverse case; both start false, so the
		/// first open or close always runs.
		/// </summary>
		[HideInNormalInspector]
		public bool isOpening;
		[HideInNormalInspector]
		public bool isOpenAnimOnStart;
		[HideInNormalInspector]
		public float fadePanelAlpha = 0.67f;
        [HideInNormalInspector]
        public bool autoDestroyOnOpenCompleted;

		[HideInNormalInspector]
		public AnimationCurveTweener animationCurveTweener;

        [HideInNormalInspector]
        public string ANIMATOR_NAME_OPEN = "Open";

        [HideInNormalInspector]
        public string ANIMATOR_NAME_CLOSE = "Close";

        private bool isClosed;

        [HideInNormalInspector]
        public Animator animtor;

        /// <summary>
        /// Run by _OnCompleteOpen and _OnCompleteClose; Open and Close replace them, while OpenAnim
        /// and CloseAnim leave them as they are.
        /// </summary>
        public System.Action OnCompleteOpenCallback { get; set; }
        public System.Action OnCompleteCloseCallback { get; set; }

        /// <summary>
        /// Set by CreateAnimationCurve; it is made last sibling on every tween step and goes back
        /// to first sibling after an open.
        /// </summary>
        public Transform touchMask { get; set; }
        public CanvasGroup fadePanel { get; set; }
        public GameObject popupAnimParent { get; set; }
        public RectTransform rectTransform  { get; set; }
        #region REUSEABLE TO CORPORATE WINDOW
        /// <summary>
        /// Editor context menu reset; it selects scale_normal, not the field's animation_Curve
        /// default.
        /// </summary>
        [ContextMenu (" Reset AnimParameter")]
        protected void ResetAnimParameter ()
        {
			animType = AnimType.scale_normal;
			animEaseTypeShow = EaseTypeUtil.EaseType.easeOutBack;
			animEaseTypeHide = EaseTypeUtil.EaseType.easeInBack;
			animTimeShow = 0.3f;
			animTimeHide = 0.2f;
			animStartScale = 0.5f;
		}
		#endregion

        void Awake()
        {
            // Resolving components in Awake readies them for Start's OpenAnim; each coroutine
            // calls CheckUpdate again before it runs.
            CheckUpdate();
        }

        void Start()
        {
            if (isOpenAnimOnStart)
            {
                OpenAnim();
            }
        }


        void CheckUpdate()
        {
            if (rectTransform == null)
            {
                // Only resolved while null, so changing eventReceiver later does not move the
                // target.
                rectTransform = eventReceiver == null ? this.GetComponent<RectTransform>() : eventReceiver.GetComponent<RectTransform>();
            }


			if (animationCurveTweener == null)
            {
				animationCurveTweener = GetComponent<AnimationCurveTweener>();
			}
            

			if (animType == AnimType.animation_Curve)
			{
                // With no tweener, curve mode builds one plus a background panel and touch mask;
                // with one, its data is refreshed and the fade panel is passed on if known.
                if(animationCurveTweener == null)
                {
					CreateAnimationCurve();
				}
				else
				{
					animationCurveTweener.RefreshData();

					if (fadePanel != null)
					{
						animationCurveTweener.SetFadePanel(fadePanel);
					}
				}
			}
			else if (animType == AnimType.animator)
			{
				if (animtor == null)
				{
					// This fallback keeps the coroutines off the Animator path when there is no
					// Animator.
					animType = AnimType.scale_normal;
				}
			}

        }

        void CreateAnimationCurve()
        {
			animationCurveTweener = null;
			animationCurveTweener = gameObject.AddComponent<AnimationCurveTweener>();
			// Needs DialogManager.Instance and its dialogUIRoot to be ready when CheckUpdate first
			// runs.
			animationCurveTweener.tweenCurveGroups = DialogManager.Instance.dialogUIRoot.animationCurveTemplate.GetTweenCurveGroupsClone();

			animationCurveTweener.RefreshData();

			//FadePanel
			var defaultPanel = GameObject.Instantiate(DialogManager.Instance.dialogUIRoot.dialogBgPanel);
			defaultPanel.gameObject.SetActive(true);
			defaultPanel.transform.SetParent(this.transform);
			defaultPanel.transform.localPosition = Vector3.zero;
			defaultPanel.transform.localScale = Vector3.one;
			defaultPanel.transform.localEulerAngles = Vector3.zero;
			// As first sibling, the background is drawn behind the popup's other children.
			defaultPanel.transform.SetAsFirstSibling();

			var panel = this.gameObject.GetComponent<CanvasGroup>();
			if (panel== null)
			{
				panel = this.gameObject.AddComponent<CanvasGroup>();
			}

			this.fadePanel = panel;

			// The popup's own CanvasGroup starts fully transparent before the open tween runs.
			this.fadePanel.alpha = 0f;

			//Touch Mask
			var defaultMask = GameObject.Instantiate(DialogManager.Instance.dialogUIRoot.dialogMask);
			defaultMask.gameObject.SetActive(true);

			this.touchMask = defaultMask;
			// Passing false keeps the mask's local layout rather than its world position.
			this.touchMask.SetParent(this.transform, false);
			this.touchMask.SetAsFirstSibling();
		}

        #region REUSEABLE TO CORPORATE WINDOW		
        [ContextMenu("Open Anim")]
		public void OpenAnim()
		{
			StartCoroutine(OpenAnimCR());
		}

		[ContextMenu("Close Anim")]
		public void CloseAnim()
		{
			StartCoroutine(CloseAnimCR());
		}

		public void Open(System.Action callback = null)
		{
			// StartCoroutine cannot run on an inactive GameObject, so the object is activated
			// first.
			this.gameObject.SetActive(true);

			// The wrapper replaces any earlier callback, so a null argument clears one left by a
			// previous Open.
			OnCompleteOpenCallback = () => {
				if (callback != null)
				{
					callback();
				}
			};

			StartCoroutine(OpenAnimCR());
		}
		public IEnumerator OpenAnimCR()
		{
			CheckUpdate();

			// Already open: return with no message and no callback.
			if (isOpening && !isClosed)
			{
				yield break;
				
			}

			if (animType == AnimType.animator)
			{
				yield return StartCoroutine(OpenAnimCR_Animator());
			}
			else
			{
				yield return StartCoroutine(OpenAnimCR_Tween());
			}
		}

		public IEnumerator OpenAnimCR_Animator()
		{
			// Plays from normalized time 0, i.e. the first frame of the state, waits animTimeShow
			// and then completes the open.
			animtor.Play(ANIMATOR_NAME_OPEN, 0, 0f);
			yield return new WaitForSeconds(animTimeShow);
			_OnCompleteOpen();
		}
		public IEnumerator OpenAnimCR_Tween()
		{
			float eclipsedTime = 0f;

			while (true)
			{
				// Fraction of animTimeShow elapsed, clamped to 0..1; for example, 0.15 s of 0.3 s
				// gives 0.5.
				float rate = Mathf.Clamp01(eclipsedTime / animTimeShow);

				if (rate < 1f)
				{
					// Curve mode passes the linear rate because the curves shape it; other modes
					// map rate from 0 to 1 through the chosen iTween easing.
					if (animType == AnimType.animation_Curve)
					{
						OnTweenUpdate(rate, true);
					}
					else
					{
						var easyFunc = EaseTypeUtil.GetITweenEasingFunction(animEaseTypeShow);
						var evaluatedValue = easyFunc(0f, 1f, rate);

						OnTweenUpdate(evaluatedValue, true);
					}
				}
				else
				{
					// The last step writes exactly 1, so the end pose does not depend on frame
					// timing.
					OnTweenUpdate(1, true);
					break;
				}

				yield return new WaitForEndOfFrame();
				// Time advances after the end-of-frame wait by smoothDeltaTime; the close tween
				// uses yield null and deltaTime instead.
				eclipsedTime += Time.smoothDeltaTime;
			}

			// After one more frame the end state is written again, then completion is signalled.
			yield return null;

			OnTweenUpdate(1, true);
			_OnCompleteOpen();
		}


		public void Close(System.Action callback = null)
		{
			this.gameObject.SetActive(true);

			OnCompleteCloseCallback = () => {
				// The close callback deactivates the object before calling the caller's callback.
				this.gameObject.SetActive(false);

				if (callback != null)
				{
					callback();
				}
			};

			StartCoroutine(CloseAnimCR());
		}

		public IEnumerator CloseAnimCR()
		{
			CheckUpdate();

			if (!isOpening && isClosed)
			{
				yield break;
			}


			if (animType == AnimType.animator)
			{
				yield return StartCoroutine(CloseAnimCR_Animator());
			}
			else
			{
				yield return StartCoroutine(CloseAnimCR_Tween());
			}
		}


		public IEnumerator CloseAnimCR_Animator()
		{
			// Same pattern as opening: play the Close state from its start, wait animTimeHide,
			// then complete.
			animtor.Play(ANIMATOR_NAME_CLOSE, 0, 0f);
			yield return new WaitForSeconds(animTimeHide);
			_OnCompleteClose();
		}

		public IEnumerator CloseAnimCR_Tween()
		{
			float eclipsedTime = 0f;

			while (true)
			{
				// With animTimeHide 0.2, 0.05 s elapsed gives rate 0.25 and tween value 0.75,
				// counting down to 0.
				float rate = Mathf.Clamp01(eclipsedTime / animTimeHide);

				if (rate < 1f)
				{
					if(animType == AnimType.animation_Curve)
					{
						//開閉で同じカーブを使う (reversed for the open curve; a close curve of its own is turned forward again in OnTweenUpdate)
						OnTweenUpdate(1 - rate, false);
					}
					else
					{
						var easyFunc = EaseTypeUtil.GetITweenEasingFunction(animEaseTypeHide);
						// Easing is read at 1 - rate, so the hide runs the easing from 1 back to
						// 0.
						var evaluatedValue = easyFunc(0f, 1f, 1 - rate);

						OnTweenUpdate(evaluatedValue, false);
					}
				}
				else
				{
					OnTweenUpdate(0, false);
					break;
				}

				yield return null;
				eclipsedTime += Time.deltaTime;
			} 

			yield return null;

			OnTweenUpdate(0, false);
			_OnCompleteClose();
		}
        #endregion

        /// <summary>
        /// pTweenValue goes from 0 to 1 on open and from 1 to 0 on close; isOpen picks which curve
        /// group is read and in which direction.
        /// </summary>
        public void OnTweenUpdate(float pTweenValue, bool isOpen)
		{
			if (animType == AnimType.rotate_from_back)
			{
				// Example: with animStartScale 0.5 and value 0.5 the scale is 0.75; Y rotation
				// goes from 180 at 0 to 360 at 1, a half turn.
				this.gameObject.transform.localScale = Vector3.one * (animStartScale + (1 - animStartScale) * pTweenValue);
				this.gameObject.transform.localEulerAngles = new Vector3(0, 180f + (pTweenValue * 180f), 0);
			}
			else if (animType == AnimType.scale_normal)
			{
				this.gameObject.transform.localScale = Vector3.one * (animStartScale + (1 - animStartScale) * pTweenValue);
			}
			else if (animType == AnimType.animation_Curve)
			{
                // Curve mode moves rectTransform, which may belong to eventReceiver, not this
                // object's transform.
                var mTransform = rectTransform;

				float resultValue = pTweenValue;
                AnimationCurveGroupData currentAnimGroupData = null;
                if (isOpen)
                {
                    currentAnimGroupData = animationCurveTweener.GetOpenCurveData();
                }
                else
                {
                    // Example: rate 0.25 arrives as 0.75 and becomes 0.25 for a close curve; with
                    // no close curve, the open curve is read at 0.75.
                    resultValue = 1 - pTweenValue;

					currentAnimGroupData = animationCurveTweener.GetCloseCurveData();
					if(currentAnimGroupData == null)
					{
						currentAnimGroupData = animationCurveTweener.GetOpenCurveData();
						resultValue = pTweenValue;
					}
				}

				// Each curve gets the current component as its second argument; a null axis curve
				// leaves that component unchanged.
				Vector3 mPos = mTransform.localPosition;
				Vector3 mScale = mTransform.localScale;
				Vector3 mRot = mTransform.localEulerAngles;

				float changedVal1;
				float changedVal2;
				float changedVal3;

				//Position
				if(currentAnimGroupData.TweenCurve_Pos_XYZ != null)
				{
					changedVal1 = mPos.x;
					changedVal2 = mPos.y;
					changedVal3 = mPos.z;

					if(currentAnimGroupData.TweenCurve_Pos_XYZ[0] != null)
					{
						changedVal1 = currentAnimGroupData.TweenCurve_Pos_XYZ[0].EvaluteValue(resultValue, mPos.x);
					}

					if (currentAnimGroupData.TweenCurve_Pos_XYZ[1] != null)
					{
						changedVal2 = currentAnimGroupData.TweenCurve_Pos_XYZ[1].EvaluteValue(resultValue, mPos.y);
					}

					if (currentAnimGroupData.TweenCurve_Pos_XYZ[2] != null)
					{
						changedVal3 = currentAnimGroupData.TweenCurve_Pos_XYZ[2].EvaluteValue(resultValue, mPos.z);
					}

					// The transform is written only when some axis changed.
					if ((changedVal1 != mPos.x) || (changedVal2 != mPos.y) || (changedVal3 != mPos.z))
					{
						mTransform.localPosition = new Vector3(changedVal1, changedVal2, changedVal3);
					}
				}


				//Scale
				if (currentAnimGroupData.TweenCurve_Scale_XYZ != null)
				{
					changedVal1 = mScale.x;
					changedVal2 = mScale.y;
					changedVal3 = mScale.z;

					if (currentAnimGroupData.TweenCurve_Scale_XYZ[0] != null)
					{
						changedVal1 = currentAnimGroupData.TweenCurve_Scale_XYZ[0].EvaluteValue(resultValue, mScale.x);
					}

					if (currentAnimGroupData.TweenCurve_Scale_XYZ[1] != null)
					{
						changedVal2 = currentAnimGroupData.TweenCurve_Scale_XYZ[1].EvaluteValue(resultValue, mScale.y);
					}

					if (currentAnimGroupData.TweenCurve_Scale_XYZ[2] != null)
					{
						changedVal3 = currentAnimGroupData.TweenCurve_Scale_XYZ[2].EvaluteValue(resultValue, mScale.z);
					}

					if ((changedVal1 != mScale.x) || (changedVal2 != mScale.y) || (changedVal3 != mScale.z))
					{
						mTransform.localScale = new Vector3(changedVal1, changedVal2, changedVal3);
					}
				}

				//Rotate
				if (currentAnimGroupData.TweenCurve_Rotate_XYZ != null)
				{
					changedVal1 = mRot.x;
					changedVal2 = mRot.y;
					changedVal3 = mRot.z;

					if (currentAnimGroupData.TweenCurve_Rotate_XYZ[0] != null)
					{
						changedVal1 = currentAnimGroupData.TweenCurve_Rotate_XYZ[0].EvaluteValue(resultValue, mRot.x);
					}

					if (currentAnimGroupData.TweenCurve_Rotate_XYZ[1] != null)
					{
						changedVal2 = currentAnimGroupData.TweenCurve_Rotate_XYZ[1].EvaluteValue(resultValue, mRot.y);
					}

					if (currentAnimGroupData.TweenCurve_Rotate_XYZ[2] != null)
					{
						changedVal3 = currentAnimGroupData.TweenCurve_Rotate_XYZ[2].EvaluteValue(resultValue, mRot.z);
					}

					if ((changedVal1 != mRot.x) || (changedVal2 != mRot.y) || (changedVal3 != mRot.z))
					{
						mTransform.localEulerAngles = new Vector3(changedVal1, changedVal2, changedVal3);
					}
				}
			}

			// During a step the mask is last sibling, drawn above the other children, and uses the
			// dialog root's default mask size.
			if (touchMask)
			{
                if(touchMask.parent != this.transform)
                {
                    touchMask.SetParent(this.transform);
                }
				
				touchMask.SetAsLastSibling();
				touchMask.localScale = DialogManager.Instance.dialogUIRoot.defaultMaskSize;
			}


			// Fade gets the same raw value; UpdateFadePanel repeats the curve choice on its own.
			UpdateFadePanel(pTweenValue, isOpen);
		}

		private void UpdateFadePanel(float pTweenValue, bool isOpen)
		{
			// Only curve mode has fade curves; other types leave alpha untouched.
			if (animType == AnimType.animation_Curve)
			{
                var mTransform = rectTransform;
                AnimationCurveGroupData currentAnimGroupData = null;
				float resultValue = pTweenValue;

				if (isOpen)
				{
					currentAnimGroupData = animationCurveTweener.GetOpenCurveData();
				}
          
				else
                {
                    resultValue = 1 - pTweenValue;

					currentAnimGroupData = animationCurveTweener.GetCloseCurveData();
					if (currentAnimGroupData == null)
					{
						currentAnimGroupData = animationCurveTweener.GetOpenCurveData();
						resultValue = pTweenValue;
					}
				}

				Vector3 mPos = mTransform.localPosition;
				Vector3 mScale = mTransform.localScale;
				Vector3 mRot = mTransform.localEulerAngles;


				if (currentAnimGroupData.TweenCurve_Fade != null)
				{
					for (int j = 0; j < currentAnimGroupData.TweenCurve_Fade.Count; j++)
					{
						// Entries that are null or have no target CanvasGroup are skipped; each
						// remaining target's alpha comes from its curve.
						if (currentAnimGroupData.TweenCurve_Fade[j] != null && currentAnimGroupData.TweenCurve_Fade[j].targetObject != null)
						{
							currentAnimGroupData.TweenCurve_Fade[j].targetObject.alpha = currentAnimGroupData.TweenCurve_Fade[j].EvaluteValue(resultValue, currentAnimGroupData.TweenCurve_Fade[j].targetObject.alpha);
						}
					}
				}

	

			}
		}



		void _OnCompleteOpen()
		{
			// Flags are set before the callbacks, so a callback that calls Close gets past the
			// CloseAnimCR guard.
			isOpening = true;
			isClosed = false;

			if (eventReceiver!=null && (!string.IsNullOrEmpty(event_OnCompleteOpen)) && Application.isPlaying)
			{
				// Messages are sent only in play mode.
				eventReceiver.SendMessage(event_OnCompleteOpen, true, SendMessageOptions.DontRequireReceiver);
			}

			if (OnCompleteOpenCallback != null)
			{
				OnCompleteOpenCallback();
			}

			if (touchMask)
			{
				// After opening, the mask returns to first sibling, behind the popup content.
				touchMask.SetParent(this.transform);
				touchMask.SetAsFirstSibling();
			}

            if(autoDestroyOnOpenCompleted)
            {
                Destroy(gameObject);
            }
		}

		void _OnCompleteClose()
		{
			isOpening = false;
			isClosed = true;

			if (eventReceiver != null && (!string.IsNullOrEmpty(event_OnCompleteClose)) && Application.isPlaying)
			{
				eventReceiver.SendMessage(event_OnCompleteClose, true, SendMessageOptions.DontRequireReceiver);
			}

			if (OnCompleteCloseCallback != null)
            {
                OnCompleteCloseCallback();
            }

			// With autoDestroy the object is removed after the close callback, which Close's
			// wrapper has already used to deactivate it.
			if (autoDestroy) 
			{
				Destroy (gameObject);
			}
		}
    }
}
