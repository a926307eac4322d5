/*
 * Builds, by recursion, every ordering of an integer array and every selection of a given size
 * from it, in index order. Results collect in one list field that each public call replaces, so a
 * list returned earlier is not changed by later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombGen
{

    List<int[]> combinations;

    void SwapTwoNumber(ref int a, ref int b)
    {
        int temp;
        temp = a;
        a = b;
        b = temp;
    }

    /// <summary>
    /// Fixes position k by swapping each candidate i into it, recursing on k+1, then swapping back
    /// so the array returns to its input order; {1,2,3} yields 6 arrays.
    /// </summary>
    void PrnPermut(int[] array, int k, int m)
    {
        if (k == m)
        {
            int[] t = new int[array.Length];
            // Stores a copy, because the later swaps keep changing the working array.
            array.CopyTo(t, 0);
            combinations.Add(t);
        }
        else
        {
            for (int i = k; i <= m; i++)
            {
                SwapTwoNumber(ref array[k], ref array[i]);
                PrnPermut(array, k + 1, m);
                SwapTwoNumber(ref array[k], ref array[i]);
            }
        }
    }


    public List<int[]> GetCombinations(int[] array)
    {
        combinations = new List<int[]>();
        // For an empty array m is -1, k never equals it and the loop never runs, so the list comes
        // back empty.
        PrnPermut(array, 0, array.Length - 1);
        return combinations;
    }


    public List<int[]> GetBundleWithLength(int[] array, int length)
    {
        combinations = new List<int[]>();
        GenBundle(array, array.Length, length);
        return combinations;
    }



    void GenBundle(int[] arr, int n, int r)
    {
        int[] data = new int[r];
        BundleUtil(arr, data, 0, n - 1, 0, r);
    }

    void BundleUtil(int[] arr, int[] data, int start, int end, int index, int r)
    {

        if (index == r)
        {
            var t = new List<int>();

            for (int j = 0; j < r; j++)
            {
                t.Add(data[j]);
            }
            combinations.Add(t.ToArray());
            return;
        }
        // The second test stops once too few elements remain to fill the open slots; with 4
        // elements and r = 2, index 0 tries i = 0..2 only.
        for (int i = start; i <= end && end - i + 1 >= r - index; i++)
        {
            data[index] = arr[i];
            BundleUtil(arr, data, i + 1, end, index + 1, r);
        }

    }

}
