using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;
using Dimension = LanveRel.InformationSourceManager.Abacus.Model.Dimension;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.Abacus
{
    public static class Orgenizer
    {
        /// <summary>
        /// Gets a list of merged dimensions contained in the specified view
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static IEnumerable<Dimension> GetMergedDimensions(View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            // Lazily evaluated; the result reflects the view's dimensions at enumeration time, not
            // at call time.
            return view.Dimensions.Where(d => d.IsMerged);
        }

        /// <summary>
        /// Gets a list of non merged dimensions contained in the specified view
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static IEnumerable<Dimension> GetNonMergedDimensions(View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            return view.Dimensions.Where(d => !d.IsMerged);
        }


        /// <summary>
        /// Gets the dimensions of the visible tables grouped by the tables they belong to
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Dictionary<ViewTable, IEnumerable<Dimension>> GetNonMergedDimensionsGroupedByTable(View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            Dictionary<ViewTable, IEnumerable<Dimension>> dict = new Dictionary<ViewTable, IEnumerable<Dimension>>();
            // Hidden tables are skipped entirely, so their dimensions never appear in the result.
            foreach (ViewTable vt in view.Tables.Where(t => t.IsVisible))
            {
                // Columns without a dimension are dropped; tables left with no dimensions get no
                // dictionary entry, so an empty view yields an empty dictionary.
                List<Dimension> dims = vt.Columns.Where(c => c.Dimension != null).Select(c => c.Dimension).ToList();
                if (dims.Count > 0)
                    dict.Add(vt, dims);
            }

            return dict;
        }

        public static IEnumerable<IDimension> GetVisibleDimensions(DataSource dsource, Predicate<IDimension> predicate)
        {
            // For non-Abacus providers only the data source's own visibility and dead-dimension
            // flags apply.
            if (!ProvidersService.IsAbacusProvider(dsource))
                return dsource.Dimensions.OfType<IDimension>().Where(d => d.Visible && !d.IsDeadDimension && (predicate == null || predicate(d)));

            // For Abacus providers each dimension's Metadata.Tag is cast to the model Dimension,
            // and both the model dimension and its column's table must be visible and the
            // dimension must not be merged.
            var list = dsource.Dimensions.OfType<IDimension>().Select(d => new { d, dim = (Dimension)d.Metadata.Tag }).Where(a => a.d.Visible && !a.d.IsDeadDimension && a.dim != null
                 && a.dim.Visible && a.dim.Column.Table != null && a.dim.Column.Table.IsVisible && !a.dim.IsMerged && (predicate == null || predicate(a.d)));
            return list.Select(a => a.d);
        }


        /// <summary>
        /// Finds the data source dimensions matching the specified dimension or its nested dimensions
        /// </summary>
        /// <param name="dim"></param>
        /// <param name="dsource"></param>
        /// <returns></returns>
        public static List<IDimension> Find(Dimension dim, DataSource dsource)
        {
            // A dimension with nested dimensions is matched once per nested type, using its own
            // name with each nested type; otherwise by its own name and type.
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            List<IDimension> nestings = new List<IDimension>();
            if (dim.NestedDimensions.Count > 0)
            {
                for (int i = 0; i < dim.NestedDimensions.Count; i++)
                {
                    string caption = DatasourceTools.GetDimensionCaption(dim.Name, dim.NestedDimensions[i].Type);
                    IDimension d = Find(caption, dsource);
                    // Captions with no match are skipped, so the list may be shorter than the
                    // nested count or empty.
                    if (d != null)
                        nestings.Add(d);
                }
            }
            else
            {
                IDimension d = Find(DatasourceTools.GetDimensionCaption(dim.Name, dim.Type), dsource);
                if (d != null)
                    nestings.Add(d);
            }
            return nestings;
        }
        /// <summary>
        /// finds the specified dimension using its caption
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static IDimension Find(string caption, DataSource dsource)
        {
            PrismNullArgumentException.VerifyNotNull(caption, "caption");
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            // Match is case-sensitive and ordinal-free default string equality; the first match
            // wins when captions repeat.
            return dsource.Dimensions.FirstOrDefault(d => d.Caption.Equals(caption));
        }

    }
}
