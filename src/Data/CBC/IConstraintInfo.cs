using System.Linq;


namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Enumeration of possible comparator types;
    /// </summary>
    public enum ConstraintComparator { LessThan, GreaterThan }

    /// <summary>
    /// Enumeration of possible constraint types.
    /// </summary>
    public enum ConstraintType { Level, LinearZero, TwoLinears }

    /// <summary>
    /// Interface of an object that contains information about CBC constraints.
    /// </summary>
    public interface IConstraintInfo 
    {
        #region Properties
        /// <summary>
        /// Returns the total number of constraints
        /// </summary>
        int ConstraintCount { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Retrieve the type of a specific constraint
        /// </summary>
        ConstraintType GetConstraintType(int idx);

        /// <summary>
        /// Retrieve a specific level constraint as a ConstraintLevel object
        /// </summary>
        LevelConstraint GetLevelConstraint(int idx);

        /// <summary>
        /// Retrieve a specific level constraint into a set of variables
        /// </summary>
        void GetLevelConstraint(int idx, ref int iAtt, ref int iLev1, ref int iLev2);

        /// <summary>
        /// Set a specific level constraint using a set of variables
        /// </summary>
        bool SetLevelConstraint(int idx, int iAtt, int iLev1, int iLev2);

        /// <summary>
        /// Add a specific level constraint using a set of variables
        /// </summary>
        bool AddLevelConstraint(int iAtt, int iLev1, int iLev2);

        /// <summary>
        /// Retrieve a specific linear zero constraint as a ConstraintLinearZero object
        /// </summary>
        LinearZeroConstraint GetLinearZeroConstraint(int idx);
    
        /// <summary>
        /// Retrieve a specific linear zero constraint into a set of variables
        /// </summary>
        void GetLinearZeroConstraint(int idx, ref int iAtt, ref ConstraintComparator comparator);

        /// <summary>
        /// Set a specific linear zero constraint using a set of variables
        /// </summary>
        bool SetLinearZeroConstraint(int idx, int iAtt, ConstraintComparator comparator);

        /// <summary>
        /// Add a specific linear zero constraint using a set of variables
        /// </summary>
        bool AddLinearZeroConstraint(int iAtt, ConstraintComparator comparator);

        /// <summary>
        /// Retrieves a specific two linears constraint as a ConstraintTwoLinears object
        /// </summary>
        TwoLinearsConstraint GetTwoLinearsConstraint(int idx);

        /// <summary>
        /// Retrieves a specific two linears constraint into a set of variables
        /// </summary>
        void GetTwoLinearsConstraint(int idx, ref int iAtt1, ref ConstraintComparator comparator, ref int iAtt2);

        /// <summary>
        /// Set a specific two linears constraint using a set of variables
        /// </summary>
        bool SetTwoLinearsConstraint(int idx, int iAtt1, ConstraintComparator comparator, int iAtt2);

        /// <summary>
        /// Add a specific two linears constraint using a set of variables
        /// </summary>
        bool AddTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2);

        /// <summary>
        /// Add a constraint directly from an existing constraint object
        /// </summary>
        bool AddConstraint(Constraint con);

        /// <summary>
        /// Removes a constraint from the list based on its index.
        /// </summary>
        bool RemoveConstraint(int idx);

        #endregion
    }
}
