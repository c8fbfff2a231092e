/*
 * Builds an ILambda holding a prior covariance matrix for a variable coding. Only DummyHead fills
 * aadPriors; for any other coding it stays null.
 */
using System;
using BRASATEC.Data;

namespace BRASATEC.MBC.HB
{
	public static class LambdaFactory
    {
        public static ILambda Create(VariableCodingMethod enumCoding, int iNumVariables, 
            Double dPriorVariance, int iPriorDegreesOfFreedom)
        {
            Lambda oLambda = new Lambda();

            switch (enumCoding)
            {
                case VariableCodingMethod.DummyHead:
                    oLambda.aadPriors = DummyCodingPriorCovarianceMatrix(iNumVariables, dPriorVariance, iPriorDegreesOfFreedom);
                    break;
            }

            return oLambda;
        }
        
        private static Double[,] DummyCodingPriorCovarianceMatrix(int iNumVariables, Double dPriorVariance, int iPriorDegreesOfFreedom)
        {
            Double[,] adMatrix = new Double[iNumVariables, iNumVariables];
            int iPreRow, iPostRow, iPostCol;

            // The diagonal gets the prior variance, and the off-diagonal cells stay zero.
            for (iPreRow = 0; iPreRow < iNumVariables; iPreRow++)
            {
                adMatrix[iPreRow, iPreRow] = dPriorVariance;
            }

            for (iPostRow = 0; iPostRow < iNumVariables; iPostRow++)
            {
                for (iPostCol = 0; iPostCol < iNumVariables; iPostCol++)
                {
                    // Every cell is scaled by the variable count plus the degrees of freedom; e.g.
                    // 3 variables, variance 1.0 and 5 degrees of freedom give 8 on the diagonal.
                    adMatrix[iPostRow, iPostCol] *= iNumVariables + iPriorDegreesOfFreedom;
                }
            }

            return adMatrix;
        }
    }
}
