/*
 * Declares a parameterless UnityEvent marked Serializable, so completion handlers can be assigned
 * in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace ProgressBar.Utils
{
    [Serializable]
    public class OnCompleteEvent : UnityEvent
    { }
}
