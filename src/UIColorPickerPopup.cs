/*
 * Color picker popup built from a hue slider and a brightness slider. Any slider change recomputes
 * Color and raises OnChanged, and closing the popup raises OnClosed with the last color. Open
 * turns the given color into HSL, puts its hue and lightness on the sliders and rebuilds the color
 * from them. Saturation is dropped: brightness 0 to 0.5 blends from black to the pure hue, and 0.5
 * to 1 blends from the hue to white.
 */
using UnityEngine;
using System;

public class UIColorPickerPopup : MonoBehaviour 
{
    public UILabel[] titleLabel;
    public UISimpleSlider hueSlider;
    public UISimpleSlider brightnessSlider;
    /// <summary>
    /// Holds the fully saturated color for the current hue; SetBrightness reads it, so HueChanged
    /// must update it first.
    /// </summary>
    private Color hueColor;

    private Color finalColor;
    public Color Color
    {
        get
        {
            return finalColor;
        }
        // Every assignment raises OnChanged, even when the color is the same as before.
        private set
        {
            finalColor = value;
            if (OnChanged != null) OnChanged(finalColor);
        }
    }
    public event Action<Color> OnChanged;
    public event Action<Color> OnClosed;

    private void Awake()
    {
        hueSlider.OnChanged += HueChanged;
        brightnessSlider.OnChanged += BrightnessChanged;
    }

    public void Open(string title, Color color)
    {
        gameObject.SetActive(true);
        foreach (var t in titleLabel)
        {
            t.text = title;
        }

        double hue, saturation, brightness;
        RGBToHSL(color, out hue, out saturation, out brightness);
        // HueToColor works on 1 - val, so the hue is inverted here to match it. Pure yellow gives
        // h = 1/6, the slider gets 5/6, and HueToColor(5/6) gives yellow again.
        hue = 1 - hue;
        
        // The slider's Value setter only moves the thumb and raises no event, so the handlers are
        // called directly below.
        hueSlider.Value = (float)hue;
        brightnessSlider.Value = (float)brightness;

        // The hue must be handled first so hueColor is current before brightness is applied. As a
        // result, OnChanged fires twice during Open.
        HueChanged((float)hue);
        BrightnessChanged((float)brightness);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (OnClosed != null) OnClosed(Color);
    }

    public void ConfirmButton()
    {
        Close();
    }

    private void HueChanged(float val)
    {
        hueColor = HueToColor(val);
        Color = SetBrightness(brightnessSlider.Value);
        // Tints the brightness slider's background with the pure hue.
        brightnessSlider.backgroundSprite.renderer.material.color = hueColor;
    }

    private void BrightnessChanged(float val)
    {
        Color = SetBrightness(val);
    }

    private Color HueToColor(float val)
    {
        // With val 0.75, (1 - 0.75) * 6 = 1.5, so dh is 1 and ds is 0.5, giving (0.5, 1, 0). Both
        // val 0 (dh becomes 6, which falls to the last case) and val 1 give red.
        var dh = Mathf.Floor(((1f - val) * 6));
        var ds = ((1f - val) * 6) - dh;

        var color = 
            (dh == 0) ? new Color(1, ds, 0, 1) :
            (dh == 1) ? new Color(1 - ds, 1, 0, 1) :
            (dh == 2) ? new Color(0, 1, ds, 1) :
            (dh == 3) ? new Color(0, 1 - ds, 1, 1) :
            (dh == 4) ? new Color(ds, 0, 1, 1) :
            (dh == 5) ? new Color(1, 0, 1 - ds, 1) :
                                 new Color(1, 0, 0, 1);
        return color;
    }

    private Color SetBrightness(float val)
    {
        // With val 0.25 the result is halfway from black to the hue; with 0.75 it is halfway from
        // the hue to white.
        if (val < 0.5f)
        {
            return Color.Lerp(new Color(0, 0, 0, 1), hueColor, val * 2);
        }
        else
        {
            return Color.Lerp(hueColor, new Color(1, 1, 1, 1), (val - 0.5f) * 2);
        }
    }

    /// <summary>
    /// Outputs h, s and l in the range 0 to 1. Black returns all zeros, and grays return a hue of
    /// 0.
    /// </summary>
    private void RGBToHSL(Color rgb, out double h, out double s, out double l)
    {
        var r = (double)rgb.r;
        var g = (double)rgb.g;
        var b = (double)rgb.b;

        h = s = l = 0;
        var v = Math.Max(r, g);
        v = Math.Max(v, b);
        var m = Math.Min(r, g);
        m = Math.Min(m, b);

        l = (m + v) / 2.0f;
        if (l <= 0.0)
        {
            return;
        }
        var vm = v - m;
        s = vm;
        if (s > 0.0)
        {
            s /= (l <= 0.5) ? (v + m) : (2.0 - v - m);
        }
        else
        {
            // No chroma means a gray, so the hue stays 0; this also keeps vm nonzero in the
            // divisions below.
            return;
        }
        var r2 = (v - r) / vm;
        var g2 = (v - g) / vm;
        var b2 = (v - b) / vm;

        // The channel holding the maximum picks the sector. Pure red gives 5 + 1 = 6, so h is 1;
        // yellow (1, 1, 0) gives 1 - 0 = 1, so h is 1/6.
        if (r == v)
        {
            h = (g == m ? 5.0f + b2 : 1.0f - g2);
        }
        else if (g == v)
        {
            h = (b == m ? 1.0f + r2 : 3.0f - b2);
        }
        else
        {
            h = (r == m ? 3.0f + g2 : 5.0f - r2);
        }
        h /= 6;
    }
}
