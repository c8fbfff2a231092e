using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.MaxDiff
{
	public class Constraint
	{
		public int ItemA { get; set; }
		public int ItemB { get; set; }
	}

	/// <summary>
	/// Converts Constraint to an int[] where the easy positive and negative constraints are identified
	/// </summary>
	public static class ConstraintCoder
	{
		/// <summary>
		/// Output keeps input order, one pair per constraint; empty input gives an empty array.
		/// </summary>
		public static int[][] Code(IEnumerable<Constraint> constraints, int itemcount, AnchorMethod anchor)
		{
			var c = new List<int[]>();

			foreach (var r in constraints)
			{
				if (anchor == AnchorMethod.None)
				{
					// With no anchor the reference item is itemcount - 1. A constraint on it
					// becomes a one-sided bound on the other item: MinValue when the reference is
					// ItemA, MaxValue when it is ItemB.
					if (r.ItemA == itemcount - 1)
						c.Add(new int[] { r.ItemB, int.MinValue });
					else if (r.ItemB == itemcount - 1)
						c.Add(new int[] { r.ItemA, int.MaxValue });
					else
						c.Add(new int[] { r.ItemA, r.ItemB });
				}
				else
				{
					// Otherwise the reference index is itemcount itself, one past the last item.
					if (r.ItemA == itemcount)
						c.Add(new int[] { r.ItemB, int.MinValue }); // -x
					else if (r.ItemB == itemcount)
						c.Add(new int[] { r.ItemA, int.MaxValue }); // x
					else
						c.Add(new int[] { r.ItemA, r.ItemB });
				}
			}
			return c.ToArray();
		}
	}
}
