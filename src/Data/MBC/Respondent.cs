/*
 * Carries one respondent's parsed data: an ID, an optional demographics array and the tasks, each
 * task being one row of numeric variables.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.MBC
{
	public class Respondent
	{
		public string RespondentID { get; private set; }
		public double[] Demographics { get; private set; }

		public class Task
		{
			public double[] Variables { get; private set; }

			/// <summary>
			/// The given array itself is kept, so later writes to it show through the task.
			/// </summary>
			public static Task Create(double[] adVariables)
			{
				return new Task() { Variables = adVariables };
			}
		}

		public Task[] Tasks { get; private set; }

		/// <summary>
		/// This overload leaves Demographics null; AddDemographics can set it afterwards.
		/// </summary>
		public static Respondent Create(string strRespID, IEnumerable<Task> colTasks)
		{
			return new Respondent() { RespondentID = strRespID, Tasks = colTasks.ToArray<Task>() };
		}

		public static Respondent Create(string strRespID, double[] adDemographics, IEnumerable<Task> colTasks)
		{
			return new Respondent() { RespondentID = strRespID, Demographics = adDemographics, Tasks = colTasks.ToArray<Task>() };
		}

		public void AddDemographics(double[] adDemographics)
		{
			this.Demographics = adDemographics;
		}

	}
}
