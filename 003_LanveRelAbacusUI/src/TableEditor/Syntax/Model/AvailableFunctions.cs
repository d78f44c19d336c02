/*
 * Holds the catalogue of expression functions for the table editor and answers lookups over it by
 * name, return type, group and overload signature. The parameterless constructor loads every
 * AvailableFunction element from an embedded XML resource and drops CurrentDate, CurrentTime and
 * CurrentTimestamp. It then computes menu tooltip text per group, merging overloads that share a
 * name. Other constructors wrap a supplied list or subtract names from the full catalogue. The
 * type and group indexers return new AvailableFunctions instances that share the same
 * AvailableFunction objects, so tooltip text set through a filtered view lands on the functions in
 * the main list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Linq;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    /// <summary>
    /// Represent a pre-defined or custom function.
    /// Including parameters and other functions-related.
    /// </summary>
    public class AvailableFunctions
    {
        /// <summary>
        /// Kept in load order until Sort is called; name lookups return the first match in this
        /// order.
        /// </summary>
        private List<AvailableFunction> _functions;

        /// <summary>
        /// Initialize a new object. 
        /// </summary>
        public AvailableFunctions()
        {
            // Tooltips are computed after loading, so each group sees all of its overloads.
            // Functions whose group is not among the six listed in InitMenuToolTipsDescriptions
            // keep a null ToolTipDescription.
            PopulateFromXml();
            InitMenuToolTipsDescriptions();
        }

        /// <summary>
        /// Initialize a new object. 
        /// </summary>
        public AvailableFunctions(List<string> discardFunctionNames, bool dummy) : this()
        {
            // Each name is applied to the catalogue already built by the chained parameterless
            // constructor, so tooltip text exists before removal.
            foreach (string name in discardFunctionNames)
            {
                // Every overload matching the name (case-insensitive) is removed.
                _functions.RemoveAll(f => f.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            }

            
        }

        /// <summary>
        /// Initialize a new object. 
        /// </summary>
        public AvailableFunctions(params AvailableFunction[] functions)
        {
            // A null array, as the filtering indexers pass with new AvailableFunctions(null),
            // yields an empty list; this path loads no XML and computes no tooltips.
            if (functions == null)
                _functions = new List<AvailableFunction>();
            else
                _functions = new List<AvailableFunction>(functions);
        }

        public AvailableFunctions(IEnumerable<AvailableFunction> availableFunctions)
        {
            // Copies the sequence into a new list; the AvailableFunction objects themselves are
            // shared between both lists.
            _functions = new List<AvailableFunction>(availableFunctions);
        }
        public int Count
        {
            get
            {
                return _functions.Count;
            }
        }

        /// <summary>
        /// Reorders in place by Name, which changes which overload the name lookups find first.
        /// </summary>
        public void Sort()
        {
            _functions.Sort(CompareFunctions);
        }

        /// <summary>
        /// True when any function matches the name ignoring case, since it goes through the string
        /// indexer.
        /// </summary>
        public bool Exists(string name)
        {
            return this[name] != null;
        }

        /// <summary>
        /// Uses string.CompareTo, which compares by the current culture.
        /// </summary>
        private int CompareFunctions(AvailableFunction x, AvailableFunction y)
        {
            return x.Name.CompareTo(y.Name);
        }

        /// <summary>
        /// Ignores null, so filtered collections never hold null entries.
        /// </summary>
        private void AddFunctionManualy(AvailableFunction functionToAdd)
        {
            if (functionToAdd == null)
                return;
            _functions.Add(functionToAdd);
        }

        /// <summary>
        /// Reads the embedded resource whose name is given by the localized Misc.resx_functions
        /// string. The reader and stream are closed in finally even when parsing fails, and the
        /// exception still propagates.
        /// </summary>
        private void PopulateFromXml()
        {
            if (_functions == null)
                _functions = new List<AvailableFunction>();

            Stream strm = null;
            System.Xml.XmlReader r = null;
            try
            {
                strm = this.GetType().Assembly.GetManifestResourceStream(LanveRel.Abacus.UI.Resources.Localized.Misc.resx_functions);
                r = System.Xml.XmlReader.Create(strm);
                XDocument document = XDocument.Load(r);

                //Generic Functions
                foreach (XElement functionXml in document.Root.Elements("AvailableFunction"))
                {
                    _functions.Add(new AvailableFunction(functionXml));
                }

                // These names are removed right after loading, so they never appear in the
                // lookups, menus or tooltips of a catalogue built from XML.
                string[] toRemove = { "CurrentDate", "CurrentTime", "CurrentTimestamp" };
                _functions.RemoveAll(f => toRemove.Any(fn => fn == f.Name));

            }
            finally
            {
                if (r != null)
                    r.Close();
                if(strm != null)
                    strm.Dispose();
            }
        }

        #region Sorted Functions
        /// <summary>
        /// Keyed by name, so only the first overload of each name in list order is kept; SortedList
        /// orders the keys with the default string comparer.
        /// </summary>
        public SortedList<string, AvailableFunction> GetSortedFunctions(AvailableFunctionGroups functionGroup)
        {
            AvailableFunctions funcs = this[functionGroup];
            SortedList<string, AvailableFunction> sortedFuncs = new SortedList<string, AvailableFunction>();
            for (int i = 0; i < funcs.Count; i++)
            {
                AvailableFunction func = funcs[i];
                if (!sortedFuncs.Keys.Contains(func.Name))
                    sortedFuncs.Add(func.Name, func);
            }
            return sortedFuncs;
        }

        /// <summary>
        /// Builds one tooltip per distinct name within the group. The first overload contributes
        /// its ToolTipForm text; the second turns the entry into "2 Options:" followed by both
        /// forms; each later overload raises the count and appends its form. For three overloads A,
        /// B and C the text is "3 Options:\n\nA\n\nB\n\nC". Names are compared case-sensitively
        /// here.
        /// </summary>
        private void InitMenuToolTipsDescriptions(AvailableFunctionGroups functionGroup)
        {
            AvailableFunctions funcs = this[functionGroup];
            Dictionary<string, string> descriptions = new Dictionary<string, string>();
            for (int i = 0; i < funcs.Count; i++)
            {
                AvailableFunction func = funcs[i];
                if (!descriptions.ContainsKey(func.Name))
                    descriptions.Add(func.Name, func.DisplayAs(AvailableDisplay.ToolTipForm, -1));
                else
                {
                    string currentToolTip = descriptions[func.Name];
                    if (!currentToolTip.Contains(" Options:"))
                    {
                        descriptions[func.Name] =
                            "2 Options:" + "\n\n" +
                            currentToolTip + "\n\n" +
                            func.DisplayAs(AvailableDisplay.ToolTipForm, -1);
                    }
                    else
                    {
                        // The count is read from the characters before the first space, which is
                        // where the merged prefix puts it; for "2 Options:..." spaceIndex is 1 and
                        // val becomes 3.
                        int spaceIndex = currentToolTip.IndexOf(" ");
                        int val = int.Parse(currentToolTip.Substring(0, spaceIndex));
                        descriptions[func.Name] =
                            (++val).ToString() +
                            currentToolTip.Remove(0, spaceIndex) + "\n\n" +
                            func.DisplayAs(AvailableDisplay.ToolTipForm, -1);
                    }
                }
            }
            // Assigns in a second pass, after all merging, so that the first overload of a name
            // also gets the final merged text.
            for (int i = 0; i < funcs.Count; i++)
                funcs[i].ToolTipDescription = descriptions[funcs[i].Name];
        }

        /// <summary>
        /// Each group is processed separately, so functions with the same name in different groups
        /// are merged only within their own group.
        /// </summary>
        public void InitMenuToolTipsDescriptions()
        {
            InitMenuToolTipsDescriptions(AvailableFunctionGroups.Textual);
            InitMenuToolTipsDescriptions(AvailableFunctionGroups.Mathematic);
            InitMenuToolTipsDescriptions(AvailableFunctionGroups.DateTime);
            InitMenuToolTipsDescriptions(AvailableFunctionGroups.Conditional);
            InitMenuToolTipsDescriptions(AvailableFunctionGroups.Web);
            InitMenuToolTipsDescriptions(AvailableFunctionGroups.Misc);
        }
        #endregion

        public AvailableFunction this[int index]
        {
            get { return _functions[index]; }
        }

        /// <summary>
        /// Returns the first match in list order, compared ignoring case with the invariant
        /// culture, or null when there is none.
        /// </summary>
        public AvailableFunction this[string name]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                    if (_functions[i].Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                        return _functions[i];
                return null;
            }
        }

        /// <summary>
        /// With multi false the list holds at most the first match. An absent name yields an empty
        /// list, never null.
        /// </summary>
        public List<AvailableFunction> this[string functionName, bool multi]
        {
            get
            {
                List<AvailableFunction> funcs = new List<AvailableFunction>();
                for (int i = 0; i < Count; i++)
                {
                    if (_functions[i].Name.Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        funcs.Add(_functions[i]);
                        if (!multi)
                            break;
                    }
                }
                return funcs;
            }
        }

        /// <summary>
        /// Any returns this same instance, not a copy. Any other type returns a new collection of
        /// the functions whose ReturnType equals it exactly, with no bit-flag overlap as Tools.IsIn
        /// would test.
        /// </summary>
        public AvailableFunctions this[AvailableTypes type]
        {
            get
            {
                if (type == AvailableTypes.Any)
                    return this;
                AvailableFunctions functions = new AvailableFunctions(null);
                for (int i = 0; i < Count; i++)
                {
                    if (_functions[i].ReturnType == type)
                        functions.AddFunctionManualy(_functions[i]);
                }
                return functions;
            }
        }

        /// <summary>
        /// Always returns a new collection, possibly empty, that shares the function objects.
        /// </summary>
        public AvailableFunctions this[AvailableFunctionGroups functionGroup]
        {
            get
            {
                AvailableFunctions functions = new AvailableFunctions(null);
                for (int i = 0; i < Count; i++)
                {
                    if (_functions[i].FunctionGroup == functionGroup)
                        functions.AddFunctionManualy(_functions[i]);
                }
                return functions;
            }
        }

        /// <summary>
        /// This is the last part of finding the desired overlaoded function.
        /// Some of the functions maybe already classified, but this one will do the classification.
        /// </summary>
        public AvailableFunction this[string functionName, AvailableTypes functionReturnType, FunctionParameters dummyParameters]
        {
            // Resolves an overload by name, then by exact return type (Any keeps all), then by
            // matching the parameter count and each parameter type in order. If no signature
            // matches, it returns the first candidate of that return type. A single name match is
            // returned without any further checks. For example, Fn(int) and Fn(string), both
            // returning string and asked with one string parameter, pass the type filter, and
            // Fn(string) wins on the parameter check. dummyParameters must be non-null once more
            // than one candidate remains.
            get
            {
                List<AvailableFunction> functions = this[functionName, true];
                if (functions == null || functions.Count == 0)
                    return null;
                if (functions.Count == 1)
                    return functions[0];
                AvailableFunctions functionsList = new AvailableFunctions(functions);
                functionsList = functionsList[functionReturnType];
                if (functionsList == null || functionsList.Count == 0)
                    return null;
                if (functionsList.Count == 1)
                    return functionsList[0];

                for (int i = 0; i < functionsList.Count; i++)
                {
                    AvailableFunction func = functionsList[i];
                    // For a function with no parameter element, Parameters is null and counts as
                    // having no parameters.
                    if ((func.Parameters == null ? 0 : func.Parameters.Count) == dummyParameters.Count)
                    {
                        bool allMatch = true;
                        for (int j = 0; j < dummyParameters.Count; j++)
                        {
                            if (func.Parameters[j].Type != dummyParameters[j].Type)
                            {
                                allMatch = false;
                                break;
                            }
                        }
                        if (allMatch)
                            return func;
                    }
                }
                return functionsList[0];
            }
        }
    }
}
