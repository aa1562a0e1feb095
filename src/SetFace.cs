/*
 * Swaps an image between two sprites: Set shows imageB, and Recover shows imageA and also runs in
 * Awake. A missing image or sprite leaves the current sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetFace : MonoBehaviour
{
    [SerializeField] private Image targetImage;
    [SerializeField] private Sprite imageA;
    [SerializeField] private Sprite imageB;

    private void Awake()
    {
        Recover();
    }

    public void Set()
    {
        if (targetImage == null || imageB == null)
        {
            return;
        }

        targetImage.sprite = imageB;
    }

    public void Recover()
    {
        if (targetImage == null || imageA == null)
        {
            return;
        }
        
        targetImage.sprite = imageA;
    }
}
