using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	public partial class DelimiterEditorControl : UserControl
	{
		#region Properties & Constructors

		/// <summary>
		/// <see cref="TableQuery"/> Property
		/// </summary>
		private TableQuery _tableQuery;

		/// <summary>
		/// Holding the edited document
		/// </summary>
		private TableQuery _tableQueryDisplayed;
		/// <summary>
		/// Initializes this control
		/// </summary>
		public DelimiterEditorControl()
		{
			InitializeComponent();
			InitComboItems();
		}

		/// <summary>
		/// Initializes this control
		/// </summary>
		/// <param name="tableQuery">The original <see cref="TableQuery"/></param>
		public DelimiterEditorControl(TableQuery tableQuery)
			: this()
		{
			TableQuery = tableQuery;
		}

		/// <summary>
		/// The original <see cref="TableQuery"/> 
		/// </summary>
		public TableQuery TableQuery
		{
			get { return _tableQuery; }
			set 
			{
				_tableQuery = value;
				// A query without a delimiter is given square brackets before cloning, because
				// TableQueryDisplayed reads Delimiter.Delimiter and would throw on null. This changes
				// the caller's object, not just the copy.
				if (_tableQuery != null && _tableQuery.Delimiter == null) _tableQuery.Delimiter = TableQuery.GetDefaultDelimiter();
				// Edits go to a clone so the original stays untouched until Save; setting this
				// property discards any unsaved edits.
				TableQueryDisplayed = _tableQuery == null ? null : (TableQuery) _tableQuery.Clone();
			}
		}

		/// <summary>
		/// This will contain the edited <see cref="TableQuery.Delimiter"/>
		/// </summary>
		public TableQuery TableQueryDisplayed
		{
			get { return _tableQueryDisplayed; }
			private set 
			{
				_tableQueryDisplayed = value;
				if (value == null)
				{
					// With no query, the combo shows "None" and Select returns early because there
					// is nothing to edit.
					Select(TableQueryDelimiter.AvailableDelimiter.None, true, true);
				}
				else
				{
					Select(value.Delimiter.Delimiter, true, true);
				}
			}
		}

		/// <summary>
		/// This will contain the edited <see cref="TableQueryDelimiter.StartingDelimiter"/>
		/// </summary>
		public string StartingDelimiter
		{
			get 
			{
				if (_tableQueryDisplayed == null || _tableQueryDisplayed.Delimiter == null)
				{
					return null;
				}
				return _tableQueryDisplayed.Delimiter.StartingDelimiter;
			}
			// The setters only write the text boxes; the TextChanged handlers then copy the text
			// into the displayed delimiter.
			set { txtBoxStarting.Text = value; }
		}

		/// <summary>
		/// This will contain the edited <see cref="TableQueryDelimiter.EndingDelimiter"/>
		/// </summary>
		public string EndingDelimiter
		{
			get 
			{
				if (_tableQueryDisplayed == null || _tableQueryDisplayed.Delimiter == null)
				{
					return null;
				}
				return _tableQueryDisplayed.Delimiter.EndingDelimiter;
			}
			set { txtBoxEnding.Text = value; }
		}


		/// <summary>
		/// Shows/Hides fields for custom starting and ending delimiters
		/// </summary>
		public bool IsCustomSettingsVisible
		{
			get { return lblStarting.Visible; }
			private set
			{
				lblStarting.Visible =
				lblEnding.Visible =
				txtBoxStarting.Visible =
				txtBoxEnding.Visible = value;
			}
		}

		/// <summary>
		/// Selects a delimiter mode
		/// </summary>
		/// <param name="delimiterType">Specifies whitch delimiter mode to be selected</param>
		/// <param name="selectCombo">Ture, if the combo box will be selected using the <see cref="TableQueryDelimiter.AvailableDelimiter"/> specified</param>
		/// <param name="selectStartAndEnd">Ture, if new start and end delimiter properties will be extracted from the provided <see cref="TableQueryDelimiter.AvailableDelimiter"/></param>
		private void Select(TableQueryDelimiter.AvailableDelimiter delimiterType, bool selectCombo, bool selectStartAndEnd)
		{
			if (selectCombo)
			{
				switch (delimiterType)
				{
					case TableQueryDelimiter.AvailableDelimiter.AngleBrackets:
						// These captions must match both InitComboItems and the switch in
						// cmbBoxDelimiterType_SelectedIndexChanged character for character,
						// because selection is driven by the text.
						cmbBoxDelimiterType.Text = "Angle Brackets   <  >";
						break;
					case TableQueryDelimiter.AvailableDelimiter.CurlyBrackets:
						cmbBoxDelimiterType.Text = "Curly Brackets   {  }";
						break;
					case TableQueryDelimiter.AvailableDelimiter.Custom:
						cmbBoxDelimiterType.Text = "Custom...";
						break;
					case TableQueryDelimiter.AvailableDelimiter.DoubleQuatation:
						cmbBoxDelimiterType.Text = "Double Quatation \"  \"";
						break;
					case TableQueryDelimiter.AvailableDelimiter.None:
						cmbBoxDelimiterType.Text = "None";
						break;
					case TableQueryDelimiter.AvailableDelimiter.Parentheses:
						cmbBoxDelimiterType.Text = "Parentheses   (  )";
						break;
					case TableQueryDelimiter.AvailableDelimiter.SingleQuatation:
						cmbBoxDelimiterType.Text = "Single Quatation '  '";
						break;
					case TableQueryDelimiter.AvailableDelimiter.SquareBrackets:
						cmbBoxDelimiterType.Text = "Square Brackets   [  ]";
						break;
					default:
						cmbBoxDelimiterType.Text = "Square Brackets   [  ]";
						break;
				}
			}

			// Combo text is set before this check, so the combo can change even when there is no
			// query to update.
			if (TableQueryDisplayed == null || TableQueryDisplayed.Delimiter == null) return;
			TableQueryDisplayed.Delimiter.Delimiter = delimiterType;

			// Text-box handlers pass false here. Writing the boxes from their own handler would
			// raise TextChanged again and overwrite what the user is typing.
			if (selectStartAndEnd)
			{
				// Assigning these raises TextChanged, which writes the same values back and calls
				// Select again with selectStartAndEnd false, so the recursion stops after one
				// level.
				txtBoxStarting.Text = TableQueryDisplayed.Delimiter.StartingDelimiter;
				txtBoxEnding.Text = TableQueryDisplayed.Delimiter.EndingDelimiter;
			}

			// The preview is regenerated on every change, so it always shows the query the current
			// delimiter would produce.
			TableQueryDisplayed.DelimitedDefinedQuery = ODBC.TableQuery.GetQuery(
				TableQueryDisplayed.TableName,
				TableQueryDisplayed.SchemaName,
				TableQueryDisplayed.Delimiter);
			txtBoxPreview.Text = TableQueryDisplayed.DelimitedDefinedQuery;
		}

		/// <summary>
		/// Shows fields for custom starting and ending delimiters
		/// </summary>
		private void ShowCustomSettings()
		{
			IsCustomSettingsVisible = true;
		}

		/// <summary>
		/// Hides fields for custom starting and ending delimiters
		/// </summary>
		private void HideCustomSettings()
		{
			IsCustomSettingsVisible = false;
		}

		/// <summary>
		/// Prepears the items for the combobox delimiters
		/// </summary>
		private void InitComboItems()
		{
			cmbBoxDelimiterType.Items.Add("None");
			cmbBoxDelimiterType.Items.Add("Square Brackets   [  ]");
			cmbBoxDelimiterType.Items.Add("Angle Brackets   <  >");
			cmbBoxDelimiterType.Items.Add("Curly Brackets   {  }");
			cmbBoxDelimiterType.Items.Add("Parentheses   (  )");
			cmbBoxDelimiterType.Items.Add("Single Quatation '  '");
			cmbBoxDelimiterType.Items.Add("Double Quatation \"  \"");
			cmbBoxDelimiterType.Items.Add("Custom...");
		}

		/// <summary>
		/// Replaces the original <see cref="TableQuery"/> with the edited document and returns a reference to it
		/// </summary>
		/// <returns>The new <see cref="TableQuery"/></returns>
		public TableQuery Save()
		{
			// From here the edited clone becomes the original, and a fresh clone is made for any
			// further editing. The returned object is the former displayed copy.
			TableQuery = TableQueryDisplayed;
			return TableQuery;
		}
		#endregion
		
		#region Event handlers

		/// <summary>
		/// Handles user <see cref="TableQueryDelimiter.AvailableDelimiter"/> selection by running <see cref="Select"/> to make the selection
		/// </summary>
		/// <param name="sender"><see cref="cmbBoxDelimiterType"/></param>
		/// <param name="e">NA</param>
		private void cmbBoxDelimiterType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting the combo text inside Select raises this handler again; passing false for
			// selectCombo stops a loop.
			if (TableQueryDisplayed == null || TableQueryDisplayed.Delimiter == null) return;
			switch (cmbBoxDelimiterType.Text)
			{
				case "None":
					Select(TableQueryDelimiter.AvailableDelimiter.None, false, true);
					break;
				case "Square Brackets   [  ]":
					Select(TableQueryDelimiter.AvailableDelimiter.SquareBrackets, false, true);
					break;
				case "Angle Brackets   <  >":
					Select(TableQueryDelimiter.AvailableDelimiter.AngleBrackets, false, true);
					break;
				case "Curly Brackets   {  }":
					Select(TableQueryDelimiter.AvailableDelimiter.CurlyBrackets, false, true);
					break;
				case "Parentheses   (  )":
					Select(TableQueryDelimiter.AvailableDelimiter.Parentheses, false, true);
					break;
				case "Single Quatation '  '":
					Select(TableQueryDelimiter.AvailableDelimiter.SingleQuatation, false, true);
					break;
				case "Double Quatation \"  \"":
					Select(TableQueryDelimiter.AvailableDelimiter.DoubleQuatation, false, true);
					break;
				case "Custom...":
					Select(TableQueryDelimiter.AvailableDelimiter.Custom, false, true);
					break;
				// Any caption not listed falls back to square brackets, the same default Select
				// uses.
				default:
					Select(TableQueryDelimiter.AvailableDelimiter.SquareBrackets, false, true);
					break;
			}
		}

		/// <summary>
		/// Handles user text input at <see cref="txtBoxStarting"/> by re-running <see cref="Select"/> with the current delimiter
		/// </summary>
		/// <param name="sender"><see cref="txtBoxStarting"/></param>
		/// <param name="e">NA</param>
		private void txtBoxStarting_TextChanged(object sender, EventArgs e)
		{
			if (_tableQueryDisplayed == null || _tableQueryDisplayed.Delimiter == null) return;
			// Typing in either box writes the raw text into the delimiter, whatever delimiter type
			// is currently selected.
			_tableQueryDisplayed.Delimiter.StartingDelimiter = txtBoxStarting.Text;
			Select(_tableQueryDisplayed.Delimiter.Delimiter, true, false);
		}

		/// <summary>
		/// Handles user text input at <see cref="txtBoxEnding"/> by re-running <see cref="Select"/> with the current delimiter
		/// </summary>
		/// <param name="sender"><see cref="txtBoxEnding"/></param>
		/// <param name="e">NA</param>
		private void txtBoxEnding_TextChanged(object sender, EventArgs e)
		{
			if (_tableQueryDisplayed == null || _tableQueryDisplayed.Delimiter == null) return;
			_tableQueryDisplayed.Delimiter.EndingDelimiter = txtBoxEnding.Text;
			Select(_tableQueryDisplayed.Delimiter.Delimiter, true, false);
		}

		/// <summary>
		/// Sets the background color of the <see cref="txtBoxPreview"/> to UI thame related color
		/// </summary>
		/// <param name="sender"><see cref="txtBoxPreview"/></param>
		/// <param name="e">NA</param>
		private void InfoControl_EnabledChanged(object sender, EventArgs e)
		{
			((Control)sender).BackColor = SystemColors.Info;
		}

		/// <summary>
		/// Sets the back color of the <see cref="cmbBoxDelimiterType"/> and <see cref="txtBoxStarting"/> and <see cref="txtBoxEnding"/> to UI thame related color
		/// </summary>
		/// <param name="sender"><see cref="cmbBoxDelimiterType"/> and <see cref="txtBoxStarting"/> or <see cref="txtBoxEnding"/></param>
		/// <param name="e">NA</param>
		private void WhitenControl_EnabledChanged(object sender, EventArgs e)
		{
			((Control)sender).BackColor = System.Drawing.Color.White;
		}
		#endregion
	}
}
