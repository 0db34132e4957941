/*
 * Pushes a chosen top and bottom colour to the letterbox bars owned by
 * LetterboxController.Instance. On enable the colours are applied at once, or after a coroutine
 * waits for the singleton. From then on, Update compares each bar's colour with the chosen one
 * every frame and sends again any that differ.
 */
using System.Collections;
using MivoNor.Utils;
using UnityEngine;

public class LetterboxColorOnEnable : MonoBehaviour
{
    public Color topColour;
    public Color bottomColour;

    private void OnEnable()
    {
        if(LetterboxController.Instance != null)
            UpdateColours();
        else
            StartCoroutine(CR_WaitForInstance());
    }

    /// <summary>
    /// Reapplies the colours each frame if something else changed them, once the controller
    /// instance exists.
    /// </summary>
    private void Update()
    {
        if (LetterboxController.Instance == null)
            return;
        // A missing bar is skipped, so the other bar can still be corrected.
        if (LetterboxController.Instance.TopLetterbox != null && LetterboxController.Instance.TopLetterbox.color != topColour)
        {
            LetterboxController.Instance.ChangeTopLetterboxColour(topColour);
        }
        if (LetterboxController.Instance.BottomLetterbox != null && LetterboxController.Instance.BottomLetterbox.color != bottomColour)
        {
            LetterboxController.Instance.ChangeBottomLetterboxColour(bottomColour);
        }
    }

    void UpdateColours()
    {
        LetterboxController.Instance.ChangeTopLetterboxColour(topColour);
        LetterboxController.Instance.ChangeBottomLetterboxColour(bottomColour);
    }

    private IEnumerator CR_WaitForInstance()
    {
        yield return new WaitUntil(() => LetterboxController.Instance != null);
        UpdateColours();
    }
}
