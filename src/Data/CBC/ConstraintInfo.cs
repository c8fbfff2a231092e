using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Data.CBC
{
	[XmlInclude(typeof(TwoLinearsConstraint)), XmlInclude(typeof(LevelConstraint)), XmlInclude(typeof(LinearZeroConstraint))]
	public abstract class Constraint
	{
		/// <summary>
		/// Builds a constraint from three imported integers. When iField3 is 0 it becomes a
		/// LinearZeroConstraint on attribute iField1: a positive iField2 gives LessThan, and
		/// zero or a negative value gives GreaterThan. Otherwise the three values go unchanged into
		/// a LevelConstraint, so they must already be 1-based.
		/// </summary>
		public static Constraint Import(int iField1, int iField2, int iField3)
		{
			if (iField3 == 0)
			{
				return new LinearZeroConstraint(iField1, (iField2 > 0) ? ConstraintComparator.LessThan : ConstraintComparator.GreaterThan);
			}
			return new LevelConstraint(iField1, iField2, iField3);
		}

		public ConstraintComparator Comparator { get; set; }

		/// <summary>
		/// Not serialized; each subclass's parameterless constructor sets it again when
		/// XmlSerializer rebuilds the object, so every subclass must keep doing that.
		/// </summary>
		[XmlIgnore]
		public ConstraintType Type { get; protected set; }
	}

	public class LevelConstraint : Constraint
	{
		/// <summary>
		/// Creates the original (LevelEditor) form of the constraint.
		/// </summary>
		public LevelConstraint()
		{
			Type = ConstraintType.Level;
			Comparator = ConstraintComparator.GreaterThan;
		}

		/// <summary>
		/// Creates a constraint which forbids comparing the two attribute levels.
		/// Note that the order of the levels is *unimportant* for this
		/// constraint, because we can't comparethem.
		/// </summary>
		public LevelConstraint(int iAtt, int iLev1, int iLev2)
		{
			Type = ConstraintType.Level;
			Comparator = ConstraintComparator.GreaterThan;

			Attribute = iAtt;
			Level1 = iLev1;
			Level2 = iLev2;
		}

		public int Attribute { get; set; }

		public int Level1 { get; set; }

		public int Level2 { get; set; }
	}

	public class LinearZeroConstraint : Constraint
	{
		/// <summary>
		/// Comparator keeps its default value here until the serializer or a caller sets it.
		/// </summary>
		public LinearZeroConstraint()
		{
			Type = ConstraintType.LinearZero;
		}

		public LinearZeroConstraint(int iAtt, ConstraintComparator enumComparator)
		{
			Type = ConstraintType.LinearZero;
			Comparator = enumComparator;
			Attribute = iAtt;
		}

		public int Attribute { get; set; }
	}

	public class TwoLinearsConstraint : Constraint
	{
		public TwoLinearsConstraint()
		{
			Type = ConstraintType.TwoLinears;
		}

		public TwoLinearsConstraint(int iAtt1, ConstraintComparator enumComparator, int iAtt2)
		{
			Type = ConstraintType.TwoLinears;
			Comparator = enumComparator;
			Attribute1 = iAtt1;
			Attribute2 = iAtt2;
		}

		public int Attribute1 { get; set; }

		public int Attribute2 { get; set; }
	}

	/// <summary>
	/// Stores constraints with 1-based attribute and level numbers, while every IConstraintInfo
	/// method takes and returns 0-based ones. For example, AddLevelConstraint(0, 2, 3) stores
	/// Attribute 1, Level1 3, Level2 4, and GetLevelConstraint by ref gives back 0, 2, 3.
	/// </summary>
	public class ConstraintInfo : IConstraintInfo, ISupportDirtyEvents, ISupportErrorQueries
	{
		#region constraints collection

		private List<Constraint> lstConstraints = new List<Constraint>();

		public Constraint[] Constraints
		{
			get => lstConstraints.ToArray();
			// Copies the incoming array into a new list, and the getter hands out a new array, so
			// resizing either array never changes this list. The Constraint objects themselves are
			// shared, though. Assigning here does not mark the model dirty, and a null value
			// throws.
			set { lstConstraints = new List<Constraint>(value); }
		}

		#endregion

		/// <summary>
		/// Determines whether constraints are enabled for this project.
		/// </summary>
		public bool Enabled { get; set; }

        #region IConstraintInfo Members

		int IConstraintInfo.ConstraintCount => lstConstraints.Count;

        ConstraintType IConstraintInfo.GetConstraintType(int iIdx)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
                throw new ArgumentException();
			}

			return lstConstraints[iIdx].Type;
		}

		LevelConstraint IConstraintInfo.GetLevelConstraint(int idx)
		{
			if ((idx < 0) || (idx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			// Returns null when the entry is not a LevelConstraint, whereas the ref overload
			// throws in that case.
			return lstConstraints[idx] as LevelConstraint;
		}

		void IConstraintInfo.GetLevelConstraint(int iIdx, ref int iAtt, ref int iLev1, ref int iLev2)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			if (!(lstConstraints[iIdx] is LevelConstraint))
			{
				throw new ArgumentException();
			}

			var c = lstConstraints[iIdx] as LevelConstraint;

			iAtt = (c.Attribute - 1);
			iLev1 = (c.Level1 - 1);
			iLev2 = (c.Level2 - 1);
		}

		bool IConstraintInfo.SetLevelConstraint(int iIdx, int iAtt, int iLev1, int iLev2)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			if (lstConstraints[iIdx] is LevelConstraint)
			{
				LevelConstraint c = lstConstraints[iIdx] as LevelConstraint;

				// if anything is changed...
				if (((iAtt + 1) != c.Attribute) ||
					((iLev1 + 1) != c.Level1) ||
					((iLev2 + 1) != c.Level2))
				{
					c.Attribute = iAtt + 1;
					c.Level1 = iLev1 + 1;
					c.Level2 = iLev2 + 1;

					(this as ISupportDirtyEvents).SetDirty();
				}
			}
			else
			{
				// An entry of another kind is replaced outright by a new LevelConstraint, so the
				// index now holds a different constraint type.
				lstConstraints[iIdx] = new LevelConstraint(iAtt + 1, iLev1 + 1, iLev2 + 1);

				(this as ISupportDirtyEvents).SetDirty();
			}

			// This is the model-wide flag, so it can be true because of an earlier change even
			// when this call changed nothing.
			return bIsDirty;
		}

		bool IConstraintInfo.AddLevelConstraint(int iAtt, int iLev1, int iLev2)
		{
			lstConstraints.Add(new LevelConstraint(iAtt + 1, iLev1 + 1, iLev2 + 1));

			(this as ISupportDirtyEvents).SetDirty();

			return bIsDirty;
		}


		LinearZeroConstraint IConstraintInfo.GetLinearZeroConstraint(int idx)
		{
			if ((idx < 0) || (idx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			return lstConstraints[idx] as LinearZeroConstraint;
		}

		void IConstraintInfo.GetLinearZeroConstraint(int iIdx, ref int iAtt, ref ConstraintComparator comparator)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			if (!(lstConstraints[iIdx] is LinearZeroConstraint))
			{
				throw new ArgumentException();
			}

			var c = lstConstraints[iIdx] as LinearZeroConstraint;

			iAtt = (c.Attribute - 1);
			comparator = c.Comparator;
		}

		bool IConstraintInfo.SetLinearZeroConstraint(int iIdx, int iAtt, ConstraintComparator comparator)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			if (lstConstraints[iIdx] is LinearZeroConstraint)
			{
				LinearZeroConstraint c = lstConstraints[iIdx] as LinearZeroConstraint;

				// if anything is changed...
				if (((iAtt + 1) != c.Attribute) ||
					(comparator != c.Comparator))
				{
					c.Attribute = iAtt + 1;
					c.Comparator = comparator;

					(this as ISupportDirtyEvents).SetDirty();
				}
			}
			else
			{
				// An entry of another kind is replaced outright by a new LinearZeroConstraint.
				lstConstraints[iIdx] = new LinearZeroConstraint(iAtt + 1, comparator);

				(this as ISupportDirtyEvents).SetDirty();
			}

			return bIsDirty;
		}

		bool IConstraintInfo.AddLinearZeroConstraint(int iAtt, ConstraintComparator comparator)
		{
			lstConstraints.Add(new LinearZeroConstraint(iAtt + 1, comparator));

			(this as ISupportDirtyEvents).SetDirty();

			return bIsDirty;
		}

		TwoLinearsConstraint IConstraintInfo.GetTwoLinearsConstraint(int idx)
		{
			if ((idx < 0) || (idx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			return lstConstraints[idx] as TwoLinearsConstraint;
		}

		void IConstraintInfo.GetTwoLinearsConstraint(int iIdx, ref int iAtt1, ref ConstraintComparator comparator, ref int iAtt2)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			if (!(lstConstraints[iIdx] is TwoLinearsConstraint))
			{
				throw new ArgumentException();
			}

			var c = lstConstraints[iIdx] as TwoLinearsConstraint;

			iAtt1 = (c.Attribute1 - 1);
			comparator = c.Comparator;
			iAtt2 = (c.Attribute2 - 1);
		}

		bool IConstraintInfo.SetTwoLinearsConstraint(int iIdx, int iAtt1, ConstraintComparator comparator, int iAtt2)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			if (lstConstraints[iIdx] is TwoLinearsConstraint)
			{
				TwoLinearsConstraint c = lstConstraints[iIdx] as TwoLinearsConstraint;

				// if anything is changed...
				if (((iAtt1 + 1) != c.Attribute1) ||
					(comparator != c.Comparator) ||
					((iAtt2 + 1) != c.Attribute2))
				{
					c.Attribute1 = iAtt1 + 1;
					c.Comparator = comparator;
					c.Attribute2 = iAtt2 + 1;

					(this as ISupportDirtyEvents).SetDirty();
				}
			}
			else
			{
				// An entry of another kind is replaced outright by a new TwoLinearsConstraint.
				lstConstraints[iIdx] = new TwoLinearsConstraint(iAtt1 + 1, comparator, iAtt2 + 1);

				(this as ISupportDirtyEvents).SetDirty();
			}

			return bIsDirty;
		}

		bool IConstraintInfo.AddTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2)
		{
			lstConstraints.Add(new TwoLinearsConstraint(iAtt1 + 1, comparator, iAtt2 + 1));

			(this as ISupportDirtyEvents).SetDirty();

			return bIsDirty;
		}

		bool IConstraintInfo.AddConstraint(Constraint con)
		{
			// Stored as given, with no +1 shift, so the caller must pass 1-based numbers. A null
			// value is also accepted here.
			lstConstraints.Add(con);

			(this as ISupportDirtyEvents).SetDirty();

			return bIsDirty;
		}

		bool IConstraintInfo.RemoveConstraint(int iIdx)
		{
			if ((iIdx < 0) || (iIdx >= lstConstraints.Count))
			{
				throw new ArgumentException();
			}

			lstConstraints.RemoveAt(iIdx);

			(this as ISupportDirtyEvents).SetDirty();

			return bIsDirty;
		}
		#endregion

		#region ISupportDirtyEvents Members

		/// <summary>
		/// Indicates whether this model has been modified.
		/// Changes are not tracked, but stored and updated manually.
		/// </summary>
		bool bIsDirty;

		/// <summary>
		/// Indicates when the value of bIsDirty changes.  Listeners can use
		/// this event to enable or disable auto-saving based on the dirty state,
		/// for example.
		/// </summary>
		private event DirtyEventHandler eventDirtyChanged;

		/// <summary>
		/// Indicates when the value of bIsDirty changes.  Listeners can use
		/// this event to enable or disable auto-saving based on the dirty state,
		/// for example.
		/// </summary>
		event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
		{
			// Ignores a handler that is already subscribed, so one remove always detaches it
			// fully.
			add
			{
				// prevent double subscription
				if ((eventDirtyChanged != null) && eventDirtyChanged.GetInvocationList().Contains(value))
					return;

				// otherwise sign them up
				eventDirtyChanged += value;
			}
			remove
			{
				eventDirtyChanged -= value;
			}
		}

		/// <returns>
		/// True if the value has changed since the last commit, or false if nothing
		/// has changed.
		/// </returns>
		bool ISupportDirtyEvents.IsDirty => bIsDirty;

		/// <summary>
		///  Indicates that the data has changed since the last commit.
		/// </summary>
		void ISupportDirtyEvents.SetDirty()
		{
			bIsDirty = true;
			// Raises the event on every change, even when the model was already dirty.
			eventDirtyChanged?.Invoke(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}

		/// <summary>
		/// Indicates that the data has been commited and is not dirty anymore.
		/// </summary>
		void ISupportDirtyEvents.ClearDirty()
		{
			bIsDirty = false;
			eventDirtyChanged?.Invoke(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}

		#endregion

		/// <summary>
		/// Treats each constraint as an edge from Level1 to Level2 within one attribute. It starts
		/// from edge a-&gt;b and looks for a path from b back to a. Each step removes the edge it
		/// just used, so the recursion always ends, but it can follow every path and grow quickly
		/// with many constraints. Example: with 1-&gt;2 and 2-&gt;3, adding 3-&gt;1 returns true
		/// for a=1, b=2.
		/// </summary>
		private bool LevelConstraintCycleCheck(
			IEnumerable<LevelConstraint> constraints,
			int att,
			int a,
			int b)
		{
			return constraints.Where(x => x.Attribute == att && x.Level1 == b)
				.Any(x => x.Level2 == a ||
						  LevelConstraintCycleCheck(constraints.Where(y => y != x),
							  att,
							  a,
							  x.Level2));
		}

		/// <summary>
		/// Same search as the level check, but over edges from Attribute1 to Attribute2 across
		/// attributes.
		/// </summary>
		private bool LinearConstraintCycleCheck(
			IEnumerable<TwoLinearsConstraint> constraints,
			int a,
			int b)
		{
			return constraints.Where(x => x.Attribute1 == b)
				.Any(x => x.Attribute2 == a ||
						  LinearConstraintCycleCheck(constraints.Where(y => y != x),
							  a,
							  x.Attribute2));
		}

		/// <summary>
		/// Queries whether there were any errors while this model was being loaded.
		/// </summary>
		IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors(object obj)
		{
			// Only the first cycle of each kind is reported; the break statements stop after one
			// message for levels and one for attributes.
			ErrorQueryList errors = new ErrorQueryList();

			if (Enabled)
			{
				// obj must implement IAttributeInfo or the cast throws. It is read only while
				// constraints are enabled.
				var attrInfo = (IAttributeInfo)obj;

				// construct level constraints, ignoring linear constraints
				List<LevelConstraint> lCons = new List<LevelConstraint>();
				foreach (LevelConstraint c in from con in lstConstraints where con is LevelConstraint select con)
				{
					// Turns each constraint into a directed edge so one direction means the same
					// thing for all of them. GreaterThan swaps the two levels, and any other
					// comparator keeps their order. The stored constraints are not modified.
					if (c.Comparator == ConstraintComparator.GreaterThan)
						lCons.Add(new LevelConstraint(c.Attribute, c.Level2, c.Level1));
					else
						lCons.Add(new LevelConstraint(c.Attribute, c.Level1, c.Level2));
				}

				// verify that the level constraints do not include cycles
				foreach (LevelConstraint c in lCons)
				{
					if (LevelConstraintCycleCheck(lCons, c.Attribute, c.Level1, c.Level2))
					{
						// Subtracting one turns the stored 1-based numbers back into the 0-based
						// indexes that IAttributeInfo expects.
						errors.Add("The constraints contain circular logic involving attribute '{0}', level '{1}'.",
							attrInfo.GetAttributeLabel(c.Attribute - 1),
							attrInfo.GetAttributeLevelLabel(c.Attribute - 1, c.Level1 - 1));
						break;
					}
				}

				// construct linear constraints, ignoring level constraints
				List<TwoLinearsConstraint> lCons2 = new List<TwoLinearsConstraint>();
				foreach (TwoLinearsConstraint c in from con in lstConstraints where con is TwoLinearsConstraint select con)
				{
					// GreaterThan swaps the two attributes, so every edge is read in one direction
					// before the cycle search. LinearZero constraints are left out of this check.
					if (c.Comparator == ConstraintComparator.GreaterThan)
						lCons2.Add(new TwoLinearsConstraint(c.Attribute2, ConstraintComparator.GreaterThan,
							c.Attribute1));
					else
						lCons2.Add(new TwoLinearsConstraint(c.Attribute1, ConstraintComparator.GreaterThan,
							c.Attribute2));
				}

				// verify that the linear constraints do not include cycles
				foreach (TwoLinearsConstraint c in lCons2)
				{
					if (LinearConstraintCycleCheck(lCons2, c.Attribute1, c.Attribute2))
					{
						errors.Add("The constraints contain circular logic involving attribute '{0}'.",
							attrInfo.GetAttributeLabel(c.Attribute1 - 1));
						break;
					}
				}
			}

			return errors;
		}
	}
}
