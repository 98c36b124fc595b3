// Stand-in for the HSBColor helper: a hue/saturation/brightness colour (each 0..1) turned into an RGB Color.
using UnityEngine;

public struct HSBColor
{
    float h;
    float s;
    float b;
    float a;

    public HSBColor(float h, float s, float b, float a = 1f)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public Color ToColor()
    {
        float v = Mathf.Clamp01(b);
        float sat = Mathf.Clamp01(s);
        if (sat <= 0f) return new Color(v, v, v, a);
        float hue = (h - (float)System.Math.Floor(h)) * 6f;
        int sector = (int)hue;
        float f = hue - sector;
        float p = v * (1f - sat);
        float q = v * (1f - sat * f);
        float t = v * (1f - sat * (1f - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p, a);
            case 1: return new Color(q, v, p, a);
            case 2: return new Color(p, v, t, a);
            case 3: return new Color(p, q, v, a);
            case 4: return new Color(t, p, v, a);
            default: return new Color(v, p, q, a);
        }
    }
}
