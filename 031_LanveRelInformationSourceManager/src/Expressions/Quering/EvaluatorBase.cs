/*
 * Serves as the base for expression evaluators that hold a shared list of references as context.
 * Subclasses supply the expression, parameter handling and data-source metadata. The base copies
 * the current values of the context members into the evaluator through SetValue, by name and data
 * type.
 */
using NQuery;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Syntax;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanveRel.InformationSourceManager.Expressions.Quering
{
    public abstract class EvaluatorBase : XmlAble
    {
        private UalRefs _context;

        #region Abstract Members

        public abstract string Expression { get; set; }
        public abstract bool IsBuild { get; }

        protected abstract void ResetParameters();
        public abstract void SetValue(string name, Type dataType, object value);
        public abstract IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver);
        public abstract void GenerateContextFromExpression(DataSourceDocument dsdoc, IUALRefsProvider refsResolver);
        public abstract void Save(DataSourceDocument dsdoc, IUALRefsProvider refsResolver);

        #endregion Abstract Members

        #region Properties

        public EvaluatorBase()
        {
        }
        public EvaluatorBase(UalRefs context)
            : this()
        {
            Context = context;
        }

        public virtual UalRefs Context { get { return _context; } set { _context = value; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A double maps to 0.0, a string to the empty string, and any other type to null.
        /// </summary>
        protected object GetDefaultValue(Type type)
        {
            if (type == typeof(double)) return Convert.ToDouble(0);
            else if (type == typeof(string)) return string.Empty;
            return null;
        }
        public virtual void UpdateValues()
        {
            // A null Context makes this a no-op through the null check in the overload.
            UpdateValues(Context);
        }
        public virtual void UpdateValues(List<UalRefBase> members)
        {
            if (members == null) return;
            // Members are pushed in list order, and a null entry is skipped by UpdateValue.
            members.ForEach(m => UpdateValue(m));
        }
        public virtual void UpdateValue(UalRefBase member)
        {
            if (member == null) return;
            // A calculated reference is bound under its AsParameter name rather than its Name.
            // Every member must implement IValuedMember; otherwise the "as" cast gives null and
            // reading Value throws.
            SetValue(member is CalculatedRef ? (member as CalculatedRef).AsParameter : member.Name, member.DataType, (member as IValuedMember).Value);
        }

        #endregion Methods
    }
}
