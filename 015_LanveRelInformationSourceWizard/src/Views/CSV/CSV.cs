/*
 * Binds a delimited CSV schema to an edit form and writes every edit straight back into that
 * schema. Init copies the schema into the controls and lists its fields, all checked, while
 * _loading is set. Afterwards, each change to a text, check or number control runs Changed, which
 * copies the whole form into the schema and sets WasChanged. Checking or unchecking a field
 * re-evaluates OK, which is enabled only while a field is checked and the delimiter is non-empty.
 * OKButton must be set before Init, because UpdateOK does nothing while it is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceWizard.Views.CSV
{
    /// <summary>
    /// The CSV properties form of CSVView (written from its caller): delimiter, header row, rows
    /// to skip or exclude, number symbols and quotation of a delimited file, and the fields to
    /// keep. Each edit is written into the file's schema; OK is enabled while a field is checked.
    /// </summary>
    public class CSV : UserControl
    {
        private readonly TableLayoutPanel _layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
        private readonly TextBox txtDelimiter = new TextBox();
        private readonly CheckBox chkFirstRow = new CheckBox { Text = "First row has field names", AutoSize = true };
        private readonly NumericUpDown numIgnoreFirst = new NumericUpDown { Maximum = int.MaxValue };
        private readonly NumericUpDown numIgnoreLast = new NumericUpDown { Maximum = int.MaxValue };
        private readonly TextBox txtExcludeBegins = new TextBox();
        private readonly TextBox txtExcludeContains = new TextBox();
        private readonly TextBox txtDecimal = new TextBox { MaxLength = 1 };
        private readonly TextBox txtThousands = new TextBox { MaxLength = 1 };
        private readonly TextBox txtQuotation = new TextBox();
        /// <summary>
        /// CheckOnClick toggles a field with a single click. The fields are listed in the order the
        /// schema gives them, which is the order VisibleFields returns.
        /// </summary>
        private readonly CheckedListBox lstFields = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        /// <summary>
        /// Set while Init fills the controls, so the change events raised by that filling do not
        /// write back into the schema or set WasChanged.
        /// </summary>
        private bool _loading;

        public CSV()
        {
            AddRow("Delimiter:", txtDelimiter);
            AddRow("", chkFirstRow);
            AddRow("Ignore first rows:", numIgnoreFirst);
            AddRow("Ignore last rows:", numIgnoreLast);
            AddRow("Exclude rows beginning with:", txtExcludeBegins);
            AddRow("Exclude rows containing:", txtExcludeContains);
            AddRow("Decimal symbol:", txtDecimal);
            AddRow("Thousands symbol:", txtThousands);
            AddRow("Text quotation:", txtQuotation);
            // Docked controls are laid out in reverse order of the collection. The layout added
            // last therefore takes the top first, and the list added first fills the remaining
            // space.
            Controls.Add(lstFields);
            Controls.Add(_layout);
            foreach (Control c in new Control[] { txtDelimiter, txtExcludeBegins, txtExcludeContains, txtDecimal, txtThousands, txtQuotation })
                c.TextChanged += (s, e) => Changed();
            chkFirstRow.CheckedChanged += (s, e) => Changed();
            numIgnoreFirst.ValueChanged += (s, e) => Changed();
            numIgnoreLast.ValueChanged += (s, e) => Changed();
            // ItemCheck fires before the item's check state changes. Deferring UpdateOK with
            // BeginInvoke lets it see the new CheckedItems count; before the handle exists it runs
            // at once.
            lstFields.ItemCheck += (s, e) => BeginInvokeIfCreated(UpdateOK);
        }

        private void AddRow(string label, Control control)
        {
            // RowCount++ returns the previous count, so the first call places its controls in row
            // 0 and the next call in row 1.
            int row = _layout.RowCount++;
            _layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            _layout.Controls.Add(control, 1, row);
        }

        private void BeginInvokeIfCreated(Action action)
        {
            if (IsHandleCreated) BeginInvoke(action); else action();
        }

        #region Properties

        public Environment ENV { get; set; }
        public CSVDatabase DB { get; set; }
        public IDbReader DBR { get; set; }
        public IDelimitedCSVSchema Schema { get; set; }
        public Button OKButton { get; set; }
        public bool WasChanged { get; set; }
        public CultureInfo Culture { get; set; }

        public string Delimeter { get { return txtDelimiter.Text; } set { txtDelimiter.Text = value ?? string.Empty; } }
        public bool FieldsInFirstRow { get { return chkFirstRow.Checked; } set { chkFirstRow.Checked = value; } }
        /// <summary>
        /// A NumericUpDown throws when given a value below its Minimum, which defaults to 0, so
        /// negative values are clamped to 0; for example, -3 becomes 0. The getter's cast is exact
        /// because Maximum is int.MaxValue.
        /// </summary>
        public int IgnoreFirstRows { get { return (int)numIgnoreFirst.Value; } set { numIgnoreFirst.Value = Math.Max(0, value); } }
        public int IgnoreLastRows { get { return (int)numIgnoreLast.Value; } set { numIgnoreLast.Value = Math.Max(0, value); } }
        public string ExcludeIfBegins { get { return txtExcludeBegins.Text; } set { txtExcludeBegins.Text = value ?? string.Empty; } }
        public string ExcludeIfContains { get { return txtExcludeContains.Text; } set { txtExcludeContains.Text = value ?? string.Empty; } }
        public char? DecimalSymbol { get { return ToChar(txtDecimal.Text); } set { txtDecimal.Text = value.HasValue ? value.Value.ToString() : string.Empty; } }
        public char? ThousandsSymbol { get { return ToChar(txtThousands.Text); } set { txtThousands.Text = value.HasValue ? value.Value.ToString() : string.Empty; } }
        public string TextQuotation { get { return txtQuotation.Text; } set { txtQuotation.Text = value ?? string.Empty; } }

        /// <summary>Names of the checked fields, in file order.</summary>
        public List<string> VisibleFields
        {
            get
            {
                var fields = new List<string>();
                foreach (object item in lstFields.CheckedItems) fields.Add((string)item);
                return fields;
            }
        }

        private static char? ToChar(string text)
        {
            // Only the first character counts, and an empty box means no symbol. For example, "."
            // gives '.', and "" gives null, which Changed then writes into the schema.
            return String.IsNullOrEmpty(text) ? (char?)null : text[0];
        }

        #endregion

        /// <summary>Shows the delimited schema of db and its fields (all kept at first).</summary>
        public void Init(CSVDatabase db, string subTitle)
        {
            DB = db;
            // Schemas that are not delimited give null here. The controls then stay as they are,
            // and Changed ignores every edit.
            Schema = db.CSVSchema as IDelimitedCSVSchema;
            _loading = true;
            if (Schema != null)
            {
                Delimeter = Schema.Delimiter;
                FieldsInFirstRow = Schema.FirstRowAsFieldsNames;
                IgnoreFirstRows = Schema.IgnoreFirst;
                IgnoreLastRows = Schema.IgnoreLast;
                DecimalSymbol = Schema.DecimalSymbol;
                ThousandsSymbol = Schema.ThousandsSymbol;
                TextQuotation = Schema.TextQuotation;
                Culture = Schema.Culture;
                lstFields.Items.Clear();
                foreach (ICSVField field in Schema.Fields)
                    lstFields.Items.Add(field.FieldName, true);
            }
            _loading = false;
            // Reset after loading, so WasChanged reports only edits the user made after Init.
            WasChanged = false;
            // Brings OK in line with the freshly loaded fields and delimiter.
            UpdateOK();
        }

        /// <summary>Writes the form into the schema and marks the properties changed.</summary>
        private void Changed()
        {
            // Every property is rewritten on each edit, whichever control raised it, so the schema
            // always mirrors the whole form.
            if (_loading || Schema == null) return;
            Schema.Delimiter = Delimeter;
            Schema.FirstRowAsFieldsNames = FieldsInFirstRow;
            Schema.IgnoreFirst = IgnoreFirstRows;
            Schema.IgnoreLast = IgnoreLastRows;
            Schema.DecimalSymbol = DecimalSymbol;
            Schema.ThousandsSymbol = ThousandsSymbol;
            Schema.TextQuotation = TextQuotation;
            WasChanged = true;
        }

        private void UpdateOK()
        {
            // Both conditions are needed. For example, three checked fields with an empty
            // delimiter leave OK disabled.
            if (OKButton != null)
                OKButton.Enabled = lstFields.CheckedItems.Count > 0 && !String.IsNullOrEmpty(Delimeter);
        }
    }
}
