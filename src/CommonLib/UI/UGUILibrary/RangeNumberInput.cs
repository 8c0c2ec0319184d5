/*
 * Drives an integer stepper kept within range_min to range_max, whose value can be typed into the
 * input field, set from code, or changed by tapping or holding the plus and minus buttons. A
 * button's pointer-down records the start time and value, picks a step interval and sets the
 * direction. Each pressing callback then recomputes the value from the elapsed time, so the number
 * of steps grows as a triangular number. Pointer-up applies the final hold result, or one step for
 * a tap shorter than indentInterval. Every change goes through SetNumberToText, which redraws the
 * text and greys out and blocks a button at its limit. Only tap and hold changes raise
 * OnChangeValue.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    /// <summary>
    /// 具有上限和下限的可調整數值輸入組件
    /// </summary>
    public class RangeNumberInput : MonoBehaviour
    {
        /// <summary>
        /// 數值上限
        /// </summary>
        public int range_max = 100;
        /// <summary>
        /// 數值下限
        /// </summary>
        public int range_min;
        /// <summary>
        /// 每次調整的數值
        /// </summary>
        public int indent = 1;
        /// <summary>
        /// 減少數值按鈕
        /// </summary>
        public TapButtonBase btn_minus;
        /// <summary>
        /// 增加數值按鈕
        /// </summary>
        public TapButtonBase btn_plus;
        /// <summary>
        /// 兩步數值調整的時間間隔
        /// </summary>
        private float indentInterval = 0.2f;
        /// <summary>
        /// 每個調整數值所用的最佳間隔時間
        /// </summary>
        private float bestIndentInterval = 0.1f;
        /// <summary>
        /// 若按下按鈕多久，快速增減到最大或最小值
        /// </summary>
        public float inputMaxTime = 2;

        /// <summary>
        /// 數值輸入框
        /// </summary>
        public InputField input_Number;
        /// <summary>
        /// 數值文本框
        /// </summary>
        public Text txt_number;

        /// <summary>
        /// 輸入的值
        /// </summary>
        public int NumberValue { get; private set; }
        private float[] indentTimes;
        /// <summary>
        /// 按下按鈕時的時間
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float pressStartTime;
        /// <summary>
        /// 按下按鈕時的值
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private int pressStartValue;
        /// <summary>
        /// 方向比例，增加為 1, 減少為 -1
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private int indentDirection = 0;

        /// <summary>
        /// 數值改變時的CallBack(object)new value, (object)old value
        /// </summary>
        public System.Action<float, float> OnChangeValue;
        /// <summary>
        /// 按下按鈕中時的CallBack
        /// </summary>
        public System.Action OnButtonPressingCheckRange;

        private void Awake()
        {
            if (btn_minus && btn_plus)
            {
                // Both buttons share OnButtonPressing and OnButtonUp; only the down handlers
                // differ, and they set indentDirection, which those shared handlers read.
                btn_plus.callBack_OnPointerPressing += OnButtonPressing;
                btn_plus.callBack_OnPointerDown += OnButtonDownPlus;
                btn_plus.callBack_OnPointerUp += OnButtonUp;

                btn_minus.callBack_OnPointerPressing += OnButtonPressing;
                btn_minus.callBack_OnPointerDown += OnButtonDownMinus;
                btn_minus.callBack_OnPointerUp += OnButtonUp;
            }
            if (input_Number != null)
            {
                input_Number.onEndEdit.AddListener(text =>
                {
                    OnInputEndEdit(text);
                });
                // Clears a Text placeholder so an empty field shows nothing.
                if (input_Number.placeholder != null && input_Number.placeholder is UnityEngine.UI.Text)
                {
                    ((UnityEngine.UI.Text)input_Number.placeholder).text = string.Empty;
                }

            }
            NumberValue = Mathf.Clamp(NumberValue, range_min, range_max);
            SetNumberToText();
        }
        /// <summary>
        /// 設定可用/關閉狀態
        /// </summary>
        public void SetEnable(bool isEnable)
        {
            // Enabling still tints each button from the limits, so a button at its bound stays
            // grey even when enabled; raycastTarget here follows isEnable alone until the next
            // SetNumberToText applies the limit check again.
            btn_minus.enabled = isEnable;
            btn_minus.targetGraphic.raycastTarget = isEnable;
            btn_plus.enabled = isEnable;
            btn_plus.targetGraphic.raycastTarget = isEnable;
            input_Number.enabled = isEnable;
            btn_minus.targetGraphic.color = isEnable && NumberValue > range_min ? Color.white : Color.grey;
            btn_plus.targetGraphic.color = isEnable && NumberValue < range_max ? Color.white : Color.grey;

        }
        /// <summary>
        /// 輸入框設定成功 
        /// </summary>
        /// <param name="text"></param>
        public void OnInputEndEdit(string text)
        {
            int num = 0;
            // Unparseable text keeps the previous value, and the clamp and redraw below write it
            // back, e.g. "abc" restores "5", while "500" with range_max 100 shows "100"; no
            // OnChangeValue is raised on this path.
            if (int.TryParse(text, out num))
            {
                NumberValue = num;
            }
            NumberValue = Mathf.Clamp(NumberValue, range_min, range_max);
            SetNumberToText();
        }
        /// <summary>
        /// 設定現在的允許範圍
        /// </summary>
        public void SetRange(int pMin, int pMax)
        {
            // A reversed range is ignored, though the text is still redrawn.
            if (pMax >= pMin)
            {
                range_min = pMin;
                range_max = pMax;
                NumberValue = Mathf.Clamp(NumberValue, range_min, range_max);
            }
            SetNumberToText();
        }
        /// <summary>
        /// 設定數字
        /// </summary>
        public void SetNumberValue(int pValue)
        {
            NumberValue = Mathf.Clamp(pValue, range_min, range_max);
            SetNumberToText();
        }
        /// <summary>
        /// 當開始按下 +
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnButtonDownPlus(PointerEventData eventData)
        {
            pressStartTime = Time.time;
            pressStartValue = NumberValue;

            if (range_max != pressStartValue)
            {
                // Chooses the interval so a hold reaches range_max after inputMaxTime plus the
                // initial indentInterval delay: t intervals give t(t+1)/2 steps, so n steps need t
                // = sqrt(2n + 0.25) - 0.5. Example: value 0, max 100, indent 1, inputMaxTime 2
                // gives sqrt(200.25) - 0.5 ≈ 13.65, so the interval is 2 / 13.65 ≈ 0.147 s. 2 *
                // distance / indent is integer division.
                float time = inputMaxTime / (Mathf.Sqrt(2 * Mathf.Abs(range_max - pressStartValue) / indent + 0.25f) - 0.5f);
                // Capped at indentInterval so short distances never step slower than that;
                // distance 1 gives 2 / 1 = 2 s, cut to 0.2 s.
                bestIndentInterval = time > indentInterval ? indentInterval : time;
            }
            else
            {
                // Already at the maximum, so there is no distance to spread the hold over; the
                // later clamp keeps the value at range_max.
                bestIndentInterval = indentInterval;
            }

            indentDirection = 1;
        }
        /// <summary>
        /// 當開始按下 －
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnButtonDownMinus(PointerEventData eventData)
        {
            pressStartTime = Time.time;
            pressStartValue = NumberValue;

            int cout = Mathf.FloorToInt(inputMaxTime / indentInterval);

            if (range_min != pressStartValue)
            {
                // Same interval calculation as OnButtonDownPlus, measured toward range_min.
                float time = inputMaxTime / (Mathf.Sqrt(2 * Mathf.Abs(range_min - pressStartValue) / indent + 0.25f) - 0.5f);
                bestIndentInterval = time > indentInterval ? indentInterval : time;
            }
            else
            {
                bestIndentInterval = indentInterval;
            }
            indentDirection = -1;
        }
        /// <summary>
        /// 當按鈕持續按著
        /// </summary>
        public virtual void OnButtonPressing()
        {
            // Recomputes from the total hold time instead of adding per call, so the rate of
            // pressing callbacks does not change the result.
            UpdateNumberValue(Time.time - pressStartTime, false);
            if (OnButtonPressingCheckRange != null)
            {
                OnButtonPressingCheckRange();
            }
        }
        /// <summary>
        /// 當按鈕放開
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnButtonUp(PointerEventData eventData)
        {
            // Applies the final hold result, or one step if released within indentInterval, then
            // clears the press state; direction 0 marks no active press.
            UpdateNumberValue(Time.time - pressStartTime, true);
            if (OnButtonPressingCheckRange != null)
            {
                OnButtonPressingCheckRange();
            }
            pressStartTime = 0;
            indentDirection = 0;
        }
        /// <summary>
        /// 更新現在的數值
        /// </summary>
        /// <param name="pressingTime">距離按下按鈕的時間</param>
        /// <param name="isButtonUp">是否為按鈕放開</param>
        private void UpdateNumberValue(float pressingTime, bool isButtonUp)
        {
            // Holds shorter than indentInterval change nothing until release, which turns them
            // into a single tap step.
            if (pressingTime > indentInterval)
            {
                float oldValue = NumberValue;

                // t counts step intervals elapsed after the initial delay.
                float time = (pressingTime - indentInterval) / bestIndentInterval;
                if (indentDirection > 0)
                {
                    // The step count is ceil(t(t+1)/2), and the indent multiply and divide cancel.
                    // Ceil here and floor on the negative minus value both round away from zero,
                    // so the first callback past the delay already moves one step: t = 0.1 gives
                    // ceil(0.055) = 1 and floor(-0.055) = -1.
                    NumberValue = pressStartValue + Mathf.CeilToInt((time * time + time) * indent * indentDirection * 0.5f / indent) * indent;
                }
                else
                {
                    NumberValue = pressStartValue + Mathf.FloorToInt((time * time + time) * indent * indentDirection * 0.5f / indent) * indent;
                }

                // The clamp stops the hold at the bound; at t ≈ 13.65 in the earlier example the
                // formula gives exactly 100.
                NumberValue = Mathf.Clamp(NumberValue, range_min, range_max);
                // oldValue is a float, so the callback receives (new, old) as floats.
                if (NumberValue != oldValue && OnChangeValue != null)
                {
                    OnChangeValue(NumberValue, oldValue);
                }

                SetNumberToText();
            }
            else if (isButtonUp)
            {
                // The tap path raises OnChangeValue the same way as the hold path.
                float oldValue = NumberValue;
                // A tap moves exactly one indent in the pressed direction.
                NumberValue += indent * indentDirection;
                NumberValue = Mathf.Clamp(NumberValue, range_min, range_max);
                if (NumberValue != oldValue && OnChangeValue != null)
                {
                    OnChangeValue(NumberValue, oldValue);
                }
                SetNumberToText();
            }
        }
        /// <summary>
        /// 將數字顯示到輸入或文字組件
        /// </summary>
        private void SetNumberToText()
        {
            if (input_Number != null)
            {
                // Concatenating with string.Empty turns the int into its decimal text.
                input_Number.text = string.Empty + NumberValue;
            }
            else
            {
                // Without an input field, txt_number must be assigned.
                txt_number.text = string.Empty + NumberValue;
            }
            CheckIsButtonEnable();
        }
        /// <summary>
        /// 檢查按鈕是否可用
        /// </summary>
        private void CheckIsButtonEnable()
        {
            // At or past a bound, that button is greyed and stops receiving raycasts, so a new
            // press toward that limit can't start.
            if (NumberValue <= range_min)
            {
                btn_minus.targetGraphic.color = Color.grey;
                btn_minus.targetGraphic.raycastTarget = false;
            }
            else
            {
                btn_minus.targetGraphic.color = Color.white;
                btn_minus.targetGraphic.raycastTarget = true;
            }
            if (NumberValue >= range_max)
            {
                btn_plus.targetGraphic.color = Color.grey;
                btn_plus.targetGraphic.raycastTarget = false;
            }
            else
            {
                btn_plus.targetGraphic.color = Color.white;
                btn_plus.targetGraphic.raycastTarget = true;
            }
        }
    }
}
