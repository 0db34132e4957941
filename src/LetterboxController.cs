/*
 * Singleton that shows or hides top and bottom letterbox bars depending on the camera's aspect
 * ratio. Start resets the camera aspect, applies the bars and sets their colours. Update polls the
 * aspect every frame and reapplies the bars only when it has changed. Changing a bar height
 * reapplies the bars immediately.
 */
using System.Collections.Generic;
using MivoNor.Utils;
using UnityEngine;

public class LetterboxController : MonoSingleton<LetterboxController>
{
    [Header("References")]
    [SerializeField] private Camera camera;
    [SerializeField] private UISprite topLetterbox;
    [SerializeField] private UISprite bottomLetterbox;

    [Header("Settings")]
    [SerializeField] private List<Color> defaultColours;
    [SerializeField] private int topLetterboxHeight;
    [SerializeField] private int bottomLetterboxHeight;
    [SerializeField] private Vector2 portraitMinAspectRatio = new Vector2(9, 16);

    private Vector2 screenSizeRatio;
    private float windowAspect;

    public UISprite TopLetterbox
    {
        get => topLetterbox;
    }

    public UISprite BottomLetterbox
    {
        get => bottomLetterbox;
    }

    protected void Start()
    {
        camera.ResetAspect();
        OnAspectChanged();

        // defaultColours needs at least two entries: the first colours the top bar and the second
        // colours the bottom bar.
        ChangeTopLetterboxColour(defaultColours[0]);
        ChangeBottomLetterboxColour(defaultColours[1]);
    }

    protected void Update()
    {
        if (windowAspect != camera.aspect)
        {
            OnAspectChanged();
        }
    }

    private void OnAspectChanged()
    {
        windowAspect = camera.aspect;

        if (topLetterbox != null)
        {
            // At an aspect of 0.56 or wider, both offsets are zero. When narrower, e.g. 0.46, the
            // top bar's bottom edge is offset down by topLetterboxHeight, and the bottom bar's top
            // edge is offset up by bottomLetterboxHeight.
            topLetterbox.bottomAnchor.absolute = windowAspect >= .56f ? 0 : topLetterboxHeight * -1;
        }

        if (bottomLetterbox != null)
        {
            bottomLetterbox.topAnchor.absolute = windowAspect >= .56f ? 0 : bottomLetterboxHeight;
        }
    }

    public void ChangeTopLetterboxColour(Color color)
    {
        if (topLetterbox != null)
        {
            topLetterbox.color = color;
        }
    }

    public void ChangeBottomLetterboxColour(Color color)
    {
        if (bottomLetterbox != null)
        {
            bottomLetterbox.color = color;
        }
    }

    public void ChangeTopLetterbox(int height)
    {
        topLetterboxHeight = height;
        OnAspectChanged();
    }

    public void ChangeBottomLetterbox(int height)
    {
        bottomLetterboxHeight = height;
        OnAspectChanged();
    }
}
