using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis.ACBC
{
    /// <summary>
    /// Extension methods used to build the estimation routine for ACBC data.
    /// </summary>
    public static class BuildExtensions
    {
        #region Class-level Variables

        /// <summary>
        /// All settings below are static and overwritten by every ToBuildResp call, so concurrent
        /// calls for different respondents would share and corrupt them; helpers read these fields
        /// rather than taking parameters.
        /// </summary>
        private static IAttributeInfo AttributeInfo = null;
        private static List<OmittedLevelOption> lstOmissions = new List<OmittedLevelOption>();
        private static VariableCodingMethod enumVarCoding = VariableCodingMethod.DummyHead;
        private static int iSummedAttribute = -1;
        private static List<int> lstBYOExcludedAttributes = new List<int>();
        private static double dBYOExcludedLevelTaskWeight = 1.0;
        private static bool bIncludeScreener = false;
        private static EstimationMethod enumEstMethod = EstimationMethod.HB;
        private static int iParameterCount = 0;
        /// <summary>
        /// Set per call so helper methods can read IncludedLevels and put the respondent ID into
        /// warnings.
        /// </summary>
        private static Respondent oRespondent = null;
        private static List<string> lstWarnings = new List<string>();

        #endregion

        /// <summary>
        /// Prepares respondent design and response data for estimation for the hierarchical Bayes procedure.
        /// </summary>
        /// <param name="resp">The respondent data to prepare.</param>
        /// <param name="attinfo">An <see cref="IAttributeInfo"/> object defining the attributes.</param>
        /// <param name="omissions">A sequence of <see cref="OmittedLevelOption"/> values, one for each attribute, indicating how missing levels should be handled.</param>
        /// <param name="coding">A <see cref="VariableCodingMethod"/> indicating how dummy-codable attributes should be coded.</param>
        /// <param name="summedattribute">The summed piecewise function attribute.</param>
        /// <param name="byoexcludedattributes">The indices of the attributes which should be excluded from BYO questions.</param>
        /// <param name="byoexcludedleveltaskweight">The weight for the boundary equation for respondents who exclude attribute levels.</param>
        /// <param name="includescreenerparameter">A <see cref="bool"/> indicating whether to include a parameter for the screener tasks in the analysis.</param>
        /// <param name="estimationmethod">The <see cref="EstimationMethod"/> used to prepare the data.</param>
        /// <param name="warnings">A <see cref="string"/> containing warnings generated during data preparation.</param>
        /// <returns>A <see cref="BuildRespondent"/> object.</returns>
        public static BuildRespondent ToBuildResp(this Respondent resp, IAttributeInfo attinfo, IEnumerable<OmittedLevelOption> omissions, VariableCodingMethod coding, int summedattribute, IEnumerable<int> byoexcludedattributes, double byoexcludedleveltaskweight, bool includescreenerparameter, EstimationMethod estimationmethod, out string warnings)
        {
            // These assignments must come before the parameter count and before any task is coded,
            // because every helper reads the static fields instead of its arguments.
            AttributeInfo = attinfo;
            // One entry per attribute is expected; RequiresExtraBYOParameter indexes this list by
            // attribute index and throws if it is shorter than AttributeCount.
            lstOmissions = omissions.ToList();
            enumVarCoding = coding;
            iSummedAttribute = summedattribute;
            // A null sequence means no attributes are excluded; clearing keeps a previous call's
            // exclusions from leaking into this respondent.
            if (byoexcludedattributes != null)
                lstBYOExcludedAttributes = byoexcludedattributes.ToList();
            else
                lstBYOExcludedAttributes.Clear();
            dBYOExcludedLevelTaskWeight = byoexcludedleveltaskweight;
            bIncludeScreener = includescreenerparameter;
            enumEstMethod = estimationmethod;

            // determine parameter count
            int iParamCount = AttributeInfo.GetCodedParameterCount(enumVarCoding, false, false);

            // add BYO boundary terms
            for (int i = 0; i < AttributeInfo.AttributeCount; i++)
            {
                // Each attribute that gets a boundary term adds one column after the coded
                // attribute and interaction columns, in attribute order; CodeBYOBoundary relies on
                // this same order.
                if (RequiresExtraBYOParameter(i)) iParamCount++;
            }

            // add screener term
            if (bIncludeScreener) iParamCount++;

            // CodeScreenerTasks sizes its boundary row from this total and puts the 1 in the last
            // slot, so the screener term must remain the final column.
            iParameterCount = iParamCount;

            // Cleared before coding starts; warnings accumulate across all of this respondent's
            // tasks and are joined with newlines at the end.
            lstWarnings.Clear();
            oRespondent = resp;

            // construct BuildRespondent object
            var br = new BuildRespondent();
            br.ID = resp.ID.Copy();
            br.Weight = resp.Weight;

            // add demographics if specified
            if (resp.Demographics != null) br.Demographics = (double[])resp.Demographics.Clone();

            // add included levels
            br.IncludedLevels = (bool[])resp.IncludedLevels.Clone();

            // add constraints if specified
            if (resp.Priors != null)
            {
                var lstCon = new List<Constraint>();

                // Each prior row may expand into several coded constraints, so rows are flattened
                // into one array.
                for (int i = 0; i < resp.Priors.RowCount(); i++)
                {
                    lstCon.AddRange(Constraint.Code(resp.Priors[i], attinfo, coding, summedattribute));
                }

                br.Constraints = lstCon.ToArray();
            }

            /* tasks and responses */
            var lstTask = new List<BuildRespondent.Task>();

            // create tasks from regular choice tasks, screener tasks, and BYO tasks (if any)
            foreach (Task task in resp.Tasks)
            {
                // Task types not listed here are skipped and contribute no rows.
                switch (task.Type)
                {
                    case TaskType.BYO:
                        // One BYO task may expand into several estimation tasks: one consideration
                        // set per attribute, plus pairwise boundary tasks.
                        lstTask.AddRange(CodeBYOTasks(task, resp.IncrementalLevelValues));
                        break;

                    case TaskType.Screener:
                        lstTask.AddRange(CodeScreenerTasks(task));
                        break;

                    case TaskType.Standard:
                        lstTask.AddRange(CodeStandardTasks(task));
                        break;
                }
            }

            // add tasks and responses to BuildRespondent object
            br.Tasks = (from t in lstTask where t != null select t).ToArray();

            // Empty when nothing was extrapolated.
            warnings = string.Join("\n", lstWarnings.ToArray());

            return br;
        }

        /// <summary>
        /// Helper method which determines whether all levels of a level-coded attribute are missing.
        /// </summary>
        /// <param name="att">The index of the attribute for which to verify level coding.</param>
        /// <returns></returns>
        private static bool MissingAllLevels(int att)
        {
            // The included-levels array is laid out attribute by attribute, so the start of this
            // attribute is the sum of the level counts of the level-coded attributes before it.
            int iLevelStart = 0;

            for (int i = 0; i < att; i++)
            {
                switch (AttributeInfo.GetAttributeCodingMethod(i))
                {
                    case AttributeCodingMethod.Dummy:
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                    case AttributeCodingMethod.Piecewise:
                        iLevelStart += AttributeInfo.GetAttributeLevelCount(i);
                        break;

                    case AttributeCodingMethod.Linear2:
                        throw new Exception("This feature is not available.");
                }
            }

            // An attribute that is not level coded has no levels to include, so it is treated as
            // entirely missing and is skipped in BYO coding.
            if (AttributeInfo.GetAttributeCodingMethod(att) == AttributeCodingMethod.NotLevelCoded) return true;

            for (int i = 0; i < AttributeInfo.GetAttributeLevelCount(att); i++)
            {
                if (oRespondent.IncludedLevels[iLevelStart + i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Helper function which codes a linear value using the zero-to-one method.
        /// </summary>
        /// <param name="att">The index of the attribute.</param>
        /// <param name="level">The level for which the value should be coded.</param>
        /// <returns>The coded value as a <see cref="double"/>.</returns>
        private static double CodeLinearLevel(int att, double level)
        {
            // A level of 0 is coded as 0 without lookup; all other levels are 1-based.
            if (level == 0) return 0.0;

            double dLevelValue = level;

            // For the summed attribute the argument is already a raw value, not a level number, so
            // no lookup is done.
            if (att != iSummedAttribute)
            {
                // Adding 0.1 before converting guards against a stored level like 2.9999 rounding
                // to the wrong integer; the result is then made 0-based.
                dLevelValue = AttributeInfo.GetAttributeLevelValue(att, Convert.ToInt32(level + 0.1) - 1, true);
            }

            int iCount = AttributeInfo.GetAttributeLevelCount(att);
            double dMin = AttributeInfo.GetAttributeLevelValues(att, true).Min();
            double dMax = AttributeInfo.GetAttributeLevelValues(att, true).Max();

            // Out-of-range values are still coded, but a warning is recorded; attribute numbers in
            // the message are 1-based.
            if (dLevelValue < dMin || dLevelValue > dMax) lstWarnings.Add(string.Format("Warning: Respondent '{0}' has an extrapolated value of {1:F2} for attribute {2}.", oRespondent.ID, dLevelValue, att + 1));

            // Monotone regression maps the tested range onto 0 to 8; for example, min 10, max 50
            // and value 30 give 4. Equal min and max would divide by zero.
            if (enumEstMethod == EstimationMethod.MonotoneRegression)
                dLevelValue = 8 * (dLevelValue - dMin) / (dMax - dMin);
            else
            {
                // Only the summed attribute is rescaled to −1 to 1 here (min 10, max 50, value 30
                // gives 0); other linear attributes keep their raw level values.
                if (att == iSummedAttribute) dLevelValue = 2 * (dLevelValue - dMin) / (dMax - dMin) - 1;
            }

            return dLevelValue;
        }

        /// <summary>
        /// Helper function which codes a log-linear value using the negative-to-positive method.
        /// </summary>
        /// <param name="att">The index of the attribute.</param>
        /// <param name="level">The level for which the value should be coded.</param>
        /// <returns>The coded value as a <see cref="double"/>.</returns>
        private static double CodeLogLinearLevel(int att, double level)
        {
            // Level 0 is coded as 0 before any logarithm is taken, so it never triggers the
            // non-positive check below.
            if (level == 0) return 0.0;

            double dLevelValue = level;

            if (att != iSummedAttribute)
            {
                dLevelValue = AttributeInfo.GetAttributeLevelValue(att, Convert.ToInt32(level + 0.1) - 1, false);
            }
            
            int iCount = AttributeInfo.GetAttributeLevelCount(att);
            double dMin = AttributeInfo.GetAttributeLevelValues(att, false).Min();
            double dMax = AttributeInfo.GetAttributeLevelValues(att, false).Max();
            
            // The logarithm is undefined for values at or below zero, so such input stops
            // preparation instead of producing NaN.
            if (dLevelValue <= 0.0 || dMin <= 0.0 || dMax <= 0.0) throw new Exception("A value specified for a log-linear attribute is less than or equal to zero, which cannot be evaluated.");

            if (dLevelValue < dMin || dLevelValue > dMax) lstWarnings.Add(string.Format("Warning: Respondent '{0}' has an extrapolated value of {1:F2} for attribute {2}.", oRespondent.ID, dLevelValue, att + 1));

            // Log values are scaled so that ln(min) maps to 0 and ln(max) maps to 8.
            if (enumEstMethod == EstimationMethod.MonotoneRegression)
                dLevelValue = 8 * (Math.Log(dLevelValue) - Math.Log(dMin)) / (Math.Log(dMax) - Math.Log(dMin));
            else
                dLevelValue = Math.Log(dLevelValue) - (Math.Log(dMax) + Math.Log(dMin)) / 2;

            return dLevelValue;
        }

        /// <summary>
        /// Helper function which scales a linear value.
        /// </summary>
        /// <param name="att">The index of the attribute</param>
        /// <param name="value">The value to scale.</param>
        /// <returns>The scaled value as a <see cref="double"/>.</returns>
        private static double RescalePiecewiseTerm(int att, double value)
        {
            // Maps [min, max] onto [−(n−1), n−1] for n levels; with levels 0, 50 and 100, the
            // value 50 becomes 0 and 100 becomes 2.
            double dCount = AttributeInfo.GetAttributeLevelCount(att) - 1;
            double dMin = AttributeInfo.GetAttributeLevelValues(att, false).Min();
            double dMax = AttributeInfo.GetAttributeLevelValues(att, false).Max();

            return 2 * (value - dMin) * (dCount) / (dMax - dMin) - dCount;
        }

        /// <summary>
        /// Helper method which codes a value for a piecewise-coded attribute.
        /// </summary>
        /// <param name="att">The attribute index.</param>
        /// <param name="value">The value for which to code the terms.</param>
        /// <returns>An <see cref="IEnumerable{Double}"/> object containing the terms as <see cref="double"/> values.</returns>
        private static IEnumerable<double> CodePiecewiseTerms(int att, double value)
        {
            int iCount = AttributeInfo.GetAttributeLevelCount(att);

            var arrLevelValues = (from v in AttributeInfo.GetAttributeLevelValues(att, false) select RescalePiecewiseTerm(att, v)).ToArray();

            double dValue = RescalePiecewiseTerm(att, value);

            // Values below the lowest level cannot be split into pieces and are rejected; values
            // above the highest are allowed and only produce a warning.
            if (dValue < arrLevelValues.Min()) throw new Exception(string.Format("A value of {0:F2} was specified for a piecewise attribute.  The minimum value is {1:F2}.", value, AttributeInfo.GetAttributeLevelValues(att, false).Min()));
            if (dValue > arrLevelValues.Max()) lstWarnings.Add(string.Format("Warning: Respondent '{0}' has an extrapolated value of {1:F2} for attribute {2}.", oRespondent.ID, value, att + 1));

            // There is one term per gap between adjacent levels, so n levels give n−1 terms.
            int iDivisions = iCount - 1;

            double[] arrPieces = new double[iDivisions];

            // Level values are assumed to be sorted ascending; pieces past the segment holding the
            // value stay 0.
            for (int i = 0; i < iDivisions; i++)
            {
                if (dValue < arrLevelValues[i]) break;

                // The first term holds the value itself, clamped to the second level; later terms
                // hold the span covered inside their own segment. With rescaled levels −2, 0 and 2
                // and a value of 1, the terms are 0 and 1.
                arrPieces[i] = Math.Min(dValue, arrLevelValues[i + 1]);
                if (i > 0) arrPieces[i] -= arrLevelValues[i];
            }

            return arrPieces;
        }

        /// <summary>
        /// Determines whether the specified attribute needs an extra BYO parameter.
        /// </summary>
        /// <param name="att">The index of the attribute to evaluate.</param>
        /// <returns>A <see cref="bool"/> is <b>true</b> if an extra BYO boundary parameter is required, <b>false</b> otherwise.</returns>
        private static bool RequiresExtraBYOParameter(int att)
        {
            // A boundary term is needed only when a level-coded attribute has more-is-better order
            // and its worst levels were omitted.
            return AttributeInfo.GetAttributeCodingMethod(att) != AttributeCodingMethod.NotLevelCoded && AttributeInfo.GetAttributeRankOrder(att) == AttributeRankOrder.WorstToBest && lstOmissions[att] == OmittedLevelOption.WorstLevelsOmitted;
        }

        /// <summary>
        /// Codes one BYO task into per-attribute consideration sets, plus, where a boundary term
        /// applies, pairwise boundary tasks. Only row 0 of the task is read.
        /// </summary>
        private static IEnumerable<BuildRespondent.Task> CodeBYOTasks(Task task, double[][] aadIncrementalLevelValues)
        {
            var lstTask = new List<BuildRespondent.Task>();

            // incremental values array is a jagged array: size equals number of attributes and each sub-array is dimensioned to the number of levels

            List<double> lstIncluded = new List<double>();
            List<double> lstExcluded = new List<double>();

            int attcount = AttributeInfo.AttributeCount;

            bool[] arrAttToProcess = new bool[attcount];

            // exclude summed attributes
            arrAttToProcess.Initialize(true);
            // The summed attribute receives its value through the other attributes' increments and
            // is never chosen on its own.
            if (iSummedAttribute != -1) arrAttToProcess[iSummedAttribute] = false;

            // exclude unlevel-coded attributes
            for (int att = 0; att < attcount; att++)
            {
                if (AttributeInfo.GetAttributeCodingMethod(att) == AttributeCodingMethod.NotLevelCoded) arrAttToProcess[att] = false;
            }

            // exclude attributes which have all levels excluded
            for (int att = 0; att < attcount; att++)
            {
                if (MissingAllLevels(att)) arrAttToProcess[att] = false;
            }

            // remove attributes which are excluded from BYO questions
            foreach (int att in lstBYOExcludedAttributes)
            {
                // Indices must lie within the attribute count, or the array access throws.
                arrAttToProcess[att] = false;
            }
            
            // process remaining attributes
            for (int att = 0; att < attcount; att++)
            {
                if (arrAttToProcess[att])
                {
                    double dValueOffset = 0.0;

                    // calculate offset for summed attribute
                    if (iSummedAttribute >= 0)
                    {
                        // Removes the chosen level's increment from the summed total, leaving the
                        // base value that other levels' increments are added to. The chosen level
                        // in row 0 is 1-based.
                        dValueOffset = task[0, iSummedAttribute] - aadIncrementalLevelValues[att][Convert.ToInt32(task[0, att] + 0.1) - 1];
                    }

                    // apply offset to ensure that all values are positive
                    // the offset is calculated as follows:

                    // xBs = summed attribute value as specified in BYO task (includes offset)
                    // xOBs = voluntary increment

                    // Total = xBs - xOBs (range includes negative number)
                    // Min(x) = smallest increment for this attribute
                    // Max(x) = largest increment for this attribute

                    // minXBs and maxXBs are the largest and smallest bounds on vector x (hence, minXBs = minx)
                    // Range = Max(xBs) - Min(xBs) = Max(x) - Min(x) (linear piecewise)

                    // adding offset shifts Total range from [Min(xBs), Max(xBs)] to [0, Max(xBs) - Min(xBs)] (not guaranteed to be smallest positive offset)
                    // need to add Min(xBs) - 0 to total range to ensure we have smallest possible offset that ensures that all values of X are positive
                    // X = xBs - xOBs - (Min(xBs) - 0)
                    //   = xBs - xOBs - (minXBs - 0)
                    //   = xBs - xOBs - Min(x)
                    
                    if (iSummedAttribute != -1)
                    {
                        // Log-linear and piecewise coding cannot handle values below the lowest
                        // level (one throws and the other rejects them), so the base is raised
                        // until even the smallest increment stays at or above that level.
                        if (AttributeInfo.GetAttributeCodingMethod(iSummedAttribute) == AttributeCodingMethod.LogLinear || AttributeInfo.GetAttributeCodingMethod(iSummedAttribute) == AttributeCodingMethod.Piecewise)
                        {
                            double minx = aadIncrementalLevelValues[att][0];

                            for (int i = 1; i < AttributeInfo.GetAttributeLevelCount(att); i++)
                            {
                                minx = Math.Min(aadIncrementalLevelValues[att][i], minx);
                            }

                            // clip value when the resulting sum falls below the lowest level value of the summed attribute
                            if ((dValueOffset + minx) < AttributeInfo.GetAttributeLevelValue(iSummedAttribute, 0, false))
                                dValueOffset += AttributeInfo.GetAttributeLevelValue(iSummedAttribute, 0, false) - (dValueOffset + minx);
                        }
                    }

                    // construct tasks for any attributes which require an extra BYO boundary equation parameter
                    if (RequiresExtraBYOParameter(att))
                    {
                        // Included and excluded levels come from the respondent's IncludedLevels,
                        // with 0-based level indices.
                        GetBYOIncludedLevels(att, ref lstIncluded, ref lstExcluded);

                        var lstAtt = new List<double[]>();
                        var lstResponse = new List<double>();

                        // create consideration sets for each of the included levels
                        foreach (int lvl in lstIncluded)
                        {
                            lstAtt.Add(CodeBYOConcept(att, lvl, dValueOffset, aadIncrementalLevelValues).ToArray());
                            // The chosen level is stored 1-based in the task, so it is compared
                            // after subtracting 1.
                            lstResponse.Add(task[0, att] - 1 == lvl ? 1 : 0);
                        }

                        lstTask.Add(new BuildRespondent.Task() { Type = task.Type, X = lstAtt.ToArray(), Y = lstResponse.ToArray() });

                        // construct pairwise tasks of the boundary against each excluded level
                        for (int j = 0; j < lstExcluded.Count; j++)
                        {
                            lstAtt.Clear();

                            // boundary
                            lstAtt.Add(CodeBYOBoundary(att).ToArray());

                            // excluded level
                            lstAtt.Add(CodeBYOConcept(att, lstExcluded[j], dValueOffset, aadIncrementalLevelValues).ToArray());

                            // An excluded level loses to the boundary; the winning side carries
                            // the configurable weight instead of 1.
                            lstTask.Add(new BuildRespondent.Task() { Type = task.Type, X = lstAtt.ToArray(), Y = new double[] { dBYOExcludedLevelTaskWeight, 0 } });
                        }

                        // construct pairwise tasks of the boundary against each included level
                        for (int j = 0; j < lstIncluded.Count; j++)
                        {
                            lstAtt.Clear();

                            // boundary
                            lstAtt.Add(CodeBYOBoundary(att).ToArray());

                            // included level
                            lstAtt.Add(CodeBYOConcept(att, lstIncluded[j], dValueOffset, aadIncrementalLevelValues).ToArray());

                            // Every included level beats the boundary.
                            lstTask.Add(new BuildRespondent.Task() { Type = task.Type, X = lstAtt.ToArray(), Y = new double[] { 0, 1 } });
                        }
                    }
                    else
                    {
                        // Without a boundary term only the consideration set is produced, and
                        // excluded levels are left out.
                        GetBYOIncludedLevels(att, ref lstIncluded, ref lstExcluded);

                        var lstAtt = new List<double[]>();
                        var lstResponse = new List<double>();

                        // create consideration sets for each of the included levels
                        foreach (int lvl in lstIncluded)
                        {
                            lstAtt.Add(CodeBYOConcept(att, lvl, dValueOffset, aadIncrementalLevelValues).ToArray());
                            lstResponse.Add(task[0, att] - 1 == lvl ? 1 : 0);
                        }

                        lstTask.Add(new BuildRespondent.Task() { Type = task.Type, X = lstAtt.ToArray(), Y = lstResponse.ToArray() });
                    }
                }
            }

            return lstTask;
        }

        /// <summary>
        /// Helper method which returns a list of included levels and excluded levels for a specified attribute.
        /// </summary>
        /// <param name="att">The index of the attribute to evaluate.</param>
        /// <param name="lstIncluded">A <see cref="List{Double}"/> which is populated with the indices of the levels which are included in the attribute.</param>
        /// <param name="lstExcluded">A <see cref="List{Double}"/> which is populated with the indices of the levels which are not included in the attribute.</param>
        private static void GetBYOIncludedLevels(int att, ref List<double> lstIncluded, ref List<double> lstExcluded)
        {
            // Only level-coded attributes take space in IncludedLevels, which is why NotLevelCoded
            // attributes are not counted here.
            int iPreviousCount = 0;

            for (int i = 0; i < att; i++)
            {
                if (AttributeInfo.GetAttributeCodingMethod(i) != AttributeCodingMethod.NotLevelCoded)
                    iPreviousCount += AttributeInfo.GetAttributeLevelCount(i);
            }

            lstIncluded.Clear();
            lstExcluded.Clear();
            for (int i = 0; i < AttributeInfo.GetAttributeLevelCount(att); i++)
            {
                // The index advances on every level, included or not, so it stays aligned with
                // this attribute's block.
                if (oRespondent.IncludedLevels[iPreviousCount++])
                    lstIncluded.Add((double)i);
                else
                    lstExcluded.Add((double)i);
            }
        }

        /// <summary>
        /// Helper method which compiles the design data corresponding to the specified BYO consideration set.
        /// </summary>
        /// <param name="att">The index of the attribute which the consideration set should emphasize.</param>
        /// <param name="level">The index of the level which the consideration set should emphasize.</param>
        /// <param name="totalvalue">The offset.</param>
        /// <param name="aadIncrementalLevelValues">The voluntary increment values.</param>
        /// <returns>An <see cref="IEnumerable{Double}"/> object containing the design attributes for the consideration set.</returns>
        private static IEnumerable<double> CodeBYOConcept(int att, double level, double totalvalue, double[][] aadIncrementalLevelValues)
        {
            // Column order must match the standard and screener rows: attribute terms,
            // interactions, boundary placeholders, then the screener placeholder. Here level is
            // 0-based.
            var lst = new List<double>();

            for (int i = 0; i < AttributeInfo.AttributeCount; i++)
            {
                var codingmethod = AttributeInfo.GetAttributeCodingMethod(i);

                switch (codingmethod)
                {
                    case AttributeCodingMethod.Dummy:

                        if (i == att)
                        {
                            // The level is passed 0-based, as the standard tasks pass task value −
                            // 1.
                            lst.AddRange(VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(i), Convert.ToInt32(level + 0.1)).Select(a => (double)a));
                        }
                        else
                        {
                            if (i == iSummedAttribute) throw new Exception("This feature is not available.");

                            // Attributes other than the featured one are zero-filled with the same
                            // width they have in other rows.
                            lst.AddRange(new double[VariableCoder.GetCodedVariableLength(enumVarCoding, AttributeInfo.GetAttributeLevelCount(i))]);
                        }

                        break;

                    case AttributeCodingMethod.Linear:

                        if (i == att)
                        {
                            // The 0-based index is made 1-based, as the routine treats its
                            // argument as 1-based and maps 0 to 0.
                            lst.Add(CodeLinearLevel(i, level + 1));
                        }
                        else if (i == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            // The summed value is the base offset plus this level's increment;
                            // without increments only the offset is coded.
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            lst.Add(CodeLinearLevel(i, dVal));
                        }
                        else
                        {
                            lst.Add(0);
                        }

                        break;

                    case AttributeCodingMethod.LogLinear:

                        if (i == att)
                        {
                            lst.Add(CodeLogLinearLevel(i, level + 1));
                        }
                        else if (i == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            lst.Add(CodeLogLinearLevel(i, dVal));
                        }
                        else
                        {
                            lst.Add(0);
                        }

                        break;

                    case AttributeCodingMethod.Piecewise:

                        if (i == att)
                        {
                            lst.AddRange(CodePiecewiseTerms(i, AttributeInfo.GetAttributeLevelValue(i, Convert.ToInt32(level + 0.1), false)));
                        }
                        else if (i == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            lst.AddRange(CodePiecewiseTerms(i, dVal));
                        }
                        else
                        {
                            // Zero-filled with one term for each level gap, matching
                            // CodePiecewiseTerms.
                            lst.AddRange(new double[AttributeInfo.GetAttributeLevelCount(i) - 1]);
                        }

                        break;

                    case AttributeCodingMethod.Linear2:

                        throw new Exception("This feature is not available.");

                    case AttributeCodingMethod.NotLevelCoded:

                        break;
                }
            }

            // add interaction terms and start with a value of 0 for each interaction
            for (int i = 0; i < AttributeInfo.InteractionCount; i++)
            {
                int firstatt = 0, secondatt = 0;
                AttributeInfo.GetInteraction(i, ref firstatt, ref secondatt);

                // Attributes are ordered so interaction columns always follow the lower index
                // first, whichever order the pair was defined in.
                if (firstatt > secondatt)
                {
                    int temp = firstatt;
                    firstatt = secondatt;
                    secondatt = temp;
                }

                double[] data1 = new double[0], data2 = new double[0];

                // determine the coding for the first attribute of the interaction
                var first = AttributeInfo.GetAttributeCodingMethod(firstatt);

                switch (first)
                {
                    case AttributeCodingMethod.Dummy:

                        if (firstatt == att)
                            data1 = VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(firstatt), Convert.ToInt32(level + 0.1)).Select(a => (double)a).ToArray();
                        else
                        {
                            if (firstatt == iSummedAttribute) throw new Exception("This feature is not available.");

                            data1 = new double[VariableCoder.GetCodedVariableLength(enumVarCoding, AttributeInfo.GetAttributeLevelCount(firstatt))];
                        }

                        break;

                    case AttributeCodingMethod.Linear:

                        if (firstatt == att)
                        {
                            data1 = new double[] { CodeLinearLevel(firstatt, level + 1) };
                        }
                        else if (firstatt == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            data1 = new double[] { CodeLinearLevel(firstatt, dVal) };
                        }
                        else
                        {
                            data1 = new double[1];
                        }

                        break;

                    case AttributeCodingMethod.LogLinear:

                        if (firstatt == att)
                        {
                            data1 = new double[] { CodeLogLinearLevel(firstatt, level + 1) };
                        }
                        else if (firstatt == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            data1 = new double[] { CodeLogLinearLevel(firstatt, dVal) };
                        }
                        else
                        {
                            data1 = new double[1];
                        }

                        break;

                    case AttributeCodingMethod.Linear2:
                    case AttributeCodingMethod.Piecewise:

                        throw new Exception("This feature is not available.");

                    case AttributeCodingMethod.NotLevelCoded:

                        break;
                }

                // determine the coding for the second attribute of the interaction
                var second = AttributeInfo.GetAttributeCodingMethod(secondatt);

                switch (second)
                {
                    case AttributeCodingMethod.Dummy:

                        if (secondatt == att)
                            data2 = VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(secondatt), Convert.ToInt32(level + 0.1)).Select(a => (double)a).ToArray();
                        else
                        {
                            if (secondatt == iSummedAttribute) throw new Exception("This feature is not available.");

                            data2 = new double[VariableCoder.GetCodedVariableLength(enumVarCoding, AttributeInfo.GetAttributeLevelCount(secondatt))];
                        }

                        break;

                    case AttributeCodingMethod.Linear:

                        if (secondatt == att)
                        {
                            data2 = new double[] { CodeLinearLevel(secondatt, level + 1) };
                        }
                        else if (secondatt == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            data2 = new double[] { CodeLinearLevel(secondatt, dVal) };
                        }
                        else
                        {
                            data2 = new double[1];
                        }

                        break;

                    case AttributeCodingMethod.LogLinear:

                        if (secondatt == att)
                        {
                            data2 = new double[] { CodeLogLinearLevel(secondatt, level + 1) };
                        }
                        else if (secondatt == iSummedAttribute)
                        {
                            double dVal = totalvalue;
                            if (aadIncrementalLevelValues != null) dVal += aadIncrementalLevelValues[att][Convert.ToInt32(level + 0.1)];
                            data2 = new double[] { CodeLogLinearLevel(secondatt, dVal) };
                        }
                        else
                        {
                            data2 = new double[1];
                        }

                        break;

                    case AttributeCodingMethod.Linear2:
                    case AttributeCodingMethod.Piecewise:

                        throw new Exception("This feature is not available.");

                    case AttributeCodingMethod.NotLevelCoded:

                        break;
                }

                // add computed interaction term
                for (int j = 0; j < data1.Length; j++)
                {
                    for (int k = 0; k < data2.Length; k++)
                    {
                        // The outer product of both codings, first attribute outer; for example,
                        // dummy widths 2 and 3 give 6 columns.
                        lst.Add(data1[j] * data2[k]);
                    }
                }
            }

            for (int i = 0; i < AttributeInfo.AttributeCount; i++)
            {
                if (RequiresExtraBYOParameter(i))
                {
                    // Boundary columns stay 0 in concept rows; only CodeBYOBoundary sets one of
                    // them.
                    lst.Add(0.0); // placeholder for bw
                }
            }

            // add the screener parameter if it is being used
            if (bIncludeScreener) lst.Add(0.0); // placeholder for screener

            return lst;
        }

        /// <summary>
        /// Helper method which codes the design data for BYO boundary equation.
        /// </summary>
        /// <param name="att">The attribute index specifying the position of the design element which should be set to 1.</param>
        private static IEnumerable<double> CodeBYOBoundary(int att)
        {
            // Stays −1 if the attribute has no boundary term, in which case the index below
            // throws.
            int p = -1;

            // Rebuilds the same column count as ToBuildResp so the 1 lands in this attribute's
            // boundary column.
            int params_count = AttributeInfo.GetCodedParameterCount(enumVarCoding, false, false);

            for (int i = 0; i < AttributeInfo.AttributeCount; i++)
            {
                // add terms corresponding to boundary equations
                if (RequiresExtraBYOParameter(i)) params_count++;

                // capture position of desired boundary equation
                if (i == att) p = params_count - 1;
            }

            // capture boundary equation for screener question if it is used
            if (bIncludeScreener) params_count++;

            double[] ret = new double[params_count];
            ret[p] = 1;

            return ret;
        }

        /// <summary>
        /// Each screener concept becomes a two-alternative task comparing the concept with the
        /// screener boundary row.
        /// </summary>
        private static IEnumerable<BuildRespondent.Task> CodeScreenerTasks(Task task)
        {
            var lstTask = new List<BuildRespondent.Task>();

            // create boundary equation data (all zeros except for screener boundary position)
            double[] bnd = new double[iParameterCount];
            // The screener term is the last column and exists only when bIncludeScreener is set.
            if (bIncludeScreener) bnd[iParameterCount - 1] = 1;

            for (int i = 0; i < task.NumConcepts; i++)
            {
                var lstData = new List<double>();

                for (int j = 0; j < AttributeInfo.AttributeCount; j++)
                {
                    switch (AttributeInfo.GetAttributeCodingMethod(j))
                    {
                        case AttributeCodingMethod.Dummy:

                            // Task cells hold 1-based levels, so 1 is subtracted before dummy
                            // coding.
                            lstData.AddRange(VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(j), Convert.ToInt32(task[i, j] + 0.1) - 1).Select(a => (double)a));
                            break;

                        case AttributeCodingMethod.Linear:

                            lstData.Add(CodeLinearLevel(j, task[i, j]));
                            break;

                        case AttributeCodingMethod.LogLinear:

                            lstData.Add(CodeLogLinearLevel(j, task[i, j]));
                            break;

                        case AttributeCodingMethod.Piecewise:

                            lstData.AddRange(CodePiecewiseTerms(j, task[i, j]));
                            break;

                        case AttributeCodingMethod.Linear2:

                            throw new Exception("This feature is not available.");
                    }
                }

                // calculate interaction terms
                for (int k = 0; k < AttributeInfo.InteractionCount; k++)
                {
                    int firstatt = 0, secondatt = 0;
                    AttributeInfo.GetInteraction(k, ref firstatt, ref secondatt);

                    if (firstatt > secondatt)
                    {
                        int temp = firstatt;
                        firstatt = secondatt;
                        secondatt = temp;
                    }

                    double[] data1 = new double[0], data2 = new double[0];

                    // determine the coding for the first attribute of the interaction
                    switch (AttributeInfo.GetAttributeCodingMethod(firstatt))
                    {
                        case AttributeCodingMethod.Dummy:

                            data1 = VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(firstatt), Convert.ToInt32(task[i, firstatt] + 0.1) - 1).Select(a => (double)a).ToArray();
                            break;

                        case AttributeCodingMethod.Linear:

                            data1 = new double[] { CodeLinearLevel(firstatt, task[i, firstatt]) };
                            break;

                        case AttributeCodingMethod.LogLinear:

                            data1 = new double[] { CodeLogLinearLevel(firstatt, task[i, firstatt]) };
                            break;

                        case AttributeCodingMethod.Linear2:
                        case AttributeCodingMethod.Piecewise:

                            throw new Exception("This feature is not available.");

                        case AttributeCodingMethod.NotLevelCoded:

                            break;
                    }

                    // determine the coding for the second attribute of the interaction
                    switch (AttributeInfo.GetAttributeCodingMethod(secondatt))
                    {
                        case AttributeCodingMethod.Dummy:

                            data2 = VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(secondatt), Convert.ToInt32(task[i, secondatt] + 0.1) - 1).Select(a => (double)a).ToArray();
                            break;

                        case AttributeCodingMethod.Linear:

                            data2 = new double[] { CodeLinearLevel(secondatt, task[i, secondatt]) };
                            break;

                        case AttributeCodingMethod.LogLinear:

                            data2 = new double[] { CodeLogLinearLevel(secondatt, task[i, secondatt]) };
                            break;

                        case AttributeCodingMethod.Linear2:
                        case AttributeCodingMethod.Piecewise:

                            throw new Exception("This feature is not available.");

                        case AttributeCodingMethod.NotLevelCoded:

                            break;
                    }

                    // add computed interaction term
                    for (int d1 = 0; d1 < data1.Length; d1++)
                    {
                        for (int d2 = 0; d2 < data2.Length; d2++)
                        {
                            lstData.Add(data1[d1] * data2[d2]);
                        }
                    }
                }

                // add placeholders for boundary equations
                for (int j = 0; j < AttributeInfo.AttributeCount; j++)
                {
                    if (RequiresExtraBYOParameter(j))
                    {
                        lstData.Add(0.0); // placeholder for bw
                    }
                }

                // add the screener parameter
                if (bIncludeScreener) lstData.Add(0.0);

                double[] arrResp = new double[2];

                // A response of 1 means the concept was accepted over the boundary; any other
                // value means the boundary wins.
                if (task.Responses[i] == 1) arrResp[0] = 1;
                else arrResp[1] = 1;

                lstTask.Add(new BuildRespondent.Task() { Type = TaskType.Screener, X = new double[][] { lstData.ToArray(), bnd }, Y = arrResp });
            }

            return lstTask;
        }

        private static IEnumerable<BuildRespondent.Task> CodeStandardTasks(Task task)
        {
            // ensure data validity
            if (task.Responses.Where(r => r == 1).Count() > 1) throw new Exception("The task has more than one response.");

            var lstDesign = new List<double[]>();

            for (int i = 0; i < task.NumConcepts; i++)
            {
                var lst = new List<double>();

                for (int j = 0; j < AttributeInfo.AttributeCount; j++)
                {
                    var codingmethod = AttributeInfo.GetAttributeCodingMethod(j);

                    switch (codingmethod)
                    {
                        case AttributeCodingMethod.Dummy:

                            lst.AddRange(VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(j), Convert.ToInt32(task[i, j] + 0.1) - 1).Select(a => (double)a));
                            break;

                        case AttributeCodingMethod.Linear:

                            lst.Add(CodeLinearLevel(j, task[i, j]));
                            break;

                        case AttributeCodingMethod.LogLinear:

                            lst.Add(CodeLogLinearLevel(j, task[i, j]));
                            break;

                        case AttributeCodingMethod.Piecewise:

                            lst.AddRange(CodePiecewiseTerms(j, task[i, j]));
                            break;

                        case AttributeCodingMethod.Linear2:

                            throw new Exception("This feature is not available.");

                        case AttributeCodingMethod.NotLevelCoded:

                            break;
                    }
                }

                // add interaction terms and start with a value of 0 for each interaction
                for (int j = 0; j < AttributeInfo.InteractionCount; j++)
                {
                    int firstatt = 0, secondatt = 0;
                    AttributeInfo.GetInteraction(j, ref firstatt, ref secondatt);

                    if (firstatt > secondatt)
                    {
                        int temp = firstatt;
                        firstatt = secondatt;
                        secondatt = temp;
                    }

                    double[] data1 = new double[0], data2 = new double[0];

                    // determine the coding for the first attribute of the interaction
                    switch (AttributeInfo.GetAttributeCodingMethod(firstatt))
                    {
                        case AttributeCodingMethod.Dummy:

                            data1 = VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(firstatt), Convert.ToInt32(task[i, firstatt] + 0.1) - 1).Select(a => (double)a).ToArray();
                            break;

                        case AttributeCodingMethod.Linear:

                            data1 = new double[] { CodeLinearLevel(firstatt, task[i, firstatt]) };
                            break;

                        case AttributeCodingMethod.LogLinear:

                            data1 = new double[] { CodeLogLinearLevel(firstatt, task[i, firstatt]) };
                            break;

                        case AttributeCodingMethod.Linear2:
                        case AttributeCodingMethod.Piecewise:

                            throw new Exception("This feature is not available.");

                        case AttributeCodingMethod.NotLevelCoded:

                            break;
                    }

                    // determine the coding for the second attribute of the interaction
                    switch (AttributeInfo.GetAttributeCodingMethod(secondatt))
                    {
                        case AttributeCodingMethod.Dummy:

                            data2 = VariableCoder.Code(enumVarCoding, AttributeInfo.GetAttributeLevelCount(secondatt), Convert.ToInt32(task[i, secondatt] + 0.1) - 1).Select(a => (double)a).ToArray();
                            break;

                        case AttributeCodingMethod.Linear:

                            data2 = new double[] { CodeLinearLevel(secondatt, task[i, secondatt]) };
                            break;

                        case AttributeCodingMethod.LogLinear:

                            data2 = new double[] { CodeLogLinearLevel(secondatt, task[i, secondatt]) };
                            break;

                        case AttributeCodingMethod.Linear2:
                        case AttributeCodingMethod.Piecewise:

                            throw new Exception("This feature is not available.");

                        case AttributeCodingMethod.NotLevelCoded:

                            break;
                    }

                    // add computed interaction term
                    for (int d1 = 0; d1 < data1.Length; d1++)
                    {
                        for (int d2 = 0; d2 < data2.Length; d2++)
                        {
                            lst.Add(data1[d1] * data2[d2]);
                        }
                    }
                }

                // add the boundary equations for BYO attributes
                for (int j = 0; j < AttributeInfo.AttributeCount; j++)
                {
                    if (RequiresExtraBYOParameter(j))
                    {
                        lst.Add(0.0); // placeholder for bw
                    }
                }

                if (bIncludeScreener) lst.Add(0.0); // placeholder for screener

                lstDesign.Add(lst.ToArray());
            }

            // All concepts form one task, and the responses are copied so the coded data does not
            // share the respondent's array.
            return new BuildRespondent.Task[] { new BuildRespondent.Task() { Type = TaskType.Standard, X = lstDesign.ToArray(), Y = (double[])task.Responses.Clone() } };
        }
    }
}
