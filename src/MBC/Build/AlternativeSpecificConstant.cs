/*
 * Builds dummy coding for alternative-specific constants: a matrix with one row per category and
 * one column per non-reference category, plus a matching list of column labels. The reference
 * category is iOffstate, or category 0 when iOffstate is -1, and it gets an all-zero row. Both
 * methods skip the same category in the same order, so label k names column k.
 */
using System.Collections.Generic;

namespace BRASATEC.MBC.Build
{
    public static class AlternativeSpecificConstant
    {
        public static double[,] Code(int iNumCategories, int iOffstate)
        {
            double[,] adScores = new double[iNumCategories, iNumCategories - 1];

            // Example: 3 categories with iOffstate 1 gives row 0 → column 0, row 1 all zero, row 2
            // → column 1.
            if (iOffstate != -1)
            {
                int j = 0;
                for (int i = 0; i < iNumCategories; i++)
                {
                    if (i != iOffstate)
                    {
                        adScores[i, j++] = 1;
                    }
                }
            }
            else
            {
                // With no off-state, category i maps to column i-1, so row 0 stays all zero.
                for (int i = 1; i < iNumCategories; i++)
                {
                    adScores[i, i - 1] = 1;
                }
            }

            return adScores;
        }

        public static IEnumerable<string> CreateVariableList(int iNumCategories, int iOffstate, 
            string[] astrLabels)
        {
            List<string> aVariableList = new List<string>();

            if (iOffstate != -1)
            {
                for (int i = 0; i < iNumCategories; i++)
                {
                    if (i != iOffstate)
                    {
                        aVariableList.Add(string.Format("ASC ({0})", astrLabels[i]));
                    }
                }
            }
            else
            {
                for (int i = 1; i < iNumCategories; i++)
                {
                    aVariableList.Add(string.Format("ASC ({0})", astrLabels[i]));
                }
            }
            return aVariableList;
        }
    }
}
