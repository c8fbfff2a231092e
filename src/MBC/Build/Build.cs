/*
 * Turns respondents' choice tasks from a data file into numeric design matrices for model
 * estimation, and builds the column labels, column-block widths and constraint index pairs that
 * line up with those matrices. Open pairs the data file with demographic, filter, weight,
 * covariate, variable and model settings and checks the model before any respondent is read.
 * Repeated calls to GetNextRespondent then read one respondent at a time, apply filters and
 * weights, and code each included task into an X matrix (one row per dependent category, one block
 * of columns per variable spec) plus a one-hot Y vector. The static helpers walk the model specs
 * in the same order, so their labels, group widths and constraint indices match the columns that
 * GetNextRespondent and Code produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.HB;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.MBC.Build
{
    /// <summary>
    /// Owns the data file opened by Open and closes it in Dispose, so an instance should be used
    /// inside a using block or disposed once reading is done; the other settings are only
    /// referenced, not owned.
    /// </summary>
    public class Build : IDisposable
    {
        /// <summary>
        /// Opened by Open and read forward one respondent per GetNextRespondent call; it is the
        /// only resource Dispose releases.
        /// </summary>
        private IDataFile Data = null;
        /// <summary>
        /// Used in GetNextRespondent to look up each respondent's demographic row by ID; filters,
        /// weights and covariates all need that row.
        /// </summary>
        private IDemographicData Demographics = null;
        /// <summary>
        /// When null, every task of every respondent is included.
        /// </summary>
        private ITaskListInfo TaskList = null;
        /// <summary>
        /// Applied only when set and Enabled, and only if demographic data is available.
        /// </summary>
        private IRespondentFilterInfo RespFilters = null;
        /// <summary>
        /// Supplies a weight only when its weighting variable is nonzero; otherwise respondents
        /// keep weight 1.0.
        /// </summary>
        private IRespondentWeightInfo RespWeights = null;
        /// <summary>
        /// Covariates are coded only when Type is Covariates.
        /// </summary>
        private IAlphaMatrixInfo AlphaMatrix = null;

        private IVariableInfo VariableInfo = null;
        private IBuildModelInfoProvider Model = null;
        /// <summary>
        /// Index of the dependent variable in each task's Variables array; its category count sets
        /// the row count of every X matrix and the length of every Y vector.
        /// </summary>
        private int iDependentVariable = -1;
        /// <summary>
        /// Also the width of each one-hot Y vector and the row count of each coded column block.
        /// </summary>
        private int iNumDependentCategories = -1;
        /// <summary>
        /// Stays -1 when no category of the dependent variable is flagged as offstate; passed to
        /// the alternative specific constant coder.
        /// </summary>
        private int iOffstate = -1;

        /// <summary>
        /// Opens the data file, reads demographics, stores the settings, derives the
        /// dependent-variable facts, and validates every variable spec; any failure disposes the
        /// half-built object and rethrows, so the caller gets either a ready Build or an exception
        /// with no file left open.
        /// </summary>
        public static Build Open(BRASATEC.Data.MBC.IData data, IDemographicData demographics, ITaskListInfo tasklist, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights, IAlphaMatrixInfo alphamatrix, IVariableInfo varinfo, IBuildModelInfoProvider model, IProgressMeter progress)
        {
            Build build = new Build();
            // The data file is opened before any validation, which is why the catch block below
            // must dispose on failure.
            try
            {
                // initialize data if necessary
                build.Data = data.OpenDataFile();

                // assign demographics and filters
                build.Demographics = demographics;
                // The demographic file is read here, before the filter check below, so
                // DemographicLabels is populated when it is counted.
                if (demographics.IsDemographicDataAvailable)
                {
                    demographics.ReadDemographicFile(progress);
                }
                build.TaskList = tasklist;
                build.RespFilters = respfilters;
                // Rejects filters that refer to a demographic variable index greater than the
                // number of demographic labels; the check only runs when demographics exist and
                // filtering is enabled.
                if (demographics.IsDemographicDataAvailable && build.RespFilters != null && build.RespFilters.Enabled && build.RespFilters.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
                {
                    throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                }
                build.RespWeights = respweights;
                build.AlphaMatrix = alphamatrix;

                // assign model objects
                build.VariableInfo = varinfo;
                build.Model = model;
                // Cached so GetNextRespondent does not ask the model for it for every task.
                build.iDependentVariable = model.DependentVariable;
                // For example, a dependent variable with 3 categories gives X matrices with 3 rows
                // and Y vectors of length 3.
                build.iNumDependentCategories = varinfo.GetVariableCategoryCount(build.iDependentVariable);
                // The loop does not stop at the first match, so if several categories are flagged
                // as offstate the last one is kept.
                for (int i = 0; i < build.iNumDependentCategories; i++)
                {
                    if (varinfo.GetVariableCategoryOffstate(build.iDependentVariable, i))
                    {
                        build.iOffstate = i;
                    }
                }

                // Validation:  iterate through the model variables and insure that values have been assigned
                for (int iSpec = 0; iSpec < model.NumVariableSpecs; iSpec++)
                {
                    // Single-variable specs and grouped specs come back through different
                    // GetVariableSpec overloads, so each branch validates its own shape.
                    if (!model.IsGroup(iSpec))
                    {
                        int iVariable = -1;
                        AttributeCodingMethod eMethod = AttributeCodingMethod.Linear;
                        int[] aiDependentVariableOrder = null;
                        // Fills the variable index, coding method and the list of dependent
                        // categories (rows) the variable's code is written into.
                        model.GetVariableSpec(iSpec, ref iVariable, ref eMethod, ref aiDependentVariableOrder);

                        // A spec with index -1 has no variable assigned and is skipped here, as it
                        // is when coding.
                        if (iVariable != -1)
                        {
                            // Linear and log-linear codes are computed from the category values,
                            // so at least one of them must be nonzero; part-worth and
                            // user-specified codes do not use them.
                            if (eMethod == AttributeCodingMethod.Linear || eMethod == AttributeCodingMethod.LogLinear)
                            {
                                // For example, values {0, 0, 0} throw here, while {0, 5, 10} pass
                                // because two values are nonzero.
                                if (varinfo.GetVariableCategoryValues(iVariable).Where(d => d != 0).Count() == 0)
                                {
                                    throw new Exception(String.Format("The category values for {0} are uninitialized.  Values can be set on the Variables tab.", varinfo.GetVariableLabel(iVariable)));
                                }
                            }
                            // A conditional dependent variable cannot also be one of its own
                            // predictors, because that variable decides which tasks are kept at
                            // all.
                            if (varinfo.DoesDependencyExist(build.iDependentVariable) && varinfo.GetDependencyVariable(build.iDependentVariable) == iVariable)
                            {
                                throw new Exception("The model specifies an independent variable upon which the dependent variable is conditional.");
                            }
                        }
                    }
                    else
                    {
                        string strSpecName = String.Empty;
                        int[] aiGroupedList = null;
                        AttributeCodingMethod eGroupCoding = AttributeCodingMethod.Linear;
                        int[] aiGroupDependentVariableOrder = null;
                        // The group overload returns the spec name, the grouped variable indices,
                        // one coding method shared by the whole group and the row for each grouped
                        // variable.
                        model.GetVariableSpec(iSpec, ref strSpecName, ref aiGroupedList, ref eGroupCoding, ref aiGroupDependentVariableOrder);

                        // Every grouped variable must have category values, because the grouped
                        // linear code uses the min, max and mean of all of them together.
                        if (eGroupCoding == AttributeCodingMethod.Linear || eGroupCoding == AttributeCodingMethod.LogLinear)
                        {
                            foreach (int iVariable in aiGroupedList)
                            {
                                if (varinfo.GetVariableCategoryValues(iVariable).Where(d => d != 0).Count() == 0)
                                {
                                    throw new Exception(String.Format("The category values for {0} are uninitialized.  Values can be set on the Variables tab.", varinfo.GetVariableLabel(iVariable)));
                                }
                            }
                        }

                        // Same conditional-dependency check as for single specs, applied to every
                        // member of the group.
                        if (varinfo.DoesDependencyExist(build.iDependentVariable) && aiGroupedList.Contains(varinfo.GetDependencyVariable(build.iDependentVariable)))
                        {
                            throw new Exception("The model specifies an independent variable upon which the dependent variable is conditional.");
                        }
                    }
                }

                // Only reached when every spec passed validation.
                return build;
            }
            catch (Exception)
            {
                // A failed check closes the data file that was just opened.
                build.Dispose();
                // Rethrowing keeps the original exception and stack for the caller after the file
                // is closed.
                throw;
            }
        }

        /// <summary>
        /// Returns one respondent as a single matrix with X and Y side by side; each task adds
        /// iNumDependentCategories rows and the columns are X's columns plus one for Y. When the
        /// data is exhausted, strRespID and aadBuild are left unchanged and NoneLeft is returned; a
        /// respondent with no coded tasks gets its ID set and aadBuild set to null.
        /// </summary>
        public BuildRespondentResponse GetNextRespondent(ref string strRespID, ref double[,] aadBuild)
        {
            BuildRespondentResponse eResponse = BuildRespondentResponse.OK;

            // Delegates all reading, filtering and coding to the BuildRespondent overload and only
            // reshapes its result.
            BuildRespondent buildResp = GetNextRespondent(ref eResponse);

            // If there are no more or if this respondent was rejected for some reason...
            if (buildResp == null)
            {
                return eResponse;
            }

            // Set even for a respondent rejected by the filter, since that case returns an object
            // rather than null.
            strRespID = buildResp.ID;
            // Cleared so a caller's previous matrix is not returned for a respondent without
            // tasks.
            aadBuild = null;
            // Tasks is null both for filtered-out respondents and for respondents whose tasks were
            // all excluded.
            if (buildResp.Tasks != null && buildResp.Tasks.Length > 0)
            {
                foreach (BuildRespondent.Task task in buildResp.Tasks)
                {
                    if (aadBuild == null)
                    {
                        // The first task starts the matrix; with 3 dependent categories and 5 X
                        // columns this is a 3 by 6 block.
                        aadBuild = task.X.ConcatColumn(task.Y);
                    }
                    else
                    {
                        // Each later task is stacked below, so 4 tasks of that shape give a 12 by
                        // 6 matrix.
                        aadBuild = aadBuild.ConcatRows(task.X.ConcatColumn(task.Y));
                    }
                }
            }

            // OK, or RejectedByRespFilter for a filtered respondent, which then carries no matrix.
            return eResponse;
        }

        /// <summary>
        /// Convenience overload that drops the response code; callers tell the cases apart only by
        /// a null result (no more respondents) or a null Tasks array.
        /// </summary>
        public BuildRespondent GetNextRespondent()
        {
            BuildRespondentResponse eResponse = BuildRespondentResponse.OK;
            return GetNextRespondent(ref eResponse);
        }

        /// <summary>
        /// Reads the next respondent from the data file and returns null with NoneLeft at the end;
        /// otherwise returns a BuildRespondent with ID, weight, optional covariates and coded
        /// tasks, or one with only ID and weight when the respondent filter rejects it. Errors in
        /// the data or demographics are thrown, not reported through response.
        /// </summary>
        public BuildRespondent GetNextRespondent(ref BuildRespondentResponse response)
        {
            Respondent resp = new Respondent();
            // The data file advances one respondent per call, so this method is the only reader
            // and respondents come out in file order.
            bool bDataFileHasRespondentInHand = Data.ReadNextRespondent(out resp);
            if (!bDataFileHasRespondentInHand)
            {
                // No more respondents in data file
                response = BuildRespondentResponse.NoneLeft;
                return null;
            }

            // Respondent in hand - start processing

            try
            {
                // Created before filtering so a rejected respondent can still be returned with its
                // ID.
                BuildRespondent buildResp = new BuildRespondent();
                buildResp.ID = resp.RespondentID;
                // Default weight used when no demographics, no weighting variable or no
                // demographic record applies.
                buildResp.Weight = 1.0;

                // Respondent Filter and Weight
                if (Demographics.IsDemographicDataAvailable)
                {
                    double[] demos = null;
                    // Demographic rows are matched by respondent ID; a missing row is handled in
                    // the else branch.
                    if (Demographics.GetRespondent(buildResp.ID, out demos))
                    {
                        // A rejected respondent is returned at once, before any tasks are coded,
                        // so its Tasks stay null.
                        if (RespFilters != null && RespFilters.Enabled)
                        {
                            bool bPassesFilters = RespFilters.IsQualified(demos);
                            if (!bPassesFilters)
                            {
                                response = BuildRespondentResponse.RejectedByRespFilter;
                                return buildResp;
                            }
                        }

                        // A weighting variable of 0 means no weighting, and the respondent keeps
                        // 1.0.
                        if (RespWeights != null && RespWeights.GetRespondentWeightingVariable() != 0)
                        {
                            // The weight comes from this respondent's demographic row.
                            buildResp.Weight = RespWeights.GetRespondentWeight(demos);
                        }

                        if (AlphaMatrix != null && AlphaMatrix.Type == AlphaMatrixType.Covariates)
                        {
                            // Done this way, this section would have to be revised to handle more than
                            // one individual level covariate matrix.
                            buildResp.Demographics = AlphaMatrix.CodeCovariates(demos);
                        }
                    }
                    else
                    {
                        // There's no demographic record for a this respondent.  If we care which
                        // respondents to process, then this is an ERROR.  We should throw an
                        // exception in this case.
                        bool bMatchingDemographicRecordExists = false;
                        // A missing demographic record is an error only when some setting needs
                        // it: filtering, weighting or covariates. Otherwise the respondent is
                        // processed with weight 1.0 and no covariates.
                        if (RespFilters != null && RespFilters.Enabled)
                        {
                            bMatchingDemographicRecordExists = true;
                        }
                        if (RespWeights != null && RespWeights.GetRespondentWeightingVariable() != 0)
                        {
                            bMatchingDemographicRecordExists = true;
                        }
                        if (AlphaMatrix != null && AlphaMatrix.Type == AlphaMatrixType.Covariates)
                        {
                            bMatchingDemographicRecordExists = true;
                        }
                        if (bMatchingDemographicRecordExists)
                        {
                            throw new Exception(String.Format("A respondent ({0}) could not be found in the demographics file.", resp.RespondentID));
                        }
                    }
                }

                // Only included tasks that pass the dependency check are collected, so the count
                // can be smaller than resp.Tasks.Length.
                List<BuildRespondent.Task> newTasks = new List<BuildRespondent.Task>();
                for (int iTask = 0; iTask < resp.Tasks.Length; iTask++)
                {
                    // Task List
                    bool bIncludeTask = true;
                    // The task list is indexed by the task's position in the respondent's record,
                    // not by a position among included tasks.
                    if (TaskList != null)
                    {
                        bIncludeTask = TaskList.GetIncludeTask(iTask);
                    }
                    if (bIncludeTask)
                    {
                        // Task is included in the list
                        Respondent.Task resTask = resp.Tasks[iTask];

                        // Handle variable is dependent on a given independent variable
                        if (VariableInfo.DoesDependencyExist(iDependentVariable))
                        {
                            // Filled by GetDependency with the variable the dependent variable
                            // depends on and the zero-based categories of that variable for which
                            // a task counts.
                            int iDependsOnVariable = -1;
                            int[] aiQualifyingCategories = null;
                            VariableInfo.GetDependency(iDependentVariable, ref iDependsOnVariable, ref aiQualifyingCategories);
                            // Data values are one-based categories, hence the -1: a value of 2.0
                            // becomes category 1, and the task is kept only if 1 is in the
                            // qualifying list.
                            if (!aiQualifyingCategories.Contains<int>(Convert.ToInt32(resTask.Variables[iDependsOnVariable]) - 1))
                            {
                                // The model is not concerned with this task b/c the dependent variable
                                // is overridden and conditional on the independent variable
                                continue;
                            }
                        }

                        // Starts with one row per dependent category and zero columns; each spec
                        // below appends its own column block, so the column order follows the spec
                        // order.
                        double[,] adXvars = new double[iNumDependentCategories, 0];

                        // Alternative specific constant code (MNL model only)
                        if (Model.IncludeAlternativeSpecificConstant)
                        {
                            // The constant columns, when present, come first, matching the first
                            // block in CreateVariableGroupList and CreateVariableLabelList.
                            adXvars = adXvars.ConcatColumns(AlternativeSpecificConstant.Code(iNumDependentCategories, iOffstate));
                        }

                        // Process each specification
                        for (int iSpec = 0; iSpec < Model.NumVariableSpecs; iSpec++)
                        {
                            // Each spec adds its columns in order; Excluded specs and specs
                            // without a variable add none.
                            if (!Model.IsGroup(iSpec))
                            {
                                int iVariable = -1;
                                AttributeCodingMethod eMethod = AttributeCodingMethod.Linear;
                                int[] aiDependentVariableOrder = null;
                                Model.GetVariableSpec(iSpec, ref iVariable, ref eMethod, ref aiDependentVariableOrder);

                                // Skipped here, in the label list and in the group list alike, so
                                // all three stay aligned.
                                if (iVariable == -1)
                                {
                                    continue;
                                }

                                // Blank values in the data are stored as double.Epsilon; each case
                                // checks for that marker before converting the value to a
                                // category.
                                switch (eMethod)
                                {
                                    // Excluded variables contribute no columns.
                                    case AttributeCodingMethod.Excluded:
                                        break;
                                    // Blank values still produce a zero block of the same width,
                                    // so the column count is the same for every task.
                                    case AttributeCodingMethod.PartWorth:
                                        // For a Part Worth variable, we must insure a
                                        // value before coding it, or we need to select a
                                        // blank value to control all Part Worth terms.
                                        if (resTask.Variables[iVariable] != double.Epsilon)
                                        {
                                            // The data value is one-based, so 3.0 is passed as
                                            // category index 2.
                                            int[] aiPartWorthCode =
                                                IndependentVariableCoder.PartWorth(VariableInfo, iVariable,
                                                Convert.ToInt32(resTask.Variables[iVariable]) - 1);
                                            // Rows not listed in the dependent variable order stay
                                            // zero, so the code applies only to those dependent
                                            // categories.
                                            double[,] adPartWorthCode = new double[iNumDependentCategories, aiPartWorthCode.Length];
                                            // For example, with order {0, 2} and 3 dependent
                                            // categories, rows 0 and 2 receive the code and row 1
                                            // stays zero.
                                            for (int a = 0; a < aiDependentVariableOrder.Length; a++)
                                            {
                                                for (int b = 0; b < aiPartWorthCode.Length; b++)
                                                {
                                                    adPartWorthCode[aiDependentVariableOrder[a], b] = aiPartWorthCode[b];
                                                }
                                            }
                                            adXvars = adXvars.ConcatColumns(adPartWorthCode);
                                        }
                                        else
                                        {
                                            // Value is unknown.  Dependent categories code: {0,...,0};
                                            double[,] adPartWorthCode = new double[iNumDependentCategories, VariableInfo.GetVariableCategoryCount(iVariable) - 1];
                                            // The zero block is as wide as the category count
                                            // minus one, e.g. 3 columns for a 4-category variable,
                                            // matching the width in CreateVariableGroupList.
                                            adXvars = adXvars.ConcatColumns(adPartWorthCode);
                                        }
                                        break;
                                    case AttributeCodingMethod.Linear:
                                        // A single column; a blank value leaves it all zeros.
                                        double[,] adLinearCode = new double[iNumDependentCategories, 1];

                                        // Zero out the fields if there is no value (Blank entry)
                                        if (resTask.Variables[iVariable] != double.Epsilon)
                                        {
                                            // The linear code is computed from category values by
                                            // IndependentVariableCoder, using the zero-based
                                            // category index.
                                            double dLinearCode = IndependentVariableCoder.Linear(VariableInfo, iVariable,
                                                Convert.ToInt32(resTask.Variables[iVariable]) - 1);
                                            // The same value is written into every row listed in
                                            // the order; other rows stay zero.
                                            for (int a = 0; a < aiDependentVariableOrder.Length; a++)
                                            {
                                                adLinearCode[aiDependentVariableOrder[a], 0] = dLinearCode;
                                            }
                                        }
                                        adXvars = adXvars.ConcatColumns(adLinearCode);
                                        break;
                                    case AttributeCodingMethod.LogLinear:
                                        double[,] adLogLinearCode = new double[iNumDependentCategories, 1];

                                        // Zero out the fields if there is no value (Blank entry)
                                        if (resTask.Variables[iVariable] != double.Epsilon)
                                        {
                                            double dLogLinearCode = IndependentVariableCoder.LogLinear(VariableInfo, iVariable,
                                                Convert.ToInt32(resTask.Variables[iVariable]) - 1);
                                            for (int a = 0; a < aiDependentVariableOrder.Length; a++)
                                            {
                                                adLogLinearCode[aiDependentVariableOrder[a], 0] = dLogLinearCode;
                                            }
                                        }
                                        adXvars = adXvars.ConcatColumns(adLogLinearCode);
                                        break;
                                    case AttributeCodingMethod.UserSpecified:
                                        // The raw data value itself is the code, with no category
                                        // conversion.
                                        double[,] adRawCode = new double[iNumDependentCategories, 1];

                                        // Zero out the fields if there is no value (Blank entry)
                                        if (resTask.Variables[iVariable] != double.Epsilon)
                                        {
                                            for (int i = 0; i < aiDependentVariableOrder.Length; i++)
                                            {
                                                // For example, a value of 4.5 is written unchanged
                                                // into each listed dependent-category row.
                                                adRawCode[aiDependentVariableOrder[i], 0] = resTask.Variables[iVariable];
                                            }
                                        }
                                        adXvars = adXvars.ConcatColumns(adRawCode);
                                        break;
                                    default:
                                        throw new Exception("Invalid coding");
                                }
                            }
                            else
                            {
                                string strSpecName = String.Empty;
                                int[] aiGroupedList = null;
                                AttributeCodingMethod eGroupCoding = AttributeCodingMethod.Linear;
                                int[] aiGroupDependentVariableOrder = null;
                                // In a group, each grouped variable supplies the code for one
                                // dependent-category row, given by the group's order array at the
                                // same position.
                                Model.GetVariableSpec(iSpec, ref strSpecName, ref aiGroupedList, ref eGroupCoding, ref aiGroupDependentVariableOrder);

                                switch (eGroupCoding)
                                {
                                    case AttributeCodingMethod.Excluded:
                                        break;
                                    case AttributeCodingMethod.PartWorth:
                                        // Codes are collected per grouped variable first, then
                                        // written into their rows below.
                                        List<int[]> zPartWorthCodes = new List<int[]>();
                                        foreach (int iVariable in aiGroupedList)
                                        {
                                            // For a Part Worth variable, we must insure a
                                            // value before coding it, or we need to select a
                                            // blank value to control all Part Worth terms.
                                            if (resTask.Variables[iVariable] != double.Epsilon)
                                            {
                                                zPartWorthCodes.Add(
                                                    IndependentVariableCoder.PartWorth(VariableInfo, iVariable,
                                                    Convert.ToInt32(resTask.Variables[iVariable]) - 1));
                                            }
                                            else
                                            {
                                                // Value is unknown.  Dependent categories code: {0,...,0};
                                                zPartWorthCodes.Add(new int[VariableInfo.GetVariableCategoryCount(iVariable) - 1]);
                                            }
                                        }
                                        // The block width is taken from the first grouped
                                        // variable's code.
                                        double[,] adPartWorthCode = new double[iNumDependentCategories, zPartWorthCodes[0].Length];
                                        for (int x = 0; x < zPartWorthCodes.Count; x++)
                                        {
                                            // Grouped variable x writes into row
                                            // aiGroupDependentVariableOrder[x]; rows not named
                                            // stay zero.
                                            int iGroupedIndex = aiGroupDependentVariableOrder[x];
                                            for (int y = 0; y < zPartWorthCodes[x].Length; y++)
                                            {
                                                adPartWorthCode[iGroupedIndex, y] = zPartWorthCodes[x][y];
                                            }
                                        }
                                        adXvars = adXvars.ConcatColumns(adPartWorthCode);
                                        break;
                                    case AttributeCodingMethod.Linear:
                                        {
                                            // Must insure that we know the min and max of the entire range of category values
                                            List<double> levelCollection = new List<double>();
                                            // The scale is computed over the category values of
                                            // all grouped variables together, so the members share
                                            // one centre and range.
                                            foreach (int iVariable in aiGroupedList)
                                            {
                                                // Get the min and max of the true values for this variable
                                                levelCollection.AddRange(VariableInfo.GetVariableCategoryValues(iVariable));
                                            }

                                            // Min, max and mean of the pooled values give a
                                            // centred, range-scaled code.
                                            double dMin = levelCollection.Min();
                                            double dMax = levelCollection.Max();
                                            double dAverage = levelCollection.Average();
                                            double[,] adLinearCode = new double[iNumDependentCategories, 1];
                                            for (int iGroupedVariableIndex = 0; iGroupedVariableIndex < aiGroupedList.Length; iGroupedVariableIndex++)
                                            {
                                                int iVariable = aiGroupedList[iGroupedVariableIndex];

                                                // Zero out the fields if there is no value (Blank entry)
                                                if (resTask.Variables[iVariable] != double.Epsilon)
                                                {
                                                    int iCategory = Convert.ToInt32(resTask.Variables[iVariable]) - 1;
                                                    int iGroupedIndex = aiGroupDependentVariableOrder[iGroupedVariableIndex];
                                                    // Example: pooled values {10, 20} and {30, 40} give
                                                    // mean 25 and range 30, so a chosen value of 20
                                                    // codes as (20 - 25) / 30, about -0.167.
                                                    double dLinearCode = (VariableInfo.GetVariableCategoryValue(iVariable, iCategory) - dAverage) / (dMax - dMin);
                                                    adLinearCode[iGroupedIndex, 0] = dLinearCode;
                                                }
                                            }
                                            adXvars = adXvars.ConcatColumns(adLinearCode);
                                            break;
                                        }
                                    case AttributeCodingMethod.LogLinear:
                                        {
                                            // Must insure that we know the min and max of the entire range of category values
                                            List<double> levelCollection = new List<double>();
                                            foreach (int iVariable in aiGroupedList)
                                            {
                                                // Get the min and max of the true values for this variable
                                                levelCollection.AddRange(VariableInfo.GetVariableCategoryValues(iVariable).Select(d => Math.Log(d)));
                                            }

                                            // Calculate the average
                                            double dAverage = levelCollection.Average();
                                            // Uses the mean and range of the logs of all grouped
                                            // category values, so every category value must be
                                            // positive for the logs to be finite.
                                            double[,] adLogLinearCode = new double[iNumDependentCategories, 1];
                                            for (int iGroupedVariableIndex = 0; iGroupedVariableIndex < aiGroupedList.Length; iGroupedVariableIndex++)
                                            {
                                                int iVariable = aiGroupedList[iGroupedVariableIndex];

                                                // Zero out the fields if there is no value (Blank entry)
                                                if (resTask.Variables[iVariable] != double.Epsilon)
                                                {
                                                    int iCategory = Convert.ToInt32(resTask.Variables[iVariable]) - 1;
                                                    int iGroupedIndex = aiGroupDependentVariableOrder[iGroupedVariableIndex];
                                                    // Example: pooled values {1, e, e squared} have logs
                                                    // {0, 1, 2}, mean 1 and range 2, so choosing e
                                                    // squared codes as (2 - 1) / 2 = 0.5.
                                                    double dLogLinearCode = (Math.Log(VariableInfo.GetVariableCategoryValue(iVariable, iCategory)) - dAverage) / (levelCollection.Max() - levelCollection.Min());
                                                    adLogLinearCode[iGroupedIndex, 0] = dLogLinearCode;
                                                }
                                            }
                                            adXvars = adXvars.ConcatColumns(adLogLinearCode);
                                            break;
                                        }
                                    case AttributeCodingMethod.UserSpecified:
                                        {
                                            // Raw values of each grouped variable go into that
                                            // variable's row; blank values leave the row zero.
                                            double[,] adRawCode = new double[iNumDependentCategories, 1];
                                            for (int iGroupedVariableIndex = 0; iGroupedVariableIndex < aiGroupedList.Length; iGroupedVariableIndex++)
                                            {
                                                int iVariable = aiGroupedList[iGroupedVariableIndex];

                                                // Zero out the fields if there is no value (Blank entry)
                                                if (resTask.Variables[iVariable] != double.Epsilon)
                                                {
                                                    // Each grouped variable's raw value goes into its
                                                    // own row; blank members leave their row zero.
                                                    int iGroupedIndex = aiGroupDependentVariableOrder[iGroupedVariableIndex];
                                                    adRawCode[iGroupedIndex, 0] = resTask.Variables[iVariable];
                                                }
                                            }
                                            adXvars = adXvars.ConcatColumns(adRawCode);
                                            break;
                                        }
                                    default:
                                        throw new Exception("Invalid coding");
                                }
                            }
                        }

                        // One coded task: X with the appended column blocks and Y with one slot
                        // per dependent category.
                        BuildRespondent.Task buildTask = new BuildRespondent.Task();
                        buildTask.X = adXvars;
                        buildTask.Y = new double[iNumDependentCategories];
                        // Checked after X is built; tasks dropped by a dependency never reach this
                        // point, so only kept tasks need a dependent value.
                        if (resTask.Variables[iDependentVariable] == double.Epsilon)
                        {
                            throw new Exception("A dependent variable value in the data file is missing and there is no applicable conditional dependency on another variable.");
                        }
                        // Y is one-hot on the chosen category: with 3 categories and a data value
                        // of 2.0, Y becomes {0, 1, 0}.
                        buildTask.Y[Convert.ToInt32(resTask.Variables[iDependentVariable]) - 1] = 1.0;
                        newTasks.Add(buildTask);
                    }
                }

                // Tasks stays null when no task was kept, which is the signal the other overloads
                // and EstimateBuildSize check.
                if (newTasks.Count > 0)
                {
                    buildResp.Tasks = newTasks.ToArray();
                }

                // Successfully reached the end.
                response = BuildRespondentResponse.OK;
                // A respondent with zero kept tasks is still returned as OK, only with Tasks null.
                return buildResp;
            }
            catch (Exception)
            {
                // Rethrows the original exception unchanged to the caller.
                throw;
            }
        }

        /// <summary>
        /// Builds one label per X column in the same spec order and block widths as
        /// GetNextRespondent and Code, so the label at position k names column k. Labels are made
        /// unique through one UniqueLabelManager shared by all specs.
        /// </summary>
        public static string[] CreateVariableLabelList(IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            List<string> labelList = new List<string>();

            UniqueLabelManager uniqueifier = new UniqueLabelManager();

            int iDependentVariable = model.DependentVariable;
            int iNumDependentCategories = varinfo.GetVariableCategoryCount(iDependentVariable);

            // Alternative specific constant labels (MNL model only)
            if (model.IncludeAlternativeSpecificConstant)
            {
                // Category names of the dependent variable, used to name the constant columns.
                string[] astrCategoryNames = varinfo.GetVariableCategoryLabels(iDependentVariable).ToArray();
                // Unlike Open and Code, this loop stops at the first category flagged as offstate.
                int iOffstate = -1;
                // Remains -1 if no category of the dependent variable is flagged.
                for (int i = 0; i < iNumDependentCategories; i++)
                {
                    if (varinfo.GetVariableCategoryOffstate(model.DependentVariable, i))
                    {
                        iOffstate = i;
                        break;
                    }
                }
                // Constant labels come first, matching the position of the constant columns in
                // each X matrix.
                labelList.AddRange(AlternativeSpecificConstant.CreateVariableList(iNumDependentCategories, iOffstate, astrCategoryNames));
            }

            for (int sp = 0; sp < model.NumVariableSpecs; sp++)
            {
                if (!model.IsGroup(sp))
                {
                    int iVariable = -1;
                    AttributeCodingMethod eMethod = AttributeCodingMethod.Linear;
                    int[] aiDependentVariableOrder = null;
                    model.GetVariableSpec(sp, ref iVariable, ref eMethod, ref aiDependentVariableOrder);

                    // Specs without a variable get no labels, as they get no columns.
                    if (iVariable == -1)
                    {
                        continue;
                    }

                    switch (eMethod)
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // One label per part-worth column, i.e. the category count minus one.
                            int iNumClassesInPartWorth = varinfo.GetVariableCategoryCount(iVariable) - 1;
                            for (int item = 0; item < iNumClassesInPartWorth; item++)
                            {
                                // Suffixes start at 2, so a 4-category variable labelled Price
                                // gives Price_2, Price_3 and Price_4, each followed by the coding
                                // description in brackets.
                                labelList.Add(uniqueifier.Uniqueify(String.Format("{0}_{1} [{2}]", varinfo.GetVariableLabel(iVariable), (item + 2), eMethod.ToDescription()), true));
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.LogLinear:
                            // Linear and log-linear specs have one column, so one label.
                            labelList.Add(uniqueifier.Uniqueify(String.Format("{0} [{1}]", varinfo.GetVariableLabel(iVariable), eMethod.ToDescription()), true));
                            break;
                        case AttributeCodingMethod.UserSpecified:
                            labelList.Add(uniqueifier.Uniqueify(String.Format("{0} [{1}]", varinfo.GetVariableLabel(iVariable), eMethod.ToDescription()), true));
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
                else
                {
                    string strSpecName = String.Empty;
                    int[] aiGroupedList = null;
                    AttributeCodingMethod eGroupCoding = AttributeCodingMethod.Linear;
                    int[] aiGroupDependentVariableOrder = null;
                    model.GetVariableSpec(sp, ref strSpecName, ref aiGroupedList, ref eGroupCoding, ref aiGroupDependentVariableOrder);

                    switch (eGroupCoding)
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // The count is taken from the first grouped variable, matching the
                            // block width used when coding the group.
                            int iNumClassesInPartWorth = varinfo.GetVariableCategoryCount(aiGroupedList[0]) - 1;
                            for (int item = 0; item < iNumClassesInPartWorth; item++)
                            {
                                labelList.Add(uniqueifier.Uniqueify(String.Format("{0}_{1} [{2}]", strSpecName, (item + 2), eGroupCoding.ToDescription()), true));
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.UserSpecified:
                        case AttributeCodingMethod.LogLinear:
                            // Grouped specs with a single column are labelled by the spec name
                            // rather than a variable label.
                            labelList.Add(uniqueifier.Uniqueify(String.Format("{0} [{1}]", strSpecName, eGroupCoding.ToDescription()), true));
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
            }

            // Its length should equal the column count of X; CreateVariableGroupList gives the
            // same columns split into blocks.
            return labelList.ToArray();
        }

        /// <summary>
        /// Returns the width of each column block of X, in spec order; the widths add up to the X
        /// column count and let CreateConstraintList find where each block starts. Example: a
        /// constant for 3 dependent categories, a 4-category part-worth spec and a linear spec give
        /// {2, 3, 1}.
        /// </summary>
        public static int[] CreateVariableGroupList(IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            List<int> groupList = new List<int>();
            int iDependentVariable = model.DependentVariable;
            int iNumDependentCategories = varinfo.GetVariableCategoryCount(iDependentVariable);

            // Alternative specific constant labels (MNL model only)
            if (model.IncludeAlternativeSpecificConstant)
            {
                // The constant block is one column narrower than the number of dependent
                // categories.
                groupList.Add(iNumDependentCategories - 1);
            }

            for (int sp = 0; sp < model.NumVariableSpecs; sp++)
            {
                if (!model.IsGroup(sp))
                {
                    int iVariable = -1;
                    AttributeCodingMethod eMethod = AttributeCodingMethod.Linear;
                    int[] aiDependentVariableOrder = null;
                    model.GetVariableSpec(sp, ref iVariable, ref eMethod, ref aiDependentVariableOrder);

                    if (iVariable == -1)
                    {
                        continue;
                    }

                    switch (eMethod)
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // Part-worth width is the category count minus one, as in the coded
                            // block.
                            groupList.Add(varinfo.GetVariableCategoryCount(iVariable) - 1);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.LogLinear:
                        case AttributeCodingMethod.UserSpecified:
                            // Each of these codings fills a single column.
                            groupList.Add(1);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
                else
                {
                    string strSpecName = String.Empty;
                    int[] aiGroupedList = null;
                    AttributeCodingMethod eGroupCoding = AttributeCodingMethod.Linear;
                    int[] aiDependentVariableOrder = null;
                    model.GetVariableSpec(sp, ref strSpecName, ref aiGroupedList, ref eGroupCoding, ref aiDependentVariableOrder);

                    switch (eGroupCoding)
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // Group part-worth width is taken from the first grouped variable, as
                            // when coding.
                            groupList.Add(varinfo.GetVariableCategoryCount(aiGroupedList[0]) - 1);
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.UserSpecified:
                        case AttributeCodingMethod.LogLinear:
                            groupList.Add(1);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
            }

            // Excluded specs and specs without a variable have no entry, so positions here match
            // the nameList built in CreateConstraintList.
            return groupList.ToArray();
        }

        /// <summary>
        /// Turns the enabled constraints into pairs of X column indices, using the same block
        /// layout as CreateVariableGroupList. Constraints naming a spec that has no block are
        /// dropped, and null is returned when the result would be empty, including when constraints
        /// are disabled.
        /// </summary>
        public static int[][] CreateConstraintList(IVariableInfo varinfo, IBuildModelInfoProvider model, IConstraintInfo constraints)
        {
            List<int[]> constraintList = new List<int[]>();

            // When disabled, the list stays empty and null is returned below.
            if (constraints.Enabled)
            {
                // Create a variable group list to help locate part worth constraint entries
                int[] groupList = CreateVariableGroupList(varinfo, model);
                // Prefix sums of the block widths give each block's first column; {2, 3, 1} gives
                // starts {0, 2, 5}.
                int[] startIndices = new int[groupList.Length];
                // Starting at 1 leaves the first block at column 0.
                for (int i = 1; i < startIndices.Length; i++)
                {
                    startIndices[i] = startIndices[i - 1] + groupList[i - 1];
                }

                // Create a variable spec name list to help locate constraint entries
                List<string> nameList = new List<string>();

                // Alternative specific constant labels (MNL model only)
                if (model.IncludeAlternativeSpecificConstant)
                {
                    // A placeholder so the constant block occupies position 0 here too and later
                    // indices line up with groupList.
                    nameList.Add(String.Empty);
                }

                // Next, the variables themselves
                for (int sp = 0; sp < model.NumVariableSpecs; sp++)
                {
                    // Starts as PartWorth so a spec is listed unless it has no variable or
                    // GetVariableSpec reports it as Excluded.
                    AttributeCodingMethod eMethod = AttributeCodingMethod.PartWorth;

                    // The group overload writes the coding method into eMethod as well, so both
                    // branches reach the Excluded test with the spec's real coding.
                    if (!model.IsGroup(sp))
                    {
                        int iVariable = -1;
                        int[] aiDependentVariableOrder = null;
                        model.GetVariableSpec(sp, ref iVariable, ref eMethod, ref aiDependentVariableOrder);
                        // A spec with no variable has no block in the group list either.
                        if (iVariable == -1) continue;
                    }
                    else
                    {
                        string strSpecName = String.Empty;
                        int[] aiGroupedList = null;
                        int[] aiDependentVariableOrder = null;
                        model.GetVariableSpec(sp, ref strSpecName, ref aiGroupedList, ref eMethod, ref aiDependentVariableOrder);
                    }

                    // Only specs that have a block in groupList get a name, keeping both lists the
                    // same length and order.
                    if (eMethod != AttributeCodingMethod.Excluded)
                    {
                        // Constraints refer to specs by this ID, which is what IndexOf searches
                        // for below.
                        nameList.Add(model.GetVariableSpecID(sp));
                    }
                }

                // Now that all of the pieces are in place, look at each constraint
                // Locate the respective positions of the terms in the constraint, and add
                // if they can be located (otherwise, ignore)
                for (int i = 0; i < constraints.ConstraintCount; i++)
                {
                    // Constraint types not handled by the switch add nothing.
                    Constraint constraint = constraints.GetConstraint(i);

                    switch (constraint.Type)
                    {
                        case ConstraintType.PartWorth:
                            PartWorthConstraint pwConstraint = constraint as PartWorthConstraint;
                            // -1 means the named spec is excluded, has no variable or does not
                            // exist, so the constraint is dropped.
                            int iVariableIndex = nameList.IndexOf(pwConstraint.Variable);
                            if (iVariableIndex != -1)
                            {
                                // A category of 0 is stored as the negative block width instead of
                                // a column; e.g. a 3-column block gives -3.
                                if (pwConstraint.Category1 == 0)
                                {
                                    // Category 1 is coded blank
                                    constraintList.Add(new int[] { -1 * groupList[iVariableIndex], startIndices[iVariableIndex] + pwConstraint.Category2 - 1 });
                                }
                                else if (pwConstraint.Category2 == 0)
                                {
                                    // Category 2 is coded blank
                                    constraintList.Add(new int[] { startIndices[iVariableIndex] + pwConstraint.Category1 - 1, -1 * groupList[iVariableIndex] });
                                }
                                else
                                {
                                    // Both categories are specified
                                    constraintList.Add(new int[] { startIndices[iVariableIndex] + pwConstraint.Category1 - 1, startIndices[iVariableIndex] + pwConstraint.Category2 - 1 });
                                }
                            }
                            break;
                        case ConstraintType.LinearZero:
                            // Records the first column of the named block, paired with a sentinel
                            // that carries the comparison direction.
                            LinearZeroConstraint lzConstraint = constraint as LinearZeroConstraint;
                            int iIndex = nameList.IndexOf(lzConstraint.Variable);
                            if (iIndex != -1)
                            {
                                // Int32.MinValue for any comparator other than GreaterThan.
                                int iCategory = Int32.MinValue;
                                if (lzConstraint.Comparator == ConstraintComparator.GreaterThan)
                                {
                                    // Int32.MaxValue marks GreaterThan.
                                    iCategory = Int32.MaxValue;
                                }
                                // Example: a linear spec whose block starts at column 5 with
                                // GreaterThan gives {5, Int32.MaxValue}.
                                constraintList.Add(new int[] { startIndices[iIndex], iCategory });
                            }
                            break;
                        case ConstraintType.TwoLinears:
                            TwoLinearsConstraint tlConstraint = constraint as TwoLinearsConstraint;
                            int iV1 = nameList.IndexOf(tlConstraint.Variable1);
                            int iV2 = nameList.IndexOf(tlConstraint.Variable2);
                            // Both specs must have a block, otherwise the constraint is dropped.
                            if (iV1 != -1 && iV2 != -1)
                            {
                                // For GreaterThan the first variable's column comes first in the
                                // pair.
                                if (tlConstraint.Comparator == ConstraintComparator.GreaterThan)
                                {
                                    constraintList.Add(new int[] { startIndices[iV1], startIndices[iV2] });
                                }
                                else
                                {
                                    // For any other comparator the order is swapped, so the column
                                    // listed first is always the one stated to be greater.
                                    constraintList.Add(new int[] { startIndices[iV2], startIndices[iV1] });
                                }
                            }
                            break;
                    }
                }
            }

            // Callers receive null, not an empty array, when nothing applies.
            if (constraintList.Count > 0)
            {
                return constraintList.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Opens a Build, codes respondents one at a time and adds up their SerializedSize until
        /// the data runs out or the licensed respondent limit is reached. It reports the X column
        /// count and the number of counted respondents through the ref parameters and returns 0 if
        /// any step throws.
        /// </summary>
        public static long EstimateBuildSize(BRASATEC.Data.MBC.IData data, IDemographicData demographics, ITaskListInfo tasklist, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights, IAlphaMatrixInfo alphamatrix, IVariableInfo varinfo, IBuildModelInfoProvider model, BRASATEC.Application.Licensing.ILicense license, IProgressMeter progress, ref int iNumVariables, ref int iNumBuiltRespondents)
        {
            // Stays 0 if no respondent has coded tasks.
            long lBuildSize = 0;
            try
            {
                // The using block closes the data file whether the loop ends normally or by
                // exception.
                using (Build build = Build.Open(data, demographics, tasklist, respfilters, respweights, alphamatrix, varinfo, model, progress))
                {
                    // Uses the overload that drops the response code; rejected respondents come
                    // back with null Tasks and are simply not counted.
                    BuildRespondent resp = build.GetNextRespondent();

                    iNumBuiltRespondents = 0;

                    // Read once; counting stops as soon as this many respondents with tasks have
                    // been added.
                    int iMaximumAllowedForBuild = license.GetLimit("MaxRespondents");

                    while (resp != null)
                    {
                        // Only respondents with at least one coded task count toward size and the
                        // limit.
                        if (resp.Tasks != null && resp.Tasks.Length > 0)
                        {
                            // Only filled when the caller passes 0, from the first counted
                            // respondent; every task has the same column count.
                            if (iNumVariables == 0)
                            {
                                iNumVariables = resp.Tasks[0].X.GetLength(1);
                            }
                            // Sums the SerializedSize reported by each counted respondent.
                            lBuildSize += resp.SerializedSize;
                            iNumBuiltRespondents++;

                            // For example, with a limit of 500, the loop stops right after the
                            // 500th counted respondent.
                            if (iNumBuiltRespondents >= iMaximumAllowedForBuild)
                            {
                                break;
                            }
                        }
                        // A null result means the data file is exhausted and ends the loop.
                        resp = build.GetNextRespondent();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including validation errors from Open, is reported only as a size
                // of 0, and the ref outputs keep whatever values they held then.
                return 0;
            }

            return lBuildSize;
        }

        /// <summary>
        /// Codes one task given as raw values indexed by variable into an X matrix with the same
        /// row count and column layout as GetNextRespondent, without reading any file. Blank values
        /// (double.Epsilon) are passed to the single-variable coders as double.Epsilon rather than
        /// being zeroed here, and grouped linear and log-linear values go through
        /// LevelValues.ToLevelValue.
        /// </summary>
        public static double[,] Code(double[] adTask, IVariableInfo varinfo, IBuildModelInfoProvider model)
        {
            int iDependentVariable = model.DependentVariable;
            int iNumDependentCategories = varinfo.GetVariableCategoryCount(iDependentVariable);
            // The loop does not stop at the first match, so the last flagged offstate category is
            // used, as in Open.
            int iOffstate = -1;
            for (int i = 0; i < iNumDependentCategories; i++)
            {
                if (varinfo.GetVariableCategoryOffstate(iDependentVariable, i))
                {
                    iOffstate = i;
                }
            }

            // One row per dependent category and no columns yet; the blocks below append in spec
            // order, so the layout matches CreateVariableGroupList.
            double[,] adXvars = new double[iNumDependentCategories, 0];

            // Alternative specific constant code (MNL model only)
            if (model.IncludeAlternativeSpecificConstant)
            {
                adXvars = adXvars.ConcatColumns(AlternativeSpecificConstant.Code(iNumDependentCategories, iOffstate));
            }

            // Process each specification
            for (int iSpec = 0; iSpec < model.NumVariableSpecs; iSpec++)
            {
                if (!model.IsGroup(iSpec))
                {
                    int iVariable = -1;
                    AttributeCodingMethod eMethod = AttributeCodingMethod.Linear;
                    int[] aiDependentVariableOrder = null;
                    // Same spec lookup as GetNextRespondent, so the block order is identical.
                    model.GetVariableSpec(iSpec, ref iVariable, ref eMethod, ref aiDependentVariableOrder);

                    if (iVariable == -1)
                    {
                        continue;
                    }

                    switch (eMethod)
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            // A present value is shifted to a zero-based category (3.0 to 2.0); a
                            // blank is passed on as double.Epsilon, and the coder returns the
                            // block for that case.
                            double[] adPartWorthValues = IndependentVariableCoder.PartWorth(varinfo, iVariable, (adTask[iVariable] == double.Epsilon) ? double.Epsilon : adTask[iVariable] - 1);
                            double[,] adPartWorthCode = new double[iNumDependentCategories, adPartWorthValues.Length];
                            for (int i = 0; i < aiDependentVariableOrder.Length; i++)
                            {
                                for (int j = 0; j < adPartWorthValues.Length; j++)
                                {
                                    adPartWorthCode[aiDependentVariableOrder[i], j] = adPartWorthValues[j];
                                }
                            }
                            adXvars = adXvars.ConcatColumns(adPartWorthCode);
                            break;
                        case AttributeCodingMethod.Linear:
                            // Blank handling follows the part-worth case: the blank marker is
                            // passed to the coder, which returns the value used for this column.
                            double dLinearCode = IndependentVariableCoder.Linear(varinfo, iVariable, (adTask[iVariable] == double.Epsilon) ? double.Epsilon : adTask[iVariable] - 1);
                            double[,] adLinearCode = new double[iNumDependentCategories, 1];
                            for (int i = 0; i < aiDependentVariableOrder.Length; i++)
                            {
                                adLinearCode[aiDependentVariableOrder[i], 0] = dLinearCode;
                            }
                            adXvars = adXvars.ConcatColumns(adLinearCode);
                            break;
                        case AttributeCodingMethod.LogLinear:
                            double dLogLinearCode = IndependentVariableCoder.LogLinear(varinfo, iVariable, (adTask[iVariable] == double.Epsilon) ? double.Epsilon : adTask[iVariable] - 1);
                            double[,] adLogLinearCode = new double[iNumDependentCategories, 1];
                            for (int i = 0; i < aiDependentVariableOrder.Length; i++)
                            {
                                adLogLinearCode[aiDependentVariableOrder[i], 0] = dLogLinearCode;
                            }
                            adXvars = adXvars.ConcatColumns(adLogLinearCode);
                            break;
                        case AttributeCodingMethod.UserSpecified:
                            double[,] adRawCode = new double[iNumDependentCategories, 1];
                            // Raw values are copied only when present; a blank leaves the column
                            // zero.
                            if (adTask[iVariable] != double.Epsilon)
                            {
                                for (int i = 0; i < aiDependentVariableOrder.Length; i++)
                                {
                                    adRawCode[aiDependentVariableOrder[i], 0] = adTask[iVariable];
                                }
                            }
                            adXvars = adXvars.ConcatColumns(adRawCode);
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
                else
                {
                    string strSpecName = String.Empty;
                    int[] aiGroupedList = null;
                    AttributeCodingMethod eGroupCoding = AttributeCodingMethod.Linear;
                    int[] aiDependentVariableOrder = null;
                    model.GetVariableSpec(iSpec, ref strSpecName, ref aiGroupedList, ref eGroupCoding, ref aiDependentVariableOrder);

                    switch (eGroupCoding)
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            List<double[]> zPartWorthCodes = new List<double[]>();
                            foreach (int iVariable in aiGroupedList)
                            {
                                zPartWorthCodes.Add(IndependentVariableCoder.PartWorth(varinfo, iVariable, (adTask[iVariable] == double.Epsilon) ? double.Epsilon : adTask[iVariable] - 1));
                            }
                            // Block width comes from the first grouped variable's code, as in
                            // GetNextRespondent.
                            double[,] adPartWorthCode = new double[iNumDependentCategories, zPartWorthCodes[0].Length];
                            for (int x = 0; x < zPartWorthCodes.Count; x++)
                            {
                                // Grouped variable x writes into the dependent-category row given
                                // at position x of the order array.
                                int iGroupedIndex = aiDependentVariableOrder[x];
                                for (int y = 0; y < zPartWorthCodes[x].Length; y++)
                                {
                                    adPartWorthCode[iGroupedIndex, y] = zPartWorthCodes[x][y];
                                }
                            }
                            adXvars = adXvars.ConcatColumns(adPartWorthCode);
                            break;
                        case AttributeCodingMethod.Linear:
                            {
                                // Pools the category values of all grouped variables for a shared
                                // mean and range, as in GetNextRespondent.
                                List<double> levelCollection = new List<double>();
                                foreach (int iVariable in aiGroupedList)
                                {
                                    levelCollection.AddRange(varinfo.GetVariableCategoryValues(iVariable));
                                }
                                double dMin = levelCollection.Min();
                                double dMax = levelCollection.Max();
                                double dAverage = levelCollection.Average();
                                double[,] adLinearCode = new double[iNumDependentCategories, 1];
                                for (int iGroupedVariableIndex = 0; iGroupedVariableIndex < aiGroupedList.Length; ++iGroupedVariableIndex)
                                {
                                    int iVariable = aiGroupedList[iGroupedVariableIndex];
                                    int iGroupedIndex = aiDependentVariableOrder[iGroupedVariableIndex];
                                    if (adTask[iVariable] != double.Epsilon)
                                    {
                                        // The raw task value goes to LevelValues.ToLevelValue
                                        // together with this variable's category values, rather
                                        // than being used as a one-based category index.
                                        double chosenValue = LevelValues.ToLevelValue(adTask[iVariable], varinfo.GetVariableCategoryValues(iVariable).ToArray());
                                        // Example: pooled values {10, 20, 30, 40} give mean 25 and
                                        // range 30, so a level value of 40 codes as 0.5.
                                        double dLinearCode = (chosenValue - dAverage) / (dMax - dMin);
                                        adLinearCode[iGroupedIndex, 0] = dLinearCode;
                                    }
                                }
                                adXvars = adXvars.ConcatColumns(adLinearCode);
                            }
                            break;
                        case AttributeCodingMethod.LogLinear:
                            {
                                List<double> levelCollection = new List<double>();
                                foreach (int iVariable in aiGroupedList)
                                {
                                    levelCollection.AddRange(varinfo.GetVariableCategoryValues(iVariable).Select(d => Math.Log(d)));
                                }
                                double dAverage = levelCollection.Average();
                                double[,] adLogLinearCode = new double[iNumDependentCategories, 1];
                                for (int iGroupedVariableIndex = 0; iGroupedVariableIndex < aiGroupedList.Length; ++iGroupedVariableIndex)
                                {
                                    int iVariable = aiGroupedList[iGroupedVariableIndex];
                                    int iGroupedIndex = aiDependentVariableOrder[iGroupedVariableIndex];
                                    if (adTask[iVariable] != double.Epsilon)
                                    {
                                        double chosenValue = LevelValues.ToLevelValue(adTask[iVariable], varinfo.GetVariableCategoryValues(iVariable).ToArray());
                                        // Example: log values {0, 1, 2} give mean 1 and range 2,
                                        // so a level value whose log is 0 codes as -0.5.
                                        double dLogLinearCode = (Math.Log(chosenValue) - dAverage) / (levelCollection.Max() - levelCollection.Min());
                                        adLogLinearCode[iGroupedIndex, 0] = dLogLinearCode;
                                    }
                                }
                                adXvars = adXvars.ConcatColumns(adLogLinearCode);
                            }
                            break;
                        case AttributeCodingMethod.UserSpecified:
                            {
                                double[,] adRawCode = new double[iNumDependentCategories, 1];
                                for (int iGroupedVariableIndex = 0; iGroupedVariableIndex < aiGroupedList.Length; ++iGroupedVariableIndex)
                                {
                                    int iVariable = aiGroupedList[iGroupedVariableIndex];
                                    int iGroupedIndex = aiDependentVariableOrder[iGroupedVariableIndex];
                                    // Raw grouped values are copied only when present; blank
                                    // members leave their row zero.
                                    if (adTask[iVariable] != double.Epsilon)
                                    {
                                        adRawCode[iGroupedIndex, 0] = adTask[iVariable];
                                    }
                                }
                                adXvars = adXvars.ConcatColumns(adRawCode);
                            }
                            break;
                        default:
                            throw new Exception("Invalid coding");
                    }
                }
            }

            // Has the same number of rows and columns as each task's X from GetNextRespondent for
            // this model.
            return adXvars;
        }

        /// <summary>
        /// Closes the data file and ignores any exception from Close, so Dispose can be called from
        /// Open's failure path and from using blocks without throwing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Data is null when Open failed before the file was opened.
                if (Data != null)
                {
                    // Data is not set to null afterwards, so a second Dispose calls Close again,
                    // and any exception it throws is ignored.
                    Data.Close();
                }
            }
            catch { }
        }
    }
}
