/*
 * Holds what every simulator shares: loading respondents, reading utility archives, reading the
 * model and ordering variables so that each one's dependencies come first. Initialize must run
 * first, because it sets VariableInfo, Scenario and Progress, which ComputeModelCalculationOrder
 * and subclasses rely on. It fills lstIDs and lstWeights in step and hands each kept respondent to
 * the subclass through CacheRespondentData. ReadUtilitySet and ReadModel each open an archive by
 * name and throw if it is missing or has no type information.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Analysis;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.Models;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// The base class for all simulator types
    /// </summary>
    internal abstract class SimulatorBase
    {
        protected CultureInfo locale = CultureInfo.CurrentCulture;

        #region Respondent Filtering
        /// <summary>
        /// lstIDs and lstWeights are parallel lists: index i in both refers to the same kept
        /// respondent, in the order the data file returned it.
        /// </summary>
        protected List<string> lstIDs = new List<string>();
        protected List<double> lstWeights = new List<double>();
        /// <summary>
        /// Filled from the license in Initialize and used as a cap on how many respondents are
        /// kept.
        /// </summary>
        protected int MaxRespondents { get; private set; }

        /// <summary>
        /// Reads every respondent from the data file, keeps those that pass the filter, records
        /// their IDs and weights, and passes each to CacheRespondentData.
        /// </summary>
        protected void Initialize(BRASATEC.Application.Licensing.ILicense license, IMBCScenario scenario, IVariableInfo varinfo, IData datainfo, IDemographicData demoinfo, IProgressMeter progress)
        {
            // The cap is checked only after a respondent has been added, so at least one
            // qualifying respondent is kept even when the limit is zero or less.
            MaxRespondents = license.GetLimit("MaxRespondents");

            VariableInfo = varinfo;
            Scenario = scenario;
            Progress = progress;
            // The using block disposes the reader on normal exit and on every exception thrown
            // below.
            using (IDataFile reader = datainfo.OpenDataFile())
            {
                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();

                progress.SetPosition(0, "Scenario " + scenario.Label + ": Reading respondent data...");

                // Cleared so that calling Initialize again replaces, rather than appends to, the
                // previous respondent set.
                lstIDs.Clear();
                lstWeights.Clear();
                int iNum = 0;

                // Check if there are any demographic specified for respondent filtering
                if (demoinfo.IsDemographicDataAvailable)
                {
                    // Read the demographic information into memory
                    demoinfo.ReadDemographicFile(progress);

                    // Check if task data have more demographic variables than demographic file
                    if (scenario.Settings.RespondentFilterInfo != null && scenario.Settings.RespondentFilterInfo.Enabled &&
                        scenario.Settings.RespondentFilterInfo.FilterVariables.Where<int>(f => f > demoinfo.DemographicLabels.Count()).Count() > 0)
                    {
                        // Filter variable numbers may equal the label count but not exceed it:
                        // with 3 demographic labels, 3 passes and 4 throws.
                        throw new Exception("A respondent filter is defined for a demographic variable that " +
                                                        "does not exist in the file.");
                    }

                    Respondent resp = null;
                    while (reader.ReadNextRespondent(out resp))
                    {
                        double[] adDemographics = null;

                        // The demographics lookup comes before the filter test, so every
                        // respondent in the data file must exist in the demographics file, even
                        // ones the filter would drop.
                        if (!demoinfo.GetRespondent(resp.RespondentID, out adDemographics))
                        {
                            throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", resp.RespondentID));
                        }

                        // In this code a null filter keeps every respondent; a disabled or
                        // non-null filter is left to IsQualified.
                        if (scenario.Settings.RespondentFilterInfo == null || scenario.Settings.RespondentFilterInfo.IsQualified(adDemographics))
                        {
                            lstIDs.Add(resp.RespondentID);
                            lstWeights.Add(scenario.Settings.RespondentWeightInfo.GetRespondentWeight(adDemographics));
                            // Only kept respondents are cached, in the same order as lstIDs.
                            CacheRespondentData(resp);
                            ++iNum;
                            if (iNum >= MaxRespondents) break;
                        }
                    }
                }
                else
                {
                    Respondent resp = null;
                    while (reader.ReadNextRespondent(out resp))
                    {
                        lstIDs.Add(resp.RespondentID);
                        // Without demographic data no filter applies and every respondent gets
                        // weight 1.0, up to MaxRespondents.
                        lstWeights.Add(1.0);
                        CacheRespondentData(resp);
                        ++iNum;
                        if (iNum >= MaxRespondents) break;
                    }
                }

                // Cancellation is checked once, after all respondents are read, so a cancel
                // request during reading takes effect here.
                if (progress.CheckForCancel())
                {
                    throw new OperationCanceledException();
                }
            }
        }
        #endregion

        #region Utilities
        /// <summary>
        /// On success, adMeanUtilities is always overwritten. The return value is the provider of
        /// per-respondent or aggregate utilities. For a non-Logit run, a UtilityType other than
        /// Individual or Draws leaves the return value null.
        /// </summary>
        protected IUtilityDataProvider ReadUtilitySet(IUtilityManager utilinfo, string strArchive, UtilityType enumType, ref double[] adMeanUtilities)
        {
            // Throws for an unknown archive name before anything is opened.
            if (!utilinfo.DoesArchiveExist(strArchive))
            {
                throw new Exception(string.Format("The utility run {0} does not exist.", strArchive));
            }

            UtilityArchiveInfo info = utilinfo.GetArchiveInfo(strArchive);
            if (info == null) throw new Exception("The utility run does not contain type information.");

            IUtilityDataProvider res = null;

            using (BRASATECArchive archive = utilinfo.OpenArchive(strArchive))
            {
                // One temp file serves whichever utilities file is extracted below and is deleted
                // at the end.
                string strTempUtilFile = Path.GetTempFileName();

                // A Logit archive takes both the mean utilities and the returned provider from the
                // same aggregate file, regardless of enumType.
                if (info.Generator == "Logit")
                {
                    // aggregate logit archive: build aggregate provider from aggregate file in archive
                    archive.ExtractFile(utilinfo.DefaultUtilitiesFile, strTempUtilFile, str => true);
                    CSVAggregateUtilityProvider point_provider = CSVAggregateUtilityProvider.Open(strTempUtilFile, CultureInfo.InvariantCulture);
                    adMeanUtilities = point_provider.Utilities;
                    res = point_provider;
                }
                else
                {
                    #region Read info from mean constrained betas or random draw file
                    // Any failure extracting or parsing meanbeta.csv is reported with the same
                    // message, hiding the underlying error.
                    try
                    {
                        string strTempMeanFile = Path.GetTempFileName();
                        archive.ExtractFile("meanbeta.csv", strTempMeanFile, str => true);
                        // The mean provider is disposed once its utilities are copied out; only
                        // the utility array is kept.
                        using (CSVAggregateUtilityProvider mean_provider = CSVAggregateUtilityProvider.Open(strTempMeanFile, CultureInfo.InvariantCulture))
                        {
                            adMeanUtilities = mean_provider.Utilities;
                        }
                        try
                        {
                            // Failure to delete the temp file is ignored so that it cannot fail an
                            // otherwise successful read.
                            File.Delete(strTempMeanFile);
                        }
                        catch { }
                    }
                    catch
                    {
                        throw new Exception("Could not open the mean constrained betas file.");
                    }
                    #endregion

                    #region Read the individual utilities
                    // Individual reads per-respondent points from points.csv; Draws reads the
                    // archive's default utilities file.
                    if (enumType == UtilityType.Individual)
                    {
                        archive.ExtractFile("points.csv", strTempUtilFile, str => true);
                        res = RandomCSVUtilityProvider.Open(strTempUtilFile, CultureInfo.InvariantCulture, null);
                    }
                    else if (enumType == UtilityType.Draws)
                    {
                        archive.ExtractFile(utilinfo.DefaultUtilitiesFile, strTempUtilFile, str => true);
                        res = RandomCSVDrawUtilityProvider.Open(strTempUtilFile, CultureInfo.InvariantCulture, null);
                    }
                    #endregion
                }

                try
                {
                    // Deletion errors are swallowed here as well.
                    File.Delete(strTempUtilFile);
                }
                catch { }
            }

            return res;
        }
        #endregion

        #region Model Handling
        /// <summary>
        /// Reads the model
        /// </summary>
        /// <returns></returns>
        protected IModel ReadModel(IUtilityManager utilinfo, string strArchive)
        {
            if (!utilinfo.DoesArchiveExist(strArchive))
            {
                throw new Exception(string.Format("The utility run {0} does not exist.", strArchive));
            }

            UtilityArchiveInfo info = utilinfo.GetArchiveInfo(strArchive);
            if (info == null) throw new Exception("The utility run does not contain type information.");

            using (BRASATECArchive archive = utilinfo.OpenArchive(strArchive))
            {
                // ExtractFile's returned string is handed to ReadFromString, which deserializes it
                // into a Model.
                string strTempModel = archive.ExtractFile(utilinfo.DefaultSettingsFile);
                return XmlSerializer<Model>.ReadFromString(strTempModel, "");
            }
        }


        /// <summary>
        /// Computes the correct order in which to calculate model values for all tasks
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<int> ComputeModelCalculationOrder(IEnumerable<int> colAvailableVariables)
        {
            // Materialized so the input is enumerated once and membership checks work on a stable
            // list.
            List<int> columns = colAvailableVariables.ToList();

            // Extract dependency information.
            List<int> lstVariablesWithDependencies = columns.Where(v => VariableInfo.DoesDependencyExist(v)).ToList();

            // Variables with no dependency go first, keeping their input order.
            List<int> lstSortedVariables = new List<int>();
            lstSortedVariables.AddRange(columns.Where(v => lstVariablesWithDependencies.Contains(v) == false));

            // first, add conditionals that depend upon a base variable
            List<int> lstToAdd = new List<int>();
            // First pass: a conditional variable whose base is an independent variable can be
            // added right away.
            foreach (int iVariable in lstVariablesWithDependencies)
            {
                int iDependentVariable = 0;
                int[] aiDependencies = null;
                VariableInfo.GetDependency(iVariable, ref iDependentVariable, ref aiDependencies);
                if (VariableInfo.GetVariableType(iDependentVariable) == VariableType.Independent)
                {
                    lstToAdd.Add(iVariable);
                }
            }
            lstSortedVariables.AddRange(lstToAdd);
            // Added variables are removed so each appears exactly once in the result.
            lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));

            // Now, continue until either all are added or a cyclical dependency is identified.
            while (lstVariablesWithDependencies.Count > 0)
            {
                // Each round adds every remaining variable whose base is already sorted. Example:
                // columns 5, 6, 7 where 5 has no dependency, 7 depends on an independent variable
                // and 6 depends on 7 gives 5, 7, 6.
                lstToAdd.Clear();
                foreach (int iVariable in lstVariablesWithDependencies)
                {
                    int iDependentVariable = 0;
                    int[] aiDependencies = null;
                    VariableInfo.GetDependency(iVariable, ref iDependentVariable, ref aiDependencies);

                    // First, make sure that the variable the current variable depends on is not excluded.
                    if (!columns.Contains(iDependentVariable))
                    {
                        // A conditional variable whose base dependent variable is not among the
                        // columns cannot be evaluated, so this throws.
                        throw new Exception(string.Format("A dependent variable included in the simulation is conditional on a dependent variable not included in the simulation.", iVariable, iDependentVariable));
                    }

                    // Now, check if the dependency variable is still in the list of unsorted list or if it has made it to the sorted list.
                    if (lstSortedVariables.Contains(iDependentVariable))
                    {
                        lstToAdd.Add(iVariable);
                    }
                }

                // A round that adds nothing means the rest depend on one another; for example, 2
                // on 3 and 3 on 2 throws here.
                if (lstToAdd.Count == 0)
                {
                    throw new Exception("There is a cycle in the conditional variables.");
                }

                lstSortedVariables.AddRange(lstToAdd);
                lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));
            }

            return lstSortedVariables;
        }
        #endregion

        /// <summary>
        /// Set by Initialize; null until it has run.
        /// </summary>
        protected IVariableInfo VariableInfo;
        protected IMBCScenario Scenario;
        protected IProgressMeter Progress;

        /// <summary>
        /// Subclass hook, called once for each respondent kept by Initialize, so it can store
        /// whatever per-respondent data its simulation needs.
        /// </summary>
        protected abstract void CacheRespondentData(Respondent resp);

    }   // class SimulatorBase

}
