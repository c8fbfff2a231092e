/*
 * Rescales conjoint utility vectors and derives attribute importances, either for one vector
 * through the static Rescale and GetImportances, or averaged over cases gathered with AddCase on
 * an instance from Create. ZeroCenter and ZeroFloor walk the slot layout with a running index:
 * attributes in order, with part-worth and piecewise attributes taking one slot per level, linear,
 * log-linear and user-specified ones one slot, excluded ones none, and then each interaction's
 * terms. Create fixes the expected vector length from the attribute info and bNoneOption, and
 * Rescale and AddCase reject other lengths. Points, Diffs and ZeroCenteredDiffs first apply
 * ZeroFloor or ZeroCenter, then multiply every slot by one scale factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    #region Utility Conversion Class

    public class UtilityConvert
    {
        #region Private Variables

        /// <summary>
        /// Attribute layout that every conversion walks; set once by Create.
        /// </summary>
        private IAttributeInfo AttributeInfo;
        private bool bNoneOption;
        /// <summary>
        /// Expected utility-vector length, and also the number of slots the scaling loops multiply.
        /// Any slots past the attributes and interactions are therefore scaled but never shifted.
        /// </summary>
        private int iVariableCount;
        /// <summary>
        /// Cases added by AddCase are kept raw; the averaging methods work on copies of them.
        /// </summary>
        private List<double[]> lstUtilities = new List<double[]>();
        #endregion

        #region Public Constructors
        // Cannot instantiate this class, use the static functions
        private UtilityConvert() { }

        #endregion

        #region Public Static Functions for Rescaling

        /// <summary>
        /// Builds a converter for the layout, checks the length, and converts a clone, so the
        /// caller's array is never changed.
        /// </summary>
        public static double[] Rescale(UtilityConversionType type, IAttributeInfo attinfo, bool bNoneOption, double[] adUtilities)
        {
            UtilityConvert utilconv = UtilityConvert.Create(attinfo, bNoneOption);
            if (adUtilities.Length != utilconv.iVariableCount)
            {
                throw new Exception("The number of utilities does not match the number of variables expected.");
            }
            double[] adRescaledUtilities = (double[])adUtilities.Clone();
            switch (type)
            {
                case UtilityConversionType.ZeroCentered:
                    utilconv.ZeroCenter(ref adRescaledUtilities);
                    break;
                case UtilityConversionType.ZeroFloored:
                    utilconv.ZeroFloor(ref adRescaledUtilities);
                    break;
                case UtilityConversionType.Points:
                    utilconv.Points(ref adRescaledUtilities);
                    break;
                case UtilityConversionType.Diffs:
                    utilconv.Diffs(ref adRescaledUtilities);
                    break;
                case UtilityConversionType.ZeroCenteredDiffs:
                    utilconv.ZeroCenteredDiffs(ref adRescaledUtilities);
                    break;
            }
            return adRescaledUtilities;
        }
        /// <summary>
        /// Each importance is an attribute's utility range as a share of all ranges. A part-worth
        /// or piecewise attribute uses max minus min of its level slots; any other non-excluded
        /// attribute multiplies the span of its level values by the absolute value of its single
        /// slot. For example, part-worths [1, -0.5, -0.5] give 1.5 and a linear coefficient of
        /// -0.05 over levels 10..30 gives 1.0, so the sum 2.5 yields 0.6 and 0.4. Interaction slots
        /// are not read, and the array length is not checked here.
        /// </summary>
        public static double[] GetImportances(IAttributeInfo attinfo, double[] adUtilities)
        {

            // Initialize
            double[] adImportances = new double[attinfo.AttributeCount];
            double dSum = 0;
            int iNumeric = 0;

            // Now, calculate the utility range for each attribute
            int utilIter = 0;
            for (int attIter = 0; attIter < attinfo.AttributeCount; attIter++)
            {
                adImportances[attIter] = 0;

                // Piecewise or part-worth: one slot per level
                if (attinfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.Piecewise || attinfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.PartWorth)
                {
                    double dMin = adUtilities[utilIter];
                    double dMax = adUtilities[utilIter];
                    for (int lvlIter = 0; lvlIter < attinfo.GetAttributeLevelCount(attIter); lvlIter++)
                    {
                        dMin = Math.Min(dMin, adUtilities[utilIter]);
                        dMax = Math.Max(dMax, adUtilities[utilIter]);
                        utilIter++;
                    }
                    adImportances[attIter] = dMax - dMin;

                    dSum += adImportances[attIter];
                    iNumeric++;
                }
                // Linear or Log-Linear
                else if (attinfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                {
                    // The span comes from the level values themselves rather than from utilities;
                    // the attribute's one utility slot only supplies the slope.
                    double dMin = attinfo.GetAttributeLevelValue(attIter, 0, false);
                    double dMax = attinfo.GetAttributeLevelValue(attIter, 0, false);
                    for (int lvlIter = 0; lvlIter < attinfo.GetAttributeLevelCount(attIter); lvlIter++)
                    {
                        dMin = Math.Min(dMin, attinfo.GetAttributeLevelValue(attIter, lvlIter, false));
                        dMax = Math.Max(dMax, attinfo.GetAttributeLevelValue(attIter, lvlIter, false));
                    }
                    adImportances[attIter] = (dMax - dMin) * Math.Abs(adUtilities[utilIter]);
                    dSum += adImportances[attIter];
                    utilIter++;
                    iNumeric++;
                }
            }

            // Normalize
            if (dSum != 0)
                for (int attIter = 0; attIter < attinfo.AttributeCount; attIter++)
                {
                    adImportances[attIter] /= dSum;
                }
            else
                for (int attIter = 0; attIter < attinfo.AttributeCount; attIter++)
                {
                    // When every range is zero, each attribute, excluded ones included, gets 1 /
                    // iNumeric; three attributes with one excluded give 0.5 each.
                    adImportances[attIter] = 1.0 / iNumeric;
                }

            return adImportances;
        }

        #endregion

        #region Public Creation Function

        /// <summary>
        /// This is the only way to get an instance; bNoneOption feeds the parameter count, so it
        /// can change the length that Rescale and AddCase require.
        /// </summary>
        public static UtilityConvert Create(IAttributeInfo attinfo, bool bNoneOption)
        {
            UtilityConvert utilconv = new UtilityConvert();
            utilconv.AttributeInfo = attinfo;
            utilconv.bNoneOption = bNoneOption;
            utilconv.iVariableCount = attinfo.GetCodedParameterCount(VariableCodingMethod.Effects, true, bNoneOption);
            return utilconv;
        }
        #endregion

        #region Public Functions for Statistics

        /// <summary>
        /// Stores a copy, so later edits to the caller's array do not change the statistics.
        /// </summary>
        public void AddCase(double[] adUtilities)
        {
            if (adUtilities.Length != iVariableCount)
            {
                throw new Exception("The number of utilities does not match the number of variables expected.");
            }

            lstUtilities.Add((double[])adUtilities.Clone());
        }

        /// <summary>
        /// Converts a copy of each stored case under the given type, then accumulates per-slot sums
        /// and sums of squares for the mean and the sample standard deviation.
        /// </summary>
        public void GetAverageUtilities(UtilityConversionType type, out double[] adAvgUtilities, out double[] adStdDeviations)
        {
            // Sum the utilities one at a time
            int iUtilCount = iVariableCount;
            double[] adSumWeights = new double[iUtilCount];
            double[] adSumSquares = new double[iUtilCount];

            for (int iCase = 0; iCase < lstUtilities.Count; iCase++)
            {
                // Converting a copy keeps the stored raw cases reusable for a call with another
                // type.
                double[] adLocalUtilities = (double[])lstUtilities[iCase].Clone();
                switch (type)
                {
                    case UtilityConversionType.ZeroCentered:
                        ZeroCenter(ref adLocalUtilities);
                        break;
                    case UtilityConversionType.ZeroFloored:
                        ZeroFloor(ref adLocalUtilities);
                        break;
                    case UtilityConversionType.Points:
                        Points(ref adLocalUtilities);
                        break;
                    case UtilityConversionType.Diffs:
                        Diffs(ref adLocalUtilities);
                        break;
                    case UtilityConversionType.ZeroCenteredDiffs:
                        ZeroCenteredDiffs(ref adLocalUtilities);
                        break;
                }
                for (int iUtil = 0; iUtil < iUtilCount; iUtil++)
                {
                    adSumWeights[iUtil] += adLocalUtilities[iUtil];
                    adSumSquares[iUtil] += adLocalUtilities[iUtil] * adLocalUtilities[iUtil];
                }
            }

            // Calculate the stats
            adAvgUtilities = new double[iUtilCount];
            adStdDeviations = new double[iUtilCount];
            // With no cases, both outputs stay arrays of zeros.
            if (lstUtilities.Count >= 1)
            {
                for (int iUtil = 0; iUtil < iUtilCount; iUtil++)
                {
                    // The sample deviation is sqrt((sum of squares - sum^2 / n) / (n - 1)); values
                    // 1 and 3 give sqrt((10 - 16 / 2) / 1) = 1.414, with mean 2. A single case
                    // gives 0 / 0, and any result IsValid rejects is set to 0.
                    adStdDeviations[iUtil] = Math.Sqrt((adSumSquares[iUtil] - (adSumWeights[iUtil] * adSumWeights[iUtil]) / lstUtilities.Count) / (lstUtilities.Count - 1));
                    if (!NumberExtensions.IsValid(adStdDeviations[iUtil])) adStdDeviations[iUtil] = 0;
                    adAvgUtilities[iUtil] = adSumWeights[iUtil] / lstUtilities.Count;
                }
            }
        }

        /// <summary>
        /// Repeats the GetImportances calculation on each stored raw case, with no conversion, then
        /// returns the mean and sample standard deviation of the per-case shares, computed as in
        /// GetAverageUtilities.
        /// </summary>
        public void GetAverageImportances(out double[] adImportances, out double[] adStdDeviations)
        {
            // Sum the utilities one at a time
            int iAttrCount = AttributeInfo.AttributeCount;
            double[] adSumWeights = new double[iAttrCount];
            double[] adSumSquares = new double[iAttrCount];

            for (int iCase = 0; iCase < lstUtilities.Count; iCase++)
            {
                double[] adLocalUtilities = (double[])lstUtilities[iCase].Clone();

                // Now, we want to calculate what the importance values for each attribute is
                double[] adLocalImportances = new double[iAttrCount];
                double dSum = 0;
                int iNumeric = 0;

                // Now, calculate the utility range for each attribute
                int utilIter = 0;
                for (int attIter = 0; attIter < AttributeInfo.AttributeCount; attIter++)
                {
                    adLocalImportances[attIter] = 0;

                    // Piecewise or part-worth: one slot per level
                    if (AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.Piecewise || AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.PartWorth)
                    {
                        double dMin = adLocalUtilities[utilIter];
                        double dMax = adLocalUtilities[utilIter];
                        for (int lvlIter = 0; lvlIter < AttributeInfo.GetAttributeLevelCount(attIter); lvlIter++)
                        {
                            dMin = Math.Min(dMin, adLocalUtilities[utilIter]);
                            dMax = Math.Max(dMax, adLocalUtilities[utilIter]);
                            utilIter++;
                        }
                        adLocalImportances[attIter] = dMax - dMin;

                        dSum += adLocalImportances[attIter];
                        iNumeric++;
                    }
                    // Linear or Log-Linear
                    else if (AttributeInfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                    {
                        double dMin = AttributeInfo.GetAttributeLevelValue(attIter, 0, false);
                        double dMax = AttributeInfo.GetAttributeLevelValue(attIter, 0, false);
                        for (int lvlIter = 0; lvlIter < AttributeInfo.GetAttributeLevelCount(attIter); lvlIter++)
                        {
                            dMin = Math.Min(dMin, AttributeInfo.GetAttributeLevelValue(attIter, lvlIter, false));
                            dMax = Math.Max(dMax, AttributeInfo.GetAttributeLevelValue(attIter, lvlIter, false));
                        }
                        adLocalImportances[attIter] = (dMax - dMin) * Math.Abs(adLocalUtilities[utilIter++]);
                        dSum += adLocalImportances[attIter];
                        iNumeric++;
                    }
                }

                // Normalize
                if (dSum != 0)
                    for (int attIter = 0; attIter < iAttrCount; attIter++)
                    {
                        adLocalImportances[attIter] /= dSum;
                    }
                else
                    for (int attIter = 0; attIter < iAttrCount; attIter++)
                    {
                        adLocalImportances[attIter] = (double)1 / iNumeric;
                    }

                for (int iAttr = 0; iAttr < iAttrCount; iAttr++)
                {
                    adSumWeights[iAttr] += adLocalImportances[iAttr];
                    adSumSquares[iAttr] += adLocalImportances[iAttr] * adLocalImportances[iAttr];
                }
            }

            // Calculate the stats
            adImportances = new double[iAttrCount];
            adStdDeviations = new double[iAttrCount];
            if (lstUtilities.Count >= 1)
            {
                for (int iAttr = 0; iAttr < iAttrCount; iAttr++)
                {
                    adImportances[iAttr] = adSumWeights[iAttr] / lstUtilities.Count;
                    adStdDeviations[iAttr] = Math.Sqrt((adSumSquares[iAttr] - (adSumWeights[iAttr] * adSumWeights[iAttr]) / lstUtilities.Count) / (lstUtilities.Count - 1));
                    if (!NumberExtensions.IsValid(adStdDeviations[iAttr])) adStdDeviations[iAttr] = 0;
                }
            }
        }
        #endregion

        #region Rescaling Code
        /// <summary>
        /// Shifts the levels of each part-worth or piecewise attribute, and the terms of each
        /// interaction with more than one term, so they average zero; levels [2, 4, 6] have mean 4
        /// and become [-2, 0, 2]. Linear, log-linear and user-specified slots are passed over
        /// unchanged.
        /// </summary>
        private void ZeroCenter(ref double[] adUtilities)
        {
            int utilIter = 0;

            // STEP 1: Zero-Center All Level-Based Main Effects
            for (int attIter = 0; attIter < AttributeInfo.AttributeCount; attIter++)
            {
                switch (AttributeInfo.GetAttributeCodingMethod(attIter))
                {
                    // No changes needed
                    case AttributeCodingMethod.Excluded:
                        break;

                    // Level-based, we subtract the mean for all levels to be zero
                    case AttributeCodingMethod.Piecewise:
                    case AttributeCodingMethod.PartWorth:
                    {
                        double dMean = 0;
                        int lvlCount = AttributeInfo.GetAttributeLevelCount(attIter);
                        for (int lvlIter = 0; lvlIter < lvlCount; lvlIter++)
                        {
                            dMean += adUtilities[utilIter + lvlIter];
                        }
                        dMean /= lvlCount;
                        for (int lvlIter = 0; lvlIter < lvlCount; lvlIter++)
                        {
                            adUtilities[utilIter + lvlIter] -= dMean;
                        }
                        utilIter += lvlCount;
                        break;
                    }
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                    case AttributeCodingMethod.UserSpecified:
                        utilIter++;
                        break;
                }
            }

            // STEP 2: Zero-Center All Interaction Effects
            for (int intIter = 0; intIter < AttributeInfo.InteractionCount; intIter++)
            {
                int i1 = 0, i2 = 0;
                AttributeInfo.GetInteraction(intIter, ref i1, ref i2);
                int iTermCount = AttributeInfo.GetInteractionTermCount(intIter);
                if (iTermCount > 1)
                {
                    double dMean = 0;
                    for (int termIter = 0; termIter < iTermCount; termIter++)
                    {
                        dMean += adUtilities[utilIter + termIter];
                    }
                    dMean /= iTermCount;
                    for (int termIter = 0; termIter < iTermCount; termIter++)
                    {
                        adUtilities[utilIter + termIter] -= dMean;
                    }
                }
                // The index advances by the term count even for a single-term interaction, so the
                // next interaction starts at its own block.
                utilIter += iTermCount;
            }
        }
        /// <summary>
        /// Shifts the levels of each piecewise attribute, and the terms of each interaction with
        /// more than one term, so their minimum becomes zero; [3, 1, 2] becomes [2, 0, 1].
        /// Part-worth levels and single-slot codings are passed over unchanged.
        /// </summary>
        private void ZeroFloor(ref double[] adUtilities)
        {
            int utilIter = 0;

            // STEP 1: Zero-Floor all piecewise main effects
            for (int attIter = 0; attIter < AttributeInfo.AttributeCount; attIter++)
            {
                switch (AttributeInfo.GetAttributeCodingMethod(attIter))
                {
                    // No changes needed
                    case AttributeCodingMethod.Excluded:
                        break;
                    case AttributeCodingMethod.PartWorth:
                        utilIter += AttributeInfo.GetAttributeLevelCount(attIter);
                        break;

                    // Piecewise, we subtract the minimum for all levels to be zero
                    case AttributeCodingMethod.Piecewise:
                    {
                        double dMin = adUtilities[utilIter];
                        int lvlCount = AttributeInfo.GetAttributeLevelCount(attIter);
                        for (int lvlIter = 0; lvlIter < lvlCount; lvlIter++)
                        {
                            dMin = Math.Min(dMin, adUtilities[utilIter + lvlIter]);
                        }
                        for (int lvlIter = 0; lvlIter < lvlCount; lvlIter++)
                        {
                            adUtilities[utilIter + lvlIter] -= dMin;
                        }
                        utilIter += lvlCount;
                        break;
                    }

                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                    case AttributeCodingMethod.UserSpecified:
                        utilIter++;
                        break;
                }
            }

            // STEP 2: Adjust For Interaction Terms
            for (int intIter = 0; intIter < AttributeInfo.InteractionCount; intIter++)
            {
                int i1 = 0, i2 = 0;
                AttributeInfo.GetInteraction(intIter, ref i1, ref i2);
                int iTermCount = AttributeInfo.GetInteractionTermCount(intIter);
                if (iTermCount > 1)
                {
                    double dMin = adUtilities[utilIter];
                    for (int termIter = 0; termIter < iTermCount; termIter++)
                    {
                        dMin = Math.Min(dMin, adUtilities[utilIter + termIter]);
                    }
                    for (int termIter = 0; termIter < iTermCount; termIter++)
                    {
                        adUtilities[utilIter + termIter] -= dMin;
                    }
                }
                utilIter += iTermCount;
            }
        }
        /// <summary>
        /// After zero-flooring, GRU here is the plain sum of all piecewise level slots, and every
        /// slot is scaled by 100 times the number of non-excluded attributes over that sum. For
        /// example, floored piecewise levels [0, 1, 3] and [2, 0] sum to 6; with two attributes the
        /// factor is 200 / 6, giving [0, 33.3, 100] and [66.7, 0]. A zero sum leaves the factor at
        /// 0, so every slot becomes 0.
        /// </summary>
        private void Points(ref double[] adUtilities)
        {
            // STEP 1: We start with Zero-Floored utilities
            ZeroFloor(ref adUtilities);

            // STEP 2: Now, let's calculate the GRU
            double dGRU = 0;
            double dImportanceCount = 0;
            int utilIter = 0;
            for (int attIter = 0; attIter < AttributeInfo.AttributeCount; attIter++)
            {
                // Piecewise
                if (AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.Piecewise)
                {
                    // Only piecewise slots enter the sum; part-worth and single-slot attributes
                    // still count toward dImportanceCount.
                    for (int lvlIter = 0, iLvlCount = AttributeInfo.GetAttributeLevelCount(attIter); lvlIter < iLvlCount; lvlIter++)
                    {
                        dGRU += adUtilities[utilIter++];
                    }
                }
                // Other codings only move past their slots, as many as Create counted for them
                else
                {
                    utilIter += AttributeInfo.GetCodedParameterCount(attIter, VariableCodingMethod.Effects, true);
                }
                // For Normalization
                if (AttributeInfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                {
                    dImportanceCount++;
                }
            }

            // STEP 3: Calculate the Scale Factor
            double dScaleFactor = 0;
            if (dGRU != 0) dScaleFactor = (100.0 * dImportanceCount) / dGRU;

            // Now, we just apply that ratio to all utilities
            for (int uIndex = 0; uIndex < iVariableCount; uIndex++)
            {
                adUtilities[uIndex] *= dScaleFactor;
            }
        }
        /// <summary>
        /// After zero-flooring, GRU is the sum of the same attribute ranges GetImportances uses,
        /// and scaling by 100 times the non-excluded attribute count over GRU makes those ranges
        /// average 100. For example, ranges 1.5 and 1.0 give GRU 2.5 and a factor of 200 / 2.5 =
        /// 80, so they become 120 and 80. Interaction slots add nothing to GRU but are scaled too.
        /// </summary>
        private void Diffs(ref double[] adUtilities)
        {
            // STEP 1: We start with Zero-Floored utilities
            ZeroFloor(ref adUtilities);

            // STEP 2: Now, let's calculate the GRU
            double dGRU = 0;
            double dImportanceCount = 0;
            int utilIter = 0;
            for (int attIter = 0; attIter < AttributeInfo.AttributeCount; attIter++)
            {
                // Piecewise or part-worth: one slot per level
                if (AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.Piecewise || AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.PartWorth)
                {
                    // Part-worth levels are not floored, but shifting never changes a range, so
                    // flooring does not affect GRU.
                    double dMin = adUtilities[utilIter];
                    double dMax = adUtilities[utilIter];
                    for (int lvlIter = 0, iLvlCount = AttributeInfo.GetAttributeLevelCount(attIter); lvlIter < iLvlCount; lvlIter++)
                    {
                        dMin = Math.Min(dMin, adUtilities[utilIter]);
                        dMax = Math.Max(dMax, adUtilities[utilIter]);
                        utilIter++;
                    }
                    dGRU += dMax - dMin;
                }
                // Linear or Log-Linear
                else if (AttributeInfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                {
                    double dMin = AttributeInfo.GetAttributeLevelValue(attIter, 0, false);
                    double dMax = AttributeInfo.GetAttributeLevelValue(attIter, 0, false);
                    for (int lvlIter = 0, iLvlCount = AttributeInfo.GetAttributeLevelCount(attIter); lvlIter < iLvlCount; lvlIter++)
                    {
                        dMin = Math.Min(dMin, AttributeInfo.GetAttributeLevelValue(attIter, lvlIter, false));
                        dMax = Math.Max(dMax, AttributeInfo.GetAttributeLevelValue(attIter, lvlIter, false));
                    }
                    dGRU += ((dMax - dMin) * Math.Abs(adUtilities[utilIter++]));
                }

                // For Normalization
                if (AttributeInfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                {
                    dImportanceCount++;
                }
            }

            // STEP 3: Calculate the Scale Factor
            double dScaleFactor = 0;
            // A zero GRU leaves the factor at 0 and zeroes every slot.
            if (dGRU != 0) dScaleFactor = (100.0 * dImportanceCount) / dGRU;

            // Now, we just apply that ratio to all utilities
            for (int uIndex = 0; uIndex < iVariableCount; uIndex++)
            {
                adUtilities[uIndex] *= dScaleFactor;
            }
        }
        /// <summary>
        /// Uses the same scaling as Diffs but starts from zero-centred values. Centring only shifts
        /// levels, so GRU and the factor equal what Diffs computes for the same input; only the
        /// placement of each level block differs. A lone part-worth attribute [2, 0, 1] becomes
        /// [50, -50, 0] here but [100, 0, 50] under Diffs.
        /// </summary>
        private void ZeroCenteredDiffs(ref double[] adUtilities)
        {
            // STEP 1: We start with Zero-Centered utilities
            ZeroCenter(ref adUtilities);

            // STEP 2: Now, let's calculate the GRU
            double dGRU = 0;
            double dImportanceCount = 0;
            int utilIter = 0;
            for (int attIter = 0; attIter < AttributeInfo.AttributeCount; attIter++)
            {
                // Piecewise or part-worth: one slot per level
                if (AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.Piecewise || AttributeInfo.GetAttributeCodingMethod(attIter) == AttributeCodingMethod.PartWorth)
                {
                    double dMin = adUtilities[utilIter];
                    double dMax = adUtilities[utilIter];
                    for (int lvlIter = 0, iLvlCount = AttributeInfo.GetAttributeLevelCount(attIter); lvlIter < iLvlCount; lvlIter++)
                    {
                        dMin = Math.Min(dMin, adUtilities[utilIter]);
                        dMax = Math.Max(dMax, adUtilities[utilIter]);
                        utilIter++;
                    }
                    dGRU += dMax - dMin;
                }
                // Linear or Log-Linear
                else if (AttributeInfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                {
                    double dMin = AttributeInfo.GetAttributeLevelValue(attIter, 0, false);
                    double dMax = AttributeInfo.GetAttributeLevelValue(attIter, 0, false);
                    for (int lvlIter = 0, iLvlCount = AttributeInfo.GetAttributeLevelCount(attIter); lvlIter < iLvlCount; lvlIter++)
                    {
                        dMin = Math.Min(dMin, AttributeInfo.GetAttributeLevelValue(attIter, lvlIter, false));
                        dMax = Math.Max(dMax, AttributeInfo.GetAttributeLevelValue(attIter, lvlIter, false));
                    }
                    dGRU += ((dMax - dMin) * Math.Abs(adUtilities[utilIter++]));
                }

                // For Normalization
                if (AttributeInfo.GetAttributeCodingMethod(attIter) != AttributeCodingMethod.Excluded)
                {
                    dImportanceCount++;
                }
            }

            // STEP 3: Calculate the Scale Factor
            double dScaleFactor = 0;
            if (dGRU != 0) dScaleFactor = (100.0 * dImportanceCount) / dGRU;

            // Now, we just apply that ratio to all utilities
            for (int uIndex = 0; uIndex < iVariableCount; uIndex++)
            {
                adUtilities[uIndex] *= dScaleFactor;
            }
        }
        #endregion

    }

    #endregion

}
