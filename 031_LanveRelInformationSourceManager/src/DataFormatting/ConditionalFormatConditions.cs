/*
 * Keeps the ordered list of conditions of a conditional format and lets them be bound to and saved
 * as one unit. XML output is a root element named after the runtime type, followed by one child
 * element per condition in list order. Loading reads those children back, recreating each one
 * through XmlAble.Create. The UAL lookups flatten the answers of every condition into a single
 * sequence.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Exceptions;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class ConditionalFormatConditions : BindableCollection<Condition>, IXmlAble, IMetadataEnumerable
    {
        /// <summary>
        /// Makes a copy by writing this collection to XML and reading it into a new instance, so
        /// each condition is rebuilt from its serialized form. Anything a condition does not write
        /// to XML is therefore lost in the copy.
        /// </summary>
        public ConditionalFormatConditions Clone()
        {
            var result = new ConditionalFormatConditions();
            result.LoadXml(GetXml());
            return result;
        }

        /// <summary>
        /// Gets the UAL references of the inner conditions.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<UalRefBase> GetUalRefs()
        {
            // SelectMany is deferred, so conditions are queried only when the caller enumerates. A
            // reference used by several conditions appears once for each of them, because nothing
            // removes duplicates.
            return this.SelectMany(c => c.GetUalRefs());
        }

        /// <summary>
        /// Gets the UAL metadata of the inner conditions.
        /// </summary>
        /// <param name="dsdoc">The DS document</param>
        /// <param name="refsResolver">The UAL refs resolver</param>
        /// <returns></returns>
        public virtual IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Deferred and not de-duplicated, like GetUalRefs. Each condition receives the same
            // document and resolver.
            return this.SelectMany(c => c.GetUalMetadata(dsdoc, refsResolver));
        }

        public XElement GetXml()
        {
            var root = new XElement(GetType().Name);
            XmlAble.AddXmlAbleAttributes(root, this);               
            
            // Child order follows the collection order, and LoadXml rebuilds the list in that same
            // order.
            foreach (var item in this)
            {
                root.Add(item.GetXml());
            }

            return root;
        }

        public void LoadXml(XElement root)
        {
            // A null root throws here, before any element is read.
            PrismNullArgumentException.VerifyNotNull(root, "root");
            root = root.Get(this, false);            

            // Items are appended to whatever the collection already holds; nothing is cleared
            // first. A fresh instance, as in Clone, starts empty. A child element that
            // XmlAble.Create does not turn into a Condition fails at the cast.
            foreach (var element in root.Elements())
            {
                Add((Condition)XmlAble.Create(element, true));
            }
        }
    }
}
