/*
 * Wraps one property of a target object as a node. CanDo chooses a set when more of the path
 * remains, parsing that text as arguments for the setter, and chooses a get otherwise. Do then
 * either appends "Name = value" to the result message or calls the setter with the parsed
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Tools.XSAES
{
    public class Node_Property : Node
    {
        private object _o;
        private bool _get;
        private bool _set;
        private object[] _args;
        private PropertyInfo _property;

        public Node_Property(Host.Environment env, object o, PropertyInfo property)
            :
            base(env, property.Name)
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");
            PrismNullArgumentException.VerifyNotNull(property, "property");

            _o = o;
            _property = property;
        }

        public override List<Node> GetAll()
        {
            return new List<Node>(0);
        }

        protected override void CanDo(Data data)
        {
            if (data.HasMore)
            {
                _set = true;
                _args = GetArgs(data.Current);

                // GetSetMethod returns null when there is no public setter, and Process catches
                // the resulting NullReferenceException. A plain property's setter takes one value,
                // so the text must be a single pair, such as "int;5" for an int property.
                if (VerifyArgs(_property.GetSetMethod().GetParameters(), _args, data) == true)
                {
                    return;
                }
            }
            else
            {
                _get = true;
                return;
            }

            // As in Node_Method, a set whose arguments do not check out terminates here, so only
            // gets and valid sets reach Do.
            data.Terminated = true;
            data.ResultMsg.Append("Property named ");
            data.ResultMsg.Append(data.Current);
            data.ResultMsg.Append(" Cannot be found @ ");
            data.ResultMsg.Append(Name);
        }

        protected override void Do(Data data)
        {
            if (_get)
            {
                data.ResultMsg.Append(Name);
                data.ResultMsg.Append(" = ");

                object value = _property.GetGetMethod().Invoke(_o, null);

                if (value == null)
                {
                    value = "null";
                }

                data.ResultMsg.Append(value.ToString());
            }
            else if (_set)
            {
                // A successful set appends nothing to the result message.
                _property.GetSetMethod().Invoke(_o, _args);
            }
        }
    }
}
