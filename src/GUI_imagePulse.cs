/*
 * Shows a texture that fades in at a point near the touch area's middle, bounces out to a target
 * rect, then fades out again; OnGUI draws it only while its alpha is non-zero.
 */
using UnityEngine;
public class GUI_imagePulse : MonoBehaviour
{
    public bool isActive = false;
    public LTRect tweenRect;
    public Texture2D textureToShow;
    private int[] tweenIds = new int[0];

    void Start()
    {
        // The last argument is alpha 0, so nothing is drawn until a show starts the tweens.
        tweenRect = new LTRect(mainGUI.TouchClickLocation.x + mainGUI.TouchClickLocation.width * 0.5f, Screen.height * 0.5f, 1, 1, 0);
    }

    void OnGUI()
    {
        // Lower depth draws on top, so this sits above the points HUD at depth 7.
        GUI.depth = 4;

        if (tweenRect.alpha != 0 && textureToShow != null)
        {
            GUI.DrawTexture(tweenRect.rect, textureToShow);
        }
    }

    public void showIndicator(Texture2D image)
    {
        Vector2 pos = new Vector2(mainGUI.TouchClickLocation.x + mainGUI.TouchClickLocation.width * 0.1f, (Screen.height - mainGUI.TouchClickLocation.width * 0.8f) / 2);
        // A square 0.8 of the touch area's width, inset 0.1 of that width from its left edge and
        // centred vertically.
        Vector2 size = new Vector2(mainGUI.TouchClickLocation.width * 0.8f, mainGUI.TouchClickLocation.width * 0.8f);
        showIndicatorWithSize(image, new Rect(pos.x, pos.y, size.x, size.y));
    }

    public void showIndicatorWithSize(Texture2D image, Rect target)
    {
        // Resets to the starting point each call so repeated shows animate from the same place; the
        // tweens of an earlier show are cancelled first so they cannot move or hide this one.
        foreach (int id in tweenIds)
        {
            LeanTween.cancel(id);
        }
        tweenRect.alpha = 0;
        tweenRect.width = 1;
        tweenRect.height = 1;
        tweenRect.x = mainGUI.TouchClickLocation.x + mainGUI.TouchClickLocation.width * 0.5f;
        tweenRect.y = Screen.height * 0.5f;
        textureToShow = image;
        Vector2 to = new Vector2(target.x, target.y);
        Vector2 size = new Vector2(target.width, target.height);
        // Fade-in takes 0.6 s and the move and grow take 1 s; the fade-out starts after 2 s and
        // lasts 0.8 s, so the image is gone about 2.8 s after the call.
        tweenIds = new int[] {
            LeanTween.alpha(tweenRect, 1, 0.6f).setEase(LeanTweenType.easeOutCirc).uniqueId,
            LeanTween.move(tweenRect, to, 1f).setEase(LeanTweenType.easeOutBounce).uniqueId,
            LeanTween.scale(tweenRect, size, 1f).setEase(LeanTweenType.easeOutBounce).uniqueId,
            LeanTween.alpha(tweenRect, 0, 0.8f).setEase(LeanTweenType.easeOutCirc).setDelay(2f).uniqueId
        };
    }
}
