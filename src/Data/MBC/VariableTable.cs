using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using BRASATEC.Application;

namespace BRASATEC.Data.MBC
{
	/// <summary>
	/// Represents a table of variables.
	/// </summary>
	public class VariableTable : IVariableInfo, ISupportDirtyEvents, ISupportErrorQueries
	{
		#region Member Variables

			
		/// <summary>
		/// The collection of variables.
		/// </summary>
		protected List<Variable> lstVariables = new List<Variable>();

		/// <summary>
		/// The collection of dependencies for conditional variables.
		/// </summary>
		protected List<VariableDependency> lstDependencies = new List<VariableDependency>();

		#endregion

		#region Member Variable Accessors

		/// <summary>
		/// Gets or sets the collection of variables.
		/// </summary>
		[XmlElement("Variable")]
		public Variable[] Variables
		{
			// ToArray returns a new array, so adding or removing entries in it leaves the table
			// unchanged. The Variable objects themselves are shared, so edits to them do change
			// the table.
			get { return lstVariables.ToArray(); }
			set
			{
				// Clear empties the list object held until now, which may be shared with another
				// table through SetVariableTable. The list is then replaced by a copy of the
				// array, and a null array leaves the table with no variables.
				lstVariables.Clear();
				if (value != null)
				{
					lstVariables = new List<Variable>(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the collection of dependencies for conditional variables.
		/// </summary>
		[XmlElement("ConditionalDependency")]
		public VariableDependency[] Dependencies
		{
			get { return lstDependencies.ToArray(); }
			set
			{
				// Same replacement rule as Variables: the old list is emptied in place, and a null
				// array leaves no dependencies.
				lstDependencies.Clear();
				if (value != null)
				{
					lstDependencies = new List<VariableDependency>(value);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="BRASATEC.Data.MBC.Variable"/> with the specified index.
		/// </summary>
		[XmlIgnore]
		public Variable this[int iIdx]
		{
			get { return lstVariables[iIdx]; }
			set { lstVariables[iIdx] = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the variable category information has initialized values.
		/// </summary>
		[XmlIgnore]
		public bool VariableCategoryValuesInitialized
		{
			get
			{
				// Category values are all-or-none: a mix of initialized and uninitialized
				// variables throws, and an empty table returns false.
				int i = 0;
				for (int n = 0; n < lstVariables.Count; n++)
				{
					if (this[n].CategoryValuesInitialized) { i++; }
				}
				if ((i > 0) && (i != lstVariables.Count))
				{
					throw new Exception("Some variables have initialized category values while others do not.");
				}
				return (i > 0);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the variable labels are initialized.
		/// </summary>
		[XmlIgnore]
		public bool VariableLabelsInitialized
		{
			get
			{
				// Null and empty labels both count as uninitialized. The same all-or-none rule
				// applies, so labels {"A", ""} throw and an empty table returns false.
				int i = 0;
				for (int n = 0; n < lstVariables.Count; n++)
				{
					if ((this[n].Label != null) && (this[n].Label.Length > 0)) { i++; }
				}
				if ((i > 0) && (i != lstVariables.Count))
				{
					throw new Exception("Some variables have initialized labels while others do not.");
				}
				return (i > 0);
			}
		}

		/// <summary>
		/// Gets the number of dependencies for conditional variables.
		/// </summary>
		[XmlIgnore]
		public int DependencyCount
		{
			get { return lstDependencies.Count; }
		}

		#endregion

		#region Event Handling

		/// <summary>
		/// Occurs when a variable's label changes.
		/// </summary>
		private event EventHandler eventVariableLabelChanged;
		public event EventHandler VariableLabelChanged
		{
			// A handler already in the invocation list is not added again, so it runs once per
			// change however often it subscribes. The three events below follow the same rule.
			add { if ((eventVariableLabelChanged == null) || (!eventVariableLabelChanged.GetInvocationList().Contains(value))) { eventVariableLabelChanged += value; } }
			remove { eventVariableLabelChanged -= value; }
		}
		

		/// <summary>
		/// Occurs when a variable's type changes.
		/// </summary>
		private event VariableTypeChangedHandler eventVariableTypeChanged;
		public event VariableTypeChangedHandler VariableTypeChanged
		{
			add { if ((eventVariableTypeChanged == null) || (!eventVariableTypeChanged.GetInvocationList().Contains(value))) { eventVariableTypeChanged += value; } }
			remove { eventVariableTypeChanged -= value; }
		}
		

		/// <summary>
		/// Occurs when a variable's offstate changes.
		/// </summary>
		private event VariableOffstateChangedHandler eventVariableOffstateChanged;
		public event VariableOffstateChangedHandler VariableOffstateChanged
		{
			add { if ((eventVariableOffstateChanged == null) || (!eventVariableOffstateChanged.GetInvocationList().Contains(value))) { eventVariableOffstateChanged += value; } }
			remove { eventVariableOffstateChanged -= value; }
		}
		

		/// <summary>
		/// Occurs when a variable's conditional dependency changes.
		/// </summary>
		private event VariableDependencyChangedHandler eventVariableDependencyChanged;
		public event VariableDependencyChangedHandler VariableDependencyChanged
		{
			add { if ((eventVariableDependencyChanged == null) || (!eventVariableDependencyChanged.GetInvocationList().Contains(value))) { eventVariableDependencyChanged += value; } }
			remove { eventVariableDependencyChanged -= value; }
		}

		#endregion

		#region Variable Methods

		/// <summary>
		/// Gets the number of variables in the data structure.
		/// </summary>
		[XmlIgnore]
		public int VariableCount
		{
			get { return lstVariables.Count; }
		}
		

		/// <summary>
		/// Gets the specified variable's label.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>
		/// The variable's label.
		/// </returns>
		public string GetVariableLabel(int iVar)
		{
			// Valid indices run from 0 to VariableCount - 1; others throw ArgumentException. The
			// methods below use the same guard.
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			return lstVariables[iVar].Label;
		}
		

		/// <summary>
		/// Gets the list of variable labels.
		/// </summary>
		/// <returns>The list of variable labels.</returns>
		public IEnumerable<string> GetVariableLabels()
		{
			return lstVariables.Select(v => v.Label);
		}
		

		/// <summary>
		/// Finds the index of a variable by looking for a specific label.
		/// </summary>
		/// <param name="strLabel">Label being looked for.</param>
		/// <returns>The index of the variable, or -1 if the label does not match any variable labels.</returns>
		public int GetVariableIndex(string strLabel)
		{
			// Labels match by exact, case-sensitive string equality, and the first hit wins when
			// labels repeat. First throws when nothing matches, which the catch turns into -1; any
			// other failure also yields -1.
			try { return lstVariables.Select((v, i) => new { Label = v.Label, Index = i }).First(x => x.Label == strLabel).Index; }
			catch { return -1; }
		}
		

		/// <summary>
		/// Sets the specified variable's label.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="strLabel">The new label.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetVariableLabel(int iVar, string strLabel)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			// The trimmed text is compared, so " Price " against a stored "Price" is no change and
			// does not mark the table dirty. A null strLabel throws here.
			if (strLabel.Trim() != lstVariables[iVar].Label)
			{
				lstVariables[iVar].Label = strLabel.Trim();
				SetDirty();
				if (eventVariableLabelChanged != null) { eventVariableLabelChanged(this, EventArgs.Empty); }
			}
			// Returns the accumulated flag, not whether this call changed anything: after an
			// earlier unsaved change it is true even if the label was equal. The other setters
			// return the flag the same way.
			return bIsDirty;
		}
		

		/// <summary>
		/// Get information about a variable.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>A string data of variable information.</returns>
		public string GetVariableInfoString(int iVar)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			string strLabel = lstVariables[iVar].Label;
			switch (lstVariables[iVar].VariableType)
			{
				case VariableType.Independent:
				case VariableType.Dependent:
					// Categorical types report their category count, so a label Price with three
					// categories gives "Price [type description, 3 categories]". Continuous
					// variables show only the type, and any other type throws.
					return string.Format("{0} [{1}, {2} categories]", strLabel, lstVariables[iVar].VariableType.ToDescription(), GetVariableCategoryCount(iVar));
				case VariableType.IndependentContinuous:
					return string.Format("{0} [{1}]", strLabel, lstVariables[iVar].VariableType.ToDescription());
				default:
					throw new Exception("The attribute coding method is invalid.");
			}
		}
		
		
		/// <summary>
		/// Get a variable's type.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>The variable type.</returns>
		public VariableType GetVariableType(int iVar)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			return lstVariables[iVar].VariableType;
		}
		

		/// <summary>
		/// Sets a variable's type.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="type">The variable type.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetVariableType(int iVar, VariableType type)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			if (type != lstVariables[iVar].VariableType)
			{
				lstVariables[iVar].VariableType = type;
				SetDirty();
				// Handlers receive the variable index and the new type rather than a sender.
				if (eventVariableTypeChanged != null) { eventVariableTypeChanged(iVar, type); }
			}
			return bIsDirty;
		}
		

		/// <summary>
		/// Gets the list of dependent variable indexes.
		/// </summary>
		public IEnumerable<int> DependentVariables
		{
			get
			{
				// Evaluated lazily, so the indices reflect the variables at enumeration time, in
				// ascending order. Types {Independent, Dependent, Dependent} give 1, 2.
				return lstVariables.Select((v, i) => new { Var = v, Index = i }).Where(x => x.Var.VariableType == VariableType.Dependent).Select(x => x.Index);
			}
		}

		/// <summary>
		/// Adds a new variable to the variable table.
		/// </summary>
		/// <param name="var">The variable.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool AddVariable(Variable var)
		{
			lstVariables.Add(var);
			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Adds a new variable to the variable table.
		/// </summary>
		/// <param name="strLabel">The variable label.</param>
		/// <param name="enumVarType">The variable type.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool AddVariable(string strLabel, VariableType enumVarType)
		{
			return AddVariable(new Variable(strLabel, enumVarType));
		}
		

		/// <summary>
		/// Removes a variable from the variable table.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool RemoveVariable(int iVar)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			// Later variables move down one index. Dependencies refer to variables by index and
			// are left as they are here, so they may then name a different variable or an index
			// past the end; QueryErrors warns only about the latter.
			lstVariables.RemoveAt(iVar);
			SetDirty();
			return bIsDirty;
		}
		

		/// <summary>
		/// Sets the variable table.
		/// </summary>
		/// <param name="table">The variable table.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetVariableTable(VariableTable table)
		{
            if (table != null)
            {
				// The other table's lists are taken over by reference, not copied, so later edits
				// through either table change both. A later Variables or Dependencies setter call
				// on one table empties the list the other still holds. The table is marked dirty
				// even when the contents are equal. A null table changes nothing.
				lstVariables = table.lstVariables;
				lstDependencies = table.lstDependencies;
				SetDirty();
			}
			return bIsDirty;
		}
		

		/// <summary>
		/// Gets the number of categories for the specified variable.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>
		/// The number of categories or -1 if the variable is continuous.
		/// </returns>
		public int GetVariableCategoryCount(int iVar)
		{
			// No range check here; an out-of-range iVar throws ArgumentOutOfRangeException from
			// the list. The category getters below behave the same.
			return lstVariables[iVar].CategoryCount;
		}
		

		/// <summary>
		/// Gets the specified variable's category label.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <returns>
		/// The variable's category label or a null/empty string if the variable is continuous.
		/// </returns>
		public string GetVariableCategoryLabel(int iVar, int iCat)
		{
			return lstVariables[iVar][iCat].Label;
		}
		

		/// <summary>
		/// Gets a list of the specified variable's category labels.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>
		/// A list of the variable's category labels, or a null/empty list if the variable is continuous.
		/// </returns>
		public IEnumerable<string> GetVariableCategoryLabels(int iVar)
		{
			return lstVariables[iVar].Categories.Select(c => c.Label);
		}
		

		/// <summary>
		/// Sets the specified variable's label.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <param name="strLabel">The new label.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetVariableCategoryLabel(int iVar, int iCat, string strLabel)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			// iCat must lie from 0 to that variable's CategoryCount - 1.
			if ((iCat < 0) || (iCat >= lstVariables[iVar].CategoryCount)) { throw new ArgumentException(); }
			if (strLabel.Trim() != lstVariables[iVar][iCat].Label)
			{
				lstVariables[iVar][iCat].Label = strLabel.Trim();
				SetDirty();
			}
			return bIsDirty;
		}
		

		/// <summary>
		/// Gets the specified variable's category value.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <returns>
		/// The variable's category value or 0 if the variable is continuous.
		/// </returns>
		public double GetVariableCategoryValue(int iVar, int iCat)
		{
			return lstVariables[iVar][iCat].Value;
		}
		

		/// <summary>
		/// Gets a list of the specified variable's category values.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>
		/// A list of the variable's category values, or a null/empty list if the variable is continuous.
		/// </returns>
		public IEnumerable<double> GetVariableCategoryValues(int iVar)
		{
			return lstVariables[iVar].Categories.Select(c => c.Value);
		}
		

		/// <summary>
		/// Sets the specified variable's category value.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <param name="dValue">The new value.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetVariableCategoryValue(int iVar, int iCat, double dValue)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			if ((iCat < 0) || (iCat >= lstVariables[iVar].CategoryCount)) { throw new ArgumentException(); }
			// Exact floating-point comparison. Since NaN never equals itself, storing NaN marks
			// the table dirty on every call.
			if (dValue != lstVariables[iVar][iCat].Value)
			{
				lstVariables[iVar][iCat].Value = dValue;
				SetDirty();
			}
			return bIsDirty;
		}
		

		/// <summary>
		/// Gets the specified category's offstate.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <returns>
		/// <c>true</c> if the category is the offstate; otherwise, <c>false</c>
		/// </returns>
		public bool GetVariableCategoryOffstate(int iVar, int iCat)
		{
			return lstVariables[iVar][iCat].Offstate;
		}
		

		/// <summary>
		/// Gets the variable offstate category.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <returns>
		/// The index of the variable offstate category or -1 if no offstate exists.
		/// </returns>
		public int GetVariableCategoryOffstate(int iVar)
		{
			// Only the first category flagged as offstate is reported. SetVariableCategoryOffstate
			// does not clear the flag on other categories.
			for (int c = 0; c < lstVariables[iVar].CategoryCount; c++) { if (lstVariables[iVar][c].Offstate) { return c; } }
			return -1;
		}
		

		/// <summary>
		/// Sets a category's offstate.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <param name="bOffstate">if set to <c>true</c> means the specified category is the offstate.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetVariableCategoryOffstate(int iVar, int iCat, bool bOffstate)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			if ((iCat < 0) || (iCat >= lstVariables[iVar].CategoryCount)) { throw new ArgumentException(); }
			if (bOffstate != lstVariables[iVar][iCat].Offstate)
			{
				lstVariables[iVar][iCat].Offstate = bOffstate;
				SetDirty();
				if (eventVariableOffstateChanged != null) { eventVariableOffstateChanged(iVar, iCat, bOffstate); }
			}
			return bIsDirty;
		}
		

		/// <summary>
		/// Adds a new category to the specified categorical variable.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="strLabel">The new category's label.</param>
		/// <param name="dValue">The new category's value.</param>
		/// <param name="bOffstate">if set to <c>true</c> the category is the offstate.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool AddVariableCategory(int iVar, string strLabel, double dValue, bool bOffstate)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			// The label is stored as given, untrimmed, and offstate flags on other categories are
			// not changed.
			lstVariables[iVar].AddCategory(new VariableCategory() { Label = strLabel, Value = dValue, Offstate = bOffstate });
			SetDirty();
			return bIsDirty;
		}
		

		/// <summary>
		/// Removes the specified category from the specified variable.
		/// </summary>
		/// <param name="iVar">The variable index.</param>
		/// <param name="iCat">The categorical variable index.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool RemoveVariableCategory(int iVar, int iCat)
		{
			if ((iVar < 0) || (iVar >= VariableCount)) { throw new ArgumentException(); }
			if ((iCat < 0) || (iCat >= lstVariables[iVar].CategoryCount)) { throw new ArgumentException(); }
			// Dependency category indices are plain integers and are not shifted when a category
			// is removed.
			lstVariables[iVar].RemoveCategory(iCat);
			SetDirty();
			return bIsDirty;
		}

		#endregion

		#region Dependency Methods

		/// <summary>
		/// Gets whether or not dependencies exist on the list.
		/// </summary>
		public bool DoDependenciesExist
		{
			get { return (lstDependencies.Count > 0); }
		}

		/// <summary>
		/// Gets a list of variables that have conditional dependencies.
		/// </summary>
		public IEnumerable<int> VariablesWithDependencies
		{
			// One entry per dependency, in list order. The indices are not checked against
			// VariableCount.
			get { return lstDependencies.Select(d => d.Variable1); }
		}

		/// <summary>
		/// Gets a dependency's elements.
		/// </summary>
		/// <param name="iVar1">The variable.</param>
		/// <param name="iVar2">The dependent variable.</param>
		/// <param name="aiCategories">The dependent variable's categories that depend upon on the variable's offstate.</param>
		public void GetDependency(int iVar1, ref int iVar2, ref int[] aiCategories)
		{
			// Checked first so that a missing dependency gives this message and duplicates throw
			// from DoesDependencyExist before Single would.
			if (!DoesDependencyExist(iVar1)) { throw new Exception("There is no dependency for the specified variable"); }
			VariableDependency d = lstDependencies.Where(x => (x.Variable1 == iVar1)).Single();
			iVar2 = d.Variable2;
			aiCategories = d.Categories;
		}
		

		/// <summary>
		/// Gets a dependency's variable.
		/// </summary>
		/// <param name="iVar1">The variable.</param>
		/// <returns>
		/// The dependent variable.
		/// </returns>
		public int GetDependencyVariable(int iVar1)
		{
			if (!DoesDependencyExist(iVar1)) { throw new Exception("There is no dependency for the specified variable"); }
			return lstDependencies.Where(x => (x.Variable1 == iVar1)).Single().Variable2;
		}

		/// <summary>
		/// Gets a dependency's categories.
		/// </summary>
		/// <param name="iVar1">The variable.</param>
		/// <returns>
		/// The dependent variable's categories that depend upon on the variable's offstate.
		/// </returns>
		public int[] GetDependencyCategories(int iVar1)
		{
			if (!DoesDependencyExist(iVar1)) { throw new Exception("There is no dependency for the specified variable"); }
			return lstDependencies.Where(x => (x.Variable1 == iVar1)).Single().Categories;
		}
		

		/// <summary>
		/// Sets the specified dependency's elements.
		/// </summary>
		/// <param name="iVar1">The variable.</param>
		/// <param name="iVar2">The dependent variable.</param>
		/// <param name="aiCategories">The dependent variable's categories that depend upon on the variable's offstate.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool SetDependency(int iVar1, int iVar2, int[] aiCategories)
		{
			// DoesDependencyExist throws when more than one dependency names iVar1, so this method
			// keeps at most one dependency per variable.
			if (DoesDependencyExist(iVar1))
			{
				int iIdx = lstDependencies.FindIndex(d => (d.Variable1 == iVar1));
				// A changed Variable2 or category list replaces the stored values. SequenceEqual
				// throws when either category array is null. Only this update path raises
				// VariableDependencyChanged.
				if ((iVar1 != lstDependencies[iIdx].Variable1) || (iVar2 != lstDependencies[iIdx].Variable2) || (!lstDependencies[iIdx].Categories.SequenceEqual(aiCategories)))
				{
					lstDependencies[iIdx].Variable1 = iVar1;
					lstDependencies[iIdx].Variable2 = iVar2;
					lstDependencies[iIdx].Categories = aiCategories;
					SetDirty();
					if (eventVariableDependencyChanged != null) { eventVariableDependencyChanged(iVar1); }
				}
			}
			else
			{
				// A new dependency marks the table dirty but raises no VariableDependencyChanged
				// event.
				lstDependencies.Add(new VariableDependency() { Variable1 = iVar1, Variable2 = iVar2, Categories = aiCategories });
				SetDirty();
			}
			return bIsDirty;
		}
		

		/// <summary>
		/// Removes the specified dependency if it exists.
		/// </summary>
		/// <param name="iVar">The variable.</param>
		/// <returns>
		/// <c>true</c> if the data file was flagged as dirty; otherwise, <c>false</c>
		/// </returns>
		public bool RemoveDependency(int iVar)
		{
			// The table is marked dirty only if something was removed, but
			// VariableDependencyChanged is raised in either case.
			if (lstDependencies.RemoveAll(d => (d.Variable1 == iVar)) > 0) { SetDirty(); }
			if (eventVariableDependencyChanged != null) { eventVariableDependencyChanged(iVar); }
			return bIsDirty;
		}
		

		/// <summary>
		/// Determines if a dependency exists for the specified variable.
		/// </summary>
		/// <param name="iVar">The variable.</param>
		/// <returns>
		/// <c>true</c> if a dependency exists for the variable; otherwise, <c>false</c>
		/// </returns>
		public bool DoesDependencyExist(int iVar)
		{
			IEnumerable<VariableDependency> deps = lstDependencies.Where(d => (d.Variable1 == iVar));
			// Count() runs the query each time. Zero means none and one means present; more than
			// one breaks the one-dependency-per-variable rule and throws.
			if (deps.Count() == 0) { return false; }
			if (deps.Count() == 1) { return true; }
			throw new Exception("Multiple dependencies have been found for this variable.");
		}

		#endregion

		#region Utility Methods

		/// <summary>
		/// Builds the variable table.
		/// </summary>
		/// <param name="strDataFile">The data file.</param>
		/// <param name="locale">The locale.</param>
		public void BuildVariableTable(string strDataFile, CultureInfo locale)
		{
			// Get variable information from the data file
			int[] aiNumberOfCategories = null;
			VariableType[] aenumVariableCoding = null;
			string[] astrVariableLabels = null;
			// The file is read before anything is cleared, so if reading throws, the current table
			// is left unchanged.
			DataFile.BuildVariableTable(strDataFile, locale, ref aiNumberOfCategories, ref aenumVariableCoding, ref astrVariableLabels);

			// Create a new variable table
			lstDependencies.Clear();
			// Dependencies, cleared just above, and variables are rebuilt from scratch, since old
			// dependency indices would not match the new variables.
			lstVariables.Clear();
			for (int v = 0; v < (aiNumberOfCategories?.Length ?? 0); v++)
			{
				// Default labels are 1-based and used only when the file supplies no labels. The
				// label and type arrays are indexed in step with the category counts.
				string strLabel = string.Format("Variable {0}", v + 1);
				if (astrVariableLabels != null) { strLabel = astrVariableLabels[v]; }
				Variable var = new Variable(strLabel, aenumVariableCoding[v]);
				// Category counts {2, 4} without labels give "Variable 1" with "Category 1" and
				// "Category 2", and "Variable 2" with four categories, all valued 0.0 and none an
				// offstate.
				for (int c = 0; c < aiNumberOfCategories[v]; c++) { var.AddCategory(new VariableCategory() { Label = string.Format("Category {0}", c + 1), Value = 0.0, Offstate = false }); }
				// Each AddVariable marks the table dirty and raises DirtyChanged once per
				// variable.
				AddVariable(var);
			}
			// The views that list variables (counts, models, estimation) rebuild on a label change.
			if (eventVariableLabelChanged != null) { eventVariableLabelChanged(this, EventArgs.Empty); }
		}
		

		#endregion

		#region ISupportDirtyEvents Members

		/// <summary>
		/// Variable representing whether or not changes have been made to the object.
		/// </summary>
		private bool bIsDirty;

		/// <summary>
		/// Occurs when the object is flagged as dirty.
		/// </summary>
		public event DirtyEventHandler DirtyChanged;

		/// <summary>
		/// Gets a value indicating whether [is dirty].
		/// </summary>
		/// <value><c>true</c> if [is dirty]; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool IsDirty
		{
			get { return bIsDirty; }
		}

		/// <summary>
		/// Sets the dirty state to true.
		/// </summary>
		public void SetDirty() { SetDirty(true); }

		/// <summary>
		/// Sets the dirty state to the specified value.
		/// </summary>
		/// <param name="Dirty">The new dirty state.</param>
		private void SetDirty(bool Dirty)
		{
			// The OR means false can never clear the flag; only ClearDirty resets it. DirtyChanged
			// is raised on every call, even when the table was already dirty.
			bIsDirty |= Dirty;
			if (DirtyChanged != null) { DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty); }
		}

		/// <summary>
		/// Clears the dirty state, so that the object instance is indicated as unaltered from its original loaded state.
		/// </summary>
		public void ClearDirty()
		{
			bIsDirty = false;
			// Always raises DirtyChanged with NotDirty, even when the table was already clean.
			if (DirtyChanged != null) { DirtyChanged(this, (bIsDirty) ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty); }

		}

		#endregion

		#region ISupportErrorQueries Members

		/// <summary>
		/// Reports problems without changing the table: errors for missing or under-defined
		/// variables, information for continuous ones, and warnings for dependencies naming absent
		/// variables.
		/// </summary>
		public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
		{
			var queries = new ErrorQueryList();
			
			// Check each variable
			if (VariableCount > 0)
			{
				foreach (Variable v in Variables)
				{
					// Both categorical types need at least two categories, so one or none is an
					// error. Types other than these three add nothing.
					switch (v.VariableType)
					{
						case VariableType.Independent:
						case VariableType.Dependent:
							// Verify variables have at least two categories
							if (v.CategoryCount < 2) { queries.Add("Error: '{0}' [Categorical] requires at least two categories to be defined.", v.Label); }
							break;
						case VariableType.IndependentContinuous:
							// Inform if variable is continuous
							queries.Add(ErrorQueryType.Information, "Info: '{0}' is set to continuous.", v.Label);
							break;
					}
				}
			}
			else
			{
				// There is no data
				queries.Add("Error: There are no defined variables.");
			}
			
			// Check the dependency
			for (int d = 0; d < DependencyCount; d++)
			{
				VariableDependency dep = Dependencies[d];
				// Dependencies are checked by index range only, and the check runs even when the
				// table is empty, so then every dependency is warned about. The number is 1-based:
				// the third dependency is reported as "#3".
				if ((dep.Variable1 < 0) || (dep.Variable1 >= VariableCount) || (dep.Variable2 < 0) || (dep.Variable2 >= VariableCount))
				{
					queries.Add(ErrorQueryType.Warning, "Warning: Ignoring variable condition #{0} because one of the variables does not exist.", d + 1);
					continue;
				}
			}

			return queries;
		}
		#endregion
	}
}
