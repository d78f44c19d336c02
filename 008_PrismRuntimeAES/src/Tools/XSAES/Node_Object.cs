/*
 * Wraps an object as a node that sends the current path segment to one of the object's public
 * properties or methods. CanDo looks the name up and records which kind of member was found. Do
 * builds a Node_Property or Node_Method for that member and hands the same data to that node's
 * Process.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Tools.XSAES
{
    public class Node_Object : Node
    {
        private bool _executeMethod;
        private bool _executeProperty;
        private object _o;

        public Node_Object(Host.Environment env, object o)
            :
            base(env, o.GetType().Name)
        {
            _o = o;
        }

        public override List<Node> GetAll()
        {
            // GetMethods returns public methods only, and these include property accessors such as
            // get_ and set_ methods. Those accessors therefore appear both as methods and through
            // the property list.
            MethodInfo[] methodInfo = _o.GetType().GetMethods();
            PropertyInfo[] propInfo = _o.GetType().GetProperties();

            List<Node> nodes = new List<Node>(methodInfo.Length + propInfo.Length);

            for (int i = 0; i < methodInfo.Length; ++i)
            {
                if (methodInfo[i].IsConstructor == false && methodInfo[i].IsPublic)
                {
                    nodes.Add(new Node_Method(Environment, _o, methodInfo[i]));
                }
            }

            for (int i = 0; i < propInfo.Length; ++i)
            {
                nodes.Add(new Node_Property(Environment, _o, propInfo[i]));
            }

            return nodes;
        }

        protected override void CanDo(Data data)
        {
            // A property match takes priority over a method match. GetProperty and GetMethod throw
            // AmbiguousMatchException for an overloaded name; Process catches that and reports the
            // generic error.
            if (_o.GetType().GetProperty(data.Current) != null)
            {
                _executeProperty = true;
            }
            else if (_o.GetType().GetMethod(data.Current) != null)
            {
                _executeMethod = true;
            }
            else
            {
                data.Terminated = true;
                data.ResultMsg.Append("Method/Property named ");
                data.ResultMsg.Append(data.Current);
                data.ResultMsg.Append(" Cannot be found @ ");
                data.ResultMsg.Append(Name);
            }
        }

        protected override void Do(Data data)
        {
            if (_executeProperty)
            {
                // The created node processes the remaining path.
                new Node_Property(Environment, _o, _o.GetType().GetProperty(data.Current)).Process(data);
            }
            else if (_executeMethod)
            {
                new Node_Method(Environment, _o, _o.GetType().GetMethod(data.Current)).Process(data);
            }
        }
    }
}
