using System.Collections.Generic;

namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// Supplies the variables of a scenario specification and their options; var indexes the
    /// variables in VariableLabels order, opt their options.
    /// </summary>
    public interface IProjectDataProvider
    {
        IEnumerable<string> VariableLabels { get; }

        IEnumerable<VariableDataType> VariableTypes { get; }

        VariableDataType GetVariableType(int var);

        IEnumerable<string> GetOptionLabels(int var);

        string GetOptionLabel(int var, int opt);

        IEnumerable<double> GetOptionValues(int var);

        double GetOptionValue(int var, int opt);
    }
}
