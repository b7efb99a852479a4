/*
 * Keeps a range of 0 to 1 with current value 1, plus bar and handle transforms.
 */
using UnityEngine;

public class CustomSlider : MonoBehaviour
{
    private float min = 0;
    private float max = 1;
    private float current = 1;

    public RectTransform bar;
    public RectTransform handle;

    void Start()
    {

    }
    void Update()
    {

    }
}
