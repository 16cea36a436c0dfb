using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class Extensions {
    static System.Random rng;
    /// <summary>
    /// Returns true if two Vector3's are almost equal to each other.
    /// </summary>
    /// <param name="Diff">Find the difference between two vector3's forwards and backwards and ensures that difference is lower then the diff added.</param>
    public static bool AlmostEquals(this Vector3 first, Vector3 second, float Diff)
    {
        // This is an inclusive per-axis tolerance, not a distance check. (0,0,0) against
        // (0.1,0.1,0.1) with Diff 0.1 is true, though their distance is about 0.17.
        if (first.x >= second.x - Diff && first.x <= second.x + Diff)
            if (first.y >= second.y - Diff && first.y <= second.y + Diff)
                if (first.z >= second.z - Diff && first.z <= second.z + Diff)
                    return true;

        return false;
    }

    public static bool AlmostEquals(this Vector2 first, Vector2 second, float Diff)
    {
        if (first.x >= second.x - Diff && first.x <= second.x + Diff)
            if (first.y >= second.y - Diff && first.y <= second.y + Diff)
                    return true;

        return false;
    }

    /// <summary>
    /// Returns true if float is almost equal to the one it compares.
    /// </summary>
    /// <param name="Diff">Find the difference between two floats forwards and backwards, if that number is lower then the diff provided return true.</param>
    public static bool AlmostEquals(this float first, float second, float Diff)
    {
        if (first >= second - Diff && first <= second + Diff)
            return true;
        else
            return false;
    }

    public static T ReturnRandomElement<T>(this T[] Array, int modifier = 0)
    {
        // The modifier shifts the exclusive upper bound. With length 5 and modifier -1, indices 0
        // to 3 can be picked.
        int random = UnityEngine.Random.Range(0, Array.Length + modifier);
        return Array[random];
    }

    public static void Shuffle<T>(this IList<T> list, int seed = -1)
    {
        // A seed of zero or below gives a fresh time-based order; a positive seed repeats the same
        // order. The shared rng is replaced on every call.
        if (seed <= 0)
        {
            rng = new System.Random();
        }
        else
        {
            rng = new System.Random(seed);
        }
        int n = list.Count;
        // Fisher–Yates from the back: slot n swaps with a random k in 0..n. Lists of 0 or 1 items
        // are left unchanged.
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
