/*
 * Holds the catalogue of available functions. The parameterless constructor loads every
 * AvailableFunction element from an embedded XML resource and then builds the combined menu
 * tooltips; the other constructors only wrap the list they are given. Indexers look functions up
 * by position or by name (case-insensitive, first match or all matches), filter by return type or
 * group into new collections that share the same objects, and choose an overload by name, return
 * type and parameter types. Because the group filters share the function objects, the tooltips set
 * on a filtered collection land on the catalogue's own entries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
	public class AvailableFunctions
	{
		//Members
		private List<AvailableFunction> _functions;

		//------------------------------------------------------------------

		//Constructors
		public AvailableFunctions()
		{
			// The order matters. Tooltips are built from the loaded list, and _functions is still
			// null before PopulateFromXml runs, so reading Count first would throw.
			PopulateFromXml();
			InitMenuToolTipsDescriptions();
		}

		/// <summary>
		/// The filter indexers pass null here to get an empty list.
		/// </summary>
		public AvailableFunctions(params AvailableFunction[] functions)
		{
			if (functions == null)
			{
				_functions = new List<AvailableFunction>();
				return;
			}
			_functions = new List<AvailableFunction>(functions);
		}
		
		/// <summary>
		/// The List constructor throws ArgumentNullException when availableFunctions is null.
		/// </summary>
		public AvailableFunctions(IEnumerable<AvailableFunction> availableFunctions)
		{
			_functions = new List<AvailableFunction>(availableFunctions);
		}
		
		//------------------------------------------------------------------

		//Properties
		public int Count
		{
			get { return _functions.Count; }
		}

		//------------------------------------------------------------------

		//Methods
	    public void Sort()
        {
            // Sorts in place by name using string.CompareTo, which uses a culture-sensitive
            // comparison.
            _functions.Sort(CompareFunctions);
        }

	    /// <summary>
	    /// The lookup goes through the name indexer, so the check ignores case.
	    /// </summary>
	    public bool Exists(string name)
		{
			return this[name] != null;
		}

		private int CompareFunctions(AvailableFunction x, AvailableFunction y)
		{
			return x.Name.CompareTo(y.Name);
		}

		/// <summary>
		/// Null is ignored. The filter indexers use this to fill the collections they return.
		/// </summary>
		private void AddFunctionManualy(AvailableFunction functionToAdd)
		{
			if (functionToAdd == null)
			{
				return;
			}
			_functions.Add(functionToAdd);
		}

		private void PopulateFromXml()
        {
            if(_functions == null)
            {
                _functions = new List<AvailableFunction>();
            }
            Stream resourceStream = null;
            XmlReader reader = null;
            try
            {
                // The finally block closes the reader and the stream even when parsing throws.
                resourceStream = GetType().Assembly.GetManifestResourceStream(Resources.Localized.Misc.resx_functions);
                reader = XmlReader.Create(resourceStream);
                XDocument document = XDocument.Load(reader);
                // Only direct children of the root named AvailableFunction are read. If one
                // element fails to parse, the exception propagates and the functions added before
                // it remain in the list.
                foreach (XElement availableFunction in document.Root.Elements("AvailableFunction"))
                {
                    _functions.Add(new AvailableFunction(availableFunction));
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (resourceStream != null)
                {
                    resourceStream.Dispose();
                }
            }
        }

		/// <summary>
		/// Filters by group, then keys the result by name, so overloads collapse to the first one
		/// with that name.
		/// </summary>
		public SortedList<string, AvailableFunction> GetSortedFunctions(AvailableFunctionGroups functionGroup)
		{
			AvailableFunctions funcs = this[functionGroup];
			SortedList<string, AvailableFunction> result = new SortedList<string, AvailableFunction>();
			for (int i = 0; i < funcs.Count; i++)
			{
				if (!result.Keys.Contains(funcs[i].Name))
				{
					result.Add(funcs[i].Name, funcs[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Builds one tooltip per name within the group, and the second loop gives that same text
		/// to every overload of the name. A second overload turns the text into "2
		/// Options:\n\nA\n\nB". A third finds " Options:", parses the leading number before the
		/// first space, and produces "3 Options:\n\nA\n\nB\n\nC".
		/// </summary>
		private void InitMenuToolTipsDescriptions(AvailableFunctionGroups functionGroup)
		{
			AvailableFunctions funcs = this[functionGroup];
			Dictionary<string, string> data = new Dictionary<string, string>();
			for (int i = 0; i < funcs.Count; i++)
			{
				var iFunc = funcs[i];
				if (!data.ContainsKey(iFunc.Name))
				{
					data.Add(iFunc.Name, iFunc.DisplayAs(AvailableDisplay.ToolTipForm, -1));
				}
				else
				{
					string oldData = data[iFunc.Name];
					if (!oldData.Contains(" Options:"))
					{
						data[iFunc.Name] = "2 Options:\n\n" + oldData + "\n\n" + iFunc.DisplayAs(AvailableDisplay.ToolTipForm, -1);
					}
					else
					{
						int spaces = oldData.IndexOf(" ");
						int num = int.Parse(oldData.Substring(0, spaces)) + 1;
						data[iFunc.Name] = (num) + oldData.Remove(0, spaces) + "\n\n" + iFunc.DisplayAs(AvailableDisplay.ToolTipForm, -1);
					}
				}
			}
			for (int i = 0; i < funcs.Count; i++)
			{
				funcs[i].ToolTipDescription = data[funcs[i].Name];
			}
		}
		/// <summary>
		/// Functions whose group is not one of these five keep a null ToolTipDescription.
		/// </summary>
		public void InitMenuToolTipsDescriptions()
		{
			InitMenuToolTipsDescriptions(AvailableFunctionGroups.Textual);
			InitMenuToolTipsDescriptions(AvailableFunctionGroups.Mathematic);
			InitMenuToolTipsDescriptions(AvailableFunctionGroups.DateTime);
			InitMenuToolTipsDescriptions(AvailableFunctionGroups.Conditional);
			InitMenuToolTipsDescriptions(AvailableFunctionGroups.Misc);
		}

	    //Indexers
		public AvailableFunction this[int index]
		{
			get { return _functions[index]; }
		}

		/// <summary>
		/// Returns the first case-insensitive match, using the invariant culture, or null if there
		/// is none.
		/// </summary>
		public AvailableFunction this[string name]
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (_functions[i].Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
					{
						return _functions[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The result list is never null and is empty when nothing matches. When multi is false it
		/// holds at most one function.
		/// </summary>
		public List<AvailableFunction> this[string functionName, bool multi]
		{
			get
			{
				var result = new List<AvailableFunction>();
				for (int i = 0; i < Count; i++)
				{
					if (_functions[i].Name.Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
					{
						result.Add(_functions[i]);
						if (!multi)
						{
							break;
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Any returns this instance. Every other type keeps only functions whose ReturnType is
		/// exactly equal to it.
		/// </summary>
		public AvailableFunctions this[AvailableTypes type]
        {
            get
            {
                if (type == AvailableTypes.Any)
                {
                    return this;
                }
                AvailableFunctions result = new AvailableFunctions(null);
                for (int i = 0; i < Count; i++)
                {
                    if (_functions[i].ReturnType == type)
                    {
                        result.AddFunctionManualy(_functions[i]);
                    }
                }
                return result;
            }
        }

        public AvailableFunctions this[AvailableFunctionGroups functionGroup]
        {
            get
            {
                AvailableFunctions result = new AvailableFunctions(null);
                for (int i = 0; i < Count; i++)
                {
                    if (_functions[i].FunctionGroup == functionGroup)
                    {
                        result.AddFunctionManualy(_functions[i]);
                    }
                }
                return result;
            }
        }

		/// <summary>
		/// Finds the function overload matching the given name, return type and parameter types
		/// </summary>
		public AvailableFunction this[string functionName, AvailableTypes functionReturnType, FunctionParameters dummyParameters]
		{
			get
			{
				// When only one function has the name, it is returned without checking the return
				// type or the parameters.
				var funcs = this[functionName, true];
				if (funcs == null || funcs.Count == 0)
				{
					return null;
				}
				if (funcs.Count == 1)
				{
					return funcs[0];
				}
				AvailableFunctions functions = new AvailableFunctions(funcs);
				int itemIndex = 0;
				// Narrows the overloads to those with exactly the requested return type. If none
				// remain, the result is null.
				functions = functions[functionReturnType];
				if (functions == null || functions.Count == 0)
				{
					return null;
				}
				if (functions.Count == 1)
				{
					return functions[0];
				}
				// dummyParameters is read only when at least two overloads share both the name and
				// the return type, so it must be non-null by this point.
				for (int i = 0; i < functions.Count; i++)
				{
					AvailableFunction iFunc = functions[i];
					// An overload with null Parameters (an XML entry without AvailableParameters)
					// counts as having no parameters.
					if ((iFunc.Parameters == null ? 0 : iFunc.Parameters.Count) == dummyParameters.Count)
					{
						bool ok = true;
						for (int j = 0; j < dummyParameters.Count; j++)
						{
							// Parameter types are compared position by position and must be equal.
							// With zero parameters the loop never runs, so the overload matches.
							if (iFunc.Parameters[j].Type != dummyParameters[j].Type)
							{
								ok = false;
								break;
							}
						}
						if (ok)
						{
							itemIndex = i;
							return functions[i];
						}
					}
				}
				// itemIndex stays 0 when no overload matches, so the first overload with the right
				// return type is returned.
				return functions[itemIndex];
			}
		}
	}
}
