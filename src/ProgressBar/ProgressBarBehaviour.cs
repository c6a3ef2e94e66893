/*
 * Drives a horizontal fill bar. Callers set a target in percent through Value, IncrementValue or
 * DecrementValue, and the target is stored as a pixel width in m_Value. Update moves
 * TransitoryValue toward that target at ProgressSpeed units per second and redraws the fill rect
 * and its label. Start sizes the "dlg" object and calls Instantiate, which captures the maximum
 * width and offset only once; later calls just reset the label and the drawn fill. Waiter-box mode
 * hides the bar images, shows only the prefix text and ignores value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using ProgressBar.Utils;
using SmartLocalization;

namespace ProgressBar
{

    public class ProgressBarBehaviour : MonoBehaviour, IIncrementable, IDecrementable
    {
        [SerializeField]
        private RectTransform m_FillRect;

        private FillerProperty m_FillerInfo;
        private ProgressValue m_Value;

        [SerializeField]
        private Text m_AttachedText;
        public string AttachedText_Prefix;


        public float Value
        {
            get
            {
                // Converts the stored width back to percent. For example, a width of 100 on a max
                // of 400 reads as 25.
                return m_Value.AsFloat / m_FillerInfo.MaxWidth * 100f;
            }
            set
            {
                // Sets only the target; the visible fill catches up in Update.
                SetFillerSizeAsPercentage(value);
            }
        }

        public float TransitoryValue { get; private set; }

        /// <summary>
        /// Rate in fill-width units per second. At 200 with deltaTime 0.02, the fill moves 4 units
        /// per frame.
        /// </summary>
        public int ProgressSpeed;

        public bool isDone
        {
            get
            {
                // Exact float comparison of the target, not the drawn fill, against the full
                // width.
                return m_Value.AsFloat == m_FillerInfo.MaxWidth;
            }
        }

        public bool isPaused
        {
            get
            {
                // True once the animation has caught up with the target.
                return TransitoryValue == m_Value.AsFloat;
            }
        }

        public bool TriggerOnComplete;

        [SerializeField]
        private OnCompleteEvent OnCompleteMethods;

        /// <summary>
        /// Left inset that centers the fill inside this object's rect; computed once in
        /// Instantiate.
        /// </summary>
        private float XOffset;

        private void Start()
        {
            ResizeDLG();
            // Instantiate runs with its defaults here, so any waiter-box setup made before Start
            // is switched back to normal mode.
            Instantiate();
        }

        private void ResizeDLG()
        {
            // Requires a GameObject named "dlg". With a 1000x2000 parent, offsetMin is (100,400)
            // and offsetMax is (-100,-1240): the box spans the middle 80% of the width and the
            // band from 400 to 760 in height.
            RectTransform dlg = GameObject.Find("dlg").GetComponent<RectTransform>();
            dlg.offsetMax = new Vector2(dlg.parent.GetComponent<RectTransform>().rect.width * -0.1f, dlg.parent.GetComponent<RectTransform>().rect.height * -0.62f);
            dlg.offsetMin = new Vector2(dlg.parent.GetComponent<RectTransform>().rect.width * 0.1f, dlg.parent.GetComponent<RectTransform>().rect.height * 0.2f);
        }

        private bool instantiated = false;
        public Image fillBackround;
        public Image fillProgress;

        public bool isWaiterBox = false;
        public void Instantiate(bool isWaitBox = false,string msg="")
        {
            isWaiterBox = isWaitBox;
            if (isWaiterBox)
            {
                AttachedText_Prefix  = LanguageManager.Instance.GetTextValue("UCB2.Loading")+"...";
            }
            else
            {
                AttachedText_Prefix = LanguageManager.Instance.GetTextValue("UCB2.Loading") + " ";
            }

            // A non-empty msg replaces the localized prefix in both modes.
            if(msg!=string.Empty)
            {
                AttachedText_Prefix = msg;
            }

            // Repeat calls reset only the drawn fill and label. m_Value and TransitoryValue keep
            // their values.
            if (instantiated) 
            {
                SetFillerSize (0f);
                return;
            }
            fillBackround = GameObject.Find("dlg").GetComponent<Image>();
            fillProgress = m_FillRect.GetComponent<Image>();

            m_FillerInfo = new FillerProperty(0f, m_FillRect.rect.width);
            m_Value = new ProgressValue(0f, m_FillerInfo.MaxWidth);

            // For example, a 500-wide parent and a 400-wide fill give an offset of 50 on each
            // side.
            XOffset = (transform.GetComponent<RectTransform>().rect.width - m_FillRect.rect.width) / 2f;

            SetFillerSize(0f);

            instantiated = true;
        }

        private void Update()
        {
            if (TransitoryValue != m_Value.AsFloat)
            {
                // Steps toward the target and snaps to it on overshoot, so the value never
                // oscillates around it.
                float diff = m_Value.AsFloat - TransitoryValue;

                if (diff > 0f)
                {
                    TransitoryValue += ProgressSpeed * Time.deltaTime;
                    if (TransitoryValue > m_Value.AsFloat)
                    {
                        TransitoryValue = m_Value.AsFloat;
                    }
                }
                else if (diff < 0f)
                {
                    TransitoryValue -= ProgressSpeed * Time.deltaTime;
                    if (TransitoryValue < m_Value.AsFloat)
                    {
                        TransitoryValue = m_Value.AsFloat;
                    }
                }

                // Keeps the drawn width within 0..MaxWidth.
                if (TransitoryValue >= m_FillerInfo.MaxWidth)
                {
                    TransitoryValue = m_FillerInfo.MaxWidth;
                }
                else if (TransitoryValue < 0f)
                {
                    TransitoryValue = 0f;
                }

                SetFillerSize(TransitoryValue);

                // Fires once per arrival at a full target, because on later frames the outer
                // inequality is false.
                if (TriggerOnComplete && isPaused && isDone)
                {
                    OnComplete();
                }
            }

        }

        public void SetFillerSize(float Width)
        {
            if (m_AttachedText)
            {
                
                // Shows the prefix alone, centered at y 0, and hides both images.
                if (isWaiterBox)
                {
                    m_AttachedText.text = AttachedText_Prefix;
                    
                    m_AttachedText.rectTransform.localPosition = new Vector3(m_AttachedText.rectTransform.localPosition.x,0,m_AttachedText.rectTransform.localPosition.z);

                    fillProgress.enabled = false;
                    fillBackround.enabled = false;
                }
                else
                {
                    if (GameManager.projectDesign == GameManager.Design.first)
                    {
                        m_AttachedText.rectTransform.localPosition = new Vector3(m_AttachedText.rectTransform.localPosition.x, 32, m_AttachedText.rectTransform.localPosition.z);

                    }
                    else
                    {
                        // 15% of the parent's height. For example, a parent 200 high puts the
                        // label at y 30.
                        m_AttachedText.rectTransform.localPosition = new Vector3(m_AttachedText.rectTransform.localPosition.x, ((m_AttachedText.transform.parent as RectTransform).rect.height * 0.5f) * 0.3f, m_AttachedText.rectTransform.localPosition.z);

                    }


                    // The percent comes from the drawn width, not the target. A width of 100 on a
                    // max of 400 shows the prefix followed by "25 %".
                    m_AttachedText.text =  AttachedText_Prefix  + Mathf.Round((Width / m_FillerInfo.MaxWidth) * 100f) + " %";

                    fillProgress.enabled = true;
                    fillBackround.enabled = true;
                }

            }

            // Anchors the fill to the left edge, inset by XOffset, with the given width.
            m_FillRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, XOffset, Width);
        }

        public void SetFillerSizeAsPercentage(float Percent)
        {
            if (isWaiterBox) return;
            m_Value.Set(m_FillerInfo.MaxWidth * Percent / 100f);
            // Clamping goes back through the Value setter. A request of 150 stores 1.5 × MaxWidth,
            // reads back as 150, and is then set to 100, which re-enters this method in range and
            // stops.
            if (Value < 0f)
            {
                Value = 0f;
            }
            else if (Value > 100f)
            {
                Value = 100f;
            }
        }

        public void OnComplete()
        {
            OnCompleteMethods.Invoke();
        }

        /// <summary>
        /// Works in percentage points. At 90, an increment of 20 ends at 100.
        /// </summary>
        public void IncrementValue(float inc)
        {
            if (isWaiterBox) return;
            Value += inc;
            if (Value > 100f)
                Value = 100f;
        }

        public void DecrementValue(float dec)
        {
            if (isWaiterBox) return;
            Value -= dec;
            if (Value < 0f)
                Value = 0f;
        }
    }

}
