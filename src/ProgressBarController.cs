/*
 * Wraps a ProgressBarBehaviour, whose Value is a percentage, in a step-based overlay. MaxValue
 * sets the number of steps, and each increment adds 100 / MaxValue percent. Show darkens a
 * blocking panel and can hide the screen behind it, chosen by GameManager.inThirdScreen; Hide
 * restores both. Awake finds the parts and starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using ProgressBar;

public class ProgressBarController : MonoBehaviour
{
    public GameObject block;    
    private ProgressBarBehaviour progress;    
    private int m_MaxValue;
    private RectTransform trans;
    public bool isOn { get; set; }
    private CanvasGroup canvasGroup;    
    public CanvasGroup thirdScreenCanvasGroup;
    public CanvasGroup secondScreenCanvasGroup;
    /// <summary>
    /// Setting this also shows the overlay and resets the bar to zero.
    /// </summary>
    public int MaxValue
    {
        get
        {
            return m_MaxValue;
        }

        set
        {
            Show();
            m_MaxValue = value;                             
            progress.Value = 0f;
        }
    }

    public void IncrementValue()
    {
        progress.Value += 100f / m_MaxValue;        
    }
    
    public void DecrementValue()
    {
        progress.Value -= 100f / m_MaxValue;        
    }

    /// <summary>
    /// The setter takes steps and the getter returns percent: with MaxValue 30, setting 15 gives
    /// 50.
    /// </summary>
    public float Value
    {
        get
        {
            return progress.Value;
        }
        set
        {
            progress.Value = value * 100 / m_MaxValue;            
        }
    }

    public void Show(bool isWaitbox = false, bool hideBackground = false, string msg = "")
    {
        progress.Instantiate(isWaitbox, msg);                         
        block.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.4f);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = canvasGroup.interactable = true;
        // When the flag says the third screen is active, that screen is hidden; otherwise the
        // second screen is hidden if one is assigned.
        if (GameManager.inThirdScreen && hideBackground)
        {
            thirdScreenCanvasGroup.alpha = 0f;
            thirdScreenCanvasGroup.blocksRaycasts = thirdScreenCanvasGroup.interactable = false;
        }
        else if (hideBackground && !GameManager.inThirdScreen && secondScreenCanvasGroup != null)
        {
            secondScreenCanvasGroup.alpha = 0f;
            secondScreenCanvasGroup.blocksRaycasts = secondScreenCanvasGroup.interactable = false;
        }
        
        isOn = true;
    }

    public void Reset()
    {
        progress.Instantiate(false, string.Empty);
        progress.SetFillerSizeAsPercentage(0);
        progress.SetFillerSize(0);
        progress.Value = 0f;
    }

    public void Hide()
    {        
        isOn = false;
        progress.isWaiterBox = false;
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = canvasGroup.interactable = false;
        block.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        // Restores whichever screen GameManager.inThirdScreen points at.
        if (GameManager.inThirdScreen)
        {
            thirdScreenCanvasGroup.alpha = 1f;
            thirdScreenCanvasGroup.blocksRaycasts = thirdScreenCanvasGroup.interactable = true;
        }
        else if(secondScreenCanvasGroup!= null)
        {
            secondScreenCanvasGroup.alpha = 1f;
            secondScreenCanvasGroup.blocksRaycasts = secondScreenCanvasGroup.interactable = true;
        }
    }


    void Awake()
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        
        progress = transform.GetComponentInChildren<ProgressBarBehaviour>();        
        trans = transform.FindChild("background").GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        trans.localPosition = Vector2.zero;
        // With the default of 100 steps, Value maps one to one onto percent until MaxValue is set.
        m_MaxValue = 100;
        Hide();
    }
}
