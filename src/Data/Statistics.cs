using System;

namespace BRASATEC.Data
{
    /// <summary>
    /// Chi-square tests for the counting analysis. Each level k of a variable was shown
    /// adShown[k] times and the category was chosen adChosen[k] of those times; the tests look
    /// at the 2 x K table of chosen and not chosen counts.
    /// </summary>
    public static class Statistics
    {
        /// <summary>
        /// An expected cell count below this is flagged as low.
        /// </summary>
        private const double LOWEXPECTED = 5.0;

        /// <summary>
        /// Pearson chi-square for "the choice share is the same at every level" (K - 1 df).
        /// bLowExpected is set when any expected count, chosen or not chosen, is below 5.
        /// </summary>
        public static double RelationshipChiSquare(double[] adShown, double[] adChosen, out bool bLowExpected)
        {
            double dShown = 0.0;
            double dChosen = 0.0;
            for (int k = 0; k < adShown.Length; k++)
            {
                dShown += adShown[k];
                dChosen += adChosen[k];
            }

            double dShare = dChosen / dShown;
            double dChiSquare = 0.0;
            bLowExpected = false;

            for (int k = 0; k < adShown.Length; k++)
            {
                double dExpected = adShown[k] * dShare;

                dChiSquare += CellChiSquare(adChosen[k], dExpected, ref bLowExpected);
                dChiSquare += CellChiSquare(adShown[k] - adChosen[k], adShown[k] - dExpected, ref bLowExpected);
            }

            return dChiSquare;
        }

        /// <summary>
        /// The part of the relationship chi-square that a linear trend in the level values does
        /// not explain (K - 2 df): the relationship chi-square less the 1-df trend chi-square.
        /// A NaN or infinite level value gives NaN. bLowExpected is as for RelationshipChiSquare.
        /// </summary>
        public static double NonlinearityChiSquare(double[] adLevelValues, double[] adShown, double[] adChosen, out bool bLowExpected)
        {
            double dChiSquare = RelationshipChiSquare(adShown, adChosen, out bLowExpected);

            double dShown = 0.0;
            double dChosen = 0.0;
            double dValueSum = 0.0;
            for (int k = 0; k < adShown.Length; k++)
            {
                dShown += adShown[k];
                dChosen += adChosen[k];
                dValueSum += adShown[k] * adLevelValues[k];
            }

            double dShare = dChosen / dShown;
            double dMeanValue = dValueSum / dShown;

            // Trend statistic T^2 / V with T = sum chosen * (value - mean) and
            // V = share * (1 - share) * sum shown * (value - mean)^2.
            double dT = 0.0;
            double dSquares = 0.0;
            for (int k = 0; k < adShown.Length; k++)
            {
                double dDeviation = adLevelValues[k] - dMeanValue;
                dT += adChosen[k] * dDeviation;
                dSquares += adShown[k] * dDeviation * dDeviation;
            }

            double dV = dShare * (1.0 - dShare) * dSquares;

            // Equal level values, or a share of 0 or 1, leave no trend to remove.
            double dTrend = (dV == 0.0) ? 0.0 : dT * dT / dV;

            return Math.Max(0.0, dChiSquare - dTrend);
        }

        /// <summary>
        /// Upper-tail probability of the chi-square distribution, P(X &gt;= dChiSquare), for
        /// iDegreesOfFreedom &gt; 0; NaN for 0 or fewer degrees of freedom or a NaN statistic.
        /// </summary>
        public static double ChiSquaredC(double dChiSquare, int iDegreesOfFreedom)
        {
            if (iDegreesOfFreedom <= 0 || double.IsNaN(dChiSquare))
            {
                return double.NaN;
            }

            if (dChiSquare <= 0.0)
            {
                return 1.0;
            }

            if (double.IsPositiveInfinity(dChiSquare))
            {
                return 0.0;
            }

            return UpperIncompleteGamma(iDegreesOfFreedom, dChiSquare / 2.0);
        }

        private static double CellChiSquare(double dObserved, double dExpected, ref bool bLowExpected)
        {
            if (dExpected < LOWEXPECTED)
            {
                bLowExpected = true;
            }

            // An expected count of 0 comes with an observed count of 0 and adds nothing.
            if (dExpected == 0.0)
            {
                return 0.0;
            }

            double dDiff = dObserved - dExpected;
            return dDiff * dDiff / dExpected;
        }

        /// <summary>
        /// Regularised upper incomplete gamma Q(a, x) for a = iDegreesOfFreedom / 2 and x &gt; 0:
        /// a power series for P = 1 - Q below x = a + 1, a continued fraction above.
        /// </summary>
        private static double UpperIncompleteGamma(int iDegreesOfFreedom, double x)
        {
            const double EPSILON = 1e-15;
            const double TINY = 1e-300;
            const int MAXITERATIONS = 10000;

            double a = iDegreesOfFreedom / 2.0;

            // log(x^a e^-x / Gamma(a))
            double dLogFactor = a * Math.Log(x) - x - LogGammaHalf(iDegreesOfFreedom);

            if (x < a + 1.0)
            {
                // P(a, x) = x^a e^-x / Gamma(a + 1) * sum x^n / ((a + 1)...(a + n))
                double dTerm = 1.0 / a;
                double dSum = dTerm;
                for (int n = 1; n < MAXITERATIONS; n++)
                {
                    dTerm *= x / (a + n);
                    dSum += dTerm;
                    if (Math.Abs(dTerm) < Math.Abs(dSum) * EPSILON)
                    {
                        break;
                    }
                }

                return Math.Max(0.0, 1.0 - dSum * Math.Exp(dLogFactor));
            }

            // Q(a, x) = x^a e^-x / Gamma(a) * 1 / (x + 1 - a - 1(1 - a) / (x + 3 - a - ...)),
            // evaluated with the modified Lentz method.
            double b = x + 1.0 - a;
            double c = 1.0 / TINY;
            double d = 1.0 / b;
            double h = d;
            for (int i = 1; i < MAXITERATIONS; i++)
            {
                double an = -i * (i - a);
                b += 2.0;
                d = an * d + b;
                if (Math.Abs(d) < TINY)
                {
                    d = TINY;
                }
                c = b + an / c;
                if (Math.Abs(c) < TINY)
                {
                    c = TINY;
                }
                d = 1.0 / d;
                double dDelta = d * c;
                h *= dDelta;
                if (Math.Abs(dDelta - 1.0) < EPSILON)
                {
                    break;
                }
            }

            return Math.Exp(dLogFactor) * h;
        }

        /// <summary>
        /// log Gamma(n / 2), exact for whole and half-whole arguments: Gamma(m) = (m - 1)! and
        /// Gamma(m + 1/2) = sqrt(pi) * (1/2)(3/2)...(m - 1/2).
        /// </summary>
        private static double LogGammaHalf(int n)
        {
            double dLog = (n % 2 == 0) ? 0.0 : 0.5 * Math.Log(Math.PI);

            // Gamma(z + 1) = z Gamma(z), stepping down from n/2 to 1 or 1/2.
            for (double z = n / 2.0 - 1.0; z > 0.0; z -= 1.0)
            {
                dLog += Math.Log(z);
            }

            return dLog;
        }
    }
}
