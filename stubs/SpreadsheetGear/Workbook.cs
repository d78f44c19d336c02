// Stand-in for SpreadsheetGear: Factory.GetWorkbook reads an Office Open XML workbook (.xlsx)
// into an in-memory cell store; worksheets, defined names and ranges answer from that store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace SpreadsheetGear
{
    public interface IWorkbookSet { void Calculate(); }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        INames Names { get; }
        IWorkbookSet WorkbookSet { get; }
        void Close();
    }

    public interface IWorksheets { int Count { get; } IWorksheet this[int index] { get; } IWorksheet this[string name] { get; } }

    public interface INames { int Count { get; } IName this[int index] { get; } }

    public interface IName { string Name { get; } string RefersTo { get; } IRange RefersToRange { get; } }

    public interface IWorksheet
    {
        string Name { get; }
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
        IRange this[int row, int column] { get; }
        object Value { get; set; }
        string Text { get; }
    }

    /// <summary>worksheet.Range["A1:C10"]: an A1-style reference within the sheet.</summary>
    public sealed class RangeIndexer
    {
        private readonly Worksheet _sheet;
        internal RangeIndexer(Worksheet sheet) { _sheet = sheet; }
        public IRange this[string reference] { get { return _sheet.ParseRange(reference); } }
    }

    public static class Factory
    {
        public static IWorkbook GetWorkbook() { return new Workbook(CultureInfo.CurrentCulture); }

        public static IWorkbook GetWorkbook(string fileName) { return GetWorkbook(fileName, CultureInfo.CurrentCulture); }

        public static IWorkbook GetWorkbook(string fileName, CultureInfo culture)
        {
            var book = new Workbook(culture);
            using (var zip = ZipFile.OpenRead(fileName))
                book.Load(zip);
            return book;
        }
    }

    internal sealed class Workbook : IWorkbook, IWorkbookSet, IWorksheets, INames
    {
        private static readonly XNamespace S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace P = "http://schemas.openxmlformats.org/package/2006/relationships";

        internal readonly CultureInfo Culture;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();
        private readonly List<DefinedName> _names = new List<DefinedName>();

        internal Workbook(CultureInfo culture) { Culture = culture ?? CultureInfo.CurrentCulture; }

        public IWorksheets Worksheets { get { return this; } }
        public INames Names { get { return this; } }
        public IWorkbookSet WorkbookSet { get { return this; } }
        public void Close() { }
        public void Calculate() { }

        int IWorksheets.Count { get { return _sheets.Count; } }
        IWorksheet IWorksheets.this[int index] { get { return _sheets[index]; } }
        IWorksheet IWorksheets.this[string name]
        {
            get { return _sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
        int INames.Count { get { return _names.Count; } }
        IName INames.this[int index] { get { return _names[index]; } }

        internal Worksheet FindSheet(string name)
        {
            return _sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static XDocument Read(ZipArchive zip, string path)
        {
            var entry = zip.GetEntry(path.TrimStart('/'));
            if (entry == null) return null;
            using (var s = entry.Open()) return XDocument.Load(s);
        }

        internal void Load(ZipArchive zip)
        {
            var strings = new List<string>();
            var sst = Read(zip, "xl/sharedStrings.xml");
            if (sst != null)
                foreach (var si in sst.Root.Elements(S + "si"))
                    strings.Add(string.Concat(si.Descendants(S + "t").Select(t => t.Value)));

            var dateStyles = new HashSet<int>();
            var styles = Read(zip, "xl/styles.xml");
            if (styles != null)
            {
                var xfs = styles.Root.Element(S + "cellXfs");
                if (xfs != null)
                {
                    int i = 0;
                    foreach (var xf in xfs.Elements(S + "xf"))
                    {
                        int id = (int?)xf.Attribute("numFmtId") ?? 0;
                        if ((id >= 14 && id <= 22) || (id >= 45 && id <= 47)) dateStyles.Add(i);
                        i++;
                    }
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
                    if (doc != null) ws.Load(doc, strings, dateStyles);
                }
                _sheets.Add(ws);
            }

            var defined = wb.Root.Element(S + "definedNames");
            if (defined != null)
                foreach (var dn in defined.Elements(S + "definedName"))
                    _names.Add(new DefinedName(this, (string)dn.Attribute("name"), dn.Value));
        }
    }

    internal sealed class DefinedName : IName
    {
        private readonly Workbook _book;
        internal DefinedName(Workbook book, string name, string refersTo) { _book = book; Name_ = name; RefersTo = "=" + refersTo; }
        private string Name_;
        public string Name { get { return Name_; } }
        public string RefersTo { get; private set; }

        /// <summary>The range of a "Sheet!$A$1:$C$10" reference, or null for constants/formulas.</summary>
        public IRange RefersToRange
        {
            get
            {
                string text = RefersTo.TrimStart('=');
                int bang = text.LastIndexOf('!');
                if (bang < 0) return null;
                var sheet = _book.FindSheet(text.Substring(0, bang).Trim('\''));
                if (sheet == null) return null;
                try { return sheet.ParseRange(text.Substring(bang + 1)); }
                catch (ArgumentException) { return null; }
            }
        }
    }

    internal sealed class Worksheet : IWorksheet
    {
        private readonly Dictionary<long, object> _values = new Dictionary<long, object>();
        internal readonly Workbook Book;
        private int _maxRow = -1, _maxCol = -1, _minRow = int.MaxValue, _minCol = int.MaxValue;

        internal Worksheet(Workbook book, string name) { Book = book; Name = name; Range = new RangeIndexer(this); }

        public string Name { get; private set; }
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
            if (value == null) { _values.Remove(Key(row, col)); return; }
            _values[Key(row, col)] = value;
            _minRow = Math.Min(_minRow, row); _minCol = Math.Min(_minCol, col);
            _maxRow = Math.Max(_maxRow, row); _maxCol = Math.Max(_maxCol, col);
        }

        internal string Format(object value)
        {
            if (value == null) return string.Empty;
            if (value is DateTime) return ((DateTime)value).ToString("d", Book.Culture);
            if (value is bool) return (bool)value ? "TRUE" : "FALSE";
            if (value is IFormattable) return ((IFormattable)value).ToString(null, Book.Culture);
            return value.ToString();
        }

        /// <summary>Parses "A1", "B2:D9" or "$A$1:$C$3" into zero-based row/column bounds.</summary>
        internal Range ParseRange(string reference)
        {
            string[] parts = reference.Replace("$", "").Split(':');
            int r1, c1, r2, c2;
            ParseCell(parts[0], out r1, out c1);
            if (parts.Length > 1) ParseCell(parts[1], out r2, out c2); else { r2 = r1; c2 = c1; }
            return new Range(this, Math.Min(r1, r2), Math.Min(c1, c2), Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);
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

        internal void Load(XDocument doc, List<string> strings, HashSet<int> dateStyles)
        {
            XNamespace s = doc.Root.Name.Namespace;
            foreach (var c in doc.Descendants(s + "c"))
            {
                int row, col;
                ParseCell((string)c.Attribute("r"), out row, out col);
                string type = (string)c.Attribute("t");
                var v = c.Element(s + "v");
                object value = null;
                if (type == "inlineStr")
                    value = string.Concat(c.Descendants(s + "t").Select(t => t.Value));
                else if (v != null)
                {
                    switch (type)
                    {
                        case "s": value = strings[int.Parse(v.Value, CultureInfo.InvariantCulture)]; break;
                        case "b": value = v.Value == "1"; break;
                        case "str": case "e": value = v.Value; break;
                        default:
                            double d = double.Parse(v.Value, CultureInfo.InvariantCulture);
                            int style = (int?)c.Attribute("s") ?? 0;
                            value = dateStyles.Contains(style) ? (object)DateTime.FromOADate(d) : d;
                            break;
                    }
                }
                Set(row, col, value);
            }
        }
    }

    internal sealed class Range : IRange
    {
        private readonly Worksheet _sheet;

        internal Range(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            _sheet = sheet; Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
        public IWorksheet Worksheet { get { return _sheet; } }

        /// <summary>The cell at row/column offsets relative to this range's top-left cell.</summary>
        public IRange this[int row, int column] { get { return new Range(_sheet, Row + row, Column + column, 1, 1); } }

        public object Value
        {
            get { return _sheet.Get(Row, Column); }
            set
            {
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                        _sheet.Set(Row + r, Column + c, value);
            }
        }

        public string Text { get { return _sheet.Format(Value); } }
    }
}
