/*
 * Anchors the edges of an NGUI sprite or widget on this object to the letterbox bars of
 * LetterboxController.Instance, so the element follows those bars. On every enable it caches the
 * components, then either anchors at once or first waits in a coroutine until the controller
 * singleton exists. Horizontal edges, and by default vertical edges too, all follow one bar chosen
 * by useBottomLetterbox. useBothLetterboxVertical splits the vertical edges across both bars
 * instead.
 */
using System.Collections;
using MivoNor.Utils;
using UnityEngine;

public class AspectRatioScaler : MonoBehaviour
{
    [SerializeField] private bool horizontalScaling;
    /// <summary>
    /// Each edge takes a relative and an absolute value, passed straight to the NGUI anchor as the
    /// fraction along the target and the pixel offset from that point.
    /// </summary>
    [SerializeField] private float leftRelative;
    [SerializeField] private float leftAbsolute;
    [SerializeField] private float rightRelative;
    [SerializeField] private float rightAbsolute;
    [Space]
    [SerializeField] private bool verticalScaling;
    [SerializeField] private float bottomRelative;
    [SerializeField] private float bottomAbsolute;
    [SerializeField] private float topRelative;
    [SerializeField] private float topAbsolute;
    [Space]
    [SerializeField] bool useBottomLetterbox;
    /// <summary>
    /// When set, the top edge anchors to the top bar and the bottom edge to the bottom bar, and
    /// useBottomLetterbox is ignored for those two edges.
    /// </summary>
    [SerializeField] bool useBothLetterboxVertical;
    
    LetterboxController letterboxController;
    UISprite sprite;
    UIWidget widget;

    private void OnEnable()
    {
        // Components are read again on each enable; if neither is present, ScaleToAspectRatio sets
        // no anchors.
        sprite = GetComponent<UISprite>();
        widget = GetComponent<UIWidget>();

        if (LetterboxController.Instance != null)
            ScaleToAspectRatio();
        else
            StartCoroutine(CR_WaitForInit());
    }

    private IEnumerator CR_WaitForInit()
    {
        // Checked once per frame; nothing is anchored until some other code sets the singleton.
        yield return new WaitUntil(() => LetterboxController.Instance != null);
        ScaleToAspectRatio();
    }

    private void ScaleToAspectRatio()
    {
        letterboxController = LetterboxController.Instance;
        var anchor = useBottomLetterbox ? letterboxController.BottomLetterbox.transform : letterboxController.TopLetterbox.transform;

        // A UISprite takes precedence: when one is present, the UIWidget branch is skipped even if
        // that component exists too.
        if (sprite != null)
        {
            if (horizontalScaling)
            {
                sprite.leftAnchor.Set(anchor, leftRelative, leftAbsolute);

                sprite.rightAnchor.Set(anchor, rightRelative, rightAbsolute);
            }

            if (verticalScaling)
            {
                if (useBothLetterboxVertical)
                {
                    sprite.topAnchor.Set(letterboxController.TopLetterbox.transform, topRelative, topAbsolute);
                    sprite.bottomAnchor.Set(letterboxController.BottomLetterbox.transform, bottomRelative, bottomAbsolute);
                }

                else
                {
                    sprite.topAnchor.Set(anchor, topRelative, topAbsolute);
                    sprite.bottomAnchor.Set(anchor, bottomRelative, bottomAbsolute);
                }
            }
        }

        else if (widget != null)
        {
            if (horizontalScaling)
            {
                widget.leftAnchor.Set(anchor, leftRelative, leftAbsolute);

                widget.rightAnchor.Set(anchor, rightRelative, rightAbsolute);
            }

            if (verticalScaling)
            {
                if (useBothLetterboxVertical)
                {
                    widget.topAnchor.Set(letterboxController.TopLetterbox.transform, topRelative, topAbsolute);
                    widget.bottomAnchor.Set(letterboxController.BottomLetterbox.transform, bottomRelative, bottomAbsolute);
                }
                else
                {
                    widget.topAnchor.Set(anchor, topRelative, topAbsolute);
                    widget.bottomAnchor.Set(anchor, bottomRelative, bottomAbsolute);
                }
            }
        }
    }
}
