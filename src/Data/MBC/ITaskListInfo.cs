namespace BRASATEC.Data.MBC
{
	/// <summary>
	/// Represents the task list managed by a data repository.
	/// </summary>
	public interface ITaskListInfo
	{
		#region Methods

		/// <summary>
		/// Gets the number of tasks.
		/// </summary>
		/// <returns>Number of tasks.</returns>
		int GetTaskCount();

		/// <summary>
		/// Gets the number of included tasks.
		/// </summary>
		/// <returns>Number of included tasks.</returns>
		int GetIncludedTaskCount();

		/// <summary>
		/// Gets the label of the indexed task.
		/// </summary>
		/// <param name="iTask">Task index.</param>
		/// <returns>Label of indexed task.</returns>
		string GetTaskLabel(int iTask);

		/// <summary>
		/// Sets the label of the indexed task.
		/// </summary>
		/// <param name="iTask">Task index.</param>
		/// <param name="strLabel">New label of indexed task.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetTaskLabel(int iTask, string strLabel);

		/// <summary>
		/// Gets the inclusion status of the indexed task.
		/// </summary>
		/// <param name="iTask">Task index.</param>
		/// <returns>Inclusion status of indexed task.</returns>
		bool GetIncludeTask(int iTask);

		/// <summary>
		/// Sets the inclusion status of the indexed task.
		/// </summary>
		/// <param name="iTask">Task index.</param>
		/// <param name="bInclude">New inclusion status of indexed task.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetIncludeTask(int iTask, bool bInclude);

		/// <summary>
		/// Builds the task list by scanning the data source file. Assumes that the data source file is set.
		/// </summary>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool BuildTaskList();

		/// <summary>
		/// Adds a task with the specified label and inclusion status at the end of the task list.
		/// </summary>
		/// <param name="strLabel">Label of new task.</param>
		/// <param name="bInclude">Inclusion status of new task.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool AddTask(string strLabel, bool bInclude);

		/// <summary>
		/// Removes the indexed task from the task list.
		/// </summary>
		/// <param name="iTask">Task index.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool RemoveTask(int iTask);

		/// <summary>
		/// Gets a summary of all of the information in this interface.
		/// </summary>
		/// <param name="bIncludeHeader">True to include the summary header, false otherwise.</param>
		/// <returns>String containing the summary of all of the information in this interface.</returns>
		string GetSummary(bool bIncludeHeader);

		#endregion
	}
}
