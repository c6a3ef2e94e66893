/*
 * Builds the lesson gallery once. A coroutine loads icon textures lesson01, lesson02 and so on
 * from Resources until one is missing, makes a button from picturePrefab for each, and stores them
 * in GameManager.allLessons. The progress overlay advances one step per lesson. After the loop the
 * array is trimmed, the first lesson is previewed through GameManager.ViewSelected, and the splash
 * screen is enabled. Later visits find the array already filled and skip all of this.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class LessonLoader : MonoBehaviour {

    private const string PATH = "Content/lesson";
    private const string ZERO = "0";
    private const string FILENAME = "/img_ico";
    private const string GONAME = "picture";

    public GameObject lessonsContainer;
    public GameObject picturePrefab;    
    public ProgressBarController progressBar;

    public RectTransform maskObj;    

    // Use this for initialization
    void Start () 
    {        
         StartCoroutine(LoadLessons());//Загрузка уроков из папки Resources
    }    

    IEnumerator LoadLessons()
    {
        // A previous pass already filled the array, and GameManager.Start reparents those pictures
        // instead.
        if (GameManager.allLessons != null && GameManager.allLessons[0] != null)
            yield break;

        progressBar.Show(false, true);
        // Each step is 100/30, about 3.3 percent of the bar.
        progressBar.MaxValue = 30;
        yield return new WaitForSeconds(.5f);
        bool exitCycle = false;
        int i = 0;

        // Icons take the mask's full height and a quarter of its width, so four fit across: a 1000
        // x 240 mask gives icons 250 wide and 240 high.
        int iconPreferredHeight = (int)maskObj.rect.height;
        int iconPreferredWidth = (int)(maskObj.rect.width * 0.25f);

        GameManager.allLessons = new picture[30];
        progressBar.IncrementValue();
        while (!exitCycle)
        {                  
            string lessonID;
            // i counts from zero while lesson numbers start at 1: i = 0 gives 01 and i = 9 gives
            // 10.
            if (i < 9) lessonID = ZERO + (i + 1).ToString(); else lessonID = (i + 1).ToString();            

            Texture2D currentLessonTexture = (Texture2D)Resources.Load(PATH + lessonID + FILENAME, typeof(Texture2D));//Попытка загрузки очередного урока
            // The first missing number ends the scan, so lesson folders must be numbered without
            // gaps.
            if (currentLessonTexture == null)//Если больше уроков нет, то закончить цикл на 1 уроке
            {
                exitCycle = true;
                break;
            }            
            
            GameObject picGO = Instantiate(picturePrefab);
            picGO.name = GONAME + (i + 1).ToString();
            picture pictureComponent = picGO.GetComponent<picture>();          
            pictureComponent.lessonID = i + 1;
            picGO.GetComponent<UnityEngine.UI.Image>().sprite = Sprite.Create(currentLessonTexture, new Rect(0f, 0f, currentLessonTexture.width, currentLessonTexture.height), Vector2.zero);
            picGO.transform.SetParent(lessonsContainer.transform);
            picGO.GetComponent<RectTransform>().localScale = Vector3.one;
            picGO.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            picGO.GetComponent<LayoutElement>().preferredHeight = iconPreferredHeight;
            picGO.GetComponent<LayoutElement>().preferredWidth = iconPreferredWidth;
            if (i == GameManager.allLessons.Length)
                Array.Resize(ref GameManager.allLessons, i + 30);
            GameManager.allLessons[i] = pictureComponent;
            Button but = picGO.GetComponent<Button>();
            AddListener(but, pictureComponent);
            progressBar.IncrementValue();
            
            // Yielding once per lesson lets the progress bar redraw while loading.
            yield return new WaitForEndOfFrame();
            i++;            
        }
        // Drops the unused tail of the slots.
        CutLessonsArray();        
        GameManager.lastUnlockedLesson = GameManager.allLessons.Length-1;
        LockLessons();
		// Value counts steps, so MaxValue - 1 shows 29 of 30, about 97 percent, before the final
		// jump to full.
		progressBar.Value = progressBar.MaxValue-1;
        GetComponent<GameManager>().previewImage.sprite = GameManager.allLessons[0].previewSprite;        
		GetComponent<GameManager> ().ViewSelected (GameManager.allLessons [0]);
        if (GameObject.Find("SplashScreen") != null)
            GameObject.Find("SplashScreen").GetComponent<SplashScreenScript>().enabled = true;//Активация первичного экрана выбора программы
        progressBar.Value = progressBar.MaxValue;
        yield return new WaitForEndOfFrame();
        progressBar.Hide();        
        GC.Collect();
    }  

    /// <summary>
    /// With lockLesson, every existing handler is replaced by one that opens the paid app.
    /// Otherwise a ViewSelected handler is appended and existing ones stay.
    /// </summary>
    public void AddListener(Button b, picture value, bool lockLesson = false)
    {
        if (lockLesson)
        {
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(delegate { GetComponent<GameManager>().OpenPaidApp(); });
            return;
        }

        b.onClick.AddListener(delegate { GetComponent<GameManager>().ViewSelected(value); });
    }

    /// <summary>
    /// The new length is one past the last non-null slot. With slots 0 to 11 filled the array
    /// becomes 12 long; with none filled it becomes empty.
    /// </summary>
    void CutLessonsArray()
    {
        picture[] buffer = new picture[GameManager.allLessons.Length];
        int newSize = 0;
        for (int i = 0; i < buffer.Length; i++)
        {
            if (GameManager.allLessons[i] != null)
            {
                buffer[i] = GameManager.allLessons[i];
                newSize = i + 1;                
            }
        }
        GameManager.allLessons = new picture[newSize];
        for (int i = 0; i < newSize; i++)
        {
            GameManager.allLessons[i] = buffer[i];
        }
    }

    void LockLessons()
    {
        if (!GetComponent<GameManager>().lockLessons) return;
    }    
}
