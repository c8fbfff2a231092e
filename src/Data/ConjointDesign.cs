/*
 * Holds a conjoint design as nested containers: a design maps version numbers to versions, a
 * version is an ordered list of tasks, a task is an ordered list of concepts, and a concept is an
 * array of attribute values. Concepts and tasks are built through static Create methods or Empty,
 * which set up their storage. The indexers then read and write straight through the levels, so
 * task[c, a] reaches the value at position a of concept c.
 */
using System;
using System.Collections.Generic;

namespace BRASATEC.Data {
    public class ConjointConcept {
        /// <summary>
        /// Attribute values. This stays null only when a subclass builds the concept without
        /// Create, and NumAttributes then reports 0.
        /// </summary>
        private double[] adDesign;

        public int NumAttributes {
            get {
                return adDesign == null ? 0 : adDesign.Length;
            }
        }

        public double this[int idx] {
            get {
                return adDesign[idx];
            }
            set {
                adDesign[idx] = value;
            }
        }

        /// <summary>
        /// Get all the values
        /// </summary>
        public IEnumerable<double> Attributes {
            get {
                return adDesign;
            }
        }

        #region ConjointConcept creation
        /// <summary>
        /// Protected constructor for creating a subclass
        /// </summary>
        protected ConjointConcept() { }

        /// <summary>
        /// Stores the caller's array itself rather than a copy, so later writes through either
        /// reference are seen by both.
        /// </summary>
        public static ConjointConcept Create(double[] adDesign) {
            return new ConjointConcept() { adDesign = adDesign };
        }

        public static ConjointConcept Create(int iNumAttributes) {
            return new ConjointConcept() { adDesign = new double[iNumAttributes] };
        }
        #endregion
    }

    public class ConjointTask {
        public int NumConcepts {
            get {
                return lstConcepts.Count;
            }
        }

        /// <summary>
        /// Taken from the first concept only, so a task with no concepts reports 0.
        /// </summary>
        public int NumAttributes {
            get {
                return lstConcepts.Count == 0 ? 0 : lstConcepts[0].NumAttributes;
            }
        }

        public double this[int concept, int att] {
            get {
                return lstConcepts[concept][att];
            }
            set {
                lstConcepts[concept][att] = value;
            }
        }

        public IEnumerable<ConjointConcept> Concepts {
            get {
                return lstConcepts;
            }
        }

        private List<ConjointConcept> lstConcepts = new List<ConjointConcept>();

        /// <summary>
        /// True as soon as one concept has every attribute equal to zero, for example {0, 0, 0}. A
        /// concept with no attributes also counts, because allZero starts true. A task with no
        /// concepts gives false.
        /// </summary>
        public bool IsNonePresent
        {
            get
            {
                foreach (var concept in lstConcepts)
                {
                    var allZero = true;
                    foreach (var attr in concept.Attributes)
                        allZero &= (attr == 0);
                    if (allZero)
                        return true;
                }
                return false;
            }
        }

        #region ConjointTask creation
        /// <summary>
        /// Protected constructor for creating a subclass
        /// </summary>
        protected ConjointTask() { }

        /// <summary>
        /// Each concept gets its own zeroed array. A fresh task with at least one concept therefore
        /// reports IsNonePresent as true until values are written.
        /// </summary>
        public static ConjointTask Create(int iNumConcepts, int iNumAttributes) {
            ConjointTask task = new ConjointTask();

            for (int iConcept = 0; iConcept < iNumConcepts; iConcept++)
                task.lstConcepts.Add(ConjointConcept.Create(iNumAttributes));

            return task;
        }

        /// <summary>
        /// Returns a new instance on each access, so callers never share one empty task.
        /// </summary>
        public static ConjointTask Empty {
            get {
                return new ConjointTask();
            }
        }

        public void AddConcept(ConjointConcept concept) {
            this.lstConcepts.Add(concept);
        }
        #endregion
    }

    public class ConjointDesignVersion {
        private int iVersion;
        public int Version {
            get {
                return iVersion;
            }
            set {
                iVersion = value;
            }
        }

        public int NumTasks {
            get {
                return lstTasks.Count;
            }
        }

        /// <summary>
        /// The setter replaces the task at an existing position. Like the getter, it throws for an
        /// index outside 0 to NumTasks-1.
        /// </summary>
        public ConjointTask this[int idx] {
            get {
                return lstTasks[idx];
            }
            set {
                lstTasks[idx] = value;
            }
        }

        public IEnumerable<ConjointTask> Tasks {
            get {
                return lstTasks;
            }
        }

        private List<ConjointTask> lstTasks = new List<ConjointTask>();

        public ConjointDesignVersion() { }

        public void AddTask(ConjointTask task) {
            lstTasks.Add(task);
        }

        public void AddTaskRange(IEnumerable<ConjointTask> tasks) {
            lstTasks.AddRange(tasks);
        }
    }

    public class ConjointDesign {
        /// <summary>
        /// The getter returns null for an unknown version instead of throwing. The setter adds or
        /// replaces the entry under the given key, which need not match that version's Version
        /// property.
        /// </summary>
        public ConjointDesignVersion this[int ver] {
            get {
                return dicVersions.ContainsKey(ver) ? dicVersions[ver] : null;
            }
            set {
                dicVersions[ver] = value;
            }
        }

        public IEnumerable<ConjointDesignVersion> Versions {
            get {
                return dicVersions.Values;
            }
        }

        private Dictionary<int, ConjointDesignVersion> dicVersions = new Dictionary<int, ConjointDesignVersion>();

        #region ConjointDesign creation
        public ConjointDesign() { }

        /// <summary>
        /// Keys the version by its Version value at the time of the call. Changing that property
        /// later does not move the entry. Adding another version with the same number replaces the
        /// first one.
        /// </summary>
        public void AddVersion(ConjointDesignVersion ver) {
            dicVersions[ver.Version] = ver;
        }
        #endregion
    }
}
