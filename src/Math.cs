/*
 * Two static helpers: an inclusive range test, where value equal to min or max counts as inside,
 * and a generic swap of two variables by reference.
 */
using UnityEngine;

public class Math
{
    public static bool IsInRange (float min, float max, float value)
    {
        if (value >= min && value <= max) {
            return true;
        } else {
            return false;
        }
    }

    public static void Swap<T> (ref T a, ref T b)
    {
        T temp = a;
        a = b;
        b = temp;
    }
}
