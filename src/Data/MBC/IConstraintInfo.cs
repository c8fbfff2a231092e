/*
 * Declares the constraint kinds, a less-than/greater-than comparator, and an indexed, switchable
 * list of constraints that can be read, replaced, added to and removed.
 */
namespace BRASATEC.Data.MBC
{
    public enum ConstraintType
    {
        PartWorth,
        LinearZero,
        TwoLinears
    }

    public enum ConstraintComparator
    {
        LessThan,
        GreaterThan
    }

    public interface IConstraintInfo
    {
        bool Enabled { get; set; }

        int ConstraintCount { get; }

        Constraint GetConstraint(int idx);

        bool SetConstraint(int idx, Constraint con);

        bool AddConstraint(Constraint con);

        bool RemoveConstraint(int idx);
    }
}
