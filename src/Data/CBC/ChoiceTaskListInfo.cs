using System;
using System.Collections.Generic;
using System.Linq;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Enumeration of possible stimuli types.
    /// </summary>
    public enum ChoiceTaskType {
        /// <summary>
        /// TaskFilterView fills its Type column with ToString() of these members and maps only the
        /// text "Fixed" back to Fixed. Renaming either member breaks that round trip with the combo
        /// items "Random" and "Fixed".
        /// </summary>
        Random,
        Fixed
    }

    /// <summary>
    /// Enumeration of possible "none" options that may be present
    /// </summary>
    public enum ChoiceTaskNoneOption {
        /// <summary>
        /// SingleCSVFileView shows a label for NotPresent and Present and throws for DualResponse.
        /// </summary>
        NotPresent,
        Present,
        DualResponse
    }

    /// <summary>
    /// Enumeration of possible responses to a stimuli
    /// </summary>
    public enum ChoiceTaskResponseType {
        /// <summary>
        /// SingleCSVFileView throws for PerTask and PerContext and shows a label only for
        /// PerConcept and BestWorst.
        /// </summary>
        PerTask,
        PerConcept,
        PerContext,
        BestWorst
    }

    /// <summary>
    /// Interface of an object that contains information about a Choice Task List
    /// </summary>
    public interface IChoiceTaskListInfo
    {
        #region Properties
        /// <summary>
        /// Total number of tasks
        /// </summary>
        int TaskCount { get; }

        /// <summary>
        /// Number of tasks that have "Include" property set to true
        /// </summary>
        int IncludedTaskCount { get; }

        /// <summary>
        /// Enumerable list of tasks that have the "Include" property set to true
        /// </summary>
        IEnumerable<int> IncludedTasks { get; }

        /// <summary>
        /// Enumerable list of labels from tasks that have the "Include" property set to true
        /// </summary>
        IEnumerable<string> IncludedTaskLabels { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the label for a specific task.
        /// </summary>
        string GetTaskLabel(int iTask);

        /// <summary>
        /// Sets the label for a specific task.
        /// </summary>
        bool SetTaskLabel(int iTask, string strLabel);

        /// <summary>
        /// Returns the stimuli type of a task.
        /// </summary>
        ChoiceTaskType GetTaskType(int iTask);

        /// <summary>
        /// Sets the stimuli type of a task.
        /// </summary>
        bool SetTaskType(int iTask, ChoiceTaskType type);

        /// <summary>
        /// Gets whether the task is included in analysis.
        /// </summary>
        bool GetIncludeTask(int iTask);

        /// <summary>
        /// Sets whether the task is included in analysis.
        /// </summary>
        bool SetIncludeTask(int iTask, bool bInclude);

        /// <summary>
        /// Rebuilds the task list using the choice file information - useful when choice file information changes.
        /// </summary>
        bool BuildTaskList();

        /// <summary>
        /// Adds a task to the end of the list
        /// </summary>
        bool AddTask(string strLabel, ChoiceTaskType type, bool bInclude);

        /// <summary>
        /// Removes a task from the list
        /// </summary>
        bool RemoveTask(int iTask);

        #endregion
    }
}
