/*
 * Declares operations to read, replace, append and remove indexed constraints of three shapes: one
 * attribute with two levels, one attribute compared with zero, and two attributes compared with
 * each other.
 */
namespace BRASATEC.Data.CBC
{
    public interface ICBCConstraintInfo
    {
        int ConstraintCount { get; }
        ConstraintType GetConstraintType(int iIdx);
        /// <summary>
        /// The Get methods have no return value and hand back their fields through ref parameters.
        /// </summary>
        void GetLevelConstraint(int iIdx, ref int iAtt, ref int iLev1, ref int iLev2);
        /// <summary>
        /// The Set and Add methods report their outcome as a bool.
        /// </summary>
        bool SetLevelConstraint(int iIdx, int iAtt, int iLev1, int iLev2);
        bool AddLevelConstraint(int iAtt, int iLev1, int iLev2);
        void GetLinearZeroConstraint(int iIdx, ref int iAtt, ref ConstraintComparator comparator);
        bool SetLinearZeroConstraint(int iIdx, int iAtt, ConstraintComparator comparator);
        bool AddLinearZeroConstraint(int iAtt, ConstraintComparator comparator);
        void GetTwoLinearsConstraint(int iIdx, ref int iAtt1, ref ConstraintComparator comparator, ref int iAtt2);
        bool SetTwoLinearsConstraint(int iIdx, int iAtt1, ConstraintComparator comparator, int iAtt2);
        bool AddTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2);
        bool AddConstraint(Constraint con);
        bool RemoveConstraint(int iIdx);
    }
}
