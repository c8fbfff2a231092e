using System.Collections.Generic;

namespace BRASATEC.Data.MBC
{
	/// <summary>
	/// Represents the variables managed by a data repository.
	/// </summary>
	public interface IVariableInfo
	{
		#region Events

		/// <summary>
		/// Occurs when a variable's type changes.
		/// </summary>
		event VariableTypeChangedHandler VariableTypeChanged;

		/// <summary>
		/// Occurs when a variable's label changes.
		/// </summary>
		event System.EventHandler VariableLabelChanged;

		/// <summary>
		/// Occurs when a variable's offstate status changes.
		/// </summary>
		event VariableOffstateChangedHandler VariableOffstateChanged;

		/// <summary>
		/// Occurs when something in a variable's dependency changes.
		/// </summary>
		event VariableDependencyChangedHandler VariableDependencyChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of variables.
		/// </summary>
		int VariableCount { get; }

		/// <summary>
		/// Gets a value indicating whether any dependencies exist.
		/// </summary>
		bool DoDependenciesExist { get; }

		/// <summary>
		/// Gets the dependent variables.
		/// </summary>
		IEnumerable<int> DependentVariables { get; }

		/// <summary>
		/// Gets the variables with dependencies.
		/// </summary>
		IEnumerable<int> VariablesWithDependencies { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Gets the label of the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>Label of indexed variable.</returns>
		string GetVariableLabel(int iVar);

		/// <summary>
		/// Gets the variable labels in order.
		/// </summary>
		/// <returns>Iterator over the variable labels in order.</returns>
		IEnumerable<string> GetVariableLabels();

		/// <summary>
		/// Gets the index of the variable with with the specified label.
		/// </summary>
		/// <param name="strLabel">Variable label.</param>
		/// <returns>Index of the variable with the specified label or -1 if the specified label does not exist.</returns>
		int GetVariableIndex(string strLabel);

		/// <summary>
		/// Sets the label of the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="strLabel">New label of indexed variable.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetVariableLabel(int iVar, string strLabel);

		/// <summary>
		/// Gets a formatted string containing the variable and all of its categories.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>Formatted string containing the variable and all of its categories.</returns>
		string GetVariableInfoString(int iVar);

		/// <summary>
		/// Gets the type of the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>Type of indexed variable.</returns>
		VariableType GetVariableType(int iVar);

		/// <summary>
		/// Sets the type of the indexed variable. Continuous variables must have exactly one category.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="type">New type of indexed variable.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetVariableType(int iVar, VariableType type);

		/// <summary>
		/// Adds a variable to the variable list.
		/// </summary>
		/// <param name="var"><see cref="Variable"/> to add.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool AddVariable(Variable var);

		/// <summary>
		/// Adds a variable with the specified label and type to the variable list.
		/// </summary>
		/// <param name="strLabel">Label of variable to add.</param>
		/// <param name="enumVarType">Type of variable to add.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool AddVariable(string strLabel, VariableType enumVarType);

		/// <summary>
		/// Removes the indexed variable from the variable list.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool RemoveVariable(int iVar);

		/// <summary>
		/// Sets the variable table. Returns false if <paramref name="table"/> differs from the current variable table in the number of variables or number of categories in any variable.
		/// </summary>
		/// <param name="table">New variable table.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetVariableTable(VariableTable table);

		/// <summary>
		/// Gets the number of categories in the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>Number of categories in indexed variable.</returns>
		int GetVariableCategoryCount(int iVar);

		/// <summary>
		/// Gets the label of the indexed category in the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <returns>Label of indexed category in indexed variable or empty string if the variable or category does not exist.</returns>
		string GetVariableCategoryLabel(int iVar, int iCat);

		/// <summary>
		/// Gets all of the category labels in the indexed variable in order.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>Iterator over all of the category labels in the indexed variable in order or empty enumeration if the variable does not exist.</returns>
		IEnumerable<string> GetVariableCategoryLabels(int iVar);

		/// <summary>
		/// Sets the label of the indexed category in the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <param name="strLabel">New label of indexed category.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetVariableCategoryLabel(int iVar, int iCat, string strLabel);

		/// <summary>
		/// Gets the value of the indexed category in the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <returns>Value of indexed category in indexed variable or double.NegativeInfinity if the variable or category does not exist.</returns>
		double GetVariableCategoryValue(int iVar, int iCat);

		/// <summary>
		/// Gets all of the category values in the indexed variable in order.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>Iterator over all of the category values in the indexed variable in order or empty enumeration if the variable does not exist.</returns>
		IEnumerable<double> GetVariableCategoryValues(int iVar);

		/// <summary>
		/// Sets the value of the indexed category in the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <param name="dValue">New value of indexed category.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetVariableCategoryValue(int iVar, int iCat, double dValue);

		/// <summary>
		/// Determines whether the indexed category in the indexed variable is an offstate.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <returns>True if indexed category in indexed variable is an offstate, false otherwise or if the variable or category does not exist.</returns>
		bool GetVariableCategoryOffstate(int iVar, int iCat);

		/// <summary>
		/// Gets the offstate of the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>
		/// <para>-1 if variable does not exist or variable has no categories.</para>
		/// <para>Category index of offstate in indexed variable or N (number of categories) if no offstate exists.</para>
		/// </returns>
		int GetVariableCategoryOffstate(int iVar);

		/// <summary>
		/// Sets whether the indexed category in the indexed variable is an offstate.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <param name="bOffstate">True to make indexed category in indexed variable an offstate, false otherwise.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetVariableCategoryOffstate(int iVar, int iCat, bool bOffstate);

		/// <summary>
		/// Adds a category with the specified label and value to the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="strLabel">Label of category to add.</param>
		/// <param name="dValue">Value of category to add.</param>
		/// <param name="bOffstate">True to add an offstate category, false otherwise.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool AddVariableCategory(int iVar, string strLabel, double dValue, bool bOffstate);

		/// <summary>
		/// Removes the indexed category from the indexed variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <param name="iCat">Category index.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool RemoveVariableCategory(int iVar, int iCat);

		/// <summary>
		/// Gets the dependency variable index of the indexed variable, if its exists.
		/// </summary>
		/// <param name="iVar1">Variable index.</param>
		/// <returns>Dependency variable index of indexed variable or -1 if the variable or dependency does not exist.</returns>
		int GetDependencyVariable(int iVar1);

		/// <summary>
		/// Gets the dependency trigger category indices of the indexed variable, if its exists
		/// </summary>
		/// <param name="iVar1">Variable index.</param>
		/// <returns>Empty enumeration if the variable or dependency do not exist or depdency equations are used.  Dependency category trigger category indices of indexed variable otherwise.</returns>
		int[] GetDependencyCategories(int iVar1);

		/// <summary>
		/// Gets a variable and its dependency variable and trigger categories, if they exist.
		/// </summary>
		/// <param name="iVar1">Index of variable that might have a dependency.</param>
		/// <param name="iVar2">Index of variable that is used by the dependency in a trigger based dependency relationship.  Unchanged if the specified variable is equation based, has no dependency, or the specified variable index is out of range.</param>
		/// <param name="aiCategories">Indices of categories that <paramref name="iVar1"/> is dependent on in <paramref name="iVar2"/>'s table.  Empty if any of the following are true -- <paramref name="iVar1"/> does not have a dependency; the dependency of <paramref name="iVar1"/> is an equation, meaning its dependency variable and dependency trigger categories must be empty; or the specified variable index is out of range.</param>
		void GetDependency(int iVar1, ref int iVar2, ref int[] aiCategories);

		/// <summary>
		/// Sets the dependency of the indexed variable on a specified variable and its corresponding categories.
		/// </summary>
		/// <param name="iVar1">Variable index that is making the dependency relationship that will depend on the specified variable.</param>
		/// <param name="iVar2">Variable index of the variable that will be dependent upon.  Can be negative to remove the dependency relationship of <paramref name="iVar1"/>.</param>
		/// <param name="aiCategories">Category indices of <paramref name="iVar1"/> that will trigger that dependency relationship.  Can be null or empty to remove all dependencies of <paramref name="iVar1"/>.  Must be null or empty if <paramref name="iVar2"/> is negative.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool SetDependency(int iVar1, int iVar2, int[] aiCategories);

		/// <summary>
		/// Removes the dependency of the specified variable.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>True if method is successful, false otherwise.</returns>
		bool RemoveDependency(int iVar);

		/// <summary>
		/// Determines whether the specified variable has a dependency.
		/// </summary>
		/// <param name="iVar">Variable index.</param>
		/// <returns>True if the specified variable has a dependency, false otherwise.</returns>
		bool DoesDependencyExist(int iVar);

		/// <summary>
		/// Builds the variable table by scanning the specified data source file with the specified locale.
		/// </summary>
		/// <param name="strDataFile">Full path of data source file.</param>
		/// <param name="locale">Locale.</param>
		void BuildVariableTable(string strDataFile, System.Globalization.CultureInfo locale);

		#endregion
	}

	/// <summary>
	/// Occurs when a variable's type changes.
	/// </summary>
	/// <param name="iVariable">Changed variable index.</param>
	/// <param name="enumType">New variable type.</param>
	public delegate void VariableTypeChangedHandler(int iVariable, VariableType enumType);

	/// <summary>
	/// Occurs when something in a variable's dependency changes.
	/// </summary>
	/// <param name="iVariable">Changed variable index.</param>
	public delegate void VariableDependencyChangedHandler(int iVariable);

	/// <summary>
	/// Occurs when a variable's offstate status changes.
	/// </summary>
	/// <param name="iVariable">Variable index.</param>
	/// <param name="iCategory">Changed category index.</param>
	/// <param name="bOffstate">New offstate status.</param>
	public delegate void VariableOffstateChangedHandler(int iVariable, int iCategory, bool bOffstate);
}
