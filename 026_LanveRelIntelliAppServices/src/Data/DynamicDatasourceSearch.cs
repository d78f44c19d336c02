/*
 * Searches the data sources held by the information source manager, and the dimensions and
 * aggregation measures inside one data source, and returns dynamic wrappers for what it finds.
 * Data-source lookups read the manager's list directly: they filter by a title or DID prefix, then
 * keep natural order or sort by timestamp or title. Dimension and measure searches all go through
 * Iterate. Iterate orders the data source's dimensions, filters each one through IsSatisfying and
 * hands the matches to Iterate_Append. These two share the skipped and collected counters by
 * reference, so offset and count paging spans dimensions and aggregations alike. Results are built
 * eagerly into lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Tools;
using Dimension = Prism.Libraries.QuestionComposition.Data.Dimension;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace LanveRel.IntelliAppServices.Data
{
    public static class DynamicDatasourceSearch
    {
        #region helper methods

        static Func<Dimension, string> gp;

        /// <summary>
        /// Decides whether a dimension is a search match. Dead, non-real or hidden dimensions never
        /// match. The physical dimension from Metadata.Tag is checked only when present: a
        /// requested type rejects a different physical type, and a merged physical dimension is
        /// rejected unless withMerged is set. A dimension without a physical tag passes both of
        /// these checks.
        /// </summary>
        static bool IsSatisfying(Dimension d, string expression, DimensionType? type, DynamicUal.leveltypes? leveltype, bool withMerged)
        {
            LanveRel.InformationSourceManager.Abacus.Model.Dimension physdim = d.Metadata.Tag as
                LanveRel.InformationSourceManager.Abacus.Model.Dimension;

            bool identified =
                !d.IsDeadDimension &&
                d.IsRealDimension &&
                d.Visible &&
                !(
                    physdim != null &&
                    type.HasValue && physdim.Type != (DimensionType)type) &&
                   (withMerged || (physdim == null || !physdim.IsMerged));

            // take into account level now
            if (identified == true &&
                leveltype.HasValue &&
                (((DynamicUal.leveltypes)leveltype & d.LastLevel.LevelType.ToDynamic()) == 0))
            {
                // leveltype is treated as a bit set, and the last level's type, converted to the
                // same flags, must share at least one bit with it. Passing several flags therefore
                // accepts a dimension ending in any of those levels.
                identified = false;
            }
            

            // A null or empty expression matches everything. Otherwise a case-insensitive
            // substring of either the caption or the unique name is enough, e.g. "reg" matches the
            // caption "Region".
            identified = identified &&
                (
                    string.IsNullOrEmpty(expression) ||
                    d.Caption.IndexOf(expression, StringComparison.OrdinalIgnoreCase) > -1 ||
                    d.UniqueName.IndexOf(expression, StringComparison.OrdinalIgnoreCase) > -1
                );

            return identified;
            
        }

        /// <summary>
        /// Appends one dimension and/or its supported aggregations to collection, consuming the
        /// offset first. skipped and collected live in Iterate and are passed by reference across
        /// all dimensions, so paging counts emitted items, not dimensions.
        /// </summary>
        static bool Iterate_Append(DataSourceDocument dsdoc, IList<object> collection, Dimension d, bool includedims, bool includeaggs, bool counting, bool offsetting, int count, ref int skipped, ref int offset, ref int collected)
        {
            // When dimensions are included, the dimension itself takes one offset slot. While
            // fewer than offset items have been skipped, it is skipped instead of added, but its
            // aggregations are still considered below.
            if(offsetting && includedims)
            {
                if(skipped < offset)
                {
                    skipped++;
                    includedims = false;
                }
            }

            // There is no count check here, because Iterate compares collected with count before
            // each call, so a dimension is only reached when the page still has room.
            if (includedims)
            {
                collected++;
                collection.Add(d.CreateDynamic());
            }


            if (includeaggs)
            {
                // One context is created per dimension and shared by every aggregation made for
                // it.
                var context = new UalContext(dsdoc);

                foreach (AggregationTypes type in d.GetSupportedAggregations())
                {
                    // Each aggregation also takes one offset slot. Example with offset 2 and both
                    // kinds included: dimension A is skipped (skipped 1), A's first aggregation is
                    // skipped (2), and A's second aggregation becomes the first collected item.
                    if (offsetting)
                    {
                        if (skipped < offset)
                        {
                            skipped++;
                            continue;
                        }

                        /// skip offset
                    }
                    
                    // Stops this dimension's aggregations once the page is full, and Iterate's own
                    // check then ends the outer loop.
                    if(counting && (collected == count))
                    {
                        break;
                    }

                    collected++;
                    collection.Add(DynamicMeasureFactory.CreateAggregation(context, d, type, true));
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the whole result list eagerly. offset and count take effect only when positive,
        /// so the -1 passed by the unpaged overloads disables both.
        /// </summary>
        static IEnumerable<object> Iterate(DataSourceDocument dsdoc, string expression, bool includeaggs, bool includedims, bool withMerged, int offset, int count, DimensionType? dtype, DynamicUal.leveltypes? leveltype, DynamicUal.sortby sortby)
        {
            int skipped = 0;
            int collected = 0;

            var offsetting = offset > 0;
            var counting = count > 0;

            List<object> results = null;

            if (count > 0)
            {
                results = new List<object>(count);
            }
            else
            {
                results = new List<object>();
            }

            // Natural order is the order in which the data source lists its dimensions.
            IEnumerable<Dimension> deck = dsdoc.DataSource.Dimensions.Cast<Dimension>();

            switch (sortby)
            {
                case DynamicUal.sortby.natural:

                    break;

                case DynamicUal.sortby.title:
                    
                    // OrderBy is stable, so dimensions with equal captions keep their natural
                    // order.
                    deck = deck.OrderBy((Dimension d) => { return d.Caption; });

                    break;

                case DynamicUal.sortby.lastupdatetime:

                    // Unsupported sorts throw as soon as Iterate is called, before any dimension
                    // is examined, because the method is not an iterator.
                    throw new NotImplementedException(string.Format("{0} is unsupported sort by request", sortby));

                case DynamicUal.sortby.createtime:

                    throw new NotImplementedException(string.Format("{0} is unsupported sort by request", sortby));
            }

            foreach (Dimension d in deck)
            {
                // Checked before each dimension, so a full page stops the walk without examining
                // the rest.
                if(counting && (collected == count))
                {
                    break;
                }

                if(IsSatisfying(d, expression, dtype, leveltype, withMerged))
                {
                    /// parent dimension
                    if(d.DimensionType == DimensionTypes.Standard &&
                        d.Levels.Count > 2)
                    {
                        // A standard dimension with more than two levels is not emitted itself.
                        // The invisible dimensions sharing its base column are emitted in its
                        // place, and they are not run through IsSatisfying.
                        bool cont = false;
                        DimensionCollection collected1 = d.ParentDataSource.FindInvisibleDimensionsByBaseColumn(d.BaseColumn);

                        foreach(Dimension d1 in collected1)
                        {
                            // The page can fill partway through the base-column dimensions, so the
                            // limit is rechecked for each one.
                            if(counting && (collected == count))
                            {
                                break;
                            }

                            if(Iterate_Append(dsdoc, results, d1, includedims, includeaggs, counting, offsetting, count, ref skipped, ref offset, ref collected) == false)
                            {
                                cont = true;
                                break;
                            }
                        }

                        if(cont == false)
                        {
                            continue;
                        }

                        break;
                    }
                    /// analytical dimension
                    else
                    {
                        // Every other matching dimension is appended directly.
                        if (Iterate_Append(dsdoc, results, d, includedims, includeaggs, counting, offsetting, count, ref skipped, ref offset, ref collected) == false)
                        {
                            break;
                        }
                    }
                }
            }

            return results;
        }

        #endregion

        #region datasources

        /// <summary>
        /// Resolves the name through GetDatasourceDocument and wraps the document, returning null
        /// when nothing matches.
        /// </summary>
        public static dynamic GetDatasource(string name)
        {
            var dsdoc = GetDatasourceDocument(name);

            if (dsdoc == null)
            {
                return null;
            }

            return DynamicUalFactory.CreateDynamic(dsdoc);
        }

        /// <summary>
        /// A null or empty name returns null without asking the manager.
        /// </summary>
        public static DataSourceDocument GetDatasourceDocument(string name)
        {
            /// fastpath
            
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var im = InformationSourceManagerDocument.GetManager();
            // The manager's own lookup is tried first.
            var dsdoc = im.GetDataSource(name);

            // When the direct lookup fails, the first data source whose title equals name ignoring
            // case is taken. Of two titles differing only in case, the one earlier in the
            // manager's list is returned.
            if (dsdoc == null)
            {
                /// case-insensitive search
                dsdoc = im.Datasources
                    .FirstOrDefault((DataSourceDocument ds) => { return ds.Title.Equals(name, StringComparison.OrdinalIgnoreCase); });
            }

            return dsdoc;
        }

        /// <summary>
        /// Lists data sources whose title or DID starts with prefix, ignoring case, and a null or
        /// empty prefix lists all of them. A wrapper is created for every match before any sorting.
        /// </summary>
        public static IEnumerable<dynamic> FindDatasources(string prefix, DynamicUal.sortby sortby)
        {
            InformationSourceManagerDocument im = InformationSourceManagerDocument.GetManager();

            List<dynamic> results = new List<dynamic>();

            switch (sortby)
            {
                case DynamicUal.sortby.natural:

                    // The natural branch keeps the manager's order.
                    foreach (DataSourceDocument dsdoc in im.Datasources)
                    {
                        if (string.IsNullOrEmpty(prefix) ||
                            dsdoc.Title.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ||
                            dsdoc.DID.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            results.Add(DynamicUalFactory.CreateDynamic(dsdoc));
                        }
                    }

                    break;


                case DynamicUal.sortby.lastupdatetime:
                case DynamicUal.sortby.createtime:
                    
                    // Ordered by timestamp with a stable sort, so matching data sources with the
                    // same timestamp keep their natural order.
                    List<KeyValuePair<long, dynamic>> lresults = new List<KeyValuePair<long, dynamic>>();

                    foreach (DataSourceDocument dsdoc in im.Datasources)
                    {
                        if (string.IsNullOrEmpty(prefix) ||
                            dsdoc.Title.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ||
                            dsdoc.DID.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            // The key is the creation time or the last-modified time, depending on
                            // the requested sort.
                            if (sortby == DynamicUal.sortby.createtime)
                            {
                                lresults.Add(new KeyValuePair<long, dynamic>(dsdoc.CreationDateTime, DynamicUalFactory.CreateDynamic(dsdoc)));
                            }
                            else
                            {
                                lresults.Add(new KeyValuePair<long, dynamic>(dsdoc.LastModified, DynamicUalFactory.CreateDynamic(dsdoc)));
                            }
                        }
                    }

                    // Ascending keys put the oldest data source first.
                    foreach(var kvp in lresults.OrderBy(p => p.Key))
                    {
                        results.Add(kvp.Value);
                    }

                    break;

                case DynamicUal.sortby.title:

                    // Keys use the default culture-sensitive comparer, and titles equal under it
                    // keep their natural order.
                    List<KeyValuePair<string, dynamic>> sresults = new List<KeyValuePair<string, dynamic>>();

                    foreach (DataSourceDocument dsdoc in im.Datasources)
                    {
                        if (string.IsNullOrEmpty(prefix) ||
                            dsdoc.Title.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ||
                            dsdoc.DID.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            sresults.Add(new KeyValuePair<string, dynamic>(dsdoc.Title, DynamicUalFactory.CreateDynamic(dsdoc)));
                        }
                    }

                    // The title order is culture-sensitive, unlike the ordinal case-insensitive
                    // prefix test used to select the entries.
                    foreach (var kvp in sresults.OrderBy(p => p.Key, Comparer<string>.Default))
                    {
                        results.Add(kvp.Value);
                    }

                    break;

            }

            return results;
        }
        #endregion

        #region dimensions

        /// <summary>
        /// Extension that resolves a dimension by name, optionally at a level converted with ToUal.
        /// A null document or no match gives null.
        /// </summary>
        public static dynamic GetDimension(this DataSourceDocument dsdoc, string name, DynamicUal.leveltypes? level)
        {
            if (dsdoc == null)
            {
                return null;
            }

            Dimension d = null;

            if (level.HasValue)
            {
                d = dsdoc.GetDimension(name, ((DynamicUal.leveltypes)level).ToUal());
            }
            else
            {
                d = dsdoc.GetDimension(name);
            }

            if (d == null)
            {
                return null;
            }

            return DynamicUalFactory.CreateDynamic(d);
        }

        public static dynamic FindDimension(this DataSourceDocument dsdoc, string expression)
        {
            // Returns the first matching dimension in natural order, with merged dimensions
            // excluded and no type or level filter, and count 1 ends the walk after one item.
            // Because of the multi-level rule, the result can be a base-column dimension rather
            // than the matched one.
            return Iterate(dsdoc, expression, false, true, false, 0, 1, null, null, DynamicUal.sortby.natural).FirstOrDefault();
        }

        public static IEnumerable<dynamic> FindDimensions(this DataSourceDocument dsdoc, string expression, DimensionType? type, DynamicUal.leveltypes? leveltype, DynamicUal.sortby sortby, bool withMerged)
        {
            // An offset and count of -1 mean no paging.
            return FindDimensions(dsdoc, expression, type, leveltype, sortby, -1, -1, withMerged);
        }

        public static IEnumerable<dynamic> FindDimensions(this DataSourceDocument dsdoc, string expression, DimensionType? type, DynamicUal.leveltypes? leveltype, DynamicUal.sortby sortby, int offset, int count, bool withMerged)
        {
            return Iterate(dsdoc, expression, false, true, withMerged, offset, count, type, leveltype, sortby);
        }

        #endregion

        #region measures

        public static IEnumerable<dynamic> FindMeasures(this DataSourceDocument dsdoc, string expression, DimensionType? type, DynamicUal.leveltypes? leveltype, DynamicUal.sortby sortby, int offset, int count, bool withMerged)
        {
            // Only aggregations are emitted. With dimensions excluded, they take no offset slot,
            // so offset counts aggregations alone.
            return Iterate(dsdoc, expression, true, false, withMerged, offset, count, type, leveltype, sortby);
        }

#endregion

        #region Find

        public static IEnumerable<dynamic> Find(this DataSourceDocument dsdoc, string expression, DynamicUal.sortby sortby, bool withMerged)
        {
            // Returns dimensions and aggregations together, unpaged and without type or level
            // filters.
            return Iterate(dsdoc, expression, true, true, withMerged, -1, -1, null, null, sortby);
        }

        public static IEnumerable<dynamic> Find(this DataSourceDocument dsdoc, string expression, DynamicUal.sortby sortby, int offset, int count, bool withMerged)
        {
            // Paged form of the search above, still without type or level filters.
            return Iterate(dsdoc, expression, true, true, withMerged, offset, count, null, null, sortby);
        }

        public static IEnumerable<dynamic> Find(this DataSourceDocument dsdoc, string expression, DimensionType? type, DynamicUal.leveltypes? leveltype, DynamicUal.sortby sortby, int offset, int count, bool withMerged)
        {
            // Full form; all Find overloads include both dimensions and aggregations in one shared
            // offset and count.
            return Iterate(dsdoc, expression, true, true, withMerged, offset, count, type, leveltype, sortby);
        }

#endregion
    }
}
