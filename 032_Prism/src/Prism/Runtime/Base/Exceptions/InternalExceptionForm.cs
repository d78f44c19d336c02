/*
 * Shows a modal, always-on-top dialog with the fields of one PrismExceptionWrap: type, handler,
 * class, method, inner message and stack. The constructor is protected, so ShowForm is the way in.
 * It fills the text boxes and blocks until the dialog closes. Two static switches gate it:
 * IsEnabled, which callers set, and _avoidShowing, which the checkbox writes. Once the checkbox is
 * ticked, every later ShowForm call in the process returns without showing anything.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;

#endregion

namespace Prism.Runtime.Base.Exceptions
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class InternalExceptionForm : Form
    {
        /// <summary>
        /// This is static, so one tick of the checkbox covers every later form in this process.
        /// Unticking it in an open form clears it again.
        /// </summary>
        private static bool _avoidShowing;
        private PrismExceptionWrap _exwrap;

        private IContainer components;
        private TextBox textBox1;
        private Label label2;
        private ButtonX _close;
        private ButtonX _openbt;
        private TextBox _exhandler;
        private Label label3;
        private TextBox _classname;
        private TextBox _method;
        private Label label4;
        private Label label5;
        private TextBox _extype;
        private TextBox _innerex;
        private Label label6;
        private ButtonX _report;
        private CheckBox _dontShowCheckbox;

        /// <summary>
        /// IsEnabled starts as true, so dialogs appear until a caller switches them off.
        /// </summary>
        static InternalExceptionForm()
        {
            IsEnabled = true;
        }

        protected InternalExceptionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// exwrap must not be null, because its properties are read directly.
        /// </summary>
        public static void ShowForm(PrismExceptionWrap exwrap)
        {
            if (_avoidShowing)
            {
                return;
            }

            if (!IsEnabled)
            {
                return;
            }
            var frm = new InternalExceptionForm();

            frm._exwrap = exwrap;
            frm._exhandler.Text = exwrap.ExceptionHandler;

            frm._extype.Text = exwrap.ExceptionType;
            frm._classname.Text = exwrap.ClassName;
            frm._method.Text = exwrap.MethodName;
            frm._innerex.Text = exwrap.InnerExceptionMessage;

            frm.textBox1.Text = exwrap.StackTrace;
            // textBox1 has tab index 0 and takes focus first. Clearing the selection keeps the
            // whole stack trace from showing highlighted.
            frm.textBox1.Select(0, 0);
            frm.ShowDialog();
        }

        private void _close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void _openbt_Click(object sender, EventArgs e)
        {
            Process.Start("http://203.0.113.10/fogbugz/default.asp");
        }

        private void _report_Click(object sender, EventArgs e)
        {
            _report.Text = "urMama";
            _report.Enabled = false;
        }

        public static bool IsEnabled { get; set; }

        /// <summary>
        /// Hooked to the form and to every focusable control, so F5 closes the dialog wherever
        /// focus is.
        /// </summary>
        private void InternalExceptionForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                Close();
            }
        }

        private void _dontShowCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            _avoidShowing = _dontShowCheckbox.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            label2 = new Label();
            _close = new ButtonX();
            _openbt = new ButtonX();
            _exhandler = new TextBox();
            label3 = new Label();
            _classname = new TextBox();
            _method = new TextBox();
            label4 = new Label();
            label5 = new Label();
            _extype = new TextBox();
            _innerex = new TextBox();
            label6 = new Label();
            _report = new ButtonX();
            _dontShowCheckbox = new CheckBox();
            SuspendLayout();

            // textBox1
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.Location = new Point(12, 145);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ScrollBars = ScrollBars.Both;
            textBox1.Size = new Size(511, 274);
            textBox1.TabIndex = 0;
            textBox1.KeyDown += InternalExceptionForm_KeyDown;

            // label2
            label2.AutoSize = true;
            label2.Location = new Point(9, 41);
            label2.Name = "label2";
            label2.Size = new Size(122, 13);
            label2.TabIndex = 2;
            label2.Text = "Prism Exception Handler";

            // _close
            _close.AccessibleRole = AccessibleRole.PushButton;
            _close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _close.DialogResult = DialogResult.Cancel;
            _close.Location = new Point(457, 425);
            _close.Name = "_close";
            _close.Size = new Size(65, 23);
            _close.TabIndex = 3;
            _close.Text = "Close";
            _close.Click += _close_Click;
            _close.KeyDown += InternalExceptionForm_KeyDown;

            // _openbt
            _openbt.AccessibleRole = AccessibleRole.PushButton;
            _openbt.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _openbt.Location = new Point(371, 425);
            _openbt.Name = "_openbt";
            _openbt.Size = new Size(80, 23);
            _openbt.TabIndex = 4;
            _openbt.Text = "Bugracking";
            _openbt.Click += _openbt_Click;
            _openbt.KeyDown += InternalExceptionForm_KeyDown;

            // _exhandler
            _exhandler.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _exhandler.Location = new Point(135, 38);
            _exhandler.Name = "_exhandler";
            _exhandler.Size = new Size(387, 20);
            _exhandler.TabIndex = 5;
            _exhandler.KeyDown += InternalExceptionForm_KeyDown;

            // label3
            label3.AutoSize = true;
            label3.Location = new Point(9, 67);
            label3.Name = "label3";
            label3.Size = new Size(63, 13);
            label3.TabIndex = 6;
            label3.Text = "Class Name";

            // _classname
            _classname.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _classname.Location = new Point(135, 64);
            _classname.Name = "_classname";
            _classname.Size = new Size(387, 20);
            _classname.TabIndex = 7;
            _classname.KeyDown += InternalExceptionForm_KeyDown;

            // _method
            _method.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _method.Location = new Point(135, 91);
            _method.Name = "_method";
            _method.Size = new Size(387, 20);
            _method.TabIndex = 9;
            _method.KeyDown += InternalExceptionForm_KeyDown;

            // label4
            label4.AutoSize = true;
            label4.Location = new Point(9, 94);
            label4.Name = "label4";
            label4.Size = new Size(74, 13);
            label4.TabIndex = 8;
            label4.Text = "Method Name";

            // label5
            label5.AutoSize = true;
            label5.Location = new Point(9, 15);
            label5.Name = "label5";
            label5.Size = new Size(81, 13);
            label5.TabIndex = 10;
            label5.Text = "Exception Type";

            // _extype
            _extype.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _extype.Location = new Point(135, 12);
            _extype.Name = "_extype";
            _extype.Size = new Size(387, 20);
            _extype.TabIndex = 11;
            _extype.KeyDown += InternalExceptionForm_KeyDown;

            // _innerex
            _innerex.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _innerex.Location = new Point(135, 119);
            _innerex.Name = "_innerex";
            _innerex.Size = new Size(387, 20);
            _innerex.TabIndex = 13;
            _innerex.KeyDown += InternalExceptionForm_KeyDown;

            // label6
            label6.AutoSize = true;
            label6.Location = new Point(9, 122);
            label6.Name = "label6";
            label6.Size = new Size(81, 13);
            label6.TabIndex = 12;
            label6.Text = "Inner Exception";

            // _report
            _report.AccessibleRole = AccessibleRole.PushButton;
            _report.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _report.Location = new Point(272, 425);
            _report.Name = "_report";
            _report.Size = new Size(93, 23);
            _report.TabIndex = 14;
            _report.Text = "Report a BUG";
            _report.Click += _report_Click;
            _report.KeyDown += InternalExceptionForm_KeyDown;

            // _dontShowCheckbox
            _dontShowCheckbox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _dontShowCheckbox.AutoSize = true;
            _dontShowCheckbox.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 177);
            _dontShowCheckbox.ForeColor = Color.SlateGray;
            _dontShowCheckbox.Location = new Point(15, 430);
            _dontShowCheckbox.Name = "_dontShowCheckbox";
            _dontShowCheckbox.Size = new Size(203, 17);
            _dontShowCheckbox.TabIndex = 15;
            _dontShowCheckbox.Text = "Don't show form in this Session";
            _dontShowCheckbox.UseVisualStyleBackColor = true;
            _dontShowCheckbox.CheckedChanged += _dontShowCheckbox_CheckedChanged;
            _dontShowCheckbox.KeyDown += InternalExceptionForm_KeyDown;

            // InternalExceptionForm
            AcceptButton = _close;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            CancelButton = _close;
            ClientSize = new Size(535, 459);
            Controls.Add(_dontShowCheckbox);
            Controls.Add(_report);
            Controls.Add(_innerex);
            Controls.Add(label6);
            Controls.Add(_extype);
            Controls.Add(label5);
            Controls.Add(_method);
            Controls.Add(label4);
            Controls.Add(_classname);
            Controls.Add(label3);
            Controls.Add(_exhandler);
            Controls.Add(_openbt);
            Controls.Add(_close);
            Controls.Add(label2);
            Controls.Add(textBox1);
            MinimizeBox = false;
            Name = "InternalExceptionForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FenbeNo Internal Exception Inform";
            TopMost = true;
            KeyDown += InternalExceptionForm_KeyDown;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
