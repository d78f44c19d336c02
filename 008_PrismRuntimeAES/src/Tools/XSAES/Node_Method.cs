/*
 * Wraps one method of a target object as a node. When more of the path remains, CanDo parses
 * data.Current as argument text and checks it against the method's parameters. Do invokes the
 * method on the target and appends "Name = result" to the result message.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Tools.XSAES
{
    public class Node_Method : Node
    {
        private object _o;
        private object[] _args;
        private MethodInfo _method;

        public Node_Method(Host.Environment env, object o, MethodInfo method)
            :
            base(env, method.Name)
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");
            PrismNullArgumentException.VerifyNotNull(method, "method");

            _o = o;
            _method = method;
        }

        public override List<Node> GetAll()
        {
            return new List<Node>(0);
        }

        protected override void CanDo(Data data)
        {
            if (data.HasMore)
            {
                // _args is kept in a field because Do, which runs after CanDo on the same node,
                // passes it to Invoke.
                _args = GetArgs(data.Current);

                if (VerifyArgs(_method.GetParameters(), _args, data) == true)
                {
                    return;
                }
            }
            else
            {
                // With no more path, _args keeps its earlier value, which is null for a new node.
                // Invoke treats null as no arguments, so only parameterless methods succeed.
                return;
            }

            // This runs only when VerifyArgs failed, so an argument list that does not match terminates
            // with a not-found message and Do never runs.
            data.Terminated = true;
            data.ResultMsg.Append("Method named ");
            data.ResultMsg.Append(data.Current);
            data.ResultMsg.Append(" Cannot be found @ ");
            data.ResultMsg.Append(Name);
        }

        protected override void Do(Data data)
        {
            data.ResultMsg.Append(Name);
            data.ResultMsg.Append(" = ");

            object value = _method.Invoke(_o, _args);

            if (value == null)
            {
                // A null return, including the return of a void method, is shown as the text null.
                value = "null";
            }

            data.ResultMsg.Append(value.ToString());
        }
    }
}
