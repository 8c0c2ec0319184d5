/*
 * Runs a Slider from a start value to a target value over a time scaled by how much of the slider
 * range is covered. As the whole-number value rises, it spawns "+N" jump-text popups in steps of
 * checkDiffValue_showAnim. When the run finishes, it sends a message to eventReceiver. Start must
 * run first because it caches the Slider and forces the step to be at least 1.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    // Slider Animation：負責控制 HP 隨時間移動的Slider
    [RequireComponent(typeof(Slider))]
    public class SliderAnimation : MonoBehaviour
    {

        public UIComponent_JumpText popupAnimPrefab;
        public Transform popupAnimParent;

        public GameObject eventReceiver;
        public string event_OnComplete = "OnComplete";

        Slider slider;

        public int fromValue;
        /// <summary>
        /// Number of whole units that make up one "+N" popup.
        /// </summary>
        public int checkDiffValue_showAnim = 1;

        public float testAnimTime = 2;
        public int targetValue = 5;

        void Start()
        {
            slider = GetComponent<Slider>();

            if (checkDiffValue_showAnim <= 0)
            {
                checkDiffValue_showAnim = 1;
            }
        }

        [ContextMenu("ChangeToPlusAnimation Test ")]
        public void ChangeToValuePlusAnimationTest()
        {
            // Uses the inspector values and the slider's current range, for trying the animation
            // from the context menu.
            StartCoroutine(ChangeToPlusAnimationCR(fromValue, targetValue, testAnimTime, slider.minValue, slider.maxValue));
        }

		public IEnumerator ChangeToPlusAnimationCR(int fromValue, int toValue, float percent100AnimTime, float sliderValueMin, float sliderValueMax, Action<float> onUpdateSlider = null)
        {
            slider.maxValue = sliderValueMax;
            slider.minValue = sliderValueMin;
            slider.value = fromValue;

            // Duration is proportional to the change. Example: percent100AnimTime 2, from 0 to 5,
            // range 0 to 10 gives 2 × 5 / 10 = 1 second.
            float animTime = percent100AnimTime* (float)(toValue - fromValue) / (slider.maxValue - slider.minValue);

            // Waits one frame after setting the start value before it starts counting time.
            yield return null;

            int lastIntValue = Mathf.FloorToInt (fromValue);

            float eclipsedTime = 0;

            while (true)
            {
                // Clamp01 makes rate exactly 1 once the elapsed time reaches animTime, which the
                // equality checks below depend on.
                float rate = Mathf.Clamp01 (eclipsedTime / animTime);

                float currentValue = rate * (toValue - fromValue) + fromValue;
                slider.value = currentValue;
                int currentIntValue = Mathf.FloorToInt (currentValue);

                // 檢查是否需播出 DamageNumber 字樣
                if (currentIntValue - lastIntValue > 0)
                {
					// Called only when the whole-number value goes up, not on every frame.
					if (onUpdateSlider != null) {
						onUpdateSlider (slider.value);
					}

                    //  計算可播出 DamageNumber 字樣的次數
                    int diffValue = currentIntValue - lastIntValue;
                    if (diffValue >= checkDiffValue_showAnim)
                    {
                        lastIntValue = currentIntValue;

                        // Example: step 2, lastIntValue 0, and this frame reaches 5. The result is
                        // two "+2" popups, and lastIntValue becomes 5, so the leftover 1 is not
                        // counted toward the next popup.
                        int count = diffValue / checkDiffValue_showAnim;

                        for (int i = 0; i < count; i++)
                        {
                            if (popupAnimPrefab != null)
                            {
                                UIComponent_JumpText.CreatePopupJumpTextInstance(popupAnimParent, popupAnimPrefab, "+" + checkDiffValue_showAnim, Vector3.zero);
                            }
                        }
                    }
                    else
                    {
                        // A rise smaller than one step shows only on the final frame, as a single
                        // popup with the actual amount.
                        if (rate == 1f)
                        {
                            UIComponent_JumpText.CreatePopupJumpTextInstance(popupAnimParent, popupAnimPrefab, "+" + diffValue, Vector3.zero);
                        }
                    }
                }

                if (rate == 1)
                {
                    break;
                }
                yield return null;

                // Time is added after the yield, so the first pass uses 0 and shows fromValue.
                eclipsedTime += Time.deltaTime;
            }

            slider.value = toValue;

            _OnCompleteClose ();
        }

        void _OnCompleteClose()
        {
			// Only sent in play mode with a receiver and a method name. DontRequireReceiver avoids
			// an error when no object handles the message.
			if (eventReceiver != null && !string.IsNullOrEmpty(event_OnComplete) && Application.isPlaying) {
				eventReceiver.SendMessage(event_OnComplete, true, SendMessageOptions.DontRequireReceiver);
			}
        }

        private void CreateJumpNumberInstance(int plusNumber)
        {
            // Places a popup at the parent's local origin with unit scale and a "+N" label.
            UIComponent_JumpText popupAnimInstance = UnityEngine.Object.Instantiate(popupAnimPrefab) as UIComponent_JumpText;
            popupAnimInstance.transform.parent = popupAnimParent;
            popupAnimInstance.transform.localPosition = Vector3.zero;
            popupAnimInstance.transform.localScale = Vector3.one;
            popupAnimInstance.gameObject.SetActive(true);

            popupAnimInstance.SetMessage("+" + plusNumber);
        }


    }
}
