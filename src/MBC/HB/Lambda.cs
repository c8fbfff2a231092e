/*
 * Holds the prior covariance matrix that LambdaFactory fills in.
 */
using System;
using BRASATEC.Data.HB;

namespace BRASATEC.MBC.HB
{
	internal class Lambda : ILambda
    {
        public Double[,] aadPriors;

        private void ComputeLambda()
        {
        }
    }
}
