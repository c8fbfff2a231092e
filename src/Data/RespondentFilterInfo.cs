/*
 * Holds an ordered list of respondent filters and an enabled flag, and decides whether one
 * respondent's demographic values pass them. Callers edit filters by index through the get, set,
 * add and remove methods, and each edit that changes state goes through SetDirty, which raises the
 * dirty event. IsQualified applies every valid filter as a logical AND, while GetFilterSummary and
 * QueryErrors read the same list to build a text summary and warnings. Filter variables are
 * one-based positions in the demographic value and label arrays, so every lookup subtracts one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BRASATEC.Application;
using System.Xml.Schema;
using BRASATEC;

namespace BRASATEC.Data
{
    /// <summary>
    /// The RespondentFilterInfo class manages a set of filters that are used to determine whether the selected demographic data is used as part of an analsis.
    /// If the filters are disabled or if all filters are invalid, then the filters are auto-passed.
    /// </summary>
    public class RespondentFilterInfo : IRespondentFilterInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        #region Implement IRespondentFilterInfo
        /// <summary>
        /// Gets and sets whether or not filtering is enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return bEnabled;
            }
            set
            {
                // Only a real change marks the object dirty, so assigning the current value raises
                // no event.
                if (value != bEnabled)
                {
                    bEnabled = value;
                    ((ISupportDirtyEvents)this).SetDirty();
                }
            }
        }

        /// <summary>
        /// Returns the number of filters
        /// </summary>
        [XmlIgnore()]
        public int FilterCount { get { return lstRespFilters.Count; } }

        /// <summary>
        /// Gets and sets an array of respondent filters
        /// </summary>
        public RespondentFilter[] Filters
        {
            get
            {
                // The getter returns a copy with empty filters removed, so its length can be
                // smaller than FilterCount and its positions need not match the indexer or the
                // index-based methods.
                List<RespondentFilter> lstNonEmptyFilters = new List<RespondentFilter>( lstRespFilters );
                lstNonEmptyFilters.RemoveAll( filter => filter.IsEmpty );

                return lstNonEmptyFilters.ToArray();
            }
            set
            {
                // The list is replaced without calling SetDirty, so loading filters this way
                // leaves the dirty state unchanged.
                lstRespFilters = new List<RespondentFilter>( value );
            }
        }

        [XmlIgnore()]
        public RespondentFilter this[int iIdx]
        {
            // Unlike Filters, the indexer works on the full list, including empty filters.
            get { return lstRespFilters[iIdx]; }
            set { lstRespFilters[iIdx] = value; }
        }

        public IEnumerable<int> FilterVariables
        {
            get
            { 
                // Yields the variable of every filter, including empty and invalid ones, and reads
                // the list lazily when enumerated.
                return from f in lstRespFilters
                       select f.Variable;
            }
        }

        public string GetFilterSummary(bool bIncludeHeader, IDemographicData demographics)
        {
            StringBuilder sbSummary = new StringBuilder();

            if (bIncludeHeader)
                sbSummary.Append( "Respondent filters: " );

            // The summary says "None" when filtering is off, the list is empty or no demographic
            // data exists; if filters exist but none is valid, nothing follows the header. For a
            // valid filter on variable 3, the label comes from astrLabels[2].
            if( Enabled &&
                lstRespFilters.Count > 0 &&
                demographics.IsDemographicDataAvailable )
            {
                var astrLabels = demographics.DemographicLabels.ToArray();

                sbSummary.Append(
                                string.Join( ",", from r in lstRespFilters
                                where r.IsValid
                                select string.Format( "'{0}' {1} {2}", astrLabels[ r.Variable - 1 ], r.Comparator.ToDescription(), r.CompareValue )
                                ) );
            }
            else
            {
                sbSummary.Append( "None" );
            }

            return sbSummary.ToString();
        }

        public void GetRespondentFilter( int iIdx, ref int iVariable, ref RespondentFilterComparator comparator, ref double dCompareValue )
        {
            // Out-of-range indexes throw instead of returning defaults, so the ref arguments are
            // left unchanged on failure.
            if( iIdx < 0 || iIdx >= lstRespFilters.Count )
            {
                throw new ArgumentException();
            }

            iVariable = lstRespFilters[ iIdx ].Variable;
            comparator = lstRespFilters[ iIdx ].Comparator;
            dCompareValue = lstRespFilters[ iIdx ].CompareValue;
        }

        public bool SetRespondentFilter( int iIdx, int iVariable, RespondentFilterComparator comparator, double dCompareValue )
        {
            if( iIdx < 0 || iIdx >= lstRespFilters.Count )
            {
                throw new ArgumentException();
            }

            // The filter is written only if a field differs. Because NaN never equals itself, a
            // filter whose value is NaN is rewritten and marked dirty on every call.
            if( ( lstRespFilters[ iIdx ].Variable != iVariable ||
                    lstRespFilters[ iIdx ].Comparator != comparator ||
                    lstRespFilters[ iIdx ].CompareValue != dCompareValue ) )
            {
                lstRespFilters[ iIdx ].Variable = iVariable;
                lstRespFilters[ iIdx ].Comparator = comparator;
                lstRespFilters[ iIdx ].CompareValue = dCompareValue;

                ( ( ISupportDirtyEvents )this ).SetDirty();
            }

            // Returns the object's overall dirty flag, not whether this call changed anything, so
            // it stays true after any earlier edit until ClearDirty runs.
            return bIsDirty;
        }

        public bool AddRespondentFilter( RespondentFilter filter )
        {
            // No validation happens here: duplicate, empty or invalid filters are all stored and
            // marked dirty.
            lstRespFilters.Add( filter );
            ( ( ISupportDirtyEvents )this ).SetDirty();

            return bIsDirty;
        }

        public bool AddRespondentFilter( int iVariable, RespondentFilterComparator comparator, double dCompareValue )
        {
            return AddRespondentFilter( new RespondentFilter( iVariable, comparator, dCompareValue ) );
        }

        public bool RemoveRespondentFilter( int idx )
        {
            // An index at or past the end is ignored and still returns the current dirty flag; a
            // negative index reaches RemoveAt, which throws ArgumentOutOfRangeException.
            if( idx < lstRespFilters.Count )
            {
                lstRespFilters.RemoveAt( idx );
                ( ( ISupportDirtyEvents )this ).SetDirty();
            }

            return bIsDirty;
        }


        public bool IsFilterValid( int idx )
        {
            if( idx < 0 || idx >= lstRespFilters.Count )
            {
                throw new ArgumentException();
            }

            // Validity is decided by the filter itself; out-of-range indexes throw
            // ArgumentException as in GetRespondentFilter.
            return lstRespFilters[ idx ].IsValid;
        }

        public bool IsQualified( double[] adVariables )
        {
            // Filtering is disabled; auto-pass
            if( !Enabled )
            {
                return true;
            }

            // Every valid filter must pass, and the first failure returns false. With filters
            // "variable 2 > 5" and "variable 1 = 1", the values {1, 7} pass, and {0, 7} fail at
            // the second filter. A NaN value fails every comparator except NotEqual.
            foreach( RespondentFilter item in lstRespFilters )
            {
                // Only use valid filters.  Invalid ones are ignored
                if( item.IsValid )
                {
                    // Variables are one-based, so adjust appropriately
                    switch( item.Comparator )
                    {
                        case RespondentFilterComparator.Equal:
                            if( adVariables[ item.Variable - 1 ] != item.CompareValue )
                            {
                                return false;
                            }
                            break;

                        case RespondentFilterComparator.NotEqual:
                            if( adVariables[ item.Variable - 1 ] == item.CompareValue )
                            {
                                return false;
                            }
                            break;

                        case RespondentFilterComparator.GreaterThan:
                            if( !( adVariables[ item.Variable - 1 ] > item.CompareValue ) )
                            {
                                return false;
                            }
                            break;

                        case RespondentFilterComparator.LessThan:
                            if( !( adVariables[ item.Variable - 1 ] < item.CompareValue ) )
                            {
                                return false;
                            }
                            break;

                        case RespondentFilterComparator.GreaterThanOrEqual:
                            if( !( adVariables[ item.Variable - 1 ] >= item.CompareValue ) )
                            {
                                return false;
                            }
                            break;

                        case RespondentFilterComparator.LessThanOrEqual:
                            if( !( adVariables[ item.Variable - 1 ] <= item.CompareValue ) )
                            {
                                return false;
                            }
                            break;
                    }
                }
            }

            // Reached when each valid filter passed, including when the list is empty or all
            // filters are invalid.
            return true;
        }

        #endregion

        #region Private Members
        /// <summary>
        /// The full list, including empty and invalid filters; only Filters and the error query
        /// skip empty ones.
        /// </summary>
        List<RespondentFilter> lstRespFilters = new List<RespondentFilter>();
        #endregion
        #region ISupportDirtyEvents Members

        /// <summary>
        /// Set by SetDirty and cleared only by ClearDirty.
        /// </summary>
        bool bIsDirty;
        bool bEnabled;

        private event DirtyEventHandler eventDirtyChanged;

        event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
        {
            add
            {
                // A handler that is already subscribed is not added again, so subscribing the same
                // delegate twice still fires it once per change.
                if( eventDirtyChanged == null ||
                    !eventDirtyChanged.GetInvocationList().Contains( value ) )
                {
                    eventDirtyChanged += value;
                }
            }
            remove
            {
                eventDirtyChanged -= value;
            }
        }

        bool ISupportDirtyEvents.IsDirty
        {
            get
            {
                return bIsDirty;
            }
        }

        void ISupportDirtyEvents.SetDirty()
        {
            // The event fires on every call, even when already dirty; because the flag was just
            // set, the arguments are always Dirty.
            bIsDirty = true;

            if( eventDirtyChanged != null )
            {
                eventDirtyChanged( this, (bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty) );
            }
        }
        void ISupportDirtyEvents.ClearDirty()
        {
            // The event always fires with NotDirty, even if the object was already clean.
            bIsDirty = false;

            // Broader cast unconditionally to handle the "restore" case
            if( eventDirtyChanged != null )
            {
                eventDirtyChanged( this, (bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty) );
            }
        }
        #endregion

        #region ISupportErrorQueries

        IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors( object obj )
        {
            // Warnings are produced only while filtering is enabled, and each check adds at most
            // one warning because of the break. The checks iterate Filters, which skips empty
            // filters, while the count test uses FilterCount, which includes them, so a list
            // holding only empty filters yields no warning at all.
            ErrorQueryList errors = new ErrorQueryList();

            // If implicit filters are enabled
            if( Enabled )
            {
                // Determine if the number of filters is Zero
                if( FilterCount > 0 )
                {
                    // If there is anything other than an int, it's an error
                    foreach( var filter in Filters )
                    {
                        if( !filter.IsValidValue )
                        {
                            errors.Add( ErrorQueryType.Warning, "Warning: One or more respondent filters contain an empty or invalid value and will be ignored." );
                            break;
                        }
                    }

                    // If the filter index either isn't an integer or out of range, it's an error
                    foreach( var filter in Filters )
                    {
                        if( !filter.IsValidVariable )
                        {
                            errors.Add( ErrorQueryType.Warning, "Warning: One or more respondent filters does not specify a variable and will be ignored." );
                            break;
                        }
                    }
                }
                else
                {
                    // If implicit filters are enabled, but no filters are specified, it's an error
                    errors.Add( ErrorQueryType.Warning, "Warning: Respondent filters are enabled, but will be ignored because none are defined." );
                }
            }


            // The returned list is empty when filtering is disabled or every non-empty filter has
            // a valid value and variable.
            return errors;
        }

        #endregion
    }
}
