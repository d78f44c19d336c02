/*
 * Pairs a metadata item, typed as IAssignable, with the collection of visual formats that apply to
 * it. Every public constructor chains to the private one, which passes null to the BindableObject
 * base, and the metadata can only be set at construction.
 */
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class MetadataFormat : BindableObject
    {
        IAssignable _metadata;
        BindableCollection<VisualFormat> _formats;

        MetadataFormat() : base(null)
        { }

        public MetadataFormat(IAssignable metadata) : this(metadata, new BindableCollection<VisualFormat>())
        { }

        /// <summary>
        /// A single format is wrapped in a new one-item collection.
        /// </summary>
        public MetadataFormat(IAssignable metadata, VisualFormat format) : this(metadata, new BindableCollection<VisualFormat>(new VisualFormat[] { format }))
        { }

        public MetadataFormat(IAssignable metadata, Prism.Runtime.Base.ObjectModel.BindableCollection<VisualFormat> formats) : this()
        {
            this.Metadata = metadata;
            this.Formats = formats;
        }

        public IAssignable Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                _metadata = value;
            }
        }

        public BindableCollection<VisualFormat> Formats
        {
            get
            {
                return _formats;
            }
            // Replaces the collection reference without raising a change notification.
            set
            {
                _formats = value;
            }
        }
    }
}
