/*
 * Wraps a SpreadsheetGear worksheet as IWorksheet. Ranges, names and the parent workbook come back
 * as new wrappers on each access. Names lists only this sheet's names that refer to cells, as a
 * snapshot, and Range passes an address string such as "A1:C10" straight to SpreadsheetGear.
 */
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003
{
    public class Excel2003Worksheet : IWorksheet
    {
        internal SpreadsheetGear.IWorksheet spgWorksheet;
        public Excel2003Worksheet(SpreadsheetGear.IWorksheet spgWorksheet)
        {
            this.spgWorksheet = spgWorksheet;
        }
        public INames Names
        {
            get
            {
                return new Excel2003Names(spgWorksheet.Names);
            }
        }
        public IRange UsedRange
        {
            get
            {
                // The range SpreadsheetGear reports as used, wrapped anew on each read.
                return new Excel2003Range(spgWorksheet.UsedRange);
            }
        }
        public IRange Range(string rangeStr)
        {
            return new Excel2003Range(spgWorksheet.Range[rangeStr]);
        }
        public int Index
        {
            get
            {
                return spgWorksheet.Index;
            }
        }
        public string Name
        {
            get
            {
                return spgWorksheet.Name;
            }
            set
            {
                spgWorksheet.Name = value;
            }
        }
        public IWorkbook WorkBook
        {
            get
            {
                // Goes through the internal constructor, so each read recalculates the whole
                // workbook set.
                return new Excel2003Workbook(spgWorksheet.Workbook);
            }
        }
        public void Dispose()
        {
        }
    }
}
