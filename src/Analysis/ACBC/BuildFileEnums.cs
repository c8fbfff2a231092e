/*
 * Enumerations shared by the ACBC analysis code; all except the two constraint enums give their
 * members explicit integer values.
 */
namespace BRASATEC.Analysis.ACBC
{
    public enum OmittedLevelOption
    {
        NoLevelsOmitted = 0,
        LevelsOmitted = 1,
        WorstLevelsOmitted = 2,
        NotAvailableOmitted = 3
    }

    public enum EstimationMethod
    {
        HB = 0,
        MonotoneRegression = 1,
        Logit = 2,
        LatentClass = 3
    }

    /// <summary>
    /// Constraint.Code produces Level constraints for monotone attributes and LinearZero
    /// constraints for linear, categorical and summed ones.
    /// </summary>
    public enum ConstraintType { Level, LinearZero }
    public enum ConstraintComparator { LessThan, GreaterThan }

    public enum TaskType
    {
        BYO = 0,
        Screener = 1,
        Standard = 2
    }
}
