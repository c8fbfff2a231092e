/*
 * Holds one respondent's ID, weight, demographics, tasks, priors and incremental level values.
 * Tasks can only be added, through Create or AddTask.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.ACBC
{
	public class Respondent {
		List<double> lstDemographics = new List<double>();
		List<Task> lstTasks = new List<Task>();


		public string ID { get; set; }
		public double Weight { get; set; }
		public bool[] IncludedLevels { get; set; }

		public int DemographicCount {
			get { return lstDemographics.Count; }
		}

		/// <summary>
		/// Both the getter and the setter copy, so later changes to the returned array or to the
		/// assigned array leave the stored list untouched.
		/// </summary>
		public double[] Demographics {
			get {
				return lstDemographics.ToArray();
			}
			set {
				lstDemographics = new List<double>(value);
			}
		}

		public int TaskCount {
			get { return lstTasks.Count; }
		}

		public Task[] Tasks {
			get {
				return lstTasks.ToArray();
			}
		}

		public double[][] Priors { get; set; }
		public double[][] IncrementalLevelValues { get; set; }

		public Respondent() {
			// A respondent created without an explicit weight counts once.
			this.Weight = 1;
		}

		public static Respondent Create(string strID, double dWeight, IEnumerable<Task> tasks) {
			Respondent respondent = new Respondent();
			respondent.ID = strID;
			respondent.Weight = dWeight;
			respondent.lstTasks.AddRange(tasks);
			return respondent;
		}

		public void AddTask(Task task) {
			lstTasks.Add(task);
		}
	}
}
