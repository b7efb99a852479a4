/*
 * Holds references to the colour swatch buttons, preview images, trail length slider, swatch frame
 * animator and picker; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorsScreen : MonoBehaviour
{
    public Animator swatchFrameAnim;
    public ColorPicker colorPicker;
    public Slider trailLengthSlider;
    public Image ballButton;
    public Image bgButton;
    public Image shadowButton;
    public Image trailButton;
    public Image pointButton;
    public Image padButton;
    public Image ballFake;
    public Image padFake0;
    public Image padFake1;
    public Image padFake2;
    public Image gemFake;
}
