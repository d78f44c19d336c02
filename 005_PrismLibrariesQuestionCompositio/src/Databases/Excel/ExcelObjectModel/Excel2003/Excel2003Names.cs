/*
 * Wraps a SpreadsheetGear names collection as INames, keeping only the names that refer to cell
 * ranges. The constructor fixes that selection in a list, for positional access, and a dictionary,
 * for lookup by name. Count and both indexers read this snapshot and return a new Excel2003Name
 * each time, while Add writes to the underlying collection.
 */
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
using System;
using System.Collections.Generic;
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003
{
    public class Excel2003Names : INames
    {
        private SpreadsheetGear.INames spgNames;
        private List<SpreadsheetGear.IName> names;
        private Dictionary<string, SpreadsheetGear.IName> namesDictionary;
        public Excel2003Names(SpreadsheetGear.INames spgNames)
        {
            this.spgNames = spgNames;
            names = new List<SpreadsheetGear.IName>();
            namesDictionary = new Dictionary<string, SpreadsheetGear.IName>();
            // Names with no cell range are dropped, so Count can be lower than the underlying
            // count. Dictionary.Add throws ArgumentException if two kept names share a name.
            for (int i = 0; i < spgNames.Count; i++)
            {
                SpreadsheetGear.IName name = spgNames[i];
                if (name.RefersToRange != null)
                {
                    names.Add(name);
                    namesDictionary.Add(name.Name, name);
                }
            }
        }
        public int Count
        {
            get
            {
                return names.Count;
            }
        }
        public IName this[int index]
        {
            get
            {
                return new Excel2003Name(names[index]);
            }
        }
        public IName this[string name]
        {
            get
            {
                // An unknown name throws KeyNotFoundException.
                return new Excel2003Name(namesDictionary[name]);
            }
        }
        public void Add(string name, string refersTo)
        {
            // The snapshot is not rebuilt, so the new name appears only in a wrapper created after
            // this call.
            spgNames.Add(name, refersTo);
        }
        public bool Contains(IName name)
        {
            // Only Excel2003Name instances can be passed, because of the cast.
            return names.Contains(((Excel2003Name)name).spgName);
        }
        public void Dispose()
        {
        }
    }
}
