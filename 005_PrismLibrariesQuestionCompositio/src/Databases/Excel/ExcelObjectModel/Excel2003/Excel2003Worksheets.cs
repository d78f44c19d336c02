/*
 * Wraps a SpreadsheetGear worksheets collection as IWorksheets. The indexers wrap a new
 * Excel2003Worksheet on each access, while Add, AddAfter, AddBefore and Contains act on the
 * underlying collection. The positional methods and Contains unwrap their argument by casting, so
 * they accept only Excel2003Worksheet instances and throw InvalidCastException for any other
 * IWorksheet.
 */
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
namespace Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003
{
    public class Excel2003Worksheets : IWorksheets
    {
        internal SpreadsheetGear.IWorksheets spgWorksheets;
        public Excel2003Worksheets(SpreadsheetGear.IWorksheets spgWorksheets)
        {
            this.spgWorksheets = spgWorksheets;
        }
        public int Count
        {
            get
            {
                return spgWorksheets.Count;
            }
        }
        public IWorksheet this[int index]
        {
            get
            {
                return new Excel2003Worksheet(spgWorksheets[index]);
            }
        }
        public IWorksheet this[string name]
        {
            get
            {
                // Lookup by name goes to SpreadsheetGear, and whatever it returns for an unknown
                // name is wrapped as is.
                return new Excel2003Worksheet(spgWorksheets[name]);
            }
        }
        public void Add()
        {
            spgWorksheets.Add();
        }
        public void AddAfter(IWorksheet worksheet)
        {
            spgWorksheets.AddAfter(((Excel2003Worksheet)worksheet).spgWorksheet);
        }
        public void AddBefore(IWorksheet worksheet)
        {
            spgWorksheets.AddBefore(((Excel2003Worksheet)worksheet).spgWorksheet);
        }
        public bool Contains(IWorksheet worksheet)
        {
            return spgWorksheets.Contains(((Excel2003Worksheet)worksheet).spgWorksheet);
        }
        public void Dispose()
        {
        }
    }
}
