/*
 * Exposes NULL-handling options as properties that read and write the designer's controls
 * directly; choosing the "don't ignore" radio enables the replacement-value fields, and typed keys
 * in the numeric box are filtered.
 */
using System;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
	public partial class TransformationProperties : UserControl
	{
		public bool IgnoreRowsWithNullValues
		{
			get { return rdBtnIgnoreNULL.Checked; }
			set { rdBtnIgnoreNULL.Checked = value; }
		}

		public int NumericNullValue
		{
			get
			{
				// An empty box reads as 0; otherwise "42" gives 42.
				if (txtBoxNumericNULL.Text == string.Empty)
					return 0;
				else
					return Convert.ToInt32(txtBoxNumericNULL.Text);
			}
			set { txtBoxNumericNULL.Text = Convert.ToString(value); }
		}

		public string TextualNullValue
		{
			get { return txtBoxTextualNULL.Text; }
			set { txtBoxTextualNULL.Text = value; }
		}

		public bool ApplyAutomaticallyOnAllRows
		{
			get { return chkBoxApplyAllRows.Checked; }
			set { chkBoxApplyAllRows.Checked = value; }
		}

		public TransformationProperties()
		{
			InitializeComponent();
		}

		public void Init()
		{
			;
		}

		private void rdBtnDontIgnoreNULL_CheckedChanged(object sender, EventArgs e)
		{
			// Fires on both check and uncheck, so all four controls follow the radio's state.
			lblNumericNULL.Enabled = txtBoxNumericNULL.Enabled = lblTextualNULL.Enabled = txtBoxTextualNULL.Enabled = rdBtnDontIgnoreNULL.Checked;
		}

		private void txtBoxNumericNULL_KeyPress(object sender, KeyPressEventArgs e)
		{
			//Only digits and Backspace are allowed
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != (char)8)
			{
				// Replaces the rejected character rather than setting Handled.
				e.KeyChar = (char)7;
			}
		}
	}
}
