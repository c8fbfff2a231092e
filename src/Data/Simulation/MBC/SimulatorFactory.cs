using System;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Models;
using System.Globalization;

namespace BRASATEC.Data.Simulation.MBC
{
    ///<summary>
    ///Creates simulators.
    ///</summary>
    public static class SimulatorFactory
    {
        ///<summary>
        ///Creates a new instance of the specified simulator type.
        ///</summary>
        ///<param name="type">The type of simulator to create.</param>
        public static ISimulator Create(SimulatorType type, CultureInfo locale)
        {
            // Each SimulatorType value maps to one simulator class, and every simulator gets the
            // caller's locale. A new enum value needs a case here, or Create throws for it.
            switch (type)
            {
                case SimulatorType.ChoiceProbability:
                    return new ChoiceProbabilitySimulator(locale);

                case SimulatorType.CombinatorialChoices:
                    return new CombinatorialChoiceSimulator(locale);

                case SimulatorType.Sensitivity:
                    return new SensitivitySimulator(locale);
                default:
                    // This is reached only by a SimulatorType value that has no case above.
                    throw new Exception("Invalid simulator type");
            }
        }
    }
}
