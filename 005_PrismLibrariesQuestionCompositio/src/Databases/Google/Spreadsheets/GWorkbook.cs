/*
 * Presents a remote spreadsheet as an Excel-style workbook. It pairs the service and spreadsheet
 * entry with a blank in-memory SpreadsheetGear workbook, which GWorksheets fills one sheet at a
 * time as sheets are read. Names wraps that local workbook, so it covers only what has been copied
 * in. Close releases both the sheet collection and the local workbook; Dispose releases nothing.
 */
using System;
using Google.GData.Spreadsheets;
using Google.GData.Client;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    public class GWorkbook : IWorkbook
    {
        SpreadsheetsService ssService;
        SpreadsheetEntry ssEntry;
        SpreadsheetGear.IWorkbook spgBook;
        GWorksheets worksheets;

        public GWorkbook(SpreadsheetsService ssService, SpreadsheetEntry ssEntry, System.Globalization.CultureInfo culture)
        {
            if (ssService == null)
                throw new ArgumentNullException("ssService");
            if (ssEntry == null)
                throw new ArgumentNullException("ssEntry");

            this.ssService = ssService;
            this.ssEntry = ssEntry;
            // The local workbook is created with the connection's culture, which
            // GSpreadsheetConnection sets to en-US by default.
            spgBook = SpreadsheetGear.Factory.GetWorkbook(culture);
            // The blank default sheet is renamed so that GWorksheets' local name lookup is
            // unlikely to return it in place of a real remote sheet.
            spgBook.Worksheets[0].Name = "DefaultSheetNotUsed";
            worksheets = null;
        }

        #region IWorkbook Members

        /// <summary>
        /// FullName and Name both return the spreadsheet's title; renaming throws.
        /// </summary>
        public string FullName
        {
            get
            {
                return ssEntry.Title.Text;
            }
            set
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Always reports no changes, and the setter ignores its value.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return false;
            }
            set
            {
                //it's always saved :-)
            }
        }

        public string Name
        {
            get
            {
                return ssEntry.Title.Text;
            }
        }

        public INames Names
        {
            get
            {
                // A new wrapper is created on every read.
                return new Excel2003Names(spgBook.Names);
            }
        }

        public IWorksheets Worksheets
        {
            get
            {
                // The first read queries the worksheet feed, because the GWorksheets constructor
                // fetches sheet titles.
                if (worksheets == null)
                    worksheets = new GWorksheets(ssService, ssEntry, spgBook);

                return worksheets;
            }
        }

        /// <summary>
        /// After Close, spgBook is null, so a later Worksheets read throws ArgumentNullException
        /// from GWorksheets. GSpreadsheetConnection avoids this by dropping the workbook after
        /// Close.
        /// </summary>
        public void Close()
        {
            if (worksheets != null)
            {
                worksheets.Dispose();
                worksheets = null;
            }
            if (spgBook != null)
            {
                spgBook.Close();
                spgBook = null;
            }
        }

        public void Save()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SaveAs(string fileName, ExcelFormat excelFormat)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing is released here; cleanup happens in Close, which GSpreadsheetConnection.Close
        /// calls before Dispose.
        /// </summary>
        public void Dispose()
        {
           
        }

        #endregion
    }
}
