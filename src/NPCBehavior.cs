/*
 * Switches an NPC's UI between two head images and among three alert icons. Turning toward the
 * player raises OnTurnToFaceComplete within the same call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NPCBehavior : MonoBehaviour
{
    /// <summary>
    /// Index 0 is shown when facing the player and index 1 otherwise, so at least two entries are
    /// needed.
    /// </summary>
    [SerializeField] private Image[] headImages;
    /// <summary>
    /// Entries 0, 1 and 2 are the Notice, Warning and Danger icons, and None hides all three, so at
    /// least three entries are needed.
    /// </summary>
    [SerializeField] private Image[] alertImages;

    public event Action OnTurnToFaceComplete;
    
    public void Look(bool turnToPlayer)
    {
        if (turnToPlayer)
        {
            headImages[0].gameObject.SetActive(true);
            headImages[1].gameObject.SetActive(false);
            // Raised synchronously, so a listener added before Look(true) runs before the call
            // returns.
            OnTurnToFaceComplete?.Invoke();
        }
        else
        {
            headImages[0].gameObject.SetActive(false);
            headImages[1].gameObject.SetActive(true);
        }
    }

    public void setAlertImages(AlertStates alertStates)
    {
        switch (alertStates)
        {
            case AlertStates.None:
                alertImages[0].gameObject.SetActive(false);
                alertImages[1].gameObject.SetActive(false);
                alertImages[2].gameObject.SetActive(false);
                break;
            case AlertStates.Notice:
                alertImages[0].gameObject.SetActive(true);
                alertImages[1].gameObject.SetActive(false);
                alertImages[2].gameObject.SetActive(false);
                break;
            case AlertStates.Warning:
                alertImages[0].gameObject.SetActive(false);
                alertImages[1].gameObject.SetActive(true);
                alertImages[2].gameObject.SetActive(false);
                break;
            case AlertStates.Danger:
                alertImages[0].gameObject.SetActive(false);
                alertImages[1].gameObject.SetActive(false);
                alertImages[2].gameObject.SetActive(true);
                break;
        }
    }
    
}
