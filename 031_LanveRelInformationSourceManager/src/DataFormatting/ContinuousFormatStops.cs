/*
 * Holds the stops of a continuous format and gathers their references and metadata by flattening
 * each stop's own results. XML output wraps each stop's element in a root named after this
 * collection type, and loading reads those elements back and appends them.
 */
using LanveRel.InformationSourceManager.Expressions.DataContext;
using System.Collections.Generic;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using System.Linq;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Encapsulates the collection of stops for a continuous format
    /// </summary>
    public class ContinuousFormatStops<TValue> : BindableCollection<ContinuousFormatStop<TValue>>, IXmlAble, IMetadataEnumerable
    {
        /// <summary>
        /// The copy is made by an XML round trip, so it holds newly created stop objects rather
        /// than the same ones.
        /// </summary>
        public ContinuousFormatStops<TValue> Clone()
        {
            var c = new ContinuousFormatStops<TValue>();
            c.LoadXml(this.GetXml());
            return c;
        }




        public  IEnumerable<UalRefBase> GetUalRefs()
        {
            // Flattened lazily in stop order; repeated references are kept.
            return this.SelectMany(c => c.GetUalRefs());
        }

        public IEnumerable<Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            return this.SelectMany(vf => vf.GetUalMetadata(dsdoc, refsResolver));
        }

        public System.Xml.Linq.XElement GetXml()
        {
            // The root element is named from the runtime type.
            var root = XmlAble.GetRootElement(this.GetType());
            foreach (var obj in this)
                root.Add(obj.GetXml());
            return root;
        }

        public void LoadXml(System.Xml.Linq.XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            root = root.Get(this, false);
            // Only children carrying the stop type's XML name are read; each is created from its
            // element and appended after any existing stops.
            foreach (var el in root.Elements(SerializationExtensions.GetValidXName<ContinuousFormatStop<TValue>>()))
                Add((ContinuousFormatStop<TValue>)XmlAble.Create(el, true));
        }
    }

}
