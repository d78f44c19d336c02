/*
 * Base class for the nodes of a walker that reaches into live objects by reflection, following a
 * path held in a Data object. Process drives each node: it asks data.InvokeEnteredTo first, then
 * runs CanDo to check the request, and runs Do only if CanDo did not set Terminated. Process turns
 * any exception into a Terminated result with a message. Subclasses convert argument text into
 * typed values with GetArgs and GetValue, and check those values against reflected parameters with
 * VerifyArgs before invoking anything. GetAll lists the child nodes reachable from a node.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Tools.XSAES
{
    public abstract class Node
    {
        private string _name;
        private Host.Environment _env;

        protected Node(Host.Environment env, string name)
        {
            // Both checks run before any field is set, so a constructed node always has an
            // environment and a non-empty name.
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(env, "env");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");

            _env = env;
            _name = name;
        }

        protected object[] GetArgs(string args)
        {
            // Arguments are type;value pairs separated by semicolons. For example,
            // "int;5;string;abc" splits into four parts and gives { 5, "abc" }. An empty string
            // splits into one empty part, passes the check because its length is 0, and yields an
            // empty array.
            string[] arr = args.Split(';');

            // must always have argument and value
            if (args.Length > 0 && (arr.Length % 2) == 1)
            {
                throw new InvalidArgsException("Invalid Arguments for " + Name + " (" + args + ")");
            }

            object[] list = new object[arr.Length / 2];

            // Slot i/2 is filled from parts i and i+1, so each pair becomes one value in order.
            for (int i = 0; i < (arr.Length - 1); i += 2)
            {
                list[i / 2] = GetValue(arr[i], arr[i + 1]);
            }

            return list;
        }

        /// <summary>
        /// Maps a type word to a parsed value. Type words are matched exactly and case-sensitively,
        /// and an unknown word falls through to the final throw.
        /// </summary>
        protected object GetValue(string type, string value)
        {
            if (type == "string")
            {
                return value;
            }
            else if (type == "size")
            {
                // Size text is "X,Y"; for example, "3,4" gives Size(3,4). Each half goes through
                // the int branch, and a failure there is rethrown with a message naming the width
                // or the height.
                string[] v = value.Split(',');

                if (v.Length != 2)
                {
                    throw new InvalidArgsException("Size type must be followed by 'X,Y' (got " + value + ")");
                }

                int x = 0;
                int y = 0;

                try
                {
                    x = (int)GetValue("int", v[0]);
                }
                catch (Exception)
                {
                    throw new InvalidArgsException("Width value for Size is invalid' (got " + v[0] + ")");
                }

                try
                {
                    y = (int)GetValue("int", v[1]);
                }
                catch (Exception)
                {
                    throw new InvalidArgsException("Height value for Size is invalid' (got " + v[1] + ")");
                }

                return new Size(x, y);

            }
            else if (type == "pt")
            {
                // Points follow the same X,Y rule as sizes, with messages naming X or Y.
                string[] v = value.Split(',');

                if (v.Length != 2)
                {
                    throw new InvalidArgsException("Point type must be followed by 'X,Y' (got " + value + ")");
                }

                int x = 0;
                int y = 0;

                try
                {
                    x = (int)GetValue("int", v[0]);
                }
                catch (Exception)
                {
                    throw new InvalidArgsException("X value for Point is invalid' (got " + v[0] + ")");
                }

                try
                {
                    y = (int)GetValue("int", v[1]);
                }
                catch (Exception)
                {
                    throw new InvalidArgsException("Y value for Point is invalid' (got " + v[1] + ")");
                }

                return new Point(x, y);

            }

            else if (type == "double")
            {
                double x = 0;

                // These TryParse overloads use the current culture, so decimal separators follow
                // it. For short and byte, text that is out of range also fails and throws here.
                if (double.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Double value is invalid (" + value + ")");
                }

                return x;
            }

            else if (type == "float")
            {
                float x = 0;

                if (float.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Float value is invalid (" + value + ")");
                }

                return x;
            }

            else if (type == "long")
            {
                long x = 0;

                if (long.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Long value is invalid (" + value + ")");
                }

                return x;
            }

            else if (type == "int")
            {
                int x = 0;

                if (int.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Int value is invalid (" + value + ")");
                }

                return x;
            }

            else if (type == "short")
            {
                short x = 0;

                if (short.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Short value is invalid (" + value + ")");
                }

                return x;
            }

            else if (type == "byte")
            {
                byte x = 0;

                if (byte.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Byte value is invalid (" + value + ")");
                }

                return x;
            }

            else if (type == "bool")
            {
                bool x = false;

                // bool.TryParse accepts "true" or "false" in any letter case.
                if (bool.TryParse(value, out x) == false)
                {
                    throw new InvalidArgsException("Boolean value is invalid (" + value + ")");
                }

                return x;
            }


            throw new InvalidArgsException("Unrecognized Type (" + type + ")");
        }

        protected bool VerifyArgs(ParameterInfo[] prms, object[] args, Data result)
        {
            // Both the count and, position by position, the exact runtime type of each parsed
            // value must equal the parameter types. An int value therefore does not match a long
            // or object parameter. On a mismatch this sets Terminated, writes the reason and
            // returns false.
            if (prms.Length != args.Length)
            {
                result.Terminated = true;
                result.ResultMsg.Append("Invalid Arguments to ");
                result.ResultMsg.Append(Name);
                result.ResultMsg.Append(" (");
                result.ResultMsg.Append(result.Current);
                result.ResultMsg.Append(")");

                return false;
            }

            for (int i = 0; i < args.Length; ++i)
            {
                if (prms[i].ParameterType != args[i].GetType())
                {
                    result.Terminated = true;
                    result.ResultMsg.Append("Invalid Arguments to ");
                    result.ResultMsg.Append(Name);
                    result.ResultMsg.Append(" (expecting ");
                    result.ResultMsg.Append(prms[i].ParameterType.ToString());
                    result.ResultMsg.Append(" got ");
                    result.ResultMsg.Append(args[i].GetType());
                    result.ResultMsg.Append(")");

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// All Nodes Helpers may override Can Do
        /// </summary>
        /// <param name="result"></param>
        protected abstract void CanDo(Data result);

        /// <summary>
        /// All Nodes Helpers MUST override Do
        /// </summary>
        /// <param name="result"></param>
        protected abstract void Do(Data result);

        #region Public

        public string Name
        {
            get { return _name; }
        }

        public Host.Environment Environment
        {
            get { return _env; }
        }

        internal void Process(Data data)
        {
            // Exceptions from CanDo or Do are caught here, including InvalidArgsException from
            // GetArgs and errors raised by invoked members. Only the generic text and the node
            // name are appended, not the exception's message.
            try
            {
                // When InvokeEnteredTo returns false, neither CanDo nor Do runs.
                if (data.InvokeEnteredTo(this))
                {
                    CanDo(data);

                    if (data.Terminated == false)
                    {
                        Do(data);
                    }
                }
            }
            catch (Exception)
            {
                data.Terminated = true;
                data.ResultMsg.Append("An Unexpected Error had occured while executing ");
                data.ResultMsg.Append(Name);
            }
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Get all the nodes for this node
        /// </summary>
        /// <returns></returns>
        public abstract List<Node> GetAll();

        #endregion
    }
}
