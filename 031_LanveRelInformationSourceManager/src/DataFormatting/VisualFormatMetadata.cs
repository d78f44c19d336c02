/*
 * Holds the description of a visual format: its Type, a default name, a metadata item and an image
 * Uri, all set once in the constructor.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class VisualFormatMetadata
    {
        public VisualFormatMetadata(Type formatType, String defaultName, IAssignable meadataItem, Uri imageUri)
        {
            // formatType, defaultName and meadataItem go through the Prism verification helpers,
            // but imageUri does not, so ImageUri may be null.
            PrismNullArgumentException.VerifyNotNull(formatType, "formatType");
            PrismNullArgumentException.VerifyNotNullOrEmpty(defaultName, "defaultName");
            PrismNullArgumentException.VerifyNotNull(meadataItem, "meadataItem");

            MetadataItem = meadataItem;
            FormatType = formatType;
            DefaultName = defaultName;
            ImageUri = imageUri;
        }

        /// <summary>
        /// Only the constructor assigns these private setters.
        /// </summary>
        public Uri ImageUri { get; private set; }
        public IAssignable MetadataItem { get; private set; }
        public Type FormatType { get; private set; }
        public String DefaultName { get; private set; }
    }
}
