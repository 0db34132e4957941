/*
 * Sets a profile frame's colour and sprite from a rank bracket and drives the isHidden flag of an
 * Animator. Every SetFrame call marks the frame to be shown. OnDisable clears that mark, so the
 * next OnEnable starts the frame hidden until SetFrame runs again.
 */
using UnityEngine;

public class ProfileFrame : MonoBehaviour
{
    [SerializeField] private UISprite frame;

    [SerializeField] private Animator animator;

    private bool animateOnAwake = false;

    private void OnEnable()
    {
        animator.SetBool("isHidden", !animateOnAwake);
    }

    public void SetFrame(string bracket)
    {
        // Unranked means an empty, null or literal "null" string. Any other text is parsed as an
        // int, and int.Parse throws on non-numeric input.
        if (bracket == "null" || string.IsNullOrEmpty(bracket)) //if the player is unranked
        {
            frame.color = Color.black;
            frame.spriteName = GameConstants.GetProfileFrameFromNumber(-1);
            SetAnimationValue(true);
        }
        else
        {
            frame.color = GameConstants.GetRankColorFromNumber(int.Parse(bracket));
            frame.spriteName = GameConstants.GetProfileFrameFromNumber(int.Parse(bracket));
            SetAnimationValue(true);
        }
    }

    public void SetFrame(int bracket)
    {
        if (bracket < 0) //if the player is unranked
        {
            frame.color = Color.black;
            frame.spriteName = GameConstants.GetProfileFrameFromNumber(-1);
            SetAnimationValue(true);
        }
        else
        {
            frame.color = GameConstants.GetRankColorFromNumber(bracket);
            frame.spriteName = GameConstants.GetProfileFrameFromNumber(bracket);
            SetAnimationValue(true);
        }
    }

    private void SetAnimationValue(bool animateOnAwake)
    {
        // Writes to the Animator only while the object is active; when inactive, the value is just
        // stored for OnEnable.
        if (gameObject.activeInHierarchy)
        {
            animator.SetBool("isHidden", !animateOnAwake);
        }
        this.animateOnAwake = animateOnAwake;
    }

    private void OnDisable()
    {
        SetAnimationValue(false);
    }
}
