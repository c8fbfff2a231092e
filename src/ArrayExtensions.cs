using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC
{
    /// <summary>
    /// Helpers for arrays, jagged matrices (T[][], row by row) and sequences.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// A jagged matrix of iRows rows of iColumns elements, all default(T).
        /// </summary>
        public static T[][] AllocateMatrix<T>(int iRows, int iColumns)
        {
            T[][] matrix = new T[iRows][];
            for (int i = 0; i < iRows; i++)
            {
                matrix[i] = new T[iColumns];
            }
            return matrix;
        }

        /// <summary>
        /// A square iSize x iSize jagged matrix.
        /// </summary>
        public static T[][] AllocateMatrix<T>(int iSize)
        {
            return AllocateMatrix<T>(iSize, iSize);
        }

        public static int RowCount<T>(this T[][] matrix)
        {
            return matrix.Length;
        }

        /// <summary>
        /// The length of the first row; 0 when there are no rows.
        /// </summary>
        public static int ColumnCount<T>(this T[][] matrix)
        {
            return matrix.Length == 0 ? 0 : matrix[0].Length;
        }

        public static int RowCount<T>(this T[,] matrix)
        {
            return matrix.GetLength(0);
        }

        public static int ColumnCount<T>(this T[,] matrix)
        {
            return matrix.GetLength(1);
        }

        /// <summary>
        /// A copy with new rows, so changing it leaves the original unchanged.
        /// </summary>
        public static T[][] Copy<T>(this T[][] matrix)
        {
            return matrix.Select(row => (T[])row.Clone()).ToArray();
        }

        /// <summary>
        /// Sets every element to value (unlike the parameterless Array.Initialize).
        /// </summary>
        public static void Initialize<T>(this T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }

        public static void Initialize<T>(this T[][] matrix, T value)
        {
            foreach (T[] row in matrix)
            {
                row.Initialize(value);
            }
        }

        public static void Initialize<T>(this T[,] matrix, T value)
        {
            for (int i = 0; i < matrix.GetLength(0); i++)
            {
                for (int j = 0; j < matrix.GetLength(1); j++)
                {
                    matrix[i, j] = value;
                }
            }
        }

        public static void InitializeZero<T>(this T[] array)
        {
            Array.Clear(array, 0, array.Length);
        }

        public static void InitializeZero<T>(this T[][] matrix)
        {
            foreach (T[] row in matrix)
            {
                row.InitializeZero();
            }
        }

        public static void InitializeZero<T>(this T[,] matrix)
        {
            Array.Clear(matrix, 0, matrix.Length);
        }

        public static void Fill2D<T>(this T[][] matrix, T value)
        {
            matrix.Initialize(value);
        }

        /// <summary>
        /// The values less their mean, so they sum to zero. The array itself is unchanged.
        /// </summary>
        public static IEnumerable<double> ZeroCenter(this double[] values)
        {
            double dMean = values.Average();
            return values.Select(d => d - dMean);
        }

        /// <summary>
        /// Sets the elements to 0, 1, ..., Length - 1.
        /// </summary>
        public static void Range(this int[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = i;
            }
        }

        /// <summary>
        /// Puts the elements in a random order (Fisher-Yates), drawing from random so that a
        /// seeded generator gives the same order again.
        /// </summary>
        public static void Shuffle<T>(this T[] array, IRandomNumberGenerator random)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = random.NextInt32(i + 1);
                T temp = array[i];
                array[i] = array[j];
                array[j] = temp;
            }
        }

        /// <summary>
        /// The index of the first element that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            int i = 0;
            foreach (T item in items)
            {
                if (match(item))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// The indexes of all elements that match, in order.
        /// </summary>
        public static IEnumerable<int> IndicesOf<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            return items.Select((item, i) => match(item) ? i : -1).Where(i => i >= 0);
        }

        /// <summary>
        /// True when both hold equal elements (Equals) in the same order, or both are null.
        /// </summary>
        public static bool Compare<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }
            return first.SequenceEqual(second);
        }
    }
}
