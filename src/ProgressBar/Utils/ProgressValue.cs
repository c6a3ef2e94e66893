/*
 * A progress value kept between zero and its maximum.
 */
using UnityEngine;

namespace ProgressBar.Utils
{
    public class ProgressValue
    {
        private float m_Value;
        private readonly float m_MaxValue;

        public ProgressValue(float value, float maxValue)
        {
            // Set clamps against m_MaxValue, so the maximum is assigned first.
            m_MaxValue = maxValue;
            Set(value);
        }

        public float AsFloat { get { return m_Value; } }

        public void Set(float value)
        {
            // With a maximum of 100, Set(120) keeps 100 and Set(-5) keeps 0.
            m_Value = Mathf.Min(Mathf.Max(value, 0f), m_MaxValue);
        }
    }
}
