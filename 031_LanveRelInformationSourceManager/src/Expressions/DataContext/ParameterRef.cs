/*
 * Holds a named parameter whose data type is the generic argument and whose value is stored
 * strongly typed. It never resolves to a data-source instance.
 */
using LanveRel.InformationSourceManager.Expressions.Quering;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using System;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    public class ParameterRef<T> : UalRefBase, IValuedMember
    {
        private T _value;

        public ParameterRef()
        {
        }
        public ParameterRef(string name)
            : base(name)
        {
        }
        public override Type DataType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// The setter casts to T, so a value of another type throws, and so does null when T is a
        /// value type.
        /// </summary>
        public object Value { get { return _value; } set { _value = (T)value; } }

        public override Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable ResolveUalInstance(string dsdid)
        {
            return null;
        }
    }
}
