/*
 * Represents one choice task as a matrix of attribute codes, with one row per concept, plus one
 * response per concept. The count properties return 0 while their array is unset. Create builds a
 * Standard task by copying a ConjointTask design cell by cell, after checking that the number of
 * responses equals the number of concepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC.Analysis.ACBC {
	public class Task {
		public TaskType Type { get; set; }
		public double[,] Concepts { get; set; }
		public double[] Responses { get; set; }

		public int NumConcepts {
			get {
				if (Concepts == null) {
					return 0;
				}
				return Concepts.RowCount();
			}
		}

		public int NumAttributes {
			get {
				if (Concepts == null) {
					return 0;
				}
				return Concepts.ColumnCount();
			}
		}

		public int NumResponses {
			get {
				if (Responses == null) {
					return 0;
				}
				return Responses.Length;
			}
		}

		public double this[int concept, int att] {
			get {
				return Concepts[concept, att];
			}
			set {
				Concepts[concept, att] = value;
			}
		}

		/// <summary>
		/// Returns a new list copied from the concept's row, so editing it leaves Concepts
		/// unchanged.
		/// </summary>
		public IEnumerable<double> this[int concept] {
			get {
				List<double> array = new List<double>();
				for (int i = 0; i < NumAttributes; i++) {
					array.Add(Concepts[concept, i]);
				}
				return array;
			}
		}

		public bool HasResponse {
			get {
				// True when at least one response is non-zero; Responses must be set before this
				// is read.
				return Responses.Where(y => y != 0).Count() > 0;
			}
		}

		public Task() {
			this.Type = TaskType.Standard;
			this.Concepts = null;
			this.Responses = null;
		}

		public static Task Create(ConjointTask design, IEnumerable<double> responses) {
			if (design.NumConcepts != responses.Count()) {
				throw new Exception("The number of responses does not equal the number of concepts.");
			}

			Task task = new Task();
			task.Concepts = new double[design.NumConcepts, design.NumAttributes];
			for (int c = 0; c < design.NumConcepts; c++) {
				for (int a = 0; a < design.NumAttributes; a++) {
					task[c, a] = design[c, a];
				}
			}

			task.Responses = responses.ToArray<double>();

			return task;
		}
	}
}
