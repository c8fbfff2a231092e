/*
 * Provides dense linear algebra on rectangular double[,] and jagged double[][] matrices, plus a
 * generator of single normal draws and correlated multivariate normal draws. Most operations in
 * MatrixMath come as one double[,] overload and one double[][] overload that run the same
 * algorithm. Each matrix-valued result is a newly allocated array, and dimension mismatches end in
 * System.Exception. Cholesky yields a lower-triangular factor L with L·Lᵀ equal to a symmetric
 * positive definite input. That is the kind of matrix MultivariateNormals.DrawNormalVector
 * multiplies by a vector of independent standard normals. MultivariateNormals caches the second
 * value of each generated pair, so successive DrawNormal calls share state on the instance.
 */
namespace BRASATEC.Analysis {
    using System;

    /// <summary>
    /// These are extension methods, so calls read as a.Multiply(b) or m.Inverse(). The P-prefixed
    /// products split rows, or output columns, across Parallel.For, and each iteration writes only
    /// its own output cells.
    /// </summary>
    public static class MatrixMath {
        /// <summary>
        /// Computes the determinant by Gaussian elimination to upper-triangular form on a clone of
        /// the input, then multiplies the diagonal; each row exchange flips the sign. Example
        /// [[2,1],[4,3]]: the pivot 2 gives the factor 4/2 = 2, row 1 becomes [0,1], and the result
        /// is 2·1 = 2.
        /// </summary>
        public static double Determinant(this double[,] mtrxIn) {
            // Clone of a double[,] copies every value, so the elimination below leaves the
            // caller's matrix unchanged.
            double[,] mtrxOut = (double[,])mtrxIn.Clone();

            if (mtrxOut.RowCount() != mtrxOut.ColumnCount()) {
                throw new System.Exception(
                    "Could not invert the matrix because the matrix is not square.");
            }

            int iSize = mtrxOut.RowCount();

            double dDeterminantVal = 1.0;
            double dValB = 0.0;
            double dValC = 0.0;

            int iCounterA = 0;
            int iCounterB = 0;
            int iCounterC = 0;

            // Only the first iSize−1 columns need elimination. The last diagonal entry is just
            // multiplied in at the end, so a zero there gives 0 without the early return.
            for (iCounterA = 0; iCounterA < iSize - 1; iCounterA++) {
                // A zero pivot cannot be divided by, so later rows with a nonzero entry in this
                // column are exchanged into the pivot row. The loop keeps going after an exchange
                // and flips the sign once per exchange made.
                if (mtrxOut[iCounterA, iCounterA] == 0) {
                    for (iCounterB = iCounterA + 1; iCounterB < iSize; iCounterB++) {
                        if (mtrxOut[iCounterB, iCounterA] != 0) {
                            for (iCounterC = 0; iCounterC < iSize; iCounterC++) {
                                dValB = mtrxOut[iCounterA, iCounterC];
                                mtrxOut[iCounterA, iCounterC] =
                                    mtrxOut[iCounterB, iCounterC];
                                mtrxOut[iCounterB, iCounterC] = dValB;
                            }
                            // Swapping two rows negates the determinant.
                            dDeterminantVal *= -1.0;
                        }
                    }
                }

                // If every entry from the pivot down in this column is zero, the matrix is
                // singular and the determinant is exactly 0.
                if (mtrxOut[iCounterA, iCounterA] == 0) {
                    return 0.0;
                } else {
                    // Subtracts dValC times the pivot row from each later row so that the entry
                    // below the pivot becomes zero; this kind of row operation leaves the
                    // determinant unchanged. Columns left of iCounterA are already zero in both
                    // rows, so the inner loop starts at the pivot column.
                    for (iCounterB = iCounterA + 1; iCounterB < iSize; iCounterB++) {
                        if (mtrxOut[iCounterB, iCounterA] != 0) {
                            dValC = mtrxOut[iCounterB, iCounterA]
                                / mtrxOut[iCounterA,iCounterA];

                            for (iCounterC = iCounterA; iCounterC < iSize;
                                iCounterC++) {
                                mtrxOut[iCounterB, iCounterC] -=
                                    (dValC * mtrxOut[iCounterA, iCounterC]);
                            }
                        }
                    }
                }
            }

            // The determinant of a triangular matrix is the product of its diagonal, multiplied
            // here by the accumulated sign.
            for (iCounterA = 0; iCounterA < iSize; iCounterA++) {
                dDeterminantVal *= mtrxOut[iCounterA, iCounterA];
            }


            return dDeterminantVal;
        }

        /// <summary>
        /// Runs the same elimination as the double[,] overload on a jagged array. Squareness is
        /// judged from the outer length and the length of row 0 only.
        /// </summary>
        public static double Determinant(this double[][] mtrxIn) {
            double[][] mtrxOut = mtrxIn.Copy();

            if (mtrxOut.Length != mtrxOut[0].Length) {
                throw new System.Exception(
                    "Could not invert the matrix because the matrix is not square.");
            }

            int iSize = mtrxOut.Length;

            double dDeterminantVal = 1.0;
            double dValB = 0.0;
            double dValC = 0.0;

            int iCounterA = 0;
            int iCounterB = 0;
            int iCounterC = 0;

            for (iCounterA = 0; iCounterA < iSize - 1; iCounterA++) {
                if (mtrxOut[iCounterA][iCounterA] == 0) {
                    for (iCounterB = iCounterA + 1; iCounterB < iSize; iCounterB++) {
                        if (mtrxOut[iCounterB][iCounterA] != 0) {
                            for (iCounterC = 0; iCounterC < iSize; iCounterC++) {
                                dValB = mtrxOut[iCounterA][iCounterC];
                                mtrxOut[iCounterA][iCounterC] =
                                    mtrxOut[iCounterB][iCounterC];
                                mtrxOut[iCounterB][iCounterC] = dValB;
                            }
                            dDeterminantVal *= -1.0;
                        }
                    }
                }

                if (mtrxOut[iCounterA][iCounterA] == 0) {
                    return 0.0;
                } else {
                    for (iCounterB = iCounterA + 1; iCounterB < iSize; iCounterB++) {
                        if (mtrxOut[iCounterB][iCounterA] != 0) {
                            dValC = mtrxOut[iCounterB][iCounterA]
                                / mtrxOut[iCounterA][iCounterA];

                            for (iCounterC = iCounterA; iCounterC < iSize;
                                iCounterC++) {
                                mtrxOut[iCounterB][iCounterC] -=
                                    (dValC * mtrxOut[iCounterA][iCounterC]);
                            }
                        }
                    }
                }
            }

            for (iCounterA = 0; iCounterA < iSize; iCounterA++) {
                dDeterminantVal *= mtrxOut[iCounterA][iCounterA];
            }


            return dDeterminantVal;
        }

        /// <summary>
        /// Gauss–Jordan inversion: the row operations that reduce a clone of the input to the
        /// identity are also applied to an identity matrix, which then holds the inverse. Example
        /// [[2,0],[0,4]]: row 0 is divided by 2 and row 1 by 4, nothing else changes, and the
        /// result is [[0.5,0],[0,0.25]].
        /// </summary>
        public static double[,] Inverse(this double[,] mtrxIn) {
            double[,] mtrxOut = (double[,])mtrxIn.Clone();

            if (mtrxOut.RowCount() != mtrxOut.ColumnCount()) {
                throw new System.Exception(
                    "Could not invert the matrix because the matrix is not square.");
            }

            int iSize = mtrxOut.RowCount();
            int iRowCounter = 0;
            int iColCounter = 0;
            int iCounter = 0;
            // A new double[,] starts all zero, so setting the diagonal is enough to form the
            // identity.
            double[,] mtrxIdentity = new double[iSize, iSize];

            for (iRowCounter = 0; iRowCounter < iSize; iRowCounter++) {
                mtrxIdentity[iRowCounter, iRowCounter] = 1.0;
            }

            double dPivotValue = 0.0;
            double dPivotCoef = 0.0;

            // Rows are taken as pivots in order. After earlier steps the diagonal holds the
            // current, already-updated value, not the input's.
            for (iRowCounter = 0; iRowCounter < iSize; iRowCounter++) {
                dPivotValue = mtrxOut[iRowCounter, iRowCounter];
                // No rows are exchanged here, so an exact zero on the current diagonal throws and
                // ends the inversion.
                if (dPivotValue == 0) {
                    throw new Exception(
                        "Could not invert the matrix because a value of zero "
                        + "was found in the diagonal.  There may not be "
                        + "variation in one or more independent variables.");
                }

                // Normalize the pivot row
                for (iColCounter = 0; iColCounter < iSize; iColCounter++) {
                    // After this the pivot equals 1, which lets each other row be cleared using
                    // its own entry as the coefficient.
                    mtrxOut[iRowCounter, iColCounter] /= dPivotValue;
                    mtrxIdentity[iRowCounter, iColCounter] /= dPivotValue;
                }

                // Pivot on each off-diagonal value in the pivot column
                for (iCounter = 0; iCounter < iSize; iCounter++) {
                    if (iCounter != iRowCounter) {
                        // dPivotCoef is read before the row changes. Subtracting it times the
                        // normalized pivot row zeroes column iRowCounter in that row, and the
                        // identity side gets the same operation so both halves stay in step.
                        dPivotCoef = mtrxOut[iCounter, iRowCounter];
                        for (iColCounter = 0; iColCounter < iSize; iColCounter++) {
                            mtrxOut[iCounter, iColCounter] -=
                                (dPivotCoef * mtrxOut[iRowCounter, iColCounter]);
                            mtrxIdentity[iCounter, iColCounter] -=
                                (dPivotCoef * mtrxIdentity[iRowCounter, iColCounter]);
                        }
                    }
                }
            }
            return mtrxIdentity;
        }

        /// <summary>
        /// Jagged counterpart of the double[,] Inverse, using AllocateMatrix for the result;
        /// squareness is checked against row 0 only.
        /// </summary>
        public static double[][] Inverse(this double[][] mtrxIn) {
            double[][] mtrxOut = mtrxIn.Copy();

            if (mtrxOut.Length != mtrxOut[0].Length) {
                throw new System.Exception(
                    "Could not invert the matrix because the matrix is not square.");
            }

            int iSize = mtrxOut.Length;
            int iRowCounter = 0;
            int iColCounter = 0;
            int iCounter = 0;
            // Only the diagonal is set below, so the code relies on the allocated matrix starting
            // with zeros elsewhere.
            double[][] mtrxIdentity = ArrayExtensions.AllocateMatrix<double>(iSize);

            for (iRowCounter = 0; iRowCounter < iSize; iRowCounter++) {
                mtrxIdentity[iRowCounter][iRowCounter] = 1.0;
            }

            double dPivotValue = 0.0;
            double dPivotCoef = 0.0;

            for (iRowCounter = 0; iRowCounter < iSize; iRowCounter++) {
                dPivotValue = mtrxOut[iRowCounter][iRowCounter];
                if (dPivotValue == 0) {
                    throw new Exception(
                        "Could not invert the matrix because a value of zero "
                        + "was found in the diagonal.  There may not be "
                        + "variation in one or more independent variables.");
                }

                // Normalize the pivot row
                for (iColCounter = 0; iColCounter < iSize; iColCounter++) {
                    mtrxOut[iRowCounter][iColCounter] /= dPivotValue;
                    mtrxIdentity[iRowCounter][iColCounter] /= dPivotValue;
                }

                // Pivot on each off-diagonal value in the pivot column
                for (iCounter = 0; iCounter < iSize; iCounter++) {
                    if (iCounter != iRowCounter) {
                        dPivotCoef = mtrxOut[iCounter][iRowCounter];
                        for (iColCounter = 0; iColCounter < iSize; iColCounter++) {
                            mtrxOut[iCounter][iColCounter] -=
                                (dPivotCoef * mtrxOut[iRowCounter][iColCounter]);
                            mtrxIdentity[iCounter][iColCounter] -=
                                (dPivotCoef * mtrxIdentity[iRowCounter][iColCounter]);
                        }
                    }
                }
            }
            return mtrxIdentity;
        }

        /// <summary>
        /// Standard product: each output cell is the dot product of row r of A with column c of B
        /// over the shared dimension. For example, a 2×3 times a 3×4 yields a 2×4.
        /// </summary>
        public static double[,] Multiply(this double[,] mtrxA, double[,] mtrxB) {
            // Only the inner dimensions are compared; the result shape comes from the outer ones.
            if (mtrxA.ColumnCount() != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[,] mtrxOut = new double[iNumRows, iNumCols];
            double dSum = 0.0;

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    dSum = 0.0;
                    for (int m = 0; m < iNumCommon; m++) {
                        dSum += mtrxA[r, m] * mtrxB[m, c];
                    }
                    // The output is freshly allocated at zero, so += stores dSum as is.
                    mtrxOut[r, c] += dSum;
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Caches row r of A in adRowOfA, so the inner loop indexes one row array instead of going
        /// through the outer array each time.
        /// </summary>
        public static double[][] Multiply(this double[][] mtrxA, double[][] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[][] mtrxOut = ArrayExtensions.AllocateMatrix<double>(iNumRows, iNumCols);
            double dSum = 0.0;
            double[] adRowOfA = null;

            for (int r = 0; r < iNumRows; r++) {
                adRowOfA = mtrxA[r];
                for (int c = 0; c < iNumCols; c++) {
                    dSum = 0.0;
                    for (int m = 0; m < iNumCommon; m++) {
                        dSum += adRowOfA[m] * mtrxB[m][c];
                    }
                    mtrxOut[r][c] += dSum;
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Matrix times column vector: the result has one entry per row of A, and each entry is the
        /// dot product of that row with mtrxB.
        /// </summary>
        public static double[] Multiply(this double[,] mtrxA, double[] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.Length) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();

            double[] mtrxOut = new double[iNumRows];
            double dSum = 0.0;

            for (int r = 0; r < iNumRows; r++) {
                dSum = 0.0;
                for (int c = 0; c < iNumCommon; c++) {
                    dSum += mtrxA[r, c] * mtrxB[c];
                }
                mtrxOut[r] += dSum;
            }

            return mtrxOut;
        }

        /// <summary>
        /// Same as the double[,] version, with row r of A held in adMtrxCache for the inner loop.
        /// </summary>
        public static double[] Multiply(this double[][] mtrxA, double[] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.Length) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();

            double[] mtrxOut = new double[iNumRows];
            double dSum = 0.0;
            double[] adMtrxCache;

            for (int r = 0; r < iNumRows; r++) {
                dSum = 0.0;
                adMtrxCache = mtrxA[r];
                for (int c = 0; c < iNumCommon; c++) {
                    dSum += adMtrxCache[c] * mtrxB[c];
                }
                mtrxOut[r] += dSum;
            }

            return mtrxOut;
        }

        /// <summary>
        /// Row vector times matrix: entry c sums mtrxA[r]·B[r,c] over all rows r, so the result has
        /// one entry per column of B. Example [1,2] times [[3,4],[5,6]] gives [1·3+2·5, 1·4+2·6] =
        /// [13,16].
        /// </summary>
        public static double[] Multiply(this double[] mtrxA, double[,] mtrxB) {
            if (mtrxA.Length != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();

            double[] mtrxOut = new double[iNumCols];

            for (int c = 0; c < iNumCols; c++) {
                for (int r = 0; r < iNumCommon; r++) {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r, c];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Jagged form of the row-vector product, with the same length check against B's row count.
        /// </summary>
        public static double[] Multiply(this double[] mtrxA, double[][] mtrxB) {
            if (mtrxA.Length != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();

            double[] mtrxOut = new double[iNumCols];

            for (int c = 0; c < iNumCols; c++) {
                for (int r = 0; r < iNumCommon; r++) {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r][c];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Parallel version of Multiply: each Parallel.For iteration owns one output row, and dSum
        /// is declared inside the lambda, so no two iterations write the same variable or cell.
        /// </summary>
        public static double[,] PMultiply(this double[,] mtrxA, double[,] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[,] mtrxOut = new double[iNumRows, iNumCols];

            // Parallel.For returns only after every row is finished, so mtrxOut is complete when
            // it is returned.
            System.Threading.Tasks.Parallel.For(0, iNumRows, r => {
                double dSum = 0.0;
                for (int c = 0; c < iNumCols; c++) {
                    dSum = 0.0;
                    for (int m = 0; m < iNumCommon; m++) {
                        dSum += mtrxA[r, m] * mtrxB[m, c];
                    }
                    mtrxOut[r, c] += dSum;
                }
            });

            return mtrxOut;
        }

        /// <summary>
        /// Uses the same row-per-iteration split as the double[,] PMultiply, on jagged arrays.
        /// </summary>
        public static double[][] PMultiply(this double[][] mtrxA, double[][] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[][] mtrxOut = ArrayExtensions.AllocateMatrix<double>(iNumRows, iNumCols);

            System.Threading.Tasks.Parallel.For(0, iNumRows, r => {
                double dSum = 0.0;
                for (int c = 0; c < iNumCols; c++) {
                    dSum = 0.0;
                    for (int m = 0; m < iNumCommon; m++) {
                        dSum += mtrxA[r][m] * mtrxB[m][c];
                    }
                    mtrxOut[r][c] += dSum;
                }
            });

            return mtrxOut;
        }

        /// <summary>
        /// Each iteration computes one entry of the result vector from one row of A.
        /// </summary>
        public static double[] PMultiply(this double[,] mtrxA, double[] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.Length) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();

            double[] mtrxOut = new double[iNumRows];

            System.Threading.Tasks.Parallel.For(0, iNumRows, r => {
                double dSum = 0.0;
                for (int c = 0; c < iNumCommon; c++) {
                    dSum += mtrxA[r, c] * mtrxB[c];
                }
                mtrxOut[r] += dSum;
            });

            return mtrxOut;
        }

        /// <summary>
        /// Jagged matrix-times-vector with one result entry per iteration.
        /// </summary>
        public static double[] PMultiply(this double[][] mtrxA, double[] mtrxB) {
            if (mtrxA.ColumnCount() != mtrxB.Length) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();

            double[] mtrxOut = new double[iNumRows];

            System.Threading.Tasks.Parallel.For(0, iNumRows, r => {
                double dSum = 0.0;
                for (int c = 0; c < iNumCommon; c++) {
                    dSum += mtrxA[r][c] * mtrxB[c];
                }
                mtrxOut[r] += dSum;
            });

            return mtrxOut;
        }

        /// <summary>
        /// Splits the work by output column instead of by row. Each iteration accumulates only into
        /// its own mtrxOut[c], which is why the += needs no locking.
        /// </summary>
        public static double[] PMultiply(this double[] mtrxA, double[,] mtrxB) {
            if (mtrxA.Length != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();

            double[] mtrxOut = new double[iNumCols];

            System.Threading.Tasks.Parallel.For(0, iNumCols, c => {
                for (int r = 0; r < iNumCommon; r++) {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r, c];
                }
            });

            return mtrxOut;
        }

        /// <summary>
        /// Jagged form of the column-split row-vector product.
        /// </summary>
        public static double[] PMultiply(this double[] mtrxA, double[][] mtrxB) {
            if (mtrxA.Length != mtrxB.RowCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();

            double[] mtrxOut = new double[iNumCols];

            System.Threading.Tasks.Parallel.For(0, iNumCols, c => {
                for (int r = 0; r < iNumCommon; r++) {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r][c];
                }
            });

            return mtrxOut;
        }

        /// <summary>
        /// The output swaps the input's dimensions: a 2×3 matrix gives a 3×2 matrix whose [r,c] is
        /// the input's [c,r].
        /// </summary>
        public static double[,] Transpose(this double[,] mtrx) {
            int iNumRows = mtrx.ColumnCount();
            int iNumCols = mtrx.RowCount();
            double[,] mtrxOut = new double[iNumRows, iNumCols];

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    mtrxOut[r, c] = mtrx[c, r];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Jagged transpose; the result is allocated with the input's column count as its row
        /// count.
        /// </summary>
        public static double[][] Transpose(this double[][] mtrx) {
            int iNumRows = mtrx.ColumnCount();
            int iNumCols = mtrx.RowCount();
            double[][] mtrxOut = ArrayExtensions.AllocateMatrix<double>(iNumRows, iNumCols);

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    mtrxOut[r][c] = mtrx[c][r];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Kronecker product: the output is (rowsA·rowsB) × (colsA·colsB), and block (r,c) equals
        /// A[r,c]·B. Example: with A 2×2 and B 3×3 the output is 6×6, and A[1,0] scales B into rows
        /// 3–5, columns 0–2.
        /// </summary>
        public static double[,] Kronecker(this double[,] mtrxA, double[,] mtrxB) {
            int iA_RowCounnt = mtrxA.RowCount();
            int iA_ColumnCounnt = mtrxA.ColumnCount();
            int iB_RowCounnt = mtrxB.RowCount();
            int iB_ColumnCounnt = mtrxB.ColumnCount();
            double dValA = 0.0;

            int iColCounter = 0;
            int iRowCounter = 0;
            int iStartCol = 0;
            int iStartRow = 0;

            double[,] mtrxOut = new double[iA_RowCounnt * iB_RowCounnt,
                iA_ColumnCounnt * iB_ColumnCounnt];

            for (int r = 0; r < iA_RowCounnt; r++) {
                for (int c = 0; c < iA_ColumnCounnt; c++) {
                    dValA = mtrxA[r, c];
                    // iStartRow marks the block's top row and is incremented after each row of B,
                    // so it walks down through the rows of the block.
                    iStartRow = r * iB_RowCounnt;
                    iStartCol = c * iB_ColumnCounnt;

                    for (iRowCounter = 0; iRowCounter < iB_RowCounnt;
                        iRowCounter++) {
                        for (iColCounter = 0; iColCounter < iB_ColumnCounnt;
                            iColCounter++) {
                            mtrxOut[iStartRow, iStartCol + iColCounter] +=
                                (dValA * mtrxB[iRowCounter, iColCounter]);
                        }
                        iStartRow++;
                    }
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Jagged Kronecker product, filling the blocks in the same way as the double[,] overload.
        /// </summary>
        public static double[][] Kronecker(this double[][] mtrxA, double[][] mtrxB) {
            int iA_RowCounnt = mtrxA.RowCount();
            int iA_ColumnCounnt = mtrxA.ColumnCount();
            int iB_RowCounnt = mtrxB.RowCount();
            int iB_ColumnCounnt = mtrxB.ColumnCount();
            double dValA = 0.0;

            int iColCounter = 0;
            int iRowCounter = 0;
            int iStartCol = 0;
            int iStartRow = 0;

            double[][] mtrxOut = ArrayExtensions.AllocateMatrix<double>(iA_RowCounnt * iB_RowCounnt,
                iA_ColumnCounnt * iB_ColumnCounnt);

            for (int r = 0; r < iA_RowCounnt; r++) {
                for (int c = 0; c < iA_ColumnCounnt; c++) {
                    dValA = mtrxA[r][c];
                    iStartRow = r * iB_RowCounnt;
                    iStartCol = c * iB_ColumnCounnt;

                    for (iRowCounter = 0; iRowCounter < iB_RowCounnt;
                        iRowCounter++) {
                        for (iColCounter = 0; iColCounter < iB_ColumnCounnt;
                            iColCounter++) {
                            mtrxOut[iStartRow][iStartCol + iColCounter] +=
                                (dValA * mtrxB[iRowCounter][iColCounter]);
                        }
                        iStartRow++;
                    }
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Vector form: the result has a·b entries, and segment r, starting at r·b, is mtrxA[r]
        /// times mtrxB. Example [1,2] with [3,4] gives [3,4,6,8].
        /// </summary>
        public static double[] Kronecker(this double[] mtrxA, double[] mtrxB) {
            int iA_RowCounnt = mtrxA.Length;
            int iB_ColumnCounnt = mtrxB.Length;
            double dValA = 0.0;

            int iColCounter = 0;
            int iStartCol = 0;

            double[] mtrxOut = new double[iA_RowCounnt * iB_ColumnCounnt];

            for (int r = 0; r < iA_RowCounnt; r++) {
                dValA = mtrxA[r];
                iStartCol = r * iB_ColumnCounnt;

                for (iColCounter = 0; iColCounter < iB_ColumnCounnt;
                    iColCounter++) {
                    mtrxOut[iStartCol + iColCounter] +=
                        (dValA * mtrxB[iColCounter]);
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Element-wise sum computed on a clone of A; both dimensions must match or it throws.
        /// </summary>
        public static double[,] Add(this double[,] mtrxA, double[,] mtrxB) {
            if (mtrxA.RowCount() != mtrxB.RowCount()
                || mtrxA.ColumnCount() != mtrxB.ColumnCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            double[,] mtrxOut = (double[,])mtrxA.Clone();
            int iNumRows = mtrxOut.RowCount();
            int iNumCols = mtrxOut.ColumnCount();

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    mtrxOut[r, c] += mtrxB[r, c];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Jagged element-wise sum, written into mtrxA.Copy().
        /// </summary>
        public static double[][] Add(this double[][] mtrxA, double[][] mtrxB) {
            if (mtrxA.RowCount() != mtrxB.RowCount()
                || mtrxA.ColumnCount() != mtrxB.ColumnCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            double[][] mtrxOut = mtrxA.Copy();
            int iNumRows = mtrxOut.RowCount();
            int iNumCols = mtrxOut.ColumnCount();

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    mtrxOut[r][c] += mtrxB[r][c];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Element-wise difference A − B, computed on a clone of A.
        /// </summary>
        public static double[,] Subtract(this double[,] mtrxA, double[,] mtrxB) {
            if (mtrxA.RowCount() != mtrxB.RowCount()
                || mtrxA.ColumnCount() != mtrxB.ColumnCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            double[,] mtrxOut = (double[,])mtrxA.Clone();
            int iNumRows = mtrxOut.RowCount();
            int iNumCols = mtrxOut.ColumnCount();

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    mtrxOut[r, c] -= mtrxB[r, c];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Jagged element-wise difference, written into mtrxA.Copy().
        /// </summary>
        public static double[][] Subtract(this double[][] mtrxA, double[][] mtrxB) {
            if (mtrxA.RowCount() != mtrxB.RowCount()
                || mtrxA.ColumnCount() != mtrxB.ColumnCount()) {
                throw new System.Exception(
                    "The dimensions of the matrices are not compatible");
            }

            double[][] mtrxOut = mtrxA.Copy();
            int iNumRows = mtrxOut.RowCount();
            int iNumCols = mtrxOut.ColumnCount();

            for (int r = 0; r < iNumRows; r++) {
                for (int c = 0; c < iNumCols; c++) {
                    mtrxOut[r][c] -= mtrxB[r][c];
                }
            }

            return mtrxOut;
        }


        /// <summary>
        /// Outer-product Cholesky: for each k, column k of L is column k of the working matrix from
        /// row k down, divided by the square root of its diagonal. Then L_k·L_kᵀ is subtracted from
        /// the working matrix. For symmetric positive definite input, L is lower-triangular with
        /// L·Lᵀ equal to the input. Example [[4,2],[2,5]]: k=0 gives L column [2,1] and leaves
        /// [[0,0],[0,4]]; k=1 gives L[1,1]=2, so L=[[2,0],[1,2]].
        /// </summary>
        public static double[,] Cholesky(this double[,] mtrxIn) {
            double[,] mtrxOut = (double[,])mtrxIn.Clone();
            // The size comes from the row count alone; there is no squareness check.
            int iDimension = mtrxOut.RowCount();
            double[,] mtrxL = new double[iDimension, iDimension];
            int iRowCounter = 0;
            int iColCounter = 0;
            double dValue = 0.0;
            double dValue2 = 0.0;

            for (int k = 0; k < iDimension; k++) {
                dValue = mtrxOut[k, k];
                // A diagonal that is zero or negative scales by 0. Column k of L then stays zero,
                // and the subtraction below leaves the working matrix unchanged for that step
                // instead of taking the root of a negative.
                if (dValue > 0) {
                    dValue = 1.0 / Math.Sqrt(dValue);
                } else {
                    dValue = 0.0;
                }

                // Rows above k keep the zero from allocation, which is what makes L
                // lower-triangular.
                for (iRowCounter = k; iRowCounter < iDimension; iRowCounter++) {
                    mtrxL[iRowCounter, k] = mtrxOut[iRowCounter, k] * dValue;
                }

                // The rank-one update runs over all rows and columns, but the entries of L above
                // row k in column k are zero, so only the lower-right block actually changes.
                for (iRowCounter = 0; iRowCounter < iDimension; iRowCounter++) {
                    dValue2 = mtrxL[iRowCounter, k];
                    for (iColCounter = 0; iColCounter < iDimension; iColCounter++) {
                        mtrxOut[iRowCounter, iColCounter] -=
                            dValue2 * mtrxL[iColCounter, k];
                    }
                }
            }

            return mtrxL;
        }

        /// <summary>
        /// Jagged Cholesky with the same outer-product steps and the same handling of non-positive
        /// diagonals.
        /// </summary>
        public static double[][] Cholesky(this double[][] mtrxIn) {
            double[][] mtrxOut = mtrxIn.Copy();
            int iDimension = mtrxOut.RowCount();
            double[][] mtrxL = ArrayExtensions.AllocateMatrix<double>(iDimension);
            int iRowCounter = 0;
            int iColCounter = 0;
            double dValue = 0.0;
            double dValue2 = 0.0;

            for (int k = 0; k < iDimension; k++) {
                dValue = mtrxOut[k][k];
                if (dValue > 0) {
                    dValue = 1.0 / Math.Sqrt(dValue);
                } else {
                    dValue = 0.0;
                }

                for (iRowCounter = k; iRowCounter < iDimension; iRowCounter++) {
                    mtrxL[iRowCounter][k] = mtrxOut[iRowCounter][k] * dValue;
                }

                for (iRowCounter = 0; iRowCounter < iDimension; iRowCounter++) {
                    dValue2 = mtrxL[iRowCounter][k];
                    for (iColCounter = 0; iColCounter < iDimension; iColCounter++) {
                        mtrxOut[iRowCounter][iColCounter] -=
                            dValue2 * mtrxL[iColCounter][k];
                    }
                }
            }

            return mtrxL;
        }
    }

    /// <summary>
    /// This is Box-Muller method
    /// </summary>
    public class MultivariateNormals {
        /// <summary>
        /// Source of the values fed to the polar rejection step in DrawNormal.
        /// </summary>
        private BRASATEC.Data.IRandomNumberGenerator oRandGen;

        /// <summary>
        /// Working pair of coordinates. Between calls, m_dNormal1 holds the cached second normal
        /// whenever m_bNextNormalReady is true.
        /// </summary>
        private double m_dNormal1;
        private double m_dNormal2;

        /// <summary>
        /// True when m_dNormal1 holds an unused normal; it alternates on every DrawNormal call.
        /// </summary>
        private bool m_bNextNormalReady;
        /// <summary>
        /// Standard normal draws from the most recent DrawNormalVector call, replaced on every
        /// call.
        /// </summary>
        private double[] m_adDraws;

        /// <summary>
        /// Starts with no cached value, so the first DrawNormal generates a fresh pair.
        /// </summary>
        public MultivariateNormals(BRASATEC.Data.IRandomNumberGenerator rand) {
            oRandGen = rand;
            m_dNormal1 = 0.0;
            m_dNormal2 = 0.0;
            m_bNextNormalReady = false;
        }

        /// <summary>
        /// Generates standard normals two at a time by the polar rejection form. Each
        /// NextDouble(1.0) value x is mapped to 2x − 1, pairs whose squared radius s falls outside
        /// (0,1) are rejected, and both coordinates are scaled by sqrt(−2·ln s / s). With uniform
        /// inputs the two results are independent standard normals. Example: s = 0.25 gives a scale
        /// of sqrt(2·1.386/0.25) ≈ 3.33.
        /// </summary>
        public double DrawNormal() {
            double dRadius = 0.0;
            if (!m_bNextNormalReady) {
                do {
                    m_dNormal1 = 2.0 * oRandGen.NextDouble(1.0) - 1.0;
                    m_dNormal2 = 2.0 * oRandGen.NextDouble(1.0) - 1.0;
                    dRadius = m_dNormal1 * m_dNormal1 + m_dNormal2 * m_dNormal2;
                } while (dRadius >= 1.0 || dRadius <= 0.0);

                double r = Math.Sqrt(-2.0 * Math.Log(dRadius) / dRadius);
                m_dNormal1 *= r;
                // The scaled second coordinate is returned now, and the scaled first one is kept
                // for the next call.
                m_bNextNormalReady = true;
                return m_dNormal2 * r;
            } else {
                // The second call of each pair returns the cached value and clears the flag, so
                // the call after it generates a new pair.
                m_bNextNormalReady = false;
                return m_dNormal1;
            }
        }

        /// <summary>
        /// Shifts and scales a standard normal, using the square root of dVariance as the standard
        /// deviation. Example: mean 10, variance 4 and a standard draw of 1.5 give 1.5·2 + 10 = 13.
        /// </summary>
        public double DrawNormal(double dMean, double dVariance) {
            return DrawNormal() * Math.Sqrt(dVariance) + dMean;
        }

        /// <summary>
        /// Draws adVector.Length independent standard normals z and writes M·z into adVector, where
        /// M is aadCovariances. The result has covariance M·Mᵀ, so passing the Cholesky factor of a
        /// covariance matrix Σ yields covariance Σ. M must be at least that size in both
        /// dimensions, and the existing contents of adVector are discarded.
        /// </summary>
        public void DrawNormalVector(ref double[] adVector,
            double[,] aadCovariances) {
            int iDimension = adVector.Length;
            m_adDraws = new double[iDimension];

            for (int i = 0; i < iDimension; i++) {
                m_adDraws[i] = this.DrawNormal();
            }

            // The loop below accumulates with +=, so adVector has to start from zero here.
            adVector.InitializeZero();

            for (int i = 0; i < iDimension; i++) {
                for (int j = 0; j < iDimension; j++) {
                    adVector[i] += aadCovariances[i, j] * m_adDraws[j];
                }
            }
        }

        /// <summary>
        /// Jagged-matrix form of the zero-mean draw; it likewise replaces m_adDraws and consumes
        /// adVector.Length normals.
        /// </summary>
        public void DrawNormalVector(ref double[] adVector,
            double[][] aadCovariances) {
            int iDimension = adVector.Length;
            m_adDraws = new double[iDimension];

            for (int i = 0; i < iDimension; i++) {
                m_adDraws[i] = this.DrawNormal();
            }

            adVector.InitializeZero();

            for (int i = 0; i < iDimension; i++) {
                for (int j = 0; j < iDimension; j++) {
                    adVector[i] += aadCovariances[i][j] * m_adDraws[j];
                }
            }
        }

        /// <summary>
        /// Works like the zero-mean form, but the result starts from adMeans, giving adMeans + M·z.
        /// </summary>
        public void DrawNormalVector(ref double[] adVector, double[] adMeans,
            double[,] aadCovariances) {
            int iDimension = adVector.Length;
            m_adDraws = new double[iDimension];

            for (int i = 0; i < iDimension; i++) {
                m_adDraws[i] = this.DrawNormal();
            }

            // Array.CopyTo throws if adMeans is longer than adVector.
            adMeans.CopyTo(adVector, 0);

            for (int i = 0; i < iDimension; i++) {
                for (int j = 0; j < iDimension; j++) {
                    adVector[i] += aadCovariances[i, j] * m_adDraws[j];
                }
            }
        }

        /// <summary>
        /// Jagged-matrix form of the draw with means, producing adMeans + M·z in adVector.
        /// </summary>
        public void DrawNormalVector(ref double[] adVector, double[] adMeans,
            double[][] aadCovariances) {
            int iDimension = adVector.Length;
            m_adDraws = new double[iDimension];

            for (int i = 0; i < iDimension; i++) {
                m_adDraws[i] = this.DrawNormal();
            }

            adMeans.CopyTo(adVector, 0);

            for (int i = 0; i < iDimension; i++) {
                for (int j = 0; j < iDimension; j++) {
                    adVector[i] += aadCovariances[i][j] * m_adDraws[j];
                }
            }
        }
    }
}
