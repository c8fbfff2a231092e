/*
 * Turns each respondent's MaxDiff answers into dummy-coded choice tasks for estimation, and keeps
 * summary tallies for a later report while it does so. Create fixes the item count, the anchoring
 * method and which of best and worst choices are used. Code is then called once per respondent: it
 * sends each task to a coder picked by its dual-response anchor answer and adds direct-binary
 * anchor tasks. GetBuildReport prints the tallies gathered over all earlier Code calls, so it
 * should run after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;

namespace BRASATEC.Analysis.MaxDiff
{
	public class Build
	{
		public int               ItemCount         { get; private set; }
		public AnchorMethod      AnchorMethod      { get; private set; }
		public MaxDiff.MaxDiffIncludedResponses Responses         { get; private set; }
		public int               CodedParameterCount { get; private set; }

		/// <summary>
		/// Count of respondents passed through Code; it is the divisor for the per-respondent
		/// figures and the direct-binary percentages.
		/// </summary>
		private int     iBuiltCount;
		/// <summary>
		/// Indexed by item number: how often each item was picked as best, summed over all
		/// respondents; aiChosenWorst does the same for worst.
		/// </summary>
		private int[]   aiChosenBest;
		private int[]   aiChosenWorst;
		/// <summary>
		/// Keyed by the index IndexOf returns for the chosen item within a task's item list, so it
		/// counts choices by display position rather than by item.
		/// </summary>
		private Dictionary<int,int>  dicBestByPosition  = new Dictionary<int, int>();
		private Dictionary<int,int>  dicWorstByPosition = new Dictionary<int, int>();

		/// <summary>
		/// One row per item; column 0 counts Unknown, column 1 GreaterThan and column 2 LessThan
		/// direct-binary answers.
		/// </summary>
		private int[,]                  aaiBinaryAnchorCounts;
		private Dictionary<DualAnchorResponse,int>  dicDualAnchorCounts  = new Dictionary<DualAnchorResponse, int>();



		/// <summary>
		/// The constructor is private, so Create is the only way to get an instance with its arrays
		/// sized.
		/// </summary>
		private Build() {}

		public static Build Create( int itemcount, AnchorMethod anchor, MaxDiffIncludedResponses responses )
		{
			Build build = new Build();
			build.ItemCount = itemcount;
			build.AnchorMethod = anchor;
			build.Responses = responses;

			// Without an anchor the last item is the reference level and gets no column. With an
			// anchor every item gets a column and the anchor is the all-zero row. For example, 5
			// items give 4 parameters unanchored and 5 anchored.
			if( build.AnchorMethod == MaxDiff.AnchorMethod.None )
				build.CodedParameterCount = itemcount - 1;
			else
				build.CodedParameterCount = itemcount;

			build.aiChosenBest = new int[itemcount];
			build.aiChosenWorst = new int[itemcount];
			// Seeding all four keys lets Code increment them and GetBuildReport read them without
			// a missing-key exception.
			build.dicDualAnchorCounts[ DualAnchorResponse.Missing ] = 0;
			build.dicDualAnchorCounts[ DualAnchorResponse.AllAreImportant ] = 0;
			build.dicDualAnchorCounts[ DualAnchorResponse.SomeAreImportant ] = 0;
			build.dicDualAnchorCounts[ DualAnchorResponse.NoneAreImportant ] = 0;

			build.aaiBinaryAnchorCounts = new int[itemcount,3];

			return build;
		}

		/// <summary>
		/// Returns one respondent's coded tasks and adds that respondent's answers to the running
		/// tallies used by GetBuildReport.
		/// </summary>
		public BuildRespondent Code( Respondent resp )
		{
			BuildRespondent buildresp = new BuildRespondent();
			buildresp.ID = resp.ID.Copy();
			buildresp.Weight = resp.Weight;
			if( resp.Demographics != null )
				buildresp.Demographics = (double[])resp.Demographics.Clone();

			List<BuildRespondent.Task> lstTasks = new List<BuildRespondent.Task>();
			foreach( Task task in resp.Tasks )
			{
				// Dual-response coding depends on each task's anchor answer; any other method
				// codes the plain best/worst tasks only.
				if( this.AnchorMethod == MaxDiff.AnchorMethod.DualResponse || this.AnchorMethod == MaxDiff.AnchorMethod.Both )
				{
					switch( task.AnchorResponse )
					{
						case DualAnchorResponse.Missing:
							lstTasks.AddRange( CodeTask( task ) );
							break;
						case DualAnchorResponse.AllAreImportant:
							lstTasks.AddRange( CodeTaskAllImportant( task ) );
							break;
						case DualAnchorResponse.SomeAreImportant:
							lstTasks.AddRange( CodeTaskSomeImportant( task ) );
							break;
						case DualAnchorResponse.NoneAreImportant:
							lstTasks.AddRange( CodeTaskNoneImportant( task ) );
							break;
					}
				}
				else
					lstTasks.AddRange( CodeTask( task ) );
			}

			if( this.AnchorMethod == MaxDiff.AnchorMethod.DirectBinary || this.AnchorMethod == MaxDiff.AnchorMethod.Both )
			{
				// Direct-binary anchoring needs one answer per item, in item order.
				if( resp.ItemAnchorResponses == null || resp.ItemAnchorResponses.Length != this.ItemCount )
					throw new Exception( "The responses to use for direct-binary anchoring are invalid." );

				for( int item = 0; item < this.ItemCount; item++ )
					if( resp.ItemAnchorResponses[item] != BinaryAnchorResponse.Unknown )
					{
						// Each answered item becomes a two-row task. Row 0 is the item, and row 1
						// stays all zeros to stand for the anchor. Y marks row 0 when the item is
						// rated above the anchor and row 1 otherwise. Unknown answers add no task.
						BuildRespondent.Task task = new BuildRespondent.Task();
						task.X = ArrayExtensions.AllocateMatrix<double>( 2, CodedParameterCount );
						task.Y = new double[2];
						double[] adCoded = Build.Code( this.ItemCount, item, true ).ToArray();
						for( int x = 0; x < CodedParameterCount; x++ )
							task.X[0][x] = adCoded[x];

						if( resp.ItemAnchorResponses[item] == BinaryAnchorResponse.GreaterThan )
							task.Y[0] = 1;
						else
							task.Y[1] = 1;

						lstTasks.Add( task );
					}
			}

			buildresp.Tasks = lstTasks.ToArray();

			// The tallies below change only after coding has finished, so a respondent that throws
			// above leaves them untouched.
			iBuiltCount++;

			foreach( Task task in resp.Tasks )
			{
				if( task.Best != -1 )
					aiChosenBest[task.Best]++;

				// The position is counted even when Best is -1, under whatever key IndexOf yields
				// for that value.
				int nPosition = task.Items.IndexOf( i => (i == task.Best) );
				if( !dicBestByPosition.ContainsKey( nPosition ) )
					dicBestByPosition[nPosition] = 0;
				dicBestByPosition[nPosition]++;

				if( task.Worst != -1 )
					aiChosenWorst[task.Worst]++;

				nPosition = task.Items.IndexOf( i => (i == task.Worst) );
				if( !dicWorstByPosition.ContainsKey( nPosition ) )
					dicWorstByPosition[nPosition] = 0;
				dicWorstByPosition[nPosition]++;

				if( this.AnchorMethod == MaxDiff.AnchorMethod.DualResponse || this.AnchorMethod == MaxDiff.AnchorMethod.Both )
				{
					// Tasks with a Missing anchor answer are counted too, which is why that key is
					// seeded in Create.
					dicDualAnchorCounts[task.AnchorResponse]++;
				}
			}

			if( this.AnchorMethod == MaxDiff.AnchorMethod.DirectBinary || this.AnchorMethod == MaxDiff.AnchorMethod.Both )
				for( int item = 0; item < this.ItemCount; item++ )
					switch( resp.ItemAnchorResponses[item] )
					{
						case BinaryAnchorResponse.Unknown:
							aaiBinaryAnchorCounts[item,0]++;
							break;
						case BinaryAnchorResponse.GreaterThan:
							aaiBinaryAnchorCounts[item,1]++;
							break;
						case BinaryAnchorResponse.LessThan:
							aaiBinaryAnchorCounts[item,2]++;
							break;
					}

			return buildresp;
		}

		/// <summary>
		/// Writes the accumulated tallies to the grid. Optional custom labels replace the default
		/// dual-response captions.
		/// </summary>
		public void GetBuildReport( IReportGrid grid, IDictionary<DualAnchorResponse,string> dicDualAnchorText = null )
		{
			grid.AddTab( "Build Report" );

			grid.Write( "** Data Summary **", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder );
			grid.LineFeed();

			grid.Write( "Total respondents" );
			grid.Write( iBuiltCount, StringAlignment.Far );
			grid.LineFeed();

			if( this.Responses != MaxDiffIncludedResponses.Worst )
			{
				grid.Write( "Total 'Best' choices" );
				grid.Write( aiChosenBest.Sum(), StringAlignment.Far );
				grid.LineFeed();
			}

			if( this.Responses != MaxDiffIncludedResponses.Best )
			{
				grid.Write( "Total 'Worst' choices" );
				grid.Write( aiChosenWorst.Sum(), StringAlignment.Far );
				grid.LineFeed();
			}

			if( this.Responses != MaxDiffIncludedResponses.Worst )
			{
				grid.Write( "'Best' choices per respondent" );
				// Double division, so with no respondents built this prints NaN instead of
				// throwing.
				grid.Write( (double)aiChosenBest.Sum() / (double)iBuiltCount, StringAlignment.Far );
				grid.LineFeed();
			}

			if( this.Responses != MaxDiffIncludedResponses.Best )
			{
				grid.Write( "'Worst' choices per respondent" );
				grid.Write( (double)aiChosenWorst.Sum() / (double)iBuiltCount, StringAlignment.Far );
				grid.LineFeed( 2 );
			}

			// Max throws on an empty key set, so at least one task must have been tallied. The row
			// count reaches the furthest position seen in either dictionary. For example, highest
			// keys of 3 and 4 give rows [1] to [5].
			int nPositionCount = Math.Max( dicBestByPosition.Keys.Max(), dicWorstByPosition.Keys.Max() ) + 1;
			if( this.Responses != MaxDiffIncludedResponses.Worst && dicBestByPosition.Values.Sum() > 0 )
			{
				grid.Write( "'Best' responses by position", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder );
				grid.LineFeed();

				//* Show the 'best' results by position
				double dTotalBest = aiChosenBest.Sum();
				for( int pos = 0; pos < nPositionCount; pos++ )
				{
					grid.Write( string.Format( "[{0}]", pos + 1 ), StringAlignment.Far );

					int count = 0;
					if( dicBestByPosition.ContainsKey( pos ) )
						count = dicBestByPosition[pos];
					grid.Write( string.Format( "{0:F2}%", count / dTotalBest * 100 ), StringAlignment.Far );
					grid.LineFeed();
				}
				grid.LineFeed();
			}

			if( this.Responses != MaxDiffIncludedResponses.Best && dicWorstByPosition.Values.Sum() > 0 )
			{
				grid.Write( "'Worst' responses by position", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder );
				grid.LineFeed();

				//* Show the 'worst' results by position
				double dTotalWorst = aiChosenWorst.Sum();
				for( int pos = 0; pos < nPositionCount; pos++ )
				{
					grid.Write( string.Format( "[{0}]", pos + 1 ), StringAlignment.Far );

					int count = 0;
					if( dicWorstByPosition.ContainsKey( pos ) )
						count = dicWorstByPosition[pos];
					grid.Write( string.Format( "{0:F2}%", count / dTotalWorst * 100 ), StringAlignment.Far );
					grid.LineFeed();
				}
				grid.LineFeed();
			}

			if( this.AnchorMethod == MaxDiff.AnchorMethod.DualResponse || this.AnchorMethod == MaxDiff.AnchorMethod.Both )
			{
				grid.Write( "Anchored Scaling (Dual-Response Indirect Method) Responses", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder );
				grid.LineFeed();

				string strKeyText;
				
				// When labels are supplied, the dictionary must hold every key looked up here.
				// Missing is only looked up when its count is positive.
				strKeyText = (dicDualAnchorText != null ? dicDualAnchorText[DualAnchorResponse.AllAreImportant] : "All are important");
				grid.Write( strKeyText );
				grid.Write( dicDualAnchorCounts[DualAnchorResponse.AllAreImportant], StringAlignment.Far );
				grid.LineFeed();
				strKeyText = (dicDualAnchorText != null ? dicDualAnchorText[DualAnchorResponse.SomeAreImportant] : "Some are important");
				grid.Write( strKeyText );
				grid.Write( dicDualAnchorCounts[DualAnchorResponse.SomeAreImportant], StringAlignment.Far );
				grid.LineFeed();
				strKeyText = (dicDualAnchorText != null ? dicDualAnchorText[DualAnchorResponse.NoneAreImportant] : "None are important");
				grid.Write( strKeyText );
				grid.Write( dicDualAnchorCounts[DualAnchorResponse.NoneAreImportant], StringAlignment.Far );
				grid.LineFeed();
				if( dicDualAnchorCounts[DualAnchorResponse.Missing] > 0 )
				{
					strKeyText = (dicDualAnchorText != null ? dicDualAnchorText[DualAnchorResponse.Missing] : "Missing");
					grid.Write( strKeyText );
					grid.Write( dicDualAnchorCounts[DualAnchorResponse.Missing], StringAlignment.Far );
					grid.LineFeed();
				}

				grid.LineFeed();
			}

			if( this.AnchorMethod == MaxDiff.AnchorMethod.DirectBinary || this.AnchorMethod == MaxDiff.AnchorMethod.Both )
			{
				grid.Write( "Anchored Scaling (Direct Binary Approach) Responses (percent greater than anchor)", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder );
				grid.LineFeed();

				for( int item = 0; item < this.ItemCount; item++ )
				{
					grid.Write( string.Format( "[{0}]", item + 1 ), StringAlignment.Far );
					// Share of all built respondents who rated the item above the anchor. For
					// example, 30 GreaterThan out of 120 respondents prints 25.00%.
					grid.Write( string.Format( "{0:F2}%", (double)aaiBinaryAnchorCounts[item,1] / (double)iBuiltCount * 100 ), StringAlignment.Far );
					grid.LineFeed();
				}
			}
		}



		/// <summary>
		/// Yields up to two tasks: a best task coded +1 and a worst task coded -1, each skipped
		/// when it is excluded by Responses or when its answer is -1.
		/// </summary>
		private IEnumerable<BuildRespondent.Task> CodeTask( Task task )
		{
			List<BuildRespondent.Task> lstCoded = new List<BuildRespondent.Task>();

			if( this.Responses != MaxDiffIncludedResponses.Worst && task.Best != -1 )
			{
				BuildRespondent.Task btask = new BuildRespondent.Task();
				btask.X = ArrayExtensions.AllocateMatrix<double>( task.Items.Length, CodedParameterCount );
				btask.Y = new double[task.Items.Length];

				for( int item = 0; item < task.Items.Length; item++ )
				{
					double[] adCoded = Build.Code( this.ItemCount, task.Items[item], this.AnchorMethod != MaxDiff.AnchorMethod.None ).ToArray();
					for( int x = 0; x < CodedParameterCount; x++ )
						btask.X[item][x] = adCoded[x];
				}

				// Y is one-hot on the row of the chosen item, so its index in Items must match the
				// row order of X.
				btask.Y[task.Items.IndexOf( i => (i == task.Best) )] = 1;

				lstCoded.Add( btask );
			}

			if( this.Responses != MaxDiffIncludedResponses.Best && task.Worst != -1 )
			{
				BuildRespondent.Task wtask = new BuildRespondent.Task();
				wtask.X = ArrayExtensions.AllocateMatrix<double>( task.Items.Length, CodedParameterCount );
				wtask.Y = new double[task.Items.Length];

				for( int item = 0; item < task.Items.Length; item++ )
				{
					// The worst task uses negated codes, so choosing the worst item becomes the
					// highest-utility choice under flipped part-worths.
					double[] adCoded = Build.Code( this.ItemCount, task.Items[item], this.AnchorMethod != MaxDiff.AnchorMethod.None, -1 ).ToArray();
					for( int x = 0; x < CodedParameterCount; x++ )
						wtask.X[item][x] = adCoded[x];
				}

				wtask.Y[task.Items.IndexOf( i => (i == task.Worst) )] = 1;

				lstCoded.Add( wtask );
			}

			return lstCoded;
		}

		/// <summary>
		/// For an "all important" answer, the normal tasks get an extra task in which the anchor
		/// loses to every shown item.
		/// </summary>
		private IEnumerable<BuildRespondent.Task> CodeTaskAllImportant( Task task )
		{
			List<BuildRespondent.Task> lstCoded = new List<BuildRespondent.Task>();
			lstCoded.AddRange( CodeTask( task ) );

			BuildRespondent.Task virtualtask = new BuildRespondent.Task();
			virtualtask.X = ArrayExtensions.AllocateMatrix<double>( task.Items.Length + 1, CodedParameterCount );
			virtualtask.Y = new double[task.Items.Length + 1];

			for( int item = 0; item < task.Items.Length; item++ )
			{
				double[] adCoded = Build.Code( this.ItemCount, task.Items[item], this.AnchorMethod != MaxDiff.AnchorMethod.None, -1 ).ToArray();
				for( int x = 0; x < CodedParameterCount; x++ )
					virtualtask.X[item][x] = adCoded[x];
			}
			// The extra last row stays all zeros and stands for the anchor. Marking it chosen in a
			// task with negated codes records it as worse than every shown item.
			virtualtask.Y[task.Items.Length] = 1;

			lstCoded.Add( virtualtask );

			return lstCoded;
		}

		/// <summary>
		/// For a "some important" answer, the anchor row is added to both tasks but never chosen.
		/// This places the anchor below the best item and above the worst.
		/// </summary>
		private IEnumerable<BuildRespondent.Task> CodeTaskSomeImportant( Task task )
		{
			List<BuildRespondent.Task> lstCoded = new List<BuildRespondent.Task>();

			if( this.Responses != MaxDiffIncludedResponses.Worst && task.Best != -1 )
			{
				BuildRespondent.Task btask = new BuildRespondent.Task();
				btask.X = ArrayExtensions.AllocateMatrix<double>( task.Items.Length + 1, CodedParameterCount );
				btask.Y = new double[task.Items.Length + 1];

				for( int item = 0; item < task.Items.Length; item++ )
				{
					double[] adCoded = Build.Code( this.ItemCount, task.Items[item], this.AnchorMethod != MaxDiff.AnchorMethod.None ).ToArray();
					for( int x = 0; x < CodedParameterCount; x++ )
						btask.X[item][x] = adCoded[x];
				}

				btask.Y[task.Items.IndexOf( i => (i == task.Best) )] = 1;

				lstCoded.Add( btask );
			}

			if( this.Responses != MaxDiffIncludedResponses.Best && task.Worst != -1 )
			{
				BuildRespondent.Task wtask = new BuildRespondent.Task();
				wtask.X = ArrayExtensions.AllocateMatrix<double>( task.Items.Length + 1, CodedParameterCount );
				wtask.Y = new double[task.Items.Length + 1];

				for( int item = 0; item < task.Items.Length; item++ )
				{
					double[] adCoded = Build.Code( this.ItemCount, task.Items[item], this.AnchorMethod != MaxDiff.AnchorMethod.None, -1 ).ToArray();
					for( int x = 0; x < CodedParameterCount; x++ )
						wtask.X[item][x] = adCoded[x];
				}

				wtask.Y[task.Items.IndexOf( i => (i == task.Worst) )] = 1;

				lstCoded.Add( wtask );
			}

			return lstCoded;
		}

		/// <summary>
		/// For a "none important" answer, the normal tasks get an extra task in which the anchor
		/// beats every shown item.
		/// </summary>
		private IEnumerable<BuildRespondent.Task> CodeTaskNoneImportant( Task task )
		{
			List<BuildRespondent.Task> lstCoded = new List<BuildRespondent.Task>();
			lstCoded.AddRange( CodeTask( task ) );

			BuildRespondent.Task virtualtask = new BuildRespondent.Task();
			virtualtask.X = ArrayExtensions.AllocateMatrix<double>( task.Items.Length + 1, CodedParameterCount );
			virtualtask.Y = new double[task.Items.Length + 1];

			for( int item = 0; item < task.Items.Length; item++ )
			{
				double[] adCoded = Build.Code( this.ItemCount, task.Items[item], this.AnchorMethod != MaxDiff.AnchorMethod.None ).ToArray();
				for( int x = 0; x < CodedParameterCount; x++ )
					virtualtask.X[item][x] = adCoded[x];
			}
			// Here the items use positive codes, so choosing the all-zero anchor row records it as
			// better than all of them.
			virtualtask.Y[task.Items.Length] = 1;

			lstCoded.Add( virtualtask );

			return lstCoded;
		}


		/// <summary>
		/// Dummy-codes one item as a vector that is zero except at the item's own index, which
		/// holds code. For example, with 4 items and no anchor the length is 3: item 1 gives
		/// [0,1,0].
		/// </summary>
		private static IEnumerable<double> Code( int itemcount, int item, bool anchor, double code = 1 )
		{
			double[] ad = new double[anchor ? itemcount : itemcount - 1];
			// An item index beyond the vector, such as the last item when there is no anchor,
			// stays all zeros and so acts as the reference level.
			if( item < ad.Length )
				ad[item] = code;

			return ad;
		}
	}
}
