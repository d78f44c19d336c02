using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.ObjectModel
{
    /// <summary>
    /// Forms that take the names of the changed properties as a list of arguments (used by the
    /// view models of LanveRel.InformationSharing, e.g. <c>UpdateOnChangeAndRaise(ref _f, value, "A", "B")</c>).
    /// </summary>
    public abstract partial class BindableObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, params string[] dpNames)
        {
            return UpdateOnChangeAndRaise(ref field, value, (IEnumerable<string>)dpNames);
        }

        /// <summary>
        /// The names are those of the properties the lambdas read (<c>() => Title</c>).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, params Expression<Func<object>>[] properties)
        {
            return UpdateOnChangeAndRaise(ref field, value, properties.Select(p => Tools.Properties.GetPropertyName(p)).ToList());
        }

        /// <summary>
        /// The name is that of the member the lambda's body reads (<c>u => this.IsShowingSets</c>).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, Expression<Func<object, object>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            return UpdateOnChangeAndRaise(ref field, value, ((MemberExpression)body).Member.Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            RaisePropertiesChanged((IEnumerable<string>)propertyNames);
        }
    }
}
