/*
 * Wires a button to call LevelManager.StartGame when clicked, using this object's own Button
 * component when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartButtonBinder : MonoBehaviour
{
    [SerializeField] private Button startButton;

    void Awake()
    {
        if (startButton == null)
            startButton = GetComponent<Button>();

        // Clears runtime listeners first so this lambda is the only one added by code.
        startButton.onClick.RemoveAllListeners();
        startButton.onClick.AddListener(() =>
        {
            if (LevelManager.Instance != null)
            {
                LevelManager.Instance.StartGame();
            }
        });
    }
}
