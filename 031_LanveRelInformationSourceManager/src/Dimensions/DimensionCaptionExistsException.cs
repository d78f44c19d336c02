/*
 * Reports two dimensions of one data source that share a caption. Verify compares the caption,
 * ignoring case, with every other dimension of the same parent data source and throws for the
 * first clash. Generate builds the message from the clashing caption and the parent data source's
 * title, which it fetches through the manager document.
 */
using System;

using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Dimensions
{
    public class DimensionCaptionExistsException : Exception
    {
        #region Constructors

        public static DimensionCaptionExistsException Generate(IDimension dim)
        {
            // The title comes from
            // InformationSourceManagerDocument.GetManager().GetDataSource(dim.ParentDataSource),
            // so the manager must be able to resolve that data source.
            return new DimensionCaptionExistsException("Dimension set with " + dim.Caption + " as caption already exists in " + InformationSourceManagerDocument.GetManager().GetDataSource(dim.ParentDataSource).Title);
        }

        public static void Verify(string caption, IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(caption, "caption");
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            var ds = dim.ParentDataSource;
            // Both sides are lowercased, so "Sales" and "SALES" count as equal. The reference
            // check skips dim itself, which means keeping a dimension's own caption passes.
            caption = caption.ToLower();

            for (int i = 0; i < ds.Dimensions.Count; i++)
                if (ds.Dimensions[i].Caption.ToLower().Equals(caption)
                    && ds.Dimensions[i] != dim)
                    throw DimensionCaptionExistsException.Generate(ds.Dimensions[i]);
        }

        public DimensionCaptionExistsException(string message)
            : base(message)
        {
        }

        public DimensionCaptionExistsException()
        {

        }

        #endregion
    }

}
