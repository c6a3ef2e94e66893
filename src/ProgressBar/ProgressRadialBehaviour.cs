/*
 * Drives a radial Image fill. The target m_Value and the animated TransitoryValue are fractions
 * from 0 to 1, written to fillAmount, and ProgressSpeed is in fractions per second. Callers set
 * the target in percent; Update eases toward it, updates the label and fires OnCompleteMethods
 * once the fill reaches full.
 */
using UnityEngine;
using UnityEngine.UI;
using ProgressBar.Utils;

namespace ProgressBar
{
    [RequireComponent(typeof(Image))]
    public class ProgressRadialBehaviour : MonoBehaviour, IIncrementable, IDecrementable
    {
        private Image m_Fill;
        private float m_Value;

        [SerializeField]
        private Text m_AttachedText;

        public float Value {
            get{
                // Returns a rounded percent; for example, 0.256 reads as 26.
                return Mathf.Round(m_Value * 100f);
        } set {
                // Zero also redraws immediately, so the fill clears without animating; the
                // animation state itself is unchanged.
                if (value == 0f) {
                    SetFillerSize (0f);
                }
                SetFillerSizeAsPercentage (value);
            }
        }

        public float TransitoryValue { get; private set; }

        public float ProgressSpeed;

        public bool isDone {
            get{ 
                return m_Value == 1f;
            }
        }

        public bool isPaused {
            get{
                return TransitoryValue == m_Value;
            }
        }

        public bool TriggerOnComplete;

        [SerializeField]
        private OnCompleteEvent OnCompleteMethods = new OnCompleteEvent ();

        private void Start()
        {
            m_Fill = GetComponent<Image> ();
            m_Value = 0f;

            SetFillerSize (0f);
        }

        /// <summary>
        /// Runs one Update step right away, using the current frame's deltaTime.
        /// </summary>
        public void Redraw()
        {
            Update ();
        }

        private void Update()
        {
            // Eases toward the target and snaps to it on overshoot. The result is then clamped to
            // 0..1.
            if (TransitoryValue != m_Value) {
                float diff = m_Value - TransitoryValue;

                if (diff > 0f) {
                    TransitoryValue += ProgressSpeed * Time.deltaTime;
                    if (TransitoryValue >= m_Value) {
                        TransitoryValue = m_Value;
                    }
                } else if (diff < 0f) {
                    TransitoryValue -= ProgressSpeed * Time.deltaTime;
                    if (TransitoryValue <= m_Value) {
                        TransitoryValue = m_Value;
                    }
                }

                if (TransitoryValue >= 1f) {
                    TransitoryValue = 1f;
                } else if (TransitoryValue < 0f) {
                    TransitoryValue = 0f;
                }

                SetFillerSize (TransitoryValue);

                // Fires once per arrival at 1, because on later frames the outer inequality is
                // false.
                if (TriggerOnComplete && isPaused && isDone) {
                    OnComplete ();
                }
            }
        }

        public void SetFillerSize(float fill)
        {
            if (m_AttachedText) {
                // The label shows the drawn fraction; for example, 0.5 shows "50 %".
                m_AttachedText.text = Mathf.RoundToInt(fill * 100f) + " %";
            }

            m_Fill.fillAmount = fill;
        }

        public void SetFillerSizeAsPercentage(float Percent)
        {
            // Percent becomes a fraction: 250 becomes 2.5, which is clamped to 1.
            m_Value = Percent / 100f;

            if (m_Value < 0f) {
                m_Value = 0f;
            } else if (m_Value > 1f) {
                m_Value = 1f;
            }
        }

        public void OnComplete()
        {
            OnCompleteMethods.Invoke ();
        }

        public void IncrementValue (float inc)
        {
            // Takes percentage points; an increment of 10 adds 0.1.
            m_Value += inc / 100f;
            if (m_Value > 1f)
                m_Value = 1f;
        }

        public void DecrementValue (float dec)
        {
            m_Value -= dec / 100f;
            if (m_Value < 0f)
                m_Value = 0f;
        }
    }
}
