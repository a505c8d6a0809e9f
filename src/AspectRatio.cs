/*
 * Reduces a width and height to a whole-number ratio, returned as (width part, height part). Each
 * overload searches upward from a multiplier of one for the first multiple of width/height that is
 * whole to two decimal places. The bool overloads also log the result.
 */
using UnityEngine;
using System;

public static class AspectRatio
{
    public static Vector2 GetAspectRatio(int x, int y)
    {
        // y must be nonzero. For 1920x1080 the ratio is 1.777…, and multipliers 1 to 8 give 1.78,
        // 3.56 … 14.22, none of them whole. Multiplier 9 gives 16.00, so the result is (16, 9).
        float ratio = (float)x / (float)y;
        int multi = 0;
        while (true)
        {
            multi++;
            if (Math.Round(ratio * multi, 2) == Mathf.RoundToInt(ratio * multi)) break;
        }
        return new Vector2((float)Math.Round(ratio * multi, 2), multi);
    }

    public static Vector2 GetAspectRatio(Vector2 xy)
    {
        float ratio = xy.x / xy.y;
        int multi = 0;
        while (true)
        {
            multi++;
            if (Math.Round(ratio * multi, 2) == Mathf.RoundToInt(ratio * multi)) break;
        }
        return new Vector2((float)Math.Round(ratio * multi, 2), multi);
    }

    public static Vector2 GetAspectRatio(int x, int y, bool debug)
    {
        float ratio = (float)x / (float)y;
        int multi = 0;
        while (true)
        {
            multi++;
            if (Math.Round(ratio * multi, 2) == Mathf.RoundToInt(ratio * multi)) break;
        }
        if (debug) Debug.Log("Aspect ratio is " + ratio * multi + ":" + multi + " (Resolution: " + x + "x" + y + ")");
        return new Vector2((float)Math.Round(ratio * multi, 2), multi);
    }

    public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {
        float ratio = xy.x / xy.y;
        int multi = 0;
        while (true)
        {
            multi++;
            if (Math.Round(ratio * multi, 2) == Mathf.RoundToInt(ratio * multi)) break;
        }
        if (debug) Debug.Log("Aspect ratio is " + ratio * multi + ":" + multi + " (Resolution: " + xy.x + "x" + xy.y + ")");
        return new Vector2((float)Math.Round(ratio * multi, 2), multi);
    }
}
