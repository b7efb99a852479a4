/*
 * A colour picker panel that keeps hue, saturation, value and alpha in the r, g, b and a channels
 * of hsva. Pressing a box, hue bar or alpha bar sets a flag and samples the pointer at once.
 * Update keeps sampling while the flag stays set. Each sample rebuilds the RGB colour, tints the
 * preview and moves the handles. Open loads a starting colour and clears done and canceled for
 * callers to poll. Finish and Cancel play the closing animation and deactivate the panel 0.2
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ColorPicker : MonoBehaviour
{
    public Image boxImage;
    public Image final;
    public RectTransform box;
    public RectTransform hue;
    public RectTransform alpha;
    public RectTransform boxHandle;
    public RectTransform hueHandle;
    public RectTransform alphaHandle;
    public bool pressingBox;
    public bool pressingHue;
    public bool pressingAlpha;
    public bool done = true;
    public bool canceled = true;
    public Text titleText;
    public Color color;
    /// <summary>
    /// Hue in r, saturation in g, value in b, alpha in a.
    /// </summary>
    public Color hsva = new Color(1, 1, 1, 1);
    public Animator animator;

    public void BoxDown()
    {
        pressingBox = true;
        BoxHold();
    }
    public void BoxUp()
    {
        pressingBox = false;
    }
    public void HueDown()
    {
        pressingHue = true;
        HueHold();
    }
    public void HueUp()
    {
        pressingHue = false;
    }
    public void AlphaDown()
    {
        pressingAlpha = true;
        AlphaHold();
    }
    public void AlphaUp()
    {
        pressingAlpha = false;
    }
    /// <summary>
    /// With a null camera, the pointer is mapped into the rect's local space and then divided by
    /// the rect's size. For example, width 200 and local x 50 give 0.25. The result is clamped to
    /// 0–1, so it spans the rect only when the pivot sits at the lower-left corner.
    /// </summary>
    private Vector2 RectCoords(RectTransform trans)
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(trans, Input.mousePosition, null, out pos);
        pos.x = Mathf.Clamp01(pos.x / (trans.rect.width));
        pos.y = Mathf.Clamp01(pos.y / (trans.rect.height));
        return pos;
    }
    /// <summary>
    /// Reverses RectCoords: saturation and value place the box handle, and hue and alpha move their
    /// handles along the bar height.
    /// </summary>
    private void SetHandles()
    {
        boxHandle.anchoredPosition = new Vector2(hsva.g * box.rect.width, hsva.b * box.rect.height);
        hueHandle.anchoredPosition = new Vector2(hue.rect.width * 0.5f, hsva.r * hue.rect.height);
        alphaHandle.anchoredPosition = new Vector2(alpha.rect.width * 0.5f, hsva.a * alpha.rect.height);
    }
    private void UpdateColor()
    {
        color = Color.HSVToRGB(hsva.r, hsva.g, hsva.b);
        color.a = hsva.a;
        final.color = color;
        // The box shows the pure hue at full saturation and value, with the chosen point drawn
        // over it.
        boxImage.color = Color.HSVToRGB(hsva.r, 1f, 1f);
    }
    private void BoxHold()
    {
        Vector2 pos = RectCoords(box);
        hsva.g = pos.x;
        hsva.b = pos.y;
        UpdateColor();
        SetHandles();
    }
    private void HueHold()
    {
        Vector2 pos = RectCoords(hue);
        hsva.r = pos.y;
        UpdateColor();
        SetHandles();
    }
    private void AlphaHold()
    {
        Vector2 pos = RectCoords(alpha);
        hsva.a = pos.y;
        UpdateColor();
        SetHandles();
    }
    /// <summary>
    /// The alpha bar is shown only when allowAlpha is true, but any existing alpha in the colour is
    /// still copied into hsva.
    /// </summary>
    public void Open(string title, Color color, bool allowAlpha = false)
    {
        gameObject.SetActive(true);
        if (allowAlpha)
        {
            alpha.gameObject.SetActive(true);
        }
        else
        {
            alpha.gameObject.SetActive(false);
        }
        done = false;
        canceled = false;
        titleText.text = title + " color";
        Color.RGBToHSV(color, out float h, out float s, out float v);
        hsva = new Color(h, s, v, color.a);
        UpdateColor();
        SetHandles();
        animator.Play("enable");
        // Stops a deactivation still pending from a recent Finish, which would otherwise hide the
        // panel that was just reopened.
        if (closeRoutine != null)
        {
            StopCoroutine(closeRoutine);
            closeRoutine = null;
        }
    }
    Coroutine closeRoutine;
    private IEnumerator DisableDelay()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Restarts the 0.2-second deactivation timer on each call, so repeated calls deactivate the
    /// panel only once.
    /// </summary>
    public void Finish()
    {
        done = true;
        animator.Play("disable");
        if (closeRoutine != null)
        {
            StopCoroutine(closeRoutine);
        }
        closeRoutine = StartCoroutine(DisableDelay());
    }
    public void Cancel()
    {
        Finish();
        // Set after Finish, so a cancelled picker ends with both done and canceled true.
        canceled = true;
    }
    private void Update()
    {
        if (pressingBox)
        {
            BoxHold();
        }
        if (pressingHue)
        {
            HueHold();
        }
        if (pressingAlpha)
        {
            AlphaHold();
        }
        boxImage.color = Color.HSVToRGB(hsva.r, 1f, 1f);
    }
}
