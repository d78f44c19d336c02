/*
 * Lists a remote spreadsheet's worksheets and copies each one into the shared local
 * SpreadsheetGear workbook the first time it is requested. The constructor fetches only the sheet
 * titles, indexed in feed order. Both indexers resolve a name through GetWorksheet, which returns
 * the existing local copy or downloads the sheet's list feed into a new local sheet. Once a sheet
 * is copied, later changes to the remote sheet are not seen.
 */
using System;
using System.Collections.Generic;
using Google.GData.Spreadsheets;
using Google.GData.Client;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    public class GWorksheets : IWorksheets
    {
        SpreadsheetsService ssService;
        SpreadsheetEntry ssEntry;
        Dictionary<int, string> sheetNames;
        SpreadsheetGear.IWorkbook spgWorkbook;

        /// <summary>
        /// The local workbook acts as a cache keyed by sheet name. On a hit, nothing is fetched.
        /// </summary>
        Excel2003Worksheet GetWorksheet(string name)
        {
            SpreadsheetGear.IWorksheet spgSheet = spgWorkbook.Worksheets[name];
            if (spgSheet != null)
                return new Excel2003Worksheet(spgSheet);

            WorksheetEntry targetEntry = null;

            // On a miss, the worksheet feed is queried again rather than read from sheetNames.
            AtomLink link = ssEntry.Links.FindService("http://schemas.google.com/spreadsheets/2006#worksheetsfeed", null);

            WorksheetQuery query = new WorksheetQuery(link.HRef.ToString());

            WorksheetFeed feed = ssService.Query(query);

            foreach (WorksheetEntry entry in feed.Entries)
                if (entry.Title.Text.Equals(name))
                {
                    targetEntry = entry;
                    break;
                }

            if (targetEntry == null)
                throw new InvalidOperationException("Worksheet not found (" + name + ")");

            // The local sheet is added only after the remote sheet is found, so a failed lookup
            // leaves the local workbook unchanged.
            spgSheet = spgWorkbook.Worksheets.Add();
            spgSheet.Name = name;

            AtomLink listFeedLink = targetEntry.Links.FindService("http://schemas.google.com/spreadsheets/2006#listfeed", null);

            ListQuery listFeedQuery = new ListQuery(listFeedLink.HRef.ToString());

            ListFeed listFeed = ssService.Query(listFeedQuery);
            // Row 0 holds headers taken from the first entry's element LocalNames, and entry i is
            // written to row i+1. For example, two entries with elements name and age give headers
            // in row 0 and values in rows 1 and 2. The headers come only from the first entry, so
            // every entry is assumed to have the same column order.
            for (int i = 0; i < listFeed.Entries.Count; i++)
            {
                ListEntry row = (ListEntry)listFeed.Entries[i];
                ListEntry.CustomElementCollection elements = row.Elements;
                for (int j = 0; j < elements.Count; j++)
                {
                    if (i == 0)
                        spgSheet.Cells[i, j,i,j].Value = row.Elements[j].LocalName;
                    ListEntry.Custom e = elements[j];
                    // Each Cells[r, c, r, c] range is a single zero-based cell, and values are
                    // stored as the strings the feed returns.
                    spgSheet.Cells[i + 1, j, i + 1, j].Value = e.Value;
                }

            }
           
            return new Excel2003Worksheet(spgSheet);
        }

        public GWorksheets(SpreadsheetsService ssService, SpreadsheetEntry ssEntry, SpreadsheetGear.IWorkbook spgWorkbook)
        {
            if (ssService == null)
                throw new ArgumentNullException("ssService");
            if (ssEntry == null)
                throw new ArgumentNullException("ssEntry");
            if (spgWorkbook == null)
                throw new ArgumentNullException("spgWorkbook");

            this.ssService = ssService;
            this.ssEntry = ssEntry;
            this.spgWorkbook = spgWorkbook;

            // get the worksheets feed url
            AtomLink link = ssEntry.Links.FindService("http://schemas.google.com/spreadsheets/2006#worksheetsfeed", null);
            // create a query that points to the spreadsheet entry
            WorksheetQuery query = new WorksheetQuery(link.HRef.ToString());
            WorksheetFeed feed = ssService.Query(query);
            
            // Keys run from 0 to Count-1 in feed order. Count and the integer indexer reflect the
            // feed at construction time.
            sheetNames = new Dictionary<int, string>();
            for (int i = 0; i < feed.Entries.Count; i++)
                sheetNames.Add(i, feed.Entries[i].Title.Text);

        }

        #region IWorksheets Members

        public int Count
        {
            get
            {
                return sheetNames.Count;
            }
        }

        public IWorksheet this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws KeyNotFoundException from the dictionary.
                return this[sheetNames[index]];
            }
        }

        public IWorksheet this[string name]
        {
            get
            {
                return GetWorksheet(name);
            }
        }

        public void Add()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AddAfter(IWorksheet worksheet)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AddBefore(IWorksheet worksheet)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Contains(IWorksheet worksheet)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing is released, because the copied sheets belong to the workbook, which
        /// GWorkbook.Close closes.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }

}
