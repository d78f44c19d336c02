/*
 * Holds Year objects for a year level and resolves years by number on demand. Lookups by string go
 * through a cache dictionary. A miss asks the data source for the year member through a
 * descendants slicer and caches the result, including a null result, so each year string is
 * queried at most once. The Empty instance has no level and no cache and answers IndexOf and
 * Contains(Year) as if nothing were held.
 */
using System.Collections.Generic;
using System.Collections;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace Prism.Libraries.QuestionComposition.Data.Time
{
    public class YearReadOnlyDictionary : Prism.Runtime.Common.Collections.CollectionBase 
    {
        /// <summary>
        /// True only for instances made by Empty; IndexOf and both Contains methods check it to
        /// return -1 or false without touching the list or cache.
        /// </summary>
        private bool emptyList = false;
        private ILevel yearLevel;

        /// <summary>
        /// Cache keyed by year text. A null value records a year the data source did not return, so
        /// the query is not repeated.
        /// </summary>
        private Dictionary<string, Year> yearsDictionary;
        /// <summary>
        /// Each read builds a new empty instance whose cache dictionary is never created.
        /// </summary>
        public static YearReadOnlyDictionary Empty
        {
            get
            {
                return new YearReadOnlyDictionary();
            }
        }

        private YearReadOnlyDictionary()
        {
            list = new ArrayList();

            emptyList = true;
        }

        internal YearReadOnlyDictionary(ILevel yearLevel)
        {
            list = new ArrayList();
            yearsDictionary = new Dictionary<string, Year>();

            this.yearLevel = yearLevel;

            emptyList = false;

        }

        /// <summary>
        /// Builds a virtual member for the given year with -1 for each remaining part. It then asks
        /// a descendants slicer restricted to the year level for the members matching it, and wraps
        /// the returned member in a Year, or returns null if none was assigned.
        /// </summary>
        private Year GetYearFromServer(int year)
        {
            VirtualMember virtualMember = new VirtualMember(yearLevel, year, -1, -1, -1, -1, -1);

            Query q = new Query(yearLevel.ParentDimension.ParentDataSource);

            DescendantsSlicer descendantsSlicer = new DescendantsSlicer();
            descendantsSlicer.Parameters["Levels"].Assign(new IAssignable[] { yearLevel });

            QuerySection qs = new QuerySection();
            qs.Slicers.Add(descendantsSlicer);

            SlicerCollection preds = new SlicerCollection();
            preds.Add(MemberSlicer.CreateFromMember(virtualMember));

            MemberSlicer members = descendantsSlicer.GetMembers(preds);
            
            if (members.Parameters["Members Of The Same Dimension"].IsAssigned == true)
            {
                IMember member = (IMember)members.Parameters["Members Of The Same Dimension"].Value.AsIAssignable;
                return new Year(member);
            }
            
            return null;

        }
        /// <summary>
        /// Adds to the indexed list only; the cache is filled later, by the int indexer or by
        /// string lookups.
        /// </summary>
        internal void Add(Year year)
        {
            this.BAdd(year);
        }

        public int IndexOf(Year year)
        {
            if (emptyList == false)
            {
                return this.BIndexOf(year);
            }
            return -1;
        }

        public bool Contains(Year year)
        {
            if (emptyList == false)
            {
                return this.BContains(year);
            }
            return false;
        }

        /// <summary>
        /// Returns a cached answer when the string was seen before, and otherwise queries the data
        /// source and caches the outcome either way.
        /// </summary>
        public bool Contains(string year)
        {
            if (emptyList == true || year == null)
            {
                return false;
            }

            Year temp = null;
            if (yearsDictionary.ContainsKey(year))
            {
                temp = yearsDictionary[year];
                return (temp != null) ? true : false;
            }

            // int.Parse throws FormatException when the string is not a whole number; the string
            // indexer uses TryParse instead.
            temp = this.GetYearFromServer(int.Parse(year));
            if (temp != null)
            {
                // The found year is cached under its own Key, while a miss is cached under the
                // string that was asked for.
                yearsDictionary.Add(temp.Key.ToString(), temp);
                return true;
            }
            else
            {

                yearsDictionary.Add(year, null);
                return false;
            }

        }

        public Year this[int index]
        {
            get 
            {
                // Each item read by position is also put into the cache, so later string lookups
                // for that year skip the query.
                Year temp = this.BGetElementAt(index) as Year;
                if (yearsDictionary.ContainsKey(temp.Key) == false)
                {
                    yearsDictionary.Add(temp.Key, temp);
                }

                return temp;
            }
        }

        public Year this[string year]
        {
            get
            {
                int temp;
                // A string that does not parse returns null without any query and without being
                // cached.
                if (int.TryParse(year, out temp))
                {
                    if (yearsDictionary.ContainsKey(year))
                    {
                       return yearsDictionary[year];
                    }
                    else
                    {
                        Year newYear = this.GetYearFromServer(temp);

                        if (newYear != null)
                        {
                            yearsDictionary.Add(newYear.Key.ToString(), newYear);
                            return newYear;
                        }
                        else
                        {
                            yearsDictionary.Add(year, null);
                            return null;
                        }
                     }
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
