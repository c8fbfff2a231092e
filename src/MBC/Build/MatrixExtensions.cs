/*
 * Joins two-dimensional double arrays into a new array, either side by side or stacked, and leaves
 * both inputs unchanged. Each method checks that the shared dimension matches and throws
 * otherwise.
 */
using System;

namespace BRASATEC.MBC.Build {
  internal static class MatrixExtensions {
    /// <summary>
    /// Columns of a come first, then those of b: a 2x3 joined with a 2x2 gives a 2x5 whose columns
    /// 3 and 4 hold b.
    /// </summary>
    public static double[,] ConcatColumns(this double[,] a, double[,] b) {
      if (a.GetLength(0) != b.GetLength(0))
        throw new Exception("Cannot concatenate matrices with a different number of rows.");

      int iRows = a.GetLength(0);
      int iCols1 = a.GetLength(1);
      int iCols2 = b.GetLength(1);

      var result = new double[iRows, iCols1 + iCols2];
      for (int r = 0; r < iRows; r++) {
        for (int c = 0; c < iCols1; c++)
          result[r, c] = a[r, c];
        for (int c = 0; c < iCols2; c++)
          result[r, c + iCols1] = b[r, c];
      }

      return result;
    }

    /// <summary>
    /// Appends the vector b as one extra last column, so b needs exactly one entry per row of a.
    /// </summary>
    public static double[,] ConcatColumn(this double[,] a, double[] b) {
      if (a.GetLength(0) != b.GetLength(0))
        throw new Exception("Cannot concatenate matrices with a different number of rows.");

      int iRows = a.GetLength(0);
      int iCols = a.GetLength(1);

      var result = new double[iRows, iCols + 1];
      for (int r = 0; r < iRows; r++) {
        for (int c = 0; c < iCols; c++)
          result[r, c] = a[r, c];
        result[r, iCols] = b[r];
      }

      return result;
    }

    /// <summary>
    /// Rows of b go below those of a, offset by a's row count, so a 2x3 over a 1x3 gives a 3x3 with
    /// b in row 2.
    /// </summary>
    public static double[,] ConcatRows(this double[,] a, double[,] b) {
      if (a.GetLength(1) != b.GetLength(1))
        throw new Exception("Cannot concatenate matrices with a different number of columns.");

      int iCols = a.GetLength(1);
      int iRows1 = a.GetLength(0);
      int iRows2 = b.GetLength(0);

      var result = new double[iRows1 + iRows2, iCols];
      for (int r = 0; r < iRows1; r++) {
        for (int c = 0; c < iCols; c++)
          result[r, c] = a[r, c];
      }

      for (int r = 0; r < iRows2; r++) {
        for (int c = 0; c < iCols; c++)
          result[r + iRows1, c] = b[r, c];
      }


      return result;
    }
  }
}
