using System.Collections.Generic;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Defines the method callback signature for the label change event.
    /// </summary>
    /// <param name="strOldLabel">The previous label of the variable that was changed.</param>
    /// <param name="strNewLabel">The new label of the variable that was changed.</param>
    public delegate void LabelChangedHandler(string strOldLabel, string strNewLabel);

    /// <summary>
    /// An interface definition for a class that contains all info related to netted variables.
    /// </summary>
    public interface INettedVariableInfo
    {
        /// <summary>
        /// Event fired when a variable label is changed.
        /// </summary>
        event LabelChangedHandler LabelChanged;

        /// <summary>
        /// A collection containing all of the labels of the custom netted variables.
        /// </summary>
        IEnumerable<string> VariableLabels { get; }

        /// <summary>
        /// Adds a variable to the list of defined netted variables.
        /// </summary>
        /// <param name="variable">The variable definition to add.</param>
        void AddVariable(NettedVariable variable);

        /// <summary>
        /// Removes a variable from the list of defined netted variables.
        /// </summary>
        /// <param name="label">The label of the netted variable to remove.</param>
        void RemoveVariable(string label);

        /// <summary>
        /// Returns a netted variable definition specified by its label.
        /// </summary>
        /// <param name="label">The label of the netted variable.</param>
        /// <returns>The variable definition.</returns>
        NettedVariable GetVariable(string label);

        /// <summary>
        /// Sets a variable definition.
        /// </summary>
        /// <param name="label">The label of the variable to replace.</param>
        /// <param name="variable">The new variable definition.</param>
        void SetVariable(string label, NettedVariable variable);
    }
}
