/*
 * Wraps a SpreadsheetGear name as an IName. Each member reads or writes the wrapped name directly,
 * and RefersToRange wraps the target in a new Excel2003Range, or returns null when the name does
 * not refer to cells. The wrapped object is internal so that Excel2003Names.Contains can unwrap
 * it.
 */
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003
{
    public class Excel2003Name : IName
    {
        /// <summary>
        /// Excel2003Names.Contains compares this object, so it identifies the wrapper.
        /// </summary>
        internal SpreadsheetGear.IName spgName;
        public Excel2003Name(SpreadsheetGear.IName spgName)
        {
            this.spgName = spgName;
        }
        public IRange RefersToRange
        {
            get
            {
                // A name whose formula is not a cell reference has no range here, and the wrapper
                // then returns null.
                SpreadsheetGear.IRange range = spgName.RefersToRange;
                if (range != null)
                {
                    return new Excel2003Range(range);
                }
                return null;
            }
        }
        public void Delete()
        {
            spgName.Delete();
        }
        public int Index
        {
            get
            {
                return spgName.Index;
            }
        }
        public string NameString
        {
            get
            {
                return spgName.Name;
            }
            set
            {
                spgName.Name = value;
            }
        }
        public string RefersTo
        {
            get
            {
                return spgName.RefersTo;
            }
            set
            {
                spgName.RefersTo = value;
            }
        }
        public void Dispose()
        {
        }

    }
}
