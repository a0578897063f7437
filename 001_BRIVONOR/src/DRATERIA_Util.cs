/*
 * Static helpers that build Unity colours from 0-255 or 0-1 channels and pack a colour into one
 * integer.
 */
using UnityEngine;

public class DRATERIA_Util
{
    /// RGB 값을 설정한다.
    public static Color ColorRGB255(float r, float g, float b)
    {
        // Alpha goes in as 255 so the division leaves it at 1; (255, 128, 0) gives (1, about
        // 0.502, 0, 1).
        return new Color(r, g, b, 255.0f) / 255.0f;
    }

    /// RGB 값을 설정한다.
    public static Color ColorRGBA255(float r, float g, float b, float a)
    {
        return new Color(r, g, b, a) / 255.0f;
    }

    public static Color ColorRGB(float r, float g, float b)
    {
        return new Color(r, g, b, 1.0f);
    }
    public static Color ColorRGBA(float r, float g, float b, float a)
    {
        return new Color(r,g,b,a);
    }
    public static int Color2Int(Color color)
    {
        return Color2Int(color.r, color.g, color.b, color.a);
    }

    public static int Color2Int(float r, float g, float b, float a)
    {
        // One byte per channel with alpha highest: opaque red (1,0,0,1) packs to 0xFFFF0000, which
        // is negative as an int.
        int answer = ((int)(a * 255.0f)) << 24;
        int dvalue = ((int)(r * 255.0f)) << 16;
        int gvalue = ((int)(g * 255.0f)) << 8;
        int bvalue = ((int)(b * 255.0f));

        answer = answer | dvalue | bvalue | gvalue;

        return answer;
    }
}
