/*
 * Holds a named measure reference that reports its data type as double and carries an untyped
 * value. To resolve it against a data source, it first looks up a cached calculation keyed by the
 * measure's name, and on a miss falls back to a member of the source's first measure dimension
 * whose caption matches.
 */
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System;
using System.Linq;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public class MeasureRef : MemberRef, IValuedMember
    {
        private object _value;

        public MeasureRef()
        {
        }
        public MeasureRef(string name)
            : base(name)
        {
        }
        public override Type DataType
        {
            get { return typeof(double); }
        }

        public object Value { get { return _value; } set { _value = value; } }

        public override Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable ResolveUalInstance(string dsdid)
        {
            DataSourceDocument dsdoc = Documents.InformationSourceManagerDocument.GetManager().GetDataSource(dsdid);
            // An unknown data source id resolves to null rather than throwing.
            if (dsdoc == null) return null;

            var measures = dsdoc.DataSource.MeasureDimensions[0];
            // Only the first measure dimension is searched, and the cache key is derived from this
            // name, that dimension's unique id and the data source id.
            Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable item = Cache.CacheGateway.GetCalculation(dsdid, measures.UniqueID, CMTools.GetUniqueId(Name, measures.UniqueID, dsdid));
            // The caption match ignores case and returns the first member found, or null if none
            // matches.
            if (item == null)
                item = measures.Levels[0L].Members.OfType<Prism.Libraries.QuestionComposition.Data.IMember>().FirstOrDefault(m => m.Caption.Equals(Name, StringComparison.OrdinalIgnoreCase));
            return item;
        }
    }
}
