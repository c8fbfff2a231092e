/*
 * Writes an indented UTF-8 XML layout that tells an online simulator which column of a utilities
 * data file holds each value. The single Create method walks the attribute information in a fixed
 * order: respondent ID and demographic variables, an optional fit column, then attribute levels,
 * interaction terms and finally the none column. One running column counter is shared by those
 * stages, so moving or resizing any stage shifts every later column number. Piecewise coding and
 * unrecognized codings throw an exception while the attribute elements are being written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using LumenWorks.Framework.IO.Csv;

using BRASATEC;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Class to write an XML file for use with the Online Simulator program.
    /// </summary>
    public class OnlineSimulatorLayoutFile
    {
        /// <summary>
        /// Create the XML online simulator layout file based on the attribute information.
        /// </summary>
        /// <param name="strFile">File name to create.</param>
        /// <param name="strCreator">Name to put in the 'creator' attribute.</param>
        /// <param name="strProject">Project name.</param>
        /// <param name="strRespIDColumnHeader">Respondent ID column header.</param>
        /// <param name="strFitColumnHeader">Fit column header.  Set to nothing or null if there is no Fit column.</param>
        /// <param name="colDemographics">Demographic column headers.  Set to null if there are no demographics.</param>
        /// <param name="attinfo">Attribute/utility layout information.</param>
        /// <param name="bNoneOption">True if the none option exists, false otherwise.</param>
        public static void Create(string strFile, string strCreator, string strProject, string strRespIDColumnHeader, string strFitColumnHeader, IEnumerable<string> colDemographics, IAttributeInfo attinfo, bool bNoneOption)
        {
            // The using block disposes the writer, which closes the file, both on normal
            // completion and when an exception leaves the block early.
            using (XmlTextWriter writer = new XmlTextWriter(strFile, Encoding.UTF8))
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();

                writer.WriteStartElement("sawtoothSoftwareLayout");

                writer.WriteAttributeString("creator", strCreator);

                // A null or empty fit header means there is no fit column; this flag decides
                // whether demographics and utilities start one column later.
                Boolean bFitColumn = !String.IsNullOrEmpty(strFitColumnHeader);

                writer.WriteStartElement("segmentationVariables");

                writer.WriteStartElement("variable");
                // The respondent ID always occupies column 1 and is the only variable marked as
                // the respondent identifier.
                writer.WriteAttributeString("column", "1");
                writer.WriteAttributeString("isRespondentId", "true");
                writer.WriteElementString("variableLabel", strRespIDColumnHeader);
                writer.WriteEndElement();

                if (colDemographics != null)
                {
                    string[] aDemographicHeaders = colDemographics.ToArray();
                    for (int d = 0; d < aDemographicHeaders.Length; d++)
                    {
                        writer.WriteStartElement("variable");
                        // Demographics follow the ID and, when present, the fit column: with a fit
                        // column the first demographic is column 3, without one it is column 2.
                        writer.WriteAttributeString("column", (d + 1 + (bFitColumn ? 2 : 1)).ToString());
                        writer.WriteAttributeString("variableType", "number");
                        writer.WriteElementString("variableLabel", aDemographicHeaders[d]);
                        writer.WriteEndElement();
                    }
                }

                // Closes segmentationVariables; everything after this describes utility columns.
                writer.WriteEndElement();

                writer.WriteStartElement("utilities");

                writer.WriteElementString("runName", strProject);

                if (bFitColumn)
                {
                    writer.WriteStartElement("fit");
                    // The fit column sits at a fixed column 2, directly after the respondent ID.
                    writer.WriteAttributeString("column", "2");
                    writer.WriteElementString("label", strFitColumnHeader);
                    writer.WriteEndElement();
                }

                // Utility columns start after the ID, the optional fit column and all
                // demographics. For example, a fit column plus two demographics gives 3 + 2, so
                // the first utility is in column 5.
                int iColumnIndex = bFitColumn ? 3 : 2;

                if (colDemographics != null)
                {
                    iColumnIndex += colDemographics.Count();
                }

                // Attribute numbers in the XML are one-based. iColumnIndex advances only for
                // values that occupy a data column.
                for (int attIndex = 0; attIndex < attinfo.AttributeCount; attIndex++)
                {
                    writer.WriteStartElement("attribute");
                    writer.WriteAttributeString("number", (attIndex + 1).ToString());
                    // This switch writes the coding and any single column on the attribute
                    // element. The second switch, after the label, writes the level children, so
                    // the two must be changed together.
                    switch (attinfo.GetAttributeCodingMethod(attIndex))
                    {
                        case AttributeCodingMethod.PartWorth:
                            // Part-worth attributes carry no column here; each of their levels
                            // gets its own column in the second switch.
                            writer.WriteAttributeString("coding", "partworth");
                            break;
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.UserSpecified:
                            writer.WriteAttributeString("coding", "linear");
                            // A linear or user-specified attribute takes a single column on the
                            // attribute element itself, not one per level.
                            writer.WriteAttributeString("column", (iColumnIndex++).ToString());
                            break;
                        case AttributeCodingMethod.Piecewise:
                            throw new Exception("This attribute coding is unsupported at this time.");
                        case AttributeCodingMethod.Excluded:
                            // Excluded attributes take no data column at all.
                            writer.WriteAttributeString("coding", "excluded");
                            break;
                        default:
                            throw new Exception("Unknown attribute coding");
                    }
                    writer.WriteElementString("label", attinfo.GetAttributeLabel(attIndex));

                    switch (attinfo.GetAttributeCodingMethod(attIndex))
                    {
                        case AttributeCodingMethod.PartWorth:
                            // Consecutive columns go to each part-worth level, so a three-level
                            // attribute starting at column 5 uses columns 5, 6 and 7.
                            for (int iLevel = 0; iLevel < attinfo.GetAttributeLevelCount(attIndex); iLevel++)
                            {
                                writer.WriteStartElement("level");
                                writer.WriteAttributeString("number", (iLevel + 1).ToString());
                                writer.WriteAttributeString("column", (iColumnIndex++).ToString());
                                writer.WriteElementString("label", attinfo.GetAttributeLevelLabel(attIndex, iLevel));
                                writer.WriteEndElement();
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                            // Linear levels list a label and a numeric value but no column,
                            // because the attribute's one column was already assigned in the first
                            // switch.
                            for (int iLevel = 0; iLevel < attinfo.GetAttributeLevelCount(attIndex); iLevel++)
                            {
                                writer.WriteStartElement("level");
                                writer.WriteAttributeString("number", (iLevel + 1).ToString());
                                writer.WriteElementString("label", attinfo.GetAttributeLevelLabel(attIndex, iLevel));
                                writer.WriteElementString("value", attinfo.GetAttributeLevelValue(attIndex, iLevel, false).ToString());
                                writer.WriteEndElement();
                            }
                            break;
                        case AttributeCodingMethod.Piecewise:
                            throw new Exception("This attribute coding is unsupported at this time.");
                        case AttributeCodingMethod.Excluded:
                            // Excluded levels are listed for their labels only and consume no
                            // columns.
                            for (int iLevel = 0; iLevel < attinfo.GetAttributeLevelCount(attIndex); iLevel++)
                            {
                                writer.WriteStartElement("level");
                                writer.WriteAttributeString("number", (iLevel + 1).ToString());
                                writer.WriteElementString("label", attinfo.GetAttributeLevelLabel(attIndex, iLevel));
                                writer.WriteEndElement();
                            }
                            break;
                        case AttributeCodingMethod.UserSpecified:
                            // User-specified attributes already took their column above and write no
                            // level elements.
                            break;
                        default:
                            throw new Exception("Unknown attribute coding");
                    }
                    writer.WriteEndElement();
                }

                // Interaction terms take the columns after every attribute column. GetInteraction
                // fills two zero-based attribute indices, which are written plus one.
                for (int intxIndex = 0; intxIndex < attinfo.InteractionCount; intxIndex++)
                {
                    int nAtt1 = 0, nAtt2 = 0;
                    attinfo.GetInteraction(intxIndex, ref nAtt1, ref nAtt2);

                    int attOneLevelCount = 0;
                    // Interactions use their own level counts. Partworth terms
                    // span every level, while linear, user-specified and piecewise count as a single
                    // value.
                    switch (attinfo.GetAttributeCodingMethod(nAtt1))
                    {
                        case AttributeCodingMethod.Excluded:
                            // Inside the switch, continue moves on to the next interaction, so an
                            // interaction involving an excluded attribute writes no element and
                            // uses no columns.
                            continue;   // Skip

                        case AttributeCodingMethod.PartWorth:
                            attOneLevelCount = attinfo.GetAttributeLevelCount(nAtt1);
                            break;

                        // Single value for these
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.UserSpecified:
                        case AttributeCodingMethod.Piecewise:
                            attOneLevelCount = 1;
                            break;
                    }

                    int attTwoLevelCount = 0;
                    switch (attinfo.GetAttributeCodingMethod(nAtt2))
                    {
                        case AttributeCodingMethod.Excluded:
                            // The same skip applies when only the second attribute is excluded;
                            // the checks on the first attribute have already run without writing
                            // anything.
                            continue;   // Skip

                        case AttributeCodingMethod.PartWorth:
                            attTwoLevelCount = attinfo.GetAttributeLevelCount(nAtt2);
                            break;

                        // Single value for these
                        case AttributeCodingMethod.Linear:
                        case AttributeCodingMethod.UserSpecified:
                        case AttributeCodingMethod.Piecewise:
                            attTwoLevelCount = 1;
                            break;
                    }

                    writer.WriteStartElement("interaction");
                    writer.WriteAttributeString("attribute1", (nAtt1 + 1).ToString());
                    writer.WriteAttributeString("attribute2", (nAtt2 + 1).ToString());

                    // One term is written per pairing of levels, with attribute 1 as the outer
                    // loop. For example, a three-level part-worth attribute crossed with a linear
                    // attribute gives terms (1,1), (2,1) and (3,1) on three consecutive columns.
                    for (int iCurrentLevel = 0; iCurrentLevel < attOneLevelCount; iCurrentLevel++)
                    {
                        for (int jCurrentLevel = 0; jCurrentLevel < attTwoLevelCount; jCurrentLevel++)
                        {
                            writer.WriteStartElement("term");
                            writer.WriteAttributeString("attribute1Level", (iCurrentLevel + 1).ToString());
                            writer.WriteAttributeString("attribute2Level", (jCurrentLevel + 1).ToString());
                            writer.WriteAttributeString("column", (iColumnIndex++).ToString());
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                }

                // The none option, when present, takes the last column. Example with no fit column
                // and no demographics: a three-level part-worth attribute uses columns 2 to 4, a
                // linear attribute uses 5, their interaction uses 6 to 8, and none is column 9.
                if (bNoneOption)
                {
                    writer.WriteStartElement("none");
                    writer.WriteAttributeString("column", (iColumnIndex++).ToString());
                    writer.WriteEndElement();
                }

                // Closes the utilities element.
                writer.WriteEndElement();

                // Closes the root sawtoothSoftwareLayout element, so no elements remain open
                // before the document is ended.
                writer.WriteEndElement();

                writer.WriteEndDocument();
            }
        }
    }
}
