/*
 * Keeps per-key stacks of values that nested UAL definitions read while they are turned into
 * assignables. Callers push a value before evaluating a nested part and pop it afterwards, so
 * readers always see the innermost value. A key's stack is dropped once it is emptied, after which
 * Try readers return null or the default and Get readers throw KeyNotFoundException.
 * TryPushInstance pushes chosen properties of an obj, resolving "dim" to a dimension and "culture"
 * to a CultureInfo, and records what it pushed so that TryPopInstance pops exactly those. The data
 * source document given at construction stays fixed for the context's life.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using System;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using KeyNotFoundException = System.Collections.Generic.KeyNotFoundException;


namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    /// <summary>
    /// keeps stacks of values by key while ual definitions of a data source document are evaluated.
    /// </summary>
    public class UalContext
    {
        private const string Key_Measure = "measure";
        private const string Key_InputSlicer = "inputslicer";
        private const string Key_ExpectedUalType = "exut";
        private const string Key_ExpectedFilterType = "exfr";

        //used to keep track over evaluated properties, so it can gracefully roll back changes on context.
        private Dictionary<object, List<string>> _instanceContext = new Dictionary<object, List<string>>();
        /// <summary>
        /// A stack is never stored empty: Push creates it on demand and Pop removes it when the
        /// last value is taken.
        /// </summary>
        private Dictionary<string, Stack<object>> _context = new Dictionary<string,Stack<object>>();
        private DataSourceDocument _dsdoc;

        public UalContext(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            _dsdoc = dsdoc;
        }

        public DataSourceDocument DSD { get { return _dsdoc; } }

        /// <summary>
        /// Resolves the dimension an obj refers to. A non-empty name under propertyname is looked
        /// up in the data source. With no name, the dimension already on the context's "dim" stack
        /// is reused as is, so nested definitions inherit their parent's dimension. Failing both,
        /// the "id" property is used as the name, and a missing id throws
        /// DimensionNotFoundException.
        /// </summary>
        private IDimension ValidateDimensionality(obj input, string propertyname)
        {
            IDimension dim = null;
            string dimname = input[propertyname] as string;

            if (string.IsNullOrEmpty(dimname) && !this.TryGet<IDimension>("dim", out dim))
            {
                dimname = input["id"] as string;//fallback in case this is not a two way properties of dim/level

                if (dimname == null)
                {
                    throw new DimensionNotFoundException("ual definition must have dim property");
                }
            }

            if (dim == null)//resolve with level if available
            {
                string level = input["level"] as string;
                leveltypes ltype = leveltypes.undefined;

                // Without a "level" property, a name of the form name//level is split. For
                // example, "[Date]//years" gives dimension "[Date]" and level "years". The
                // separator must not start the name, and at least two characters must follow it.
                if (string.IsNullOrEmpty(level))//no level property, check if format exists type:level (ual compliant)
                {

                    int indofsep = dimname.IndexOf("//");

                    if (indofsep > 0 && indofsep < dimname.Length - 3)
                    {
                        level = dimname.Substring(indofsep + 2);
                        dimname = dimname.Substring(0, indofsep);
                    }
                }


                // Level names parse ignoring case, and an unparseable level throws. No level
                // leaves undefined, which ToUal turns into Undetermined for the lookup.
                if (!string.IsNullOrEmpty(level) && !Enum.TryParse<leveltypes>(level, true, out ltype))
                {
                    throw new ArgumentException(string.Format("the level, '{0}', is unsupported", level));
                }

                dim = this._dsdoc.GetDimension(dimname, ltype.ToUal());

                if (dim == null)
                {
                    throw new DimensionNotFoundException(string.Format("the dimension, {0}, was not found.", dimname));
                }
            }

            return dim;

        }

        private CultureInfo ValidateCulture(obj input, string propertyname)
        {

            // The raw property value is handed to CultureCache.GetAny as it is.
            return CultureCache.GetAny(input[propertyname]);
        }


        /// <summary>
        /// Returns the key's stack if it exists. For a missing key it throws when exception is set,
        /// creates and stores an empty stack when create is set, and otherwise returns null.
        /// </summary>
        private Stack<object> GetStack(string key, bool create, bool exception)
        {
            Stack<object> stack = null;

            if (_context.TryGetValue(key, out stack))
            {
                return stack;
            }

            if (exception)
            {
                throw new KeyNotFoundException(string.Format("The key, {0}, was not found in context", key));
            }

            if (create)
            {
                stack = new Stack<object>();
                _context[key] = stack;
            }

            return stack;
        }

        /// <summary>
        /// The Try readers peek without popping and return unknown or null when the key has no
        /// stack. The enum readers cast the top value directly, so a value of another type on that
        /// stack throws.
        /// </summary>
        public filtertypes TryGetExpectedFilterType()
        {
            filtertypes ft = filtertypes.unknown;
            Stack<object> stack = GetStack(Key_ExpectedFilterType, false, false);


            if (stack != null)
                ft = (filtertypes)stack.Peek();

            return ft;
        }

        public types TryGetExpectedUalType()
        {
            types t = types.unknown;
            Stack<object> stack = GetStack(Key_ExpectedUalType, false, false);


            if (stack != null)
                t = (types)stack.Peek();

            return t;
        }

        public IDimension TryGetDimension()
        {
            IDimension d = null;
            Stack<object> stack = GetStack("dim", false, false);


            // A value of another type on "dim" reads as null rather than throwing.
            if (stack != null)
                d = stack.Peek() as IDimension;

            return d;
        }

        public IMember TryGetMeasure()
        {
            IMember d = null;
            Stack<object> stack = GetStack(Key_Measure, false, false);


            if (stack != null)
                d = stack.Peek() as IMember;

            return d;
        }

        public ISlicer TryGetInputSlicer()
        {
            ISlicer sl = null;
            Stack<object> stack = GetStack(Key_InputSlicer, false, false);


            if (stack != null)
                sl = stack.Peek() as ISlicer;
            
            return sl;
        }
        
        public object TryGet(string key)
        {
            object obj = null;
            Stack<object> stack = GetStack(key, false, false);

            if(stack != null)
            {
                obj = stack.Peek();
            }


            return obj;
        }

        /// <summary>
        /// Unlike the bool overloads, this cannot tell a missing key from a stored default; any top
        /// value that is not a T reads as default(T).
        /// </summary>
        public T TryGet<T>(string key)
        {
            T ovsl;
            ovsl = default(T);

            object obj = TryGet(key);

            if(obj != null && obj is T)
            {
                ovsl = (T)obj;
            }

            return ovsl;
        }
        /// <summary>
        /// Returns false both when the key is absent and when its top value is null.
        /// </summary>
        public bool TryGet(string key, out object value)
        {
            value = null;
            Stack<object> stack = GetStack(key, false,false);
            if (stack != null)
            {
                value = stack.Peek();
            }

            return value != null;
        } 

        /// <summary>
        /// Returns false, with value left at default, when the top value is missing, null or not a
        /// T.
        /// </summary>
        public bool TryGet<T>(string key, out T value)
        {
            value = default(T);
            object obj;
            if(!TryGet(key, out obj))
            {
                return false;
            }

            if(!(obj is T))
            {
                return false;
            }

            value = (T)obj;
            return true;
        }


        /// <summary>
        /// Peeks the top value and throws KeyNotFoundException when the key has no stack.
        /// </summary>
        public object Get(string key)
        {
            return GetStack(key,false,true).Peek();
        }

        public types GetExpectedUalType()
        {
            return this.Get<types>(Key_ExpectedUalType);
        }

        public filtertypes GetExpectedFilterType()
        {
            return this.Get<filtertypes>(Key_ExpectedFilterType);
        }

        public ISlicer GetInputSlicer()
        {
            return this.Get<ISlicer>(Key_InputSlicer);
        }

        public IMember GetMeasure()
        {
            return this.Get<IMember>(Key_Measure);
        }

        public IDimension GetDimension()
        {
            return this.Get<IDimension>("dim");
        }

        /// <summary>
        /// The top value is cast directly, so a value of another type throws InvalidCastException.
        /// </summary>
        public T Get<T>(string key)
        {
            return (T)this.Get(key);
        }

        /// <summary>
        /// Pushes the named properties of instance in order and records the names it pushed. An
        /// instance that is already recorded throws, so it must be popped with TryPopInstance
        /// before it can be pushed again. A property whose resolved value is null is skipped and
        /// not recorded, which keeps the later pop balanced.
        /// </summary>
        public void TryPushInstance(obj instance, params string[] properties)
        {
            if(_instanceContext.ContainsKey(instance))
            {
                throw new ArgumentException("a potential circular reference has occured, item cannot be pushed twice to the ual context.");
            }

            object lastobj = null;
            List<string> lstpushed = new List<string>();
            foreach (string prop in properties)
            {
                // dim and culture are resolved rather than copied, and ValidateDimensionality
                // throws when no dimension can be found.
                if (prop.Equals("dim"))//dim
                {
                    lastobj = ValidateDimensionality(instance, prop);
                }
                else if (prop.Equals("culture"))//culture
                {
                    lastobj = ValidateCulture(instance, prop);
                }
                else
                {
                    lastobj = instance[prop];
                }

                if (lastobj == null)
                    continue;

                Push(prop, lastobj);
                lstpushed.Add(prop);

            }

            _instanceContext.Add(instance, lstpushed);
        }


        public void PushExpectedUalType(types t)
        {
            Push(Key_ExpectedUalType, t);
        }

        public void PushExpectedFilterType(filtertypes t)
        {
            Push(Key_ExpectedFilterType, t);
        }

        public void PushMeasure(IMember m)
        {
            Push(Key_Measure, m);
        }

        public void PushDimension(IDimension d)
        {
            Push("dim", d);
        }

        public void Push<T>(string key, T value)
        {
            Push(key, (object)value);
        }

        public void Push(string key, object value)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            // The stack for key is created on its first push.
            GetStack(key, true, false).Push(value);
        }

        public void PushInputSlicer(ISlicer inputslicer)
        {
            Push(Key_InputSlicer, inputslicer);
        }

        public void PopExpectedFilterType()
        {
            Pop(Key_ExpectedFilterType);
        }
        public void PopExpectedUalType()
        {
            Pop(Key_ExpectedUalType);
        }

        public void PopDimension()
        {
            Pop("dim");
        }

        public void PopMeasure()
        {
            Pop(Key_Measure);
        }

        public void PopInputSlicer()
        {
            Pop(Key_InputSlicer);
        }

        /// <summary>
        /// Pops one value for each property that TryPushInstance recorded for this instance, then
        /// forgets the instance. An unknown instance is ignored.
        /// </summary>
        public void TryPopInstance(object instance)
        {
            List<string> lstprops;

            if (_instanceContext.TryGetValue(instance, out lstprops))
            {
                foreach (string prop in lstprops)
                {
                    Pop(prop);
                }
                _instanceContext.Remove(instance);
            }

        }

        /// <summary>
        /// Returns null for a key with no stack. When the last value is popped the key is dropped,
        /// so Get then throws for it.
        /// </summary>
        public object Pop(string key)
        {
            Stack<object> stack = GetStack(key, false, false);

            if (stack == null)
            {
                return null;
            }

            object value = stack.Pop();

            // when the stack is empty, remove the key from the context.
            if(stack.Count == 0)
            {
                _context.Remove(key);
            }

            return value;
        }

        public T Pop<T>(string key)
        {
            // The popped value is cast directly to T.
            return (T)Pop(key);
        }
    }
}
