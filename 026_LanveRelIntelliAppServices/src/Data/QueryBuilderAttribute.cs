/*
 * A class-level attribute, once per class and inherited by subclasses, that names a query builder
 * type. The constructor rejects a null type, and the value is read-only afterwards.
 */
using System;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=true)]
    public class QueryBuilderAttribute: Attribute {
        public QueryBuilderAttribute(Type queryBuilderType) {
            PrismNullArgumentException.VerifyNotNull(queryBuilderType, "queryBuilderType");

            _queryBuilderType = queryBuilderType;
        }

        private Type _queryBuilderType;
        public Type QueryBuilderType {
            get {
                return this._queryBuilderType;
            }
        }
    }
}
