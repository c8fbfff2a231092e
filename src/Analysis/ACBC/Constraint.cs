using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis.ACBC {
	/// <summary>
	/// One ordering rule derived from priors; a Level rule reads "Level1 is preferred over Level2",
	/// a LinearZero rule fixes the sign of a slope.
	/// </summary>
	public class Constraint {
		/// <summary>
		/// Coding of constraints for ACBC and HB files:
		///		Type=Level
		///			Attribute			=	attribute number
		///			Level1				=	more-preferred level
		///			Level2				=	less-preferred level
		///			Comparator			=	GreaterThan
		///		Type=LinearZero
		///			Attribute			=	attribute number
		///			Comparator			=	GreaterThan: positive; LessThan: negative
		/// </summary>
		public const double MissingPriorValue = double.Epsilon;


		public ConstraintComparator Comparator { get; set; }
		public ConstraintType Type { get; set; }
		public int Attribute { get; set; }
		public int Level1 { get; set; }
		public int Level2 { get; set; }


		/// <summary>
		/// Field-by-field copy; all members are value types, so the clone shares nothing with the
		/// source.
		/// </summary>
		public Constraint Clone() {
			return new Constraint {
				Type = this.Type,
				Comparator = this.Comparator,
				Attribute = this.Attribute,
				Level1 = this.Level1,
				Level2 = this.Level2,
			};
		}

		/// <summary>
		/// Derive constraints from prior (initial parameter estimate) values.
		/// </summary>
		/// <param name="priors">The prior (initial parameter estimate) values.</param>
		/// <param name="attinfo">Information about the number of attributes and levels</param>
		/// <param name="coding">The coding matrix, which specifies which attributes are excluded from the design.</param>
		/// <param name="iSummedAttribute">Indicates which attribute is the summed price attribute, if available.</param>
		/// <returns></returns>
		public static IEnumerable<Constraint> Code(IEnumerable<double> priors, IAttributeInfo attinfo, VariableCodingMethod coding, int iSummedAttribute) {
			// varNum walks the flat prior array and must advance by the attribute's level count on
			// every path that consumes levels, or later attributes read the wrong slots.
			List<Constraint> constraints = new List<Constraint>();

			double[] prior = priors.ToArray();
			int varNum;
			int lvlNum;

			varNum = 0;
			// Free-coded attributes and unlisted coding methods continue without advancing varNum,
			// so their levels are assumed absent from the prior array.
			for (int att = 0; att < attinfo.AttributeCount; att++) {
				int attlvls = attinfo.GetAttributeLevelCount(att);

				switch (attinfo.GetAttributeCodingMethod(att)) {
					// Free coded attributes have no constraints
					case AttributeCodingMethod.CTE_FREE:
						continue;

					// Non-linear categorical
					case AttributeCodingMethod.CTE_MONOTONE: {
						// Determine whether we need to code this attribute's constraints in an HB file.
						// If the first level is not the worst, and all level parameters are equal, then no HB constraints are needed.
						bool bNonEqualPriors = false;
						// If every level has the same prior there is no ordering to impose, so no
						// constraints are emitted.
						for (lvlNum = 0; lvlNum < attlvls && !bNonEqualPriors; lvlNum++) {
							if (prior[varNum+lvlNum]!=prior[varNum]) {
								bNonEqualPriors=true;
							}
						}

						if (bNonEqualPriors) {
							// For each pair of levels, compare their differences in the priors.
							// If they favor the opposite of their natural order, then include a constraint in the HB file.
							for (int lvl1 = 0; lvl1 < attlvls - 1; lvl1++) {
								if (prior[varNum+lvl1]!=MissingPriorValue) {
									// Every pair is compared, so n levels yield up to n(n-1)/2
									// constraints; tied pairs produce none. Example: priors 0.2,
									// 0.5, 0.1 give 1>0, 0>2, 1>2.
									for (int lvl2 = lvl1 + 1; lvl2 < attlvls; lvl2++) {
										if (prior[varNum + lvl2] != MissingPriorValue) {

											if (prior[varNum + lvl1] > prior[varNum + lvl2]) {
												// Level1 is better than Level2
												constraints.Add(new Constraint { Type = ConstraintType.Level, Comparator = ConstraintComparator.GreaterThan, Attribute = att, Level1 = lvl1, Level2 = lvl2 });
											}
											else if (prior[varNum + lvl1] < prior[varNum + lvl2]) {
												// Level2 is better than Level1
												constraints.Add(new Constraint { Type = ConstraintType.Level, Comparator = ConstraintComparator.GreaterThan, Attribute = att, Level1 = lvl2, Level2 = lvl1 });
											}
										}
									}
								}
							}
						}
						varNum += attlvls;
						continue;
					}

					case AttributeCodingMethod.CTE_LINEAR:
					case AttributeCodingMethod.MTE_LINEAR:
					case AttributeCodingMethod.CTE_CATEGORICAL:
						break;

					default:
						continue;
				}

				// Linear and Categorical
				if (att == iSummedAttribute) { // Linear: all attributes, including non-linear categorical attributes

					// The summed attribute is coded as one slope from its first prior; a zero
					// slope adds no constraint. varNum still advances by the full level count.
					if (prior[varNum] < 0.0 && prior[varNum] != MissingPriorValue) {
						// Slope is negative
						constraints.Add(new Constraint { Type = ConstraintType.LinearZero, Comparator = ConstraintComparator.LessThan, Attribute = att });
					}
					else if (prior[varNum] > 0.0 && prior[varNum] != MissingPriorValue) {
						// Slope is positive
						constraints.Add(new Constraint { Type = ConstraintType.LinearZero, Comparator = ConstraintComparator.GreaterThan, Attribute = att });
					}
					varNum += attlvls;
				}
				else { // Linear non-price attributes
					   // Determine whether we need to code this attribute's constraints in an HB file.
					   // If the first level is not the worst, and all level parameters are equal, then no HB constraints are needed.
					bool bNonEqualPriors = false;
					for (lvlNum = 0; lvlNum < attlvls && !bNonEqualPriors; lvlNum++) {
						if (prior[varNum+lvlNum] != prior[varNum]) {
							bNonEqualPriors = true;
						}
					}

					if (bNonEqualPriors) {
						// Direction needs both end levels, so a missing first or last prior drops
						// the attribute entirely.
						if (prior[varNum] == MissingPriorValue || prior[varNum + attlvls - 1] == MissingPriorValue) {
							varNum += attlvls;
							continue;
						}
						// The sign of the product compares utility change with level-value change
						// across the ends. Example: params 1.0 to -1.0 (diff 2) over values 10 to
						// 50 (diff -40) gives -80, so LessThan.
						double dParam12 = prior[varNum] - prior[varNum + attlvls - 1];
						double dLevelOrder = attinfo.GetAttributeLevelValue(att, 0, false)-attinfo.GetAttributeLevelValue(att, attlvls-1, false);

						if (dParam12 * dLevelOrder < 0) {
							// The slopes are unequal and move in opposite directions. The first level is unacceptable and the last level is best.
							constraints.Add(new Constraint { Type = ConstraintType.LinearZero, Comparator = ConstraintComparator.LessThan, Attribute = att });
						}
						else if (dParam12 * dLevelOrder > 0) {
							// The slopes are unequal and move in the same direction. The first level is not the worst; the last level is not the best.
							constraints.Add(new Constraint { Type = ConstraintType.LinearZero, Comparator = ConstraintComparator.GreaterThan, Attribute = att });
						}
					}
					varNum += attlvls;
				} // Linear non-price
			}

			return constraints;
		}
	}
}
