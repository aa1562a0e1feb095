/*
 * Pages through an opening sequence. cgSprites sets the page count, and the same index picks the
 * front and description sprites. Each page change calls Refresh, which cancels any pending
 * auto-finish, updates the images and buttons, and on the last page may schedule an automatic
 * finish. Finishing happens once, locks navigation and asks LevelManager to load level 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OpeningCGController : MonoBehaviour
{
    [Header("CG Images")]
    [SerializeField] private Image cgImage;
    [SerializeField] private Image frontImage;
    [SerializeField] private Image descriptionImage;


    [Header("Sprites")]
    [SerializeField] private Sprite[] cgSprites;
    [SerializeField] private Sprite[] frontSprites;
    [SerializeField] private Sprite[] descriptionSprites;


    [Header("Buttons")]
    [SerializeField] private GameObject leftButton;
    [SerializeField] private GameObject rightButton;
    [SerializeField] private GameObject startButton;

    [Header("Auto Finish")]
    [SerializeField] private bool autoStartOnLastPage = false;
    [SerializeField] private float finishDelay = 1f;

    /// <summary>
    /// The current page, kept between 0 and the last cgSprites index by the click handlers.
    /// </summary>
    private int index = 0;
    private bool finished = false;
    private Coroutine autoFinishCo;

    private void Start()
    {
        index = 0;
        Refresh();
    }


    public void OnClickNext()
    {
        if (finished)
        {
            return;
        }
        
        if (cgSprites == null || cgSprites.Length == 0)
        {
            return;
        }
            
        // Next does nothing on the last page, where the start button takes over.
        if (IsLastPage())
        {
            return;
        } 

        index++;
        Refresh();
    }

    public void OnClickPrev()
    {
        if (finished)
        {
            return;
        }
        
        if (cgSprites == null || cgSprites.Length == 0)
        {
            return;
        }
            
        index = Mathf.Max(index - 1, 0);
        Refresh();
    }

    public void OnClickStart()
    {
        FinishAndGoLevel0();
    }
    
    private void Refresh()
    {
        // Cancelling first means that leaving the last page before the delay ends stops the
        // automatic finish.
        if (autoFinishCo != null)
        {
            StopCoroutine(autoFinishCo);
            autoFinishCo = null;
        }
        
        SetImage(cgImage, cgSprites, index);
        SetImage(frontImage, frontSprites, index);
        SetImage(descriptionImage, descriptionSprites, index);

        // With three pages, page 0 shows only the right arrow, page 1 shows both arrows, and page
        // 2 shows the left arrow and start.
        bool isFirst = index == 0;
        bool isLast = IsLastPage();

        if (leftButton != null)
        {
            leftButton.SetActive(!isFirst);
        }

        if (rightButton != null)
        {
            rightButton.SetActive(!isLast);
        }

        if (startButton != null)
        {
            startButton.SetActive(isLast);
        }
        
        if (autoStartOnLastPage && isLast && !finished)
        {
            autoFinishCo = StartCoroutine(AutoFinishRoutine());
        }
    }

    private void SetImage(Image img, Sprite[] sprites, int idx)
    {
        if (img == null)
        {
            return;
        }
        
        // A missing or shorter sprite array leaves that image unchanged on the current page.
        if (sprites == null || sprites.Length == 0)
        {
            return;
        }
        
        if (idx < 0 || idx >= sprites.Length)
        {
            return;
        }
        
        img.sprite = sprites[idx];
        img.enabled = true;
    }


    private bool IsLastPage()
    {
        // False when there are no pages, so the start button then stays hidden and the right arrow
        // shows.
        return cgSprites != null && cgSprites.Length != 0 && index == cgSprites.Length - 1;
    }
    
    private IEnumerator AutoFinishRoutine()
    {
        if (finishDelay > 0f)
        {
            // Real-time wait, so it still elapses when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(finishDelay);
        }
        
        FinishAndGoLevel0();
    }
    
    private void FinishAndGoLevel0()
    {
        if (finished)
        {
            return;
        }
        
        finished = true;

        // Stops a pending auto-finish once start has been clicked.
        if (autoFinishCo != null)
        {
            StopCoroutine(autoFinishCo);
            autoFinishCo = null;
        }
        
        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.LoadLevel(0);
        }
        else
        {
            Debug.LogError("[OpeningCGController] LevelManager.Instance is null");
        }
    }
}
