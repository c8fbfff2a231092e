using System;
using System.Collections.Generic;

namespace BRASATEC.Data
{
    /// <summary>
    /// Provides an interface for coding categorical independent variables in a Multinominal Logit model.
    /// </summary>
    public static class VariableCoder
    {
        #region MNL Coding

        /// <summary>
        /// Effects coding.
        /// </summary>
        /// <param name="iNumVariables">The number of variables.</param>
        /// <param name="iVar">The variable index.</param>
        /// <returns>The coded variable as an array of Int32.</returns>
        public static IEnumerable<int> Effects(int iNumVariables, int iVar)
        {
            // iVar is a zero-based category index in [0, iNumVariables).
            if (iVar < 0 || iVar >= iNumVariables)
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");

            // One column fewer than the category count; the last category is the reference.
            int[] aiRetVal = new int[iNumVariables - 1];

            // Example with 4 categories: 0 gives [1,0,0], 2 gives [0,0,1], and 3 (the reference)
            // gives [-1,-1,-1].
            if (iVar < iNumVariables - 1)
                aiRetVal[iVar] = 1;
            else
            {
                for (int i = 0; i < iNumVariables - 1; ++i)
                    aiRetVal[i] = -1;
            }
            return aiRetVal;
        }

        /// <summary>
        /// Dummy "tail" variable coding.
        /// </summary>
        /// <param name="iNumVariables">The number of variables.</param>
        /// <param name="iVar">The variable index.</param>
        /// <returns>The coded variable as an array of Int32.</returns>
        public static IEnumerable<int> DummyTail(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");

            // The last category is the reference and is all zeroes, e.g. 4 categories with index 3
            // give [0,0,0].
            int[] aiRetVal = new int[iNumVariables - 1];

            if (iVar < iNumVariables - 1)
                aiRetVal[iVar] = 1;

            return aiRetVal;
        }

        /// <summary>
        /// Dummy "head" variable coding.
        /// </summary>
        /// <param name="iNumVariables">The number of variables.</param>
        /// <param name="iVar">The variable index.</param>
        /// <returns>The coded variable as an array of Int32.</returns>
        public static IEnumerable<int> DummyHead(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");

            int[] aiRetVal = new int[iNumVariables - 1];

            // The first category is the reference and is all zeroes; the others shift down one
            // column, e.g. 4 categories with index 2 give [0,1,0].
            if (iVar > 0)
                aiRetVal[iVar - 1] = 1;

            return aiRetVal;
        }

        /// <summary>
        /// Dummy full coding.
        /// </summary>
        /// <param name="iNumVariables">The number of variables.</param>
        /// <param name="iVar">The variable index.</param>
        /// <returns>The coded variable as an array of Int32.</returns>
        public static IEnumerable<int> DummyFull(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");

            // One column per category, with no reference level, e.g. 3 categories with index 1
            // give [0,1,0].
            int[] aiRetVal = new int[iNumVariables];
            aiRetVal[iVar] = 1;

            return aiRetVal;
        }

        /// <summary>
        /// Dummy full coding for non-integer categories.
        /// </summary>
        /// <param name="varcount">Number of categories</param>
        /// <param name="code">Category code.</param>
        /// <param name="extrapolationerror">Signals whether to throw an exception if the code is outside the allowed range.</param>
        public static IEnumerable<double> DummyFull(int varcount, double code, bool extrapolationerror = true)
        {
            // Unlike the integer overloads, codes here are one-based in [1, varcount], and the
            // weight is split linearly between the two neighbouring levels.
            var varvals = new double[varcount];
            if (code < 1 || code > varcount)
            {
                if (extrapolationerror)
                {
                    throw new ArgumentOutOfRangeException(string.Format("The extrapolated code ({0}) is not allowed.", code));
                }
                else
                {
                    // Out of range with errors suppressed, the result is all zeroes.
                    return varvals;
                }
            }

            // Compares with the smallest positive double, not zero; every code that passed the
            // range check is at least 1, so this branch always runs.
            if (code != double.Epsilon) // zero
            {
                var fbelow = Convert.ToInt32(Math.Floor(code));
                var fabove = Convert.ToInt32(Math.Ceiling(code));
                // Example: code 2.25 gives floor 2, ceiling 3 and fraction 0.25, so slot 1 holds
                // 0.75 and slot 2 holds 0.25.
                var relativedist = code % 1; 

                // the below and above scores should be 0 in relative proportion of their distance to the code

                // the below category is not at zero.
                if (fbelow > 0)
                {
                    varvals[fbelow - 1] = (1 - relativedist);                        
                }

                // For a whole-number code floor equals ceiling, so only the floor slot is set to
                // 1.
                if (fbelow < fabove)
                {
                    varvals[fabove - 1] = relativedist;
                }
            }

            // otherwise all zeroes. Position is at the zero level.
            return varvals;
        }

        /// <summary>
        /// Code a variable.
        /// </summary>
        /// <param name="coding">The coding method to use.</param>
        /// <param name="categarycount">The number of MNL categories.</param>
        /// <param name="category">The category.</param>
        /// <returns>An IEnumerable of ints representing the variable coded using the specified method.</returns>
        public static IEnumerable<int> Code(VariableCodingMethod coding, int categarycount, int category)
        {
            switch (coding)
            {
                case VariableCodingMethod.Effects:
                    return Effects(categarycount, category);
                case VariableCodingMethod.DummyTail:
                    return DummyTail(categarycount, category);
                case VariableCodingMethod.DummyHead:
                    return DummyHead(categarycount, category);
                case VariableCodingMethod.DummyFull:
                    return DummyFull(categarycount, category);
                case VariableCodingMethod.None:
                    // None passes the category through as a single value, with no coding.
                    return new int[] { category };
                default:
                    throw new Exception("Invalid coding");
            }
        }

        #endregion MNL Coding

        /// <summary>
        /// Get the coded variable length. 
        /// </summary>
        /// <param name="coding">The coding method.</param>
        /// <param name="categarycount">The number of MNL categories.</param>
        /// <returns>The length of the coded variable.</returns>
        public static int GetCodedVariableLength(VariableCodingMethod coding, int categarycount)
        {
            switch (coding)
            {
                case VariableCodingMethod.Effects:
                case VariableCodingMethod.DummyTail:
                case VariableCodingMethod.DummyHead:
                    // Must match the array lengths that Code returns for each method; they drive
                    // parameter counts.
                    return categarycount - 1;
                case VariableCodingMethod.None:
                    return 1;
                case VariableCodingMethod.DummyFull:
                    return categarycount;
                default:
                    throw new Exception("Invalid coding");
            }
        }
    }
}
