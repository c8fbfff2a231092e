using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Data.IO;


namespace BRASATEC.Data.Conjoint
{
	public class LegacyAttributeFileReader
	{
		/// <summary>
		/// Filter string in the description|pattern form used by file dialogs.
		/// </summary>
		public static readonly string FileFilter = "Attribute File (*.att)|*.att";
		public static readonly string FileExtension = ".att";


		public enum TaskListItemType
		{
			Random,
			Fixed
		}

		/// <summary>
		/// One entry per task in file order; for Fixed entries the label is also the key into
		/// FixedTasks and FixedTaskAttributeOrder.
		/// </summary>
		public class TaskListItem
		{
			public string TaskLabel { get; set; }
			public TaskListItemType TaskType { get; set; }
		}

		AttributeTable atttable;
		List<TaskListItem> lstTaskList;
		/// <summary>
		/// Keyed by task label; a repeated label replaces the earlier design while the task list
		/// keeps both entries.
		/// </summary>
		Dictionary<string, ConjointTask> dicFixedTasks;
		/// <summary>
		/// Zero-based attribute indexes per fixed task, converted from the file's one-based
		/// numbers.
		/// </summary>
		Dictionary<string, int[]> dicFixedTaskAttOrder;
		/// <summary>
		/// Sources hold zero-based attribute indexes, but the row keys keep the file's one-based
		/// level numbers.
		/// </summary>
		TupleTable<int, int, string> tableConditionalPrice;

		public IAttributeInfo AttributeInfo
		{
			get
			{
				return atttable;
			}
		}

		public IEnumerable<TaskListItem> TaskListInfo
		{
			get
			{
				return lstTaskList;
			}
		}

		public IDictionary<string, ConjointTask> FixedTasks
		{
			get
			{
				return dicFixedTasks;
			}
		}

		public IDictionary<string, int[]> FixedTaskAttributeOrder
		{
			get
			{
				return dicFixedTaskAttOrder;
			}
		}

		public TupleTable<int, int, string> ConditionalPriceTable
		{
			get
			{
				return tableConditionalPrice;
			}
		}

		public bool ContainsAttributeInfoSection { get; private set; }


		/// <summary>
		/// Instances come only from Open, which fills every collection before returning.
		/// </summary>
		private LegacyAttributeFileReader()
		{
			this.ContainsAttributeInfoSection = false;
		}

		public static LegacyAttributeFileReader Open(string strFile)
		{
			if (!File.Exists(strFile))
			{
				throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
			}

			LegacyAttributeFileReader attfile = new LegacyAttributeFileReader();

			// Seeded with one attribute so the first labels have a target; further attributes are
			// added as the label index passes the count.
			attfile.atttable = new AttributeTable();
			attfile.AttributeInfo.AddAttribute("Attribute1", AttributeCodingMethod.PartWorth, AttributeRankOrder.None);

			attfile.lstTaskList = new List<TaskListItem>();
			attfile.dicFixedTasks = new Dictionary<string, ConjointTask>();
			attfile.dicFixedTaskAttOrder = new Dictionary<string, int[]>();
			attfile.tableConditionalPrice = new TupleTable<int, int, string>();

			// Sections read past the current line by incrementing iLine; running off the array
			// raises IndexOutOfRangeException, which each section turns into an end-of-file
			// message.
			string[] astrFile = File.ReadAllLines(strFile);

			// True until the first section marker; afterwards stray text is rejected.
			bool bLabelSection = true;
			int iBlankLines = 0;
			int iAttribute = 0;

			StringBuilder sbldLabelLine = new StringBuilder();

			for (int iLine = 0; iLine < astrFile.Length; iLine++)
			{
				string strLine = astrFile[iLine].Trim();

				if (strLine.StartsWith("/@"))
				{
					attfile.ContainsAttributeInfoSection = true;
					bLabelSection = false;

					try
					{
						// Layout: an attribute count line, then per attribute a line "levels
						// label" and a line of level values.
						strLine = astrFile[++iLine].Trim();
						if (!strLine.IsPositiveInteger())
						{
							throw new Exception(string.Format("The number of attributes ({0}) on line {1} is not valid.", strLine, iLine + 1));
						}
                        int iAttributes = Convert.ToInt32(strLine);
						// The count must equal the number of attributes built in the label
						// section.
						if (iAttributes != attfile.AttributeInfo.AttributeCount)
						{
							throw new Exception(string.Format("The number of attributes in the level values section ({0}) does not match the number in the level label section ({1}).", iAttributes, attfile.AttributeInfo.AttributeCount));
						}
						for (int i = 0; i < iAttributes; i++)
						{
							strLine = astrFile[++iLine].Trim();
							int iIndex = strLine.IndexOfAny(new char[] { ' ', '\t' });
							string strTemp = strLine.Substring(0, iIndex);
                            if (!strTemp.IsPositiveInteger())
							{
								throw new Exception(string.Format("The number of levels ({0}) on line {1} is not valid.", strTemp, iLine + 1));
							}
                            int iLevels = Convert.ToInt32(strTemp);
							if (iLevels != attfile.atttable[i].LevelCount)
							{
								throw new Exception(string.Format("The number of levels on line {2} in the level values section ({0}) does not match the number in the level label section ({1}).", iLevels, attfile.atttable[i].LevelCount, iLine + 1));
							}
							// Text after the level count becomes the attribute label, e.g. "3
							// Price" checks for 3 levels and labels the attribute "Price".
							attfile.atttable[i].Label = strLine.Substring(iIndex).Trim();

							string[] args = astrFile[++iLine].Tokenize();
							if (Array.TrueForAll<string>(args, s => { return s.IsNumber(); }) == false)
							{
								throw new Exception(string.Format("The level values on line {0} cannot be converted to numbers.", iLine + 1));
							}

							// Value j overwrites the default value that the label section gave
							// level j.
							double[] adTemp = args.Select(s => { return Convert.ToDouble(s); }).ToArray();
							for (int j = 0; j < adTemp.Length; j++)
							{
								attfile.atttable[i][j].Value = adTemp[j];
							}
						}
					}
					catch (IndexOutOfRangeException)
					{
						throw new Exception("An unexpected end of file was found attempting to read the level values");
					}
				}
				else if (strLine.StartsWith("/$"))
				{
					bLabelSection = false;

					try
					{
						// Layout: a task count line, then per task a line "label type", where the
						// type is CHOICE_TASK or CHOICE_TASK_FIXED.
						strLine = astrFile[++iLine].Trim();
						if (!strLine.IsPositiveInteger())
						{
							throw new Exception(string.Format("The number of tasks ({0}) on line {1} is not valid.", strLine, iLine + 1));
						}
                        int iTasks = Convert.ToInt32(strLine);
						for (int t = 0; t < iTasks; t++)
						{
							string[] args = astrFile[++iLine].Tokenize();

							string strLabel = args[0];

							if (args[1] == "CHOICE_TASK")
							{
								attfile.lstTaskList.Add(new TaskListItem { TaskLabel = strLabel, TaskType = TaskListItemType.Random });
							}
							else if (args[1] == "CHOICE_TASK_FIXED")
							{
								// A fixed task adds a line "concepts attributes order...", with
								// one one-based attribute number per attribute, then one line per
								// concept of one-based level numbers; e.g. "3 2 2 1" means 3
								// concepts, 2 attributes, order {1, 0}.
								args = astrFile[++iLine].Tokenize();
								if (Array.TrueForAll<string>(args, s => { return s.IsNumber(); }) == false)
								{
									throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", iLine + 1));
								}
								if (!args[0].IsPositiveInteger())
								{
									throw new Exception(string.Format("The number of concepts ({0}) on line {1} is not valid.", args[0], iLine + 1));
								}
                                int iConcepts = Convert.ToInt32(args[0]);
								if (!args[1].IsPositiveInteger())
								{
									throw new Exception(string.Format("The number of attributes ({0}) on line {1} is not valid.", args[1], iLine + 1));
								}
                                int iAttributes = Convert.ToInt32(args[1]);
								if (iAttributes != attfile.AttributeInfo.AttributeCount)
								{
									throw new Exception(string.Format("The number of attributes in the fixed task ({0}) does not match the number in the level label section ({1}).", iAttributes, attfile.AttributeInfo.AttributeCount));
								}

								// Exactly one order entry per attribute must follow the two
								// counts.
								if (args.Length != iAttributes + 2)
								{
									throw new Exception(string.Format("The number of attribute values in the fixed task ({0}) does not match the number in the level label section ({1}).", args.Length - 2, attfile.AttributeInfo.AttributeCount));
								}

								int[] aiAttOrder = new int[iAttributes];
								for (int i = 0; i < iAttributes; i++)
								{
									aiAttOrder[i] = Convert.ToInt32(args[i + 2]) - 1;
								}

								ConjointTask cjttaskTemp = ConjointTask.Create(iConcepts, iAttributes);

								for (int c = 0; c < iConcepts; c++)
								{
									args = astrFile[++iLine].Tokenize();
									if (args.Length != iAttributes)
									{
										throw new Exception(string.Format("The number of attribute values in the fixed task ({0}) does not match the number in the level label section ({1}).", args.Length, attfile.AttributeInfo.AttributeCount));
									}
									if (Array.TrueForAll<string>(args, s => { return s.IsNumber(); }) == false)
									{
										throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", iLine + 1));
									}

									for (int a = 0; a < iAttributes; a++)
									{
										// Levels are stored zero-based, so level 1 in the file
										// becomes 0.
										cjttaskTemp[c, a] = Convert.ToDouble(args[a]) - 1;
									}
								}

								attfile.lstTaskList.Add(new TaskListItem { TaskLabel = strLabel, TaskType = TaskListItemType.Fixed });
								attfile.dicFixedTasks[strLabel] = cjttaskTemp;
								attfile.dicFixedTaskAttOrder[strLabel] = aiAttOrder;
							}
							else
							{
								throw new Exception(string.Format("Unexpected value on line {0}.", iLine + 1));
							}
						}
					}
					catch (IndexOutOfRangeException)
					{
						throw new Exception("An unexpected end of file was found attempting to read the question list");
					}
				}
				else if (strLine.StartsWith("/*"))
				{
					bLabelSection = false;

					try
					{
						// Layout: a comma-separated line of one-based source attribute numbers,
						// then one row per combination of their levels.
						string[] args = astrFile[++iLine].Tokenize(',').ToArray();
						if (Array.TrueForAll<string>(args, s => { return s.IsPositiveInteger(); }) == false)
						{
							throw new Exception(string.Format("The values on line {0} cannot be converted to numbers.", iLine + 1));
						}

						int[] iSources = args.Select(s => { return Convert.ToInt32(s) - 1; }).ToArray();

						attfile.tableConditionalPrice.Sources = iSources;

						// Row count is the product of the source level counts; sources with 3 and
						// 2 levels need 6 rows.
						int iDestinations = 1;
						foreach (int s in iSources)
						{
							iDestinations *= attfile.atttable[s].LevelCount;
						}

						for (int d = 0; d < iDestinations; d++)
						{
							// The leading tokens, one per source, form the key and the rest are
							// rejoined with commas; with two sources, "2,1,1.5,2.0" stores
							// "1.5,2.0" under {2, 1}.
							List<string> lstToks = astrFile[++iLine].Tokenize(',').ToList();
							List<int> liSources = new List<int>();
							for (int s = 0; s < iSources.Length; s++)
							{
								if (!lstToks[s].IsPositiveInteger())
								{
									throw new Exception(string.Format("A value on line {0} cannot be converted to a number.", iLine + 1));
								}

								liSources.Add(Convert.ToInt32(lstToks[s]));
							}
							lstToks.RemoveRange(0, iSources.Length);

							string strDest = string.Join(",", lstToks.ToArray());
							attfile.tableConditionalPrice[liSources.ToArray()] = strDest;
						}
					}
					catch (IndexOutOfRangeException)
					{
						throw new Exception("An unexpected end of file was found attempting to read the conditional price table");
					}
				}
				else if (bLabelSection)
				{
					if (string.IsNullOrEmpty(strLine))
					{
						// A blank line after text completes one level label.
						if (sbldLabelLine.Length > 0)
						{
							if (iAttribute >= attfile.AttributeInfo.AttributeCount)
							{
								attfile.AttributeInfo.AddAttribute(string.Format("Attribute{0}", iAttribute + 1), AttributeCodingMethod.PartWorth, AttributeRankOrder.None);
							}

							// Lines of a multi-line label are joined with single spaces.
							string strLabel = sbldLabelLine.ToString().Replace("\r", "").Replace("\n", " ").Trim();
							// "/+" and "/-" prefixes set the attribute's rank order and are
							// stripped; a leading ":" is dropped only when more text follows it.
							if (strLabel.StartsWith("/+"))
							{
								strLabel = strLabel.Remove(0, 2);
								attfile.atttable[iAttribute].RankOrder = AttributeRankOrder.WorstToBest;
							}
							else if (strLabel.StartsWith("/-"))
							{
								strLabel = strLabel.Remove(0, 2);
								attfile.atttable[iAttribute].RankOrder = AttributeRankOrder.BestToWorst;
							}
							else if (strLabel.StartsWith(":") && strLabel.Length > 1)
							{
								strLabel = strLabel.Remove(0, 1);
							}

							// The default value is the level's one-based position, since
							// LevelCount is read before the add; a "/@" section may replace it.
							attfile.atttable[iAttribute].AddLevel(new AttributeLevel { Label = strLabel, Value = attfile.atttable[iAttribute].LevelCount + 1});

							sbldLabelLine.Clear();
						}

						iBlankLines++;
					}
					else
					{
						iBlankLines = 0;
						sbldLabelLine.AppendLine(strLine);
					}

					// Only the second consecutive blank line advances the attribute, so further
					// blank lines do not skip attributes.
					if (iBlankLines == 2)
					{
						iAttribute++;
					}
				}
				else
				{
					// Outside the label section only blank lines may appear between sections.
					if (!string.IsNullOrEmpty(strLine))
					{
						throw new Exception(string.Format("The file {0} has invalid text on line {1}", strFile, iLine + 1));
					}
				}
			}

			// Flushes a final label when the file ends in the label section without a trailing
			// blank line.
			if (bLabelSection && string.IsNullOrWhiteSpace(sbldLabelLine.ToString()) == false)
			{
				if (iAttribute >= attfile.AttributeInfo.AttributeCount)
				{
					attfile.AttributeInfo.AddAttribute(string.Format("Attribute{0}", iAttribute + 1), AttributeCodingMethod.PartWorth, AttributeRankOrder.None);
				}

				string strLabel = sbldLabelLine.ToString().Replace("\r", "").Replace("\n", " ").Trim();
				if (strLabel.StartsWith("/+"))
				{
					strLabel = strLabel.Remove(0, 2);
					attfile.atttable[iAttribute].RankOrder = AttributeRankOrder.WorstToBest;
				}
				else if (strLabel.StartsWith("/-"))
				{
					strLabel = strLabel.Remove(0, 2);
					attfile.atttable[iAttribute].RankOrder = AttributeRankOrder.BestToWorst;
				}
				else if (strLabel.StartsWith(":") && strLabel.Length > 0)
				{
					strLabel = strLabel.Remove(0, 1);
				}

				attfile.atttable[iAttribute].AddLevel(new AttributeLevel { Label = strLabel, Value = attfile.atttable[iAttribute].LevelCount + 1 });
			}

			return attfile;
		}

		/// <summary>
		/// Returns the same table as AttributeInfo, typed as the concrete class.
		/// </summary>
		public AttributeTable GetAttributeTable()
		{
			return atttable;
		}
	}
}
