/*
 * Late-bound access to a defined-names collection: Count and both indexers go through COM calls,
 * each indexer read wraps a new ExcelName, and Contains scans every name by its text.
 */
using System;
using Prism.Runtime.Common.Office.Excel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation
{
    /// <summary>
    /// The defined names of a workbook or worksheet open in Excel. Indexes are zero-based here;
    /// Excel counts from 1.
    /// </summary>
    public class ExcelNames : ExcelComObjectWrapper, INames
    {
        internal ExcelNames(object comObject)
            : base(comObject)
        {
        }

        public int Count
        {
            get { return Convert.ToInt32(GetProperty("Count")); }
        }

        public IName this[int index]
        {
            // Index 0 asks Excel for Item 1.
            get { return new ExcelName(InvokeMethod("Item", index + 1)); }
        }

        public IName this[string name]
        {
            get { return new ExcelName(InvokeMethod("Item", name)); }
        }

        public void Add(string name, string refersTo)
        {
            InvokeMethod("Add", name, refersTo);
        }

        public bool Contains(IName name)
        {
            // Count is read again through COM on every pass of the loop.
            for (int i = 0; i < Count; i++)
            {
                // Each wrapper is disposed after the check, including on the early return.
                using (IName item = this[i])
                {
                    // Only the name text is compared, with ordinal case-sensitive equality;
                    // RefersTo is ignored.
                    if (item.NameString == name.NameString)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
