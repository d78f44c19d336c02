// Stand-in for SpreadsheetGear: workbooks held in an in-memory cell store (values and number
// formats per cell), created empty or read from an Office Open XML workbook (.xlsx), and saved
// as Office Open XML; worksheets, defined names and ranges answer from that store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SpreadsheetGear
{
    /// <summary>File formats of SaveAs. This stand-in writes every format as an Office Open XML package.</summary>
    public enum FileFormat { Excel8, XLSX, OpenXMLWorkbook }

    /// <summary>The error value of a cell.</summary>
    public enum ValueError { Null, Div0, Value, Ref, Name, Num, NA }

    /// <summary>Kind of a cell's number format.</summary>
    public enum NumberFormatType { None, General, Number, Currency, Percent, Scientific, Fraction, Date, Time, DateTime, Text }

    /// <summary>Width of a cell border.</summary>
    public enum BorderWeight { Hairline, Thin, Medium, Thick }

    /// <summary>Dash style of a cell border.</summary>
    public enum LineStyle { Continuous, Dash, DashDot, DashDotDot, Dot }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
        void Calculate();
        /// <summary>Takes the set's lock for the calling thread (re-entrant).</summary>
        void GetLock();
        /// <summary>Gives back the lock taken by GetLock.</summary>
        void ReleaseLock();
    }

    public interface IWorkbooks
    {
        int Count { get; }
        IWorkbook Add();
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        INames Names { get; }
        IWorkbookSet WorkbookSet { get; }
        /// <summary>File name without its folder.</summary>
        string Name { get; }
        /// <summary>Path of the workbook's file (the workbook's name until it is saved).</summary>
        string FullName { get; set; }
        bool IsModified { get; set; }
        void Save();
        void SaveAs(string fileName, FileFormat fileFormat);
        void SaveToStream(Stream stream, FileFormat fileFormat);
        void Close();
    }

    public interface IWorksheets
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
        /// <summary>A new sheet at the end.</summary>
        IWorksheet Add();
        IWorksheet AddAfter(IWorksheet after);
        IWorksheet AddBefore(IWorksheet before);
        bool Contains(IWorksheet sheet);
    }

    public interface INames
    {
        int Count { get; }
        IName this[int index] { get; }
        IName Add(string name, string refersTo);
    }

    public interface IName
    {
        string Name { get; set; }
        string RefersTo { get; set; }
        IRange RefersToRange { get; }
        /// <summary>Zero-based position in its collection.</summary>
        int Index { get; }
        void Delete();
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        /// <summary>Zero-based position in the workbook.</summary>
        int Index { get; }
        IWorkbook Workbook { get; }
        /// <summary>Names scoped to this sheet.</summary>
        INames Names { get; }
        IRange UsedRange { get; }
        IRange Cells { get; }
        RangeIndexer Range { get; }
    }

    public interface IRange
    {
        int Row { get; }
        int Column { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        IWorksheet Worksheet { get; }
        /// <summary>The cell at zero-based offsets from the range's top-left cell.</summary>
        IRange this[int row, int column] { get; }
        /// <summary>The block from (row1, column1) to (row2, column2), offsets from the top-left cell.</summary>
        IRange this[int row1, int column1, int row2, int column2] { get; }
        /// <summary>An A1-style reference relative to the range's top-left cell.</summary>
        IRange this[string reference] { get; }
        /// <summary>"$A$1" or "$A$1:$C$10".</summary>
        string Address { get; }
        /// <summary>The range seen as rows (Count = number of rows).</summary>
        IRange Rows { get; }
        /// <summary>The range seen as columns (Count = number of columns).</summary>
        IRange Columns { get; }
        /// <summary>Number of cells, or of rows/columns for Rows/Columns.</summary>
        int Count { get; }
        /// <summary>Width of the first column in characters; setting it sets every column of the range.</summary>
        double ColumnWidth { get; set; }
        /// <summary>Sets each column of the range to the width of its longest text (whole column).</summary>
        void AutoFit();
        /// <summary>Merges the cells into one (the top-left cell keeps the value).</summary>
        void Merge();
        /// <summary>Makes the range the selection of its workbook.</summary>
        void Select();
        /// <summary>The top-left cell's value; setting a value sets every cell, setting an object[,] fills the cells from it (#N/A beyond it).</summary>
        object Value { get; set; }
        string Text { get; }
        string NumberFormat { get; set; }
        NumberFormatType NumberFormatType { get; }
        /// <summary>Whether all cells of the range have the same number format.</summary>
        bool NumberFormatDefined { get; }
    }

    /// <summary>worksheet.Range["A1:C10"], Range[row, col] or Range[row1, col1, row2, col2] (zero-based): a range of the sheet.</summary>
    public sealed class RangeIndexer
    {
        private readonly Worksheet _sheet;
        internal RangeIndexer(Worksheet sheet) { _sheet = sheet; }
        public IRange this[string reference] { get { return _sheet.ParseRange(reference, 0, 0); } }
        public IRange this[int row, int column] { get { return new Range(_sheet, row, column, 1, 1); } }
        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return Range.Block(_sheet, row1, column1, row2, column2); }
        }
    }

    public static class Factory
    {
        public static IWorkbook GetWorkbook() { return GetWorkbook(CultureInfo.CurrentCulture); }

        /// <summary>A new workbook with one sheet, "Sheet1".</summary>
        public static IWorkbook GetWorkbook(CultureInfo culture) { return new WorkbookSet(culture).Workbooks.Add(); }

        public static IWorkbook GetWorkbook(string fileName) { return GetWorkbook(fileName, CultureInfo.CurrentCulture); }

        public static IWorkbook GetWorkbook(string fileName, CultureInfo culture)
        {
            var book = new Workbook(new WorkbookSet(culture), Path.GetFullPath(fileName));
            // The file is opened as a zip package, so only Office Open XML workbooks load here,
            // whereas SpreadsheetGear's GetWorkbook also opens Excel 97-2003 (.xls) workbooks.
            using (var zip = ZipFile.OpenRead(fileName))
                book.Load(zip);
            return book;
        }

        public static IWorkbookSet GetWorkbookSet() { return GetWorkbookSet(CultureInfo.CurrentCulture); }

        public static IWorkbookSet GetWorkbookSet(CultureInfo culture) { return new WorkbookSet(culture); }
    }

    internal sealed class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        internal readonly CultureInfo Culture;
        internal readonly List<Workbook> Books = new List<Workbook>();
        private int _created;

        internal WorkbookSet(CultureInfo culture) { Culture = culture ?? CultureInfo.CurrentCulture; }

        public IWorkbooks Workbooks { get { return this; } }
        /// <summary>
        /// Calculate does nothing in this stub, and its cells hold no formulas; SpreadsheetGear's
        /// Calculate recalculates the formulas of the workbooks in the set.
        /// </summary>
        public void Calculate() { }
        public void GetLock() { System.Threading.Monitor.Enter(this); }
        public void ReleaseLock() { System.Threading.Monitor.Exit(this); }
        public int Count { get { return Books.Count; } }

        public IWorkbook Add()
        {
            var book = new Workbook(this, "Book" + (++_created));
            book.AddSheet(0);
            book.IsModified = false;
            return book;
        }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private static readonly XNamespace S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace P = "http://schemas.openxmlformats.org/package/2006/relationships";

        private readonly WorkbookSet _set;
        internal readonly List<Worksheet> Sheets = new List<Worksheet>();
        private readonly NameList _names;

        internal Workbook(WorkbookSet set, string fullName)
        {
            _set = set;
            FullName = fullName;
            _names = new NameList(this, null);
            set.Books.Add(this);
        }

        internal CultureInfo Culture { get { return _set.Culture; } }

        public IWorksheets Worksheets { get { return this; } }
        public INames Names { get { return _names; } }
        internal NameList NameList { get { return _names; } }
        public IWorkbookSet WorkbookSet { get { return _set; } }
        public string FullName { get; set; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public bool IsModified { get; set; }
        /// <summary>The range last selected with IRange.Select.</summary>
        internal IRange Selection { get; set; }

        public void Close() { _set.Books.Remove(this); }

        public int Count { get { return Sheets.Count; } }
        public IWorksheet this[int index] { get { return Sheets[index]; } }
        public IWorksheet this[string name] { get { return FindSheet(name); } }

        public IWorksheet Add() { return AddSheet(Sheets.Count); }
        public IWorksheet AddAfter(IWorksheet after) { return AddSheet(Sheets.IndexOf((Worksheet)after) + 1); }
        public IWorksheet AddBefore(IWorksheet before) { return AddSheet(Math.Max(0, Sheets.IndexOf((Worksheet)before))); }
        public bool Contains(IWorksheet sheet) { return Sheets.Contains(sheet as Worksheet); }

        /// <summary>A new sheet named "SheetN" with the smallest free N.</summary>
        internal Worksheet AddSheet(int index)
        {
            int n = 1;
            while (FindSheet("Sheet" + n) != null) n++;
            var ws = new Worksheet(this, "Sheet" + n);
            Sheets.Insert(index, ws);
            IsModified = true;
            return ws;
        }

        internal Worksheet FindSheet(string name)
        {
            return Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void Save() { SaveAs(FullName, FileFormat.XLSX); }

        /// <summary>
        /// fileFormat is only handed on and never changes the output, so Excel8 still produces an
        /// Office Open XML package; SpreadsheetGear writes Excel8 as an Excel 97-2003 (.xls)
        /// workbook.
        /// </summary>
        public void SaveAs(string fileName, FileFormat fileFormat)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                SaveToStream(stream, fileFormat);
            FullName = Path.GetFullPath(fileName);
        }

        /// <summary>Writes the workbook as an Office Open XML package (inline strings, one date style).</summary>
        public void SaveToStream(Stream stream, FileFormat fileFormat)
        {
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                XNamespace C = "http://schemas.openxmlformats.org/package/2006/content-types";
                var types = new XElement(C + "Types",
                    new XElement(C + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                    new XElement(C + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                    new XElement(C + "Override", new XAttribute("PartName", "/xl/workbook.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml")),
                    new XElement(C + "Override", new XAttribute("PartName", "/xl/styles.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml")));
                var wbRels = new XElement(P + "Relationships");
                var sheets = new XElement(S + "sheets");
                var formats = new List<string> { "General" };
                for (int i = 0; i < Sheets.Count; i++)
                {
                    string part = "worksheets/sheet" + (i + 1) + ".xml";
                    types.Add(new XElement(C + "Override", new XAttribute("PartName", "/xl/" + part), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml")));
                    wbRels.Add(new XElement(P + "Relationship", new XAttribute("Id", "rId" + (i + 1)), new XAttribute("Type", R.NamespaceName + "/worksheet"), new XAttribute("Target", part)));
                    sheets.Add(new XElement(S + "sheet", new XAttribute("name", Sheets[i].Name), new XAttribute("sheetId", i + 1), new XAttribute(R + "id", "rId" + (i + 1))));
                    Write(zip, "xl/" + part, new XDocument(Sheets[i].ToXml(S, formats)));
                }
                wbRels.Add(new XElement(P + "Relationship", new XAttribute("Id", "rIdStyles"), new XAttribute("Type", R.NamespaceName + "/styles"), new XAttribute("Target", "styles.xml")));
                var workbook = new XElement(S + "workbook", new XAttribute(XNamespace.Xmlns + "r", R.NamespaceName), sheets);
                var defined = new XElement(S + "definedNames");
                foreach (DefinedName n in _names.Items)
                    defined.Add(new XElement(S + "definedName", new XAttribute("name", n.Name), n.RefersTo.TrimStart('=')));
                foreach (Worksheet ws in Sheets)
                    foreach (DefinedName n in ws.NameList.Items)
                        defined.Add(new XElement(S + "definedName", new XAttribute("name", n.Name), new XAttribute("localSheetId", ws.Index), n.RefersTo.TrimStart('=')));
                if (defined.HasElements) workbook.Add(defined);

                var numFmts = new XElement(S + "numFmts");
                var xfs = new XElement(S + "cellXfs");
                for (int i = 0; i < formats.Count; i++)
                {
                    int id = i == 0 ? 0 : 163 + i;
                    if (i > 0) numFmts.Add(new XElement(S + "numFmt", new XAttribute("numFmtId", id), new XAttribute("formatCode", formats[i])));
                    xfs.Add(new XElement(S + "xf", new XAttribute("numFmtId", id), new XAttribute("applyNumberFormat", i > 0 ? 1 : 0)));
                }
                var styles = new XElement(S + "styleSheet");
                if (numFmts.HasElements) styles.Add(numFmts);
                styles.Add(new XElement(S + "fonts", new XElement(S + "font")), new XElement(S + "fills", new XElement(S + "fill")),
                    new XElement(S + "borders", new XElement(S + "border")), xfs);

                Write(zip, "[Content_Types].xml", new XDocument(types));
                Write(zip, "_rels/.rels", new XDocument(new XElement(P + "Relationships",
                    new XElement(P + "Relationship", new XAttribute("Id", "rId1"), new XAttribute("Type", R.NamespaceName + "/officeDocument"), new XAttribute("Target", "xl/workbook.xml")))));
                Write(zip, "xl/workbook.xml", new XDocument(workbook));
                Write(zip, "xl/_rels/workbook.xml.rels", new XDocument(wbRels));
                Write(zip, "xl/styles.xml", new XDocument(styles));
            }
            IsModified = false;
        }

        private static void Write(ZipArchive zip, string path, XDocument doc)
        {
            using (var s = zip.CreateEntry(path).Open()) doc.Save(s);
        }

        private static XDocument Read(ZipArchive zip, string path)
        {
            var entry = zip.GetEntry(path.TrimStart('/'));
            if (entry == null) return null;
            using (var s = entry.Open()) return XDocument.Load(s);
        }

        /// <summary>Format code of a built-in number format id.</summary>
        private static string BuiltInFormat(int id)
        {
            switch (id)
            {
                case 1: return "0";
                case 2: return "0.00";
                case 3: return "#,##0";
                case 4: return "#,##0.00";
                case 5: case 6: case 7: case 8: case 44: return "\"$\"#,##0.00";
                case 9: return "0%";
                case 10: return "0.00%";
                case 11: case 48: return "0.00E+00";
                case 12: return "# ?/?";
                case 13: return "# ??/??";
                case 14: return "m/d/yyyy";
                case 15: return "d-mmm-yy";
                case 16: return "d-mmm";
                case 17: return "mmm-yy";
                case 18: return "h:mm AM/PM";
                case 19: return "h:mm:ss AM/PM";
                case 20: return "h:mm";
                case 21: return "h:mm:ss";
                case 22: return "m/d/yyyy h:mm";
                case 37: case 38: case 39: case 40: return "#,##0.00";
                case 45: return "mm:ss";
                case 46: return "[h]:mm:ss";
                case 47: return "mm:ss.0";
                case 49: return "@";
                default: return "General";
            }
        }

        internal void Load(ZipArchive zip)
        {
            var strings = new List<string>();
            var sst = Read(zip, "xl/sharedStrings.xml");
            if (sst != null)
                foreach (var si in sst.Root.Elements(S + "si"))
                    strings.Add(string.Concat(si.Descendants(S + "t").Select(t => t.Value)));

            // Number format of each cell style; date styles turn numbers into DateTime values.
            var styleFormats = new List<string>();
            var styles = Read(zip, "xl/styles.xml");
            if (styles != null)
            {
                var custom = new Dictionary<int, string>();
                var nf = styles.Root.Element(S + "numFmts");
                if (nf != null)
                    foreach (var f in nf.Elements(S + "numFmt"))
                        custom[(int)f.Attribute("numFmtId")] = (string)f.Attribute("formatCode");
                var xfs = styles.Root.Element(S + "cellXfs");
                if (xfs != null)
                    foreach (var xf in xfs.Elements(S + "xf"))
                    {
                        int id = (int?)xf.Attribute("numFmtId") ?? 0;
                        string code;
                        styleFormats.Add(custom.TryGetValue(id, out code) ? code : BuiltInFormat(id));
                    }
            }

            var rels = Read(zip, "xl/_rels/workbook.xml.rels");
            var targets = rels == null ? new Dictionary<string, string>()
                : rels.Root.Elements(P + "Relationship").ToDictionary(r => (string)r.Attribute("Id"), r => (string)r.Attribute("Target"));

            var wb = Read(zip, "xl/workbook.xml");
            foreach (var sheet in wb.Root.Element(S + "sheets").Elements(S + "sheet"))
            {
                var ws = new Worksheet(this, (string)sheet.Attribute("name"));
                string target;
                if (targets.TryGetValue((string)sheet.Attribute(R + "id"), out target))
                {
                    var doc = Read(zip, target.StartsWith("/") ? target : "xl/" + target);
                    if (doc != null) ws.Load(doc, strings, styleFormats);
                }
                Sheets.Add(ws);
            }

            var defined = wb.Root.Element(S + "definedNames");
            if (defined != null)
                foreach (var dn in defined.Elements(S + "definedName"))
                {
                    int? local = (int?)dn.Attribute("localSheetId");
                    NameList list = local.HasValue && local.Value < Sheets.Count ? Sheets[local.Value].NameList : _names;
                    list.Items.Add(new DefinedName(list, (string)dn.Attribute("name"), "=" + dn.Value));
                }
            IsModified = false;
        }
    }

    internal sealed class NameList : INames
    {
        internal readonly Workbook Book;
        internal readonly Worksheet Sheet;
        internal readonly List<DefinedName> Items = new List<DefinedName>();

        internal NameList(Workbook book, Worksheet sheet) { Book = book; Sheet = sheet; }

        public int Count { get { return Items.Count; } }
        public IName this[int index] { get { return Items[index]; } }

        public IName Add(string name, string refersTo)
        {
            DefinedName existing = Items.FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null) Items.Remove(existing);
            var dn = new DefinedName(this, name, refersTo.StartsWith("=") ? refersTo : "=" + refersTo);
            Items.Add(dn);
            Book.IsModified = true;
            return dn;
        }
    }

    internal sealed class DefinedName : IName
    {
        private readonly NameList _list;

        internal DefinedName(NameList list, string name, string refersTo) { _list = list; Name = name; RefersTo = refersTo; }

        public string Name { get; set; }
        public string RefersTo { get; set; }
        public int Index { get { return _list.Items.IndexOf(this); } }

        public void Delete()
        {
            _list.Items.Remove(this);
            _list.Book.IsModified = true;
        }

        /// <summary>The range of a "Sheet!$A$1:$C$10" (or, for a sheet name, "$A$1:$C$10") reference, or null for constants/formulas.</summary>
        public IRange RefersToRange
        {
            get
            {
                string text = RefersTo.TrimStart('=');
                int bang = text.LastIndexOf('!');
                Worksheet sheet = bang < 0 ? _list.Sheet : _list.Book.FindSheet(text.Substring(0, bang).Trim('\''));
                if (sheet == null) return null;
                try { return sheet.ParseRange(text.Substring(bang + 1), 0, 0); }
                catch (ArgumentException) { return null; }
            }
        }
    }

    internal sealed class Worksheet : IWorksheet
    {
        private readonly Dictionary<long, object> _values = new Dictionary<long, object>();
        private readonly Dictionary<long, string> _formats = new Dictionary<long, string>();
        internal readonly List<Range> MergedAreas = new List<Range>();
        internal const double StandardWidth = 8.43;
        internal readonly SortedDictionary<int, double> ColumnWidths = new SortedDictionary<int, double>();

        /// <summary>Length of the longest text in the column (0 when it is empty).</summary>
        internal int LongestText(int col)
        {
            int max = 0;
            foreach (var kv in _values)
                if ((int)(kv.Key & 0xFFFF) == col) max = Math.Max(max, Format(kv.Value).Length);
            return max;
        }
        internal readonly Workbook Book;
        internal readonly NameList NameList;
        private string _name;
        private int _maxRow = -1, _maxCol = -1, _minRow = int.MaxValue, _minCol = int.MaxValue;

        internal Worksheet(Workbook book, string name)
        {
            Book = book;
            _name = name;
            Range = new RangeIndexer(this);
            NameList = new NameList(book, this);
        }

        public string Name { get { return _name; } set { _name = value; Book.IsModified = true; } }
        public int Index { get { return Book.Sheets.IndexOf(this); } }
        public IWorkbook Workbook { get { return Book; } }
        public INames Names { get { return NameList; } }
        public RangeIndexer Range { get; private set; }
        public IRange Cells { get { return new Range(this, 0, 0, 1048576, 16384); } }

        public IRange UsedRange
        {
            get
            {
                if (_maxRow < 0) return new Range(this, 0, 0, 1, 1);
                return new Range(this, _minRow, _minCol, _maxRow - _minRow + 1, _maxCol - _minCol + 1);
            }
        }

        private static long Key(int row, int col) { return ((long)row << 16) | (uint)col; }

        internal object Get(int row, int col)
        {
            object v;
            return _values.TryGetValue(Key(row, col), out v) ? v : null;
        }

        internal void Set(int row, int col, object value)
        {
            Book.IsModified = true;
            if (value == null) { _values.Remove(Key(row, col)); return; }
            if (value is DateTime && GetFormat(row, col) == "General") SetFormat(row, col, "m/d/yyyy");
            // The value is stored as passed, so an int or a DateTime comes back unchanged from
            // Value; SpreadsheetGear keeps numbers and dates as double and gives a double back.
            _values[Key(row, col)] = value;
            _minRow = Math.Min(_minRow, row); _minCol = Math.Min(_minCol, col);
            _maxRow = Math.Max(_maxRow, row); _maxCol = Math.Max(_maxCol, col);
        }

        internal string GetFormat(int row, int col)
        {
            string f;
            return _formats.TryGetValue(Key(row, col), out f) ? f : "General";
        }

        internal void SetFormat(int row, int col, string format)
        {
            Book.IsModified = true;
            if (string.IsNullOrEmpty(format) || format == "General") _formats.Remove(Key(row, col));
            else _formats[Key(row, col)] = format;
        }

        internal string Format(object value)
        {
            if (value == null) return string.Empty;
            if (value is DateTime) return ((DateTime)value).ToString("d", Book.Culture);
            if (value is bool) return (bool)value ? "TRUE" : "FALSE";
            if (value is ValueError) return ErrorText((ValueError)value);
            if (value is IFormattable) return ((IFormattable)value).ToString(null, Book.Culture);
            return value.ToString();
        }

        internal static string ErrorText(ValueError e)
        {
            switch (e)
            {
                case ValueError.Null: return "#NULL!";
                case ValueError.Div0: return "#DIV/0!";
                case ValueError.Value: return "#VALUE!";
                case ValueError.Ref: return "#REF!";
                case ValueError.Name: return "#NAME?";
                case ValueError.Num: return "#NUM!";
                default: return "#N/A";
            }
        }

        /// <summary>Parses "A1", "B2:D9" or "$A$1:$C$3" into a range, offset by (row0, col0).</summary>
        internal Range ParseRange(string reference, int row0, int col0)
        {
            string[] parts = reference.Replace("$", "").Split(':');
            int r1, c1, r2, c2;
            ParseCell(parts[0], out r1, out c1);
            if (parts.Length > 1) ParseCell(parts[1], out r2, out c2); else { r2 = r1; c2 = c1; }
            return new Range(this, row0 + Math.Min(r1, r2), col0 + Math.Min(c1, c2), Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);
        }

        internal static void ParseCell(string cell, out int row, out int col)
        {
            cell = cell.Trim().ToUpperInvariant();
            int i = 0; col = 0;
            while (i < cell.Length && cell[i] >= 'A' && cell[i] <= 'Z') col = col * 26 + (cell[i++] - 'A' + 1);
            if (i == 0 || i == cell.Length || !int.TryParse(cell.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out row) || row < 1)
                throw new ArgumentException("Invalid cell reference: " + cell);
            row--; col--;
        }

        internal static string CellName(int row, int col)
        {
            var sb = new StringBuilder();
            for (int c = col + 1; c > 0; c = (c - 1) / 26) sb.Insert(0, (char)('A' + (c - 1) % 26));
            return sb.ToString() + (row + 1).ToString(CultureInfo.InvariantCulture);
        }

        private static ValueError ParseError(string text)
        {
            foreach (ValueError e in Enum.GetValues(typeof(ValueError)))
                if (ErrorText(e) == text) return e;
            return ValueError.NA;
        }

        internal void Load(XDocument doc, List<string> strings, List<string> styleFormats)
        {
            XNamespace s = doc.Root.Name.Namespace;
            foreach (var c in doc.Descendants(s + "c"))
            {
                int row, col;
                ParseCell((string)c.Attribute("r"), out row, out col);
                string type = (string)c.Attribute("t");
                int style = (int?)c.Attribute("s") ?? 0;
                string format = style < styleFormats.Count ? styleFormats[style] : "General";
                SetFormat(row, col, format);
                var v = c.Element(s + "v");
                object value = null;
                if (type == "inlineStr")
                    value = string.Concat(c.Descendants(s + "t").Select(t => t.Value));
                else if (v != null)
                {
                    // Only the cached value in the v element is read, and any formula in the cell
                    // is dropped, so a loaded cell holds a constant; SpreadsheetGear keeps the
                    // formula.
                    switch (type)
                    {
                        case "s": value = strings[int.Parse(v.Value, CultureInfo.InvariantCulture)]; break;
                        case "b": value = v.Value == "1"; break;
                        case "str": value = v.Value; break;
                        case "e": value = ParseError(v.Value); break;
                        default:
                            double d = double.Parse(v.Value, CultureInfo.InvariantCulture);
                            NumberFormatType kind = SpreadsheetGear.Range.KindOf(format);
                            // A number under a date or time format becomes a DateTime here;
                            // SpreadsheetGear returns such a cell as a double serial number.
                            value = kind == NumberFormatType.Date || kind == NumberFormatType.DateTime || kind == NumberFormatType.Time ? (object)DateTime.FromOADate(d) : d;
                            break;
                    }
                }
                Set(row, col, value);
            }
        }

        /// <summary>The sheet as SpreadsheetML; number formats other than General are added to formats (index = style).</summary>
        internal XElement ToXml(XNamespace S, List<string> formats)
        {
            var data = new XElement(S + "sheetData");
            var keys = new SortedSet<long>(_values.Keys);
            XElement rowEl = null;
            int currentRow = -1;
            foreach (long key in keys)
            {
                int row = (int)(key >> 16), col = (int)(key & 0xFFFF);
                if (row != currentRow)
                {
                    rowEl = new XElement(S + "row", new XAttribute("r", row + 1));
                    data.Add(rowEl);
                    currentRow = row;
                }
                object value = _values[key];
                var c = new XElement(S + "c", new XAttribute("r", CellName(row, col)));
                string format = GetFormat(row, col);
                if (format != "General")
                {
                    int idx = formats.IndexOf(format);
                    if (idx < 0) { formats.Add(format); idx = formats.Count - 1; }
                    c.Add(new XAttribute("s", idx));
                }
                if (value is string)
                {
                    c.Add(new XAttribute("t", "inlineStr"), new XElement(S + "is", new XElement(S + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), (string)value)));
                }
                else if (value is bool)
                    c.Add(new XAttribute("t", "b"), new XElement(S + "v", (bool)value ? "1" : "0"));
                else if (value is ValueError)
                    c.Add(new XAttribute("t", "e"), new XElement(S + "v", ErrorText((ValueError)value)));
                else if (value is DateTime)
                    c.Add(new XElement(S + "v", ((DateTime)value).ToOADate().ToString("R", CultureInfo.InvariantCulture)));
                else if (value is IConvertible)
                {
                    double d;
                    try { d = Convert.ToDouble(value, CultureInfo.InvariantCulture); }
                    catch (FormatException) { c.Add(new XAttribute("t", "inlineStr"), new XElement(S + "is", new XElement(S + "t", value.ToString()))); rowEl.Add(c); continue; }
                    c.Add(new XElement(S + "v", d.ToString("R", CultureInfo.InvariantCulture)));
                }
                else
                    c.Add(new XAttribute("t", "inlineStr"), new XElement(S + "is", new XElement(S + "t", value.ToString())));
                rowEl.Add(c);
            }
            var sheet = new XElement(S + "worksheet");
            if (ColumnWidths.Count > 0)
                sheet.Add(new XElement(S + "cols", ColumnWidths.Select(w => new XElement(S + "col", new XAttribute("min", w.Key + 1), new XAttribute("max", w.Key + 1),
                    new XAttribute("width", w.Value.ToString("R", CultureInfo.InvariantCulture)), new XAttribute("customWidth", 1)))));
            sheet.Add(data);
            if (MergedAreas.Count > 0)
                sheet.Add(new XElement(S + "mergeCells", MergedAreas.Select(m => new XElement(S + "mergeCell", new XAttribute("ref", m.Address.Replace("$", ""))))));
            return sheet;
        }
    }

    internal sealed class Range : IRange
    {
        private readonly Worksheet _sheet;

        private readonly int _countKind; // 0 cells, 1 rows, 2 columns

        internal Range(Worksheet sheet, int row, int column, int rowCount, int columnCount) : this(sheet, row, column, rowCount, columnCount, 0) { }

        private Range(Worksheet sheet, int row, int column, int rowCount, int columnCount, int countKind)
        {
            _sheet = sheet; Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount; _countKind = countKind;
        }

        public IRange Rows { get { return new Range(_sheet, Row, Column, RowCount, ColumnCount, 1); } }
        public IRange Columns { get { return new Range(_sheet, Row, Column, RowCount, ColumnCount, 2); } }

        public int Count
        {
            get { return _countKind == 1 ? RowCount : _countKind == 2 ? ColumnCount : RowCount * ColumnCount; }
        }

        /// <summary>Keeps the top-left value, clears the other cells and records the merged area.</summary>
        public void Merge()
        {
            object first = Value;
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    if (r > 0 || c > 0) _sheet.Set(Row + r, Column + c, null);
            _sheet.Set(Row, Column, first);
            _sheet.MergedAreas.RemoveAll(m => m.Row < Row + RowCount && Row < m.Row + m.RowCount && m.Column < Column + ColumnCount && Column < m.Column + m.ColumnCount);
            if (RowCount * ColumnCount > 1) _sheet.MergedAreas.Add(new Range(_sheet, Row, Column, RowCount, ColumnCount));
        }

        public void Select() { _sheet.Book.Selection = this; }

        public double ColumnWidth
        {
            get { double w; return _sheet.ColumnWidths.TryGetValue(Column, out w) ? w : SpreadsheetGear.Worksheet.StandardWidth; }
            set
            {
                for (int c = 0; c < ColumnCount; c++) _sheet.ColumnWidths[Column + c] = Math.Max(0d, Math.Min(255d, value));
                _sheet.Book.IsModified = true;
            }
        }

        public void AutoFit()
        {
            // Each width is the character count of the longest Format text plus 0.71, capped at
            // 255: a longest text of 10 characters gives 10.71. SpreadsheetGear instead measures
            // the text as drawn in the cells' fonts.
            for (int c = 0; c < ColumnCount; c++)
            {
                int longest = _sheet.LongestText(Column + c);
                if (longest == 0) _sheet.ColumnWidths.Remove(Column + c);
                else _sheet.ColumnWidths[Column + c] = Math.Min(255d, longest + 0.71);
            }
            _sheet.Book.IsModified = true;
        }

        /// <summary>The cells' texts, tab between columns and a line break after each row.</summary>
        internal string ToTabText()
        {
            var sb = new StringBuilder();
            for (int r = 0; r < RowCount; r++)
            {
                for (int c = 0; c < ColumnCount; c++)
                {
                    if (c > 0) sb.Append('\t');
                    sb.Append(_sheet.Format(_sheet.Get(Row + r, Column + c)));
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        internal static Range Block(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            return new Range(sheet, Math.Min(row1, row2), Math.Min(column1, column2), Math.Abs(row2 - row1) + 1, Math.Abs(column2 - column1) + 1);
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
        public IWorksheet Worksheet { get { return _sheet; } }

        /// <summary>The cell at row/column offsets relative to this range's top-left cell.</summary>
        public IRange this[int row, int column] { get { return new Range(_sheet, Row + row, Column + column, 1, 1); } }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return Block(_sheet, Row + row1, Column + column1, Row + row2, Column + column2); }
        }

        public IRange this[string reference] { get { return _sheet.ParseRange(reference, Row, Column); } }

        public string Address
        {
            get
            {
                string first = Absolute(Row, Column);
                return RowCount == 1 && ColumnCount == 1 ? first : first + ":" + Absolute(Row + RowCount - 1, Column + ColumnCount - 1);
            }
        }

        private static string Absolute(int row, int col)
        {
            string name = SpreadsheetGear.Worksheet.CellName(row, col);
            int i = 0;
            while (i < name.Length && char.IsLetter(name[i])) i++;
            return "$" + name.Substring(0, i) + "$" + name.Substring(i);
        }

        public object Value
        {
            get { return _sheet.Get(Row, Column); }
            set
            {
                var array = value as object[,];
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                    {
                        object v = value;
                        if (array != null)
                            v = r < array.GetLength(0) && c < array.GetLength(1) ? array[r, c] : (object)ValueError.NA;
                        _sheet.Set(Row + r, Column + c, v);
                    }
            }
        }

        /// <summary>
        /// Text ignores the cell's NumberFormat. Numbers use the culture's general formatting and
        /// dates its short date pattern, whereas SpreadsheetGear's Text applies the number format.
        /// With format 0.00, a value of 1.5 shows as 1.50 there and as 1.5 here.
        /// </summary>
        public string Text { get { return _sheet.Format(Value); } }

        /// <summary>The top-left cell's format; setting it formats every cell.</summary>
        public string NumberFormat
        {
            get { return _sheet.GetFormat(Row, Column); }
            set
            {
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                        _sheet.SetFormat(Row + r, Column + c, value);
            }
        }

        public NumberFormatType NumberFormatType { get { return KindOf(NumberFormat); } }

        public bool NumberFormatDefined
        {
            get
            {
                string first = NumberFormat;
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                        if (_sheet.GetFormat(Row + r, Column + c) != first) return false;
                return true;
            }
        }

        /// <summary>The kind of a number format code (quoted text and [..] sections ignored).</summary>
        internal static NumberFormatType KindOf(string format)
        {
            if (string.IsNullOrEmpty(format) || format.Equals("General", StringComparison.OrdinalIgnoreCase)) return NumberFormatType.General;
            if (format == "@") return NumberFormatType.Text;
            var sb = new StringBuilder();
            bool quoted = false, bracket = false;
            bool currency = format.IndexOf('$') >= 0 || format.IndexOf('€') >= 0 || format.IndexOf('£') >= 0 || format.IndexOf('¥') >= 0;
            foreach (char ch in format.Split(';')[0])
            {
                if (ch == '"') { quoted = !quoted; continue; }
                if (ch == '[') { bracket = true; continue; }
                if (ch == ']') { bracket = false; continue; }
                if (!quoted && !bracket) sb.Append(char.ToLowerInvariant(ch));
            }
            string f = sb.ToString();
            bool date = f.IndexOf('y') >= 0 || f.IndexOf('d') >= 0 || (f.IndexOf('m') >= 0 && f.IndexOf('h') < 0 && f.IndexOf('s') < 0);
            bool time = f.IndexOf('h') >= 0 || (f.IndexOf('s') >= 0 && f.IndexOf('0') < 0);
            if (date && time) return NumberFormatType.DateTime;
            if (date) return NumberFormatType.Date;
            if (time) return NumberFormatType.Time;
            if (currency) return NumberFormatType.Currency;
            if (f.IndexOf('%') >= 0) return NumberFormatType.Percent;
            if (f.IndexOf("e+") >= 0 || f.IndexOf("e-") >= 0) return NumberFormatType.Scientific;
            if (f.IndexOf('/') >= 0) return NumberFormatType.Fraction;
            return NumberFormatType.Number;
        }
    }
}

namespace SpreadsheetGear.Windows.Forms
{
    /// <summary>A control showing a workbook; Copy puts the workbook's selection on the clipboard as tab-separated text.</summary>
    public class WorkbookView : System.Windows.Forms.Control
    {
        private readonly SpreadsheetGear.IWorkbook _workbook;

        /// <summary>
        /// The control draws nothing; SpreadsheetGear's WorkbookView displays the workbook's cells
        /// and lets the user edit them.
        /// </summary>
        public WorkbookView(SpreadsheetGear.IWorkbook workbook) { _workbook = workbook; }

        public void Copy()
        {
            var book = _workbook as SpreadsheetGear.Workbook;
            var range = book != null ? book.Selection as SpreadsheetGear.Range : null;
            if (range == null) return;
            string text = range.ToTabText();
            if (text.Length > 0) System.Windows.Forms.Clipboard.SetText(text);
        }
    }
}
