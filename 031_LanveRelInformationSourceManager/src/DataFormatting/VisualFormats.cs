/*
 * Keeps an ordered, bindable list of VisualFormat objects and joins the UAL references and
 * metadata of all members into one sequence. GetXml writes an element named after the runtime type
 * that holds each format's own XML. LoadXml rebuilds formats from those child elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Quering;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class VisualFormats : BindableCollection<VisualFormat>, IXmlAble, IMetadataEnumerable
    {
        public VisualFormats()
        {}

        public VisualFormats(IEnumerable<VisualFormat> formats)
        {
            PrismNullArgumentException.VerifyNotNull(formats, "formats");
            AddRange(formats);
        }

        public VisualFormats Clone()
        {
            var clonedFormat = new VisualFormats();
            // Copies by writing to XML and loading into a new list, so each format is rebuilt and
            // no instances are shared with the original.
            clonedFormat.LoadXml(GetXml());
            return clonedFormat;
        }

        public void Reset(IEnumerable<VisualFormat> formats)
        {
            Clear();
            // A null argument just leaves the list empty.
            if (formats != null)
            {
                AddRange(formats);
            }
        }

        public virtual IEnumerable<UalRefBase> GetUalRefs()
        {
            return this.SelectMany(vf => vf.GetUalRefs());
        }

        public virtual IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            return this.SelectMany(vf => vf.GetUalMetadata(dsdoc, refsResolver));
        }

        public XElement GetXml()
        {
            var root = new XElement(this.GetType().Name);
            XmlAble.AddXmlAbleAttributes(root, this);
            foreach(var f in this)
            {
                root.Add(f.GetXml());
            }
            return root;
        }

        public void LoadXml(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            root = root.Get(this, false);
            // Adds to whatever the list already holds; each child element must create a
            // VisualFormat, or the cast throws.
            foreach(XElement x in root.Elements())
            {
                Add((VisualFormat)XmlAble.Create(x, true));
            }
        }
    }
}
