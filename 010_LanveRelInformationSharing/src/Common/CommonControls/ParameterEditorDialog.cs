/*
 * Shows a modal form where the user picks the kind of variable for a question parameter and edits
 * its caption and description. When the chosen variable is bound to data, dimension and level
 * pickers are added to the form. The public constructors store the hosting question, the allowed
 * value types and an optional dimension or name, then fill the type combo. Selecting its first
 * entry at once runs UpdateSelectedVariable, which builds, shows or hides the extra pickers. The
 * textboxes and pickers write straight into the variable object held by the type combo, and the
 * caller reads that object back through SelectedVariable once the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.InformationSharing.Documents;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSharing.Common.CommonControls
{
	/// <summary>
	/// Dialog for defining or editing a question parameter.
	/// </summary>
	public class ParameterEditorDialog : System.Windows.Forms.Form
	{
        #region Constants
        /// <summary>
        /// Captions are read once from the variables resource table when the type is initialised;
        /// the type-specific ones title the candidates built in RefreshTypeCombo and are returned
        /// by GetCaption.
        /// </summary>
        internal static string cMeasuredValueVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "MEASURED_VALUE_VARIABLE_CAPTION");
        internal static string cDimensionVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "DIMENSION_VARIABLE_CAPTION");
        internal static string cLevelVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "LEVEL_VARIABLE_CAPTION");
        internal static string cMeasureVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "MEASURE_VARIABLE_CAPTION");
        internal static string cStringVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "STRING_VARIABLE_CAPTION");
        internal static string cNumericVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "NUMERIC_VARIABLE_CAPTION");
        internal static string cEnumVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "ENUM_VARIABLE_CAPTION");
        internal static string cSlicerVarCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "SLICER_VARIABLE_CAPTION");
        #endregion

        #region Protected Memebers
        /// <summary>
        /// Fixed dimension for the parameter; when set, the dimension picker offers only this
        /// entry, and level and slicer candidates take its Caption as their title.
        /// </summary>
        protected IDimension oDimensionality;
        /// <summary>
        /// Question being edited; supplies the data source for dimension lists and the existing
        /// variables checked for caption clashes on OK.
        /// </summary>
        protected QuestionDocument oHostingQuestion;
        /// <summary>
        /// Every setter stores this in lower case, so the name comparisons in RefreshTypeCombo
        /// ignore letter case.
        /// </summary>
        protected string oParameterName;
        /// <summary>
        /// Set only by the constructor that takes an existing variable; when true, the
        /// duplicate-caption check on OK is skipped.
        /// </summary>
        protected bool oEditing = false;
        #endregion

		#region Private Members
        /// <summary>
        /// Bit flags of ParameterValueTypes; each matching flag adds one candidate variable kind to
        /// the type combo.
        /// </summary>
        private ParameterValueTypes oAllowedTypes;
        private System.Windows.Forms.Label oTypeLabel;
        private System.Windows.Forms.TextBox oCaptionTextbox;
        private System.Windows.Forms.Label oCaptionLabel;
        private System.Windows.Forms.TextBox oDescTextbox;
        private System.Windows.Forms.Label oDescLabel;
        private System.Windows.Forms.ComboBox oTypeCombo;
        private XPPanel oPanel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// The dimension and level controls are not built by InitializeComponent; they are created
        /// on demand and disposed whenever the type combo is refilled, so any of them may be null.
        /// </summary>
        private System.Windows.Forms.Label oDimensionLabel;
        private System.Windows.Forms.Label oLevelLabel;
        private System.Windows.Forms.ComboBox oDimensionCombo;
        private System.Windows.Forms.Button oCancelButton;
        private System.Windows.Forms.Button oOkButton;
        private ComboBox oLevelCombo;
        #endregion 

        #region Construction/Destruction
        /// <summary>
        /// Shared setup for the public constructors: builds the fixed controls and replaces their
        /// placeholder texts with localized strings. Visual style support is applied only to the
        /// form's direct children, which are the panel and the two buttons.
        /// </summary>
        protected ParameterEditorDialog()
        {
            InitializeComponent();

            oOkButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "OK");
            oCancelButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANCEL");
            
            this.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "VARIABLE_EDITOR_TITLE");
            oDescLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "DESCRIPTION");
            oCaptionLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CAPTION");
            oTypeLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "TYPE");

            for (int i = 0; i < this.Controls.Count; ++i)
            {
                VisualStylesPainter.SetVisualStyleSupport(this.Controls[i], true);
            }
        }

        /// <summary>
        /// Fields must be assigned before RefreshTypeCombo, because it selects the first candidate,
        /// and that selection immediately runs UpdateSelectedVariable, which reads the hosting
        /// question and the dimensionality.
        /// </summary>
        public ParameterEditorDialog(ParameterValueTypes allowedTypes, QuestionDocument qDoc)
            : this()
        {
            oHostingQuestion = qDoc;
            oAllowedTypes = allowedTypes;
            oCaptionTextbox.LostFocus += new EventHandler(oCaptionTextbox_LostFocus);
            oDescTextbox.LostFocus += new EventHandler(oDescTextbox_LostFocus);
            RefreshTypeCombo();
        }

        public ParameterEditorDialog(ParameterValueTypes allowedTypes, QuestionDocument qDoc, string parameterName)
            : this()
        {
            // parameterName must not be null here, since ToLower is called on it directly; the
            // ParameterName setter, by contrast, accepts null.
            oParameterName = parameterName.ToLower();
            oHostingQuestion = qDoc;
            oAllowedTypes = allowedTypes;
            oCaptionTextbox.LostFocus += new EventHandler(oCaptionTextbox_LostFocus);
            oDescTextbox.LostFocus += new EventHandler(oDescTextbox_LostFocus);
            RefreshTypeCombo();
        }

        public ParameterEditorDialog(ParameterValueTypes allowedTypes, QuestionDocument qDoc, IDimension dimensionality, string parameterName)
            : this()
        {
            // A given dimensionality makes the dimension picker show only that dimension,
            // preselected, instead of every dimension in the data source.
            oDimensionality = dimensionality;
            oParameterName = parameterName.ToLower();
            oHostingQuestion = qDoc;
            oAllowedTypes = allowedTypes;
            oCaptionTextbox.LostFocus += new EventHandler(oCaptionTextbox_LostFocus);
            oDescTextbox.LostFocus += new EventHandler(oDescTextbox_LostFocus);
            RefreshTypeCombo();
        }

        /// <summary>
        /// Editing mode: the type combo shows only the passed variable and is disabled, and if the
        /// variable is data-bound, its own dimensionality fixes the dimension picker.
        /// </summary>
        public ParameterEditorDialog(ParameterValueTypes allowedTypes, QuestionDocument qDoc, IVariable var)
            : this()
        {
            if (var is IDataboundVariable)
            {
                oDimensionality = (var as IDataboundVariable).Dimensionality;
            }
            oEditing = true;
            oHostingQuestion = qDoc;
            oAllowedTypes = allowedTypes;
            oCaptionTextbox.LostFocus += new EventHandler(oCaptionTextbox_LostFocus);
            oDescTextbox.LostFocus += new EventHandler(oDescTextbox_LostFocus);
            RefreshTypeCombo(var);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {                    
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region UI-Builder
        /// <summary>
        /// Builds the fixed controls only: the caption and description textboxes and the type combo
        /// with their labels inside the panel, plus the OK and Cancel buttons below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.oTypeCombo = new System.Windows.Forms.ComboBox();
            this.oTypeLabel = new System.Windows.Forms.Label();
            this.oCaptionTextbox = new System.Windows.Forms.TextBox();
            this.oCaptionLabel = new System.Windows.Forms.Label();
            this.oDescTextbox = new System.Windows.Forms.TextBox();
            this.oDescLabel = new System.Windows.Forms.Label();
            this.oPanel = new Prism.Runtime.Common.Controls.XPPanel();
            this.oCancelButton = new System.Windows.Forms.Button();
            this.oOkButton = new System.Windows.Forms.Button();
            this.oPanel.SuspendLayout();
            this.SuspendLayout();

            this.oTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.oTypeCombo.Location = new System.Drawing.Point(104, 112);
            this.oTypeCombo.Name = "oTypeCombo";
            this.oTypeCombo.Size = new System.Drawing.Size(272, 21);
            this.oTypeCombo.TabIndex = 2;
            this.oTypeCombo.SelectedIndexChanged += new System.EventHandler(this.oTypeCombo_SelectedIndexChanged);

            this.oTypeLabel.BackColor = System.Drawing.Color.Transparent;
            this.oTypeLabel.Location = new System.Drawing.Point(8, 112);
            this.oTypeLabel.Name = "oTypeLabel";
            this.oTypeLabel.Size = new System.Drawing.Size(88, 20);
            this.oTypeLabel.TabIndex = 0;
            this.oTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.oCaptionTextbox.Location = new System.Drawing.Point(104, 8);
            this.oCaptionTextbox.Name = "oCaptionTextbox";
            this.oCaptionTextbox.Size = new System.Drawing.Size(272, 20);
            this.oCaptionTextbox.TabIndex = 0;
            this.oCaptionTextbox.Text = "";

            this.oCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.oCaptionLabel.Location = new System.Drawing.Point(8, 8);
            this.oCaptionLabel.Name = "oCaptionLabel";
            this.oCaptionLabel.Size = new System.Drawing.Size(88, 20);
            this.oCaptionLabel.TabIndex = 0;
            this.oCaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.oDescTextbox.Location = new System.Drawing.Point(104, 32);
            this.oDescTextbox.Multiline = true;
            this.oDescTextbox.Name = "oDescTextbox";
            this.oDescTextbox.Size = new System.Drawing.Size(272, 72);
            this.oDescTextbox.TabIndex = 1;
            this.oDescTextbox.Text = "";

            this.oDescLabel.BackColor = System.Drawing.Color.Transparent;
            this.oDescLabel.Location = new System.Drawing.Point(8, 40);
            this.oDescLabel.Name = "oDescLabel";
            this.oDescLabel.Size = new System.Drawing.Size(88, 20);
            this.oDescLabel.TabIndex = 0;
            this.oDescLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.oPanel.Controls.Add(this.oCaptionTextbox);
            this.oPanel.Controls.Add(this.oDescTextbox);
            this.oPanel.Controls.Add(this.oCaptionLabel);
            this.oPanel.Controls.Add(this.oDescLabel);
            this.oPanel.Controls.Add(this.oTypeCombo);
            this.oPanel.Controls.Add(this.oTypeLabel);
            this.oPanel.Location = new System.Drawing.Point(8, 8);
            this.oPanel.Name = "oPanel";
            this.oPanel.Size = new System.Drawing.Size(384, 208);
            this.oPanel.TabIndex = 0;

            this.oCancelButton.Location = new System.Drawing.Point(316, 224);
            this.oCancelButton.Name = "oCancelButton";
            this.oCancelButton.TabIndex = 5;
            this.oCancelButton.Text = "button1";
            this.oCancelButton.Click += new EventHandler(oCancelButton_Click);

            this.oOkButton.Location = new System.Drawing.Point(231, 224);
            this.oOkButton.Name = "oOkButton";
            this.oOkButton.TabIndex = 6;
            this.oOkButton.Text = "button1";
            this.oOkButton.Click += new EventHandler(oOkButton_Click);

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(398, 256);
            this.Controls.Add(this.oOkButton);
            this.Controls.Add(this.oCancelButton);
            this.Controls.Add(this.oPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParameterEditorDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.oPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion 

        #region Protected Members
        /// <summary>
        /// Builds the dimension picker directly under the type combo; with the designer layout it
        /// lands at y = 112 + 21 + 8 = 141 inside the panel. It starts hidden, and
        /// UpdateSelectedVariable makes it visible.
        /// </summary>
        protected void CreateDimensionCombo()
        {
            // Repeat calls keep the existing picker and its items.
            if (oDimensionCombo != null)
            {
                return;
            }
            
            oDimensionCombo = new System.Windows.Forms.ComboBox();
            oDimensionCombo.Visible = false;
            oDimensionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            oDimensionCombo.Name = "oDimensionCombo";
            oDimensionCombo.Size = oTypeCombo.Size;
            oDimensionCombo.Location = new System.Drawing.Point(oTypeCombo.Location.X, oTypeCombo.Bottom + 8);
            oDimensionCombo.SelectedIndexChanged += new EventHandler(oDimensionCombo_SelectedIndexChanged);

            // Puts the picker in the tab order right after the type combo, moving OK and Cancel
            // back by one.
            oDimensionCombo.TabIndex = 3;
            oOkButton.TabIndex = 4;
            oCancelButton.TabIndex = 5;

            // With a fixed dimension, the single entry is selected at once. Because the handler is
            // already attached, this fires oDimensionCombo_SelectedIndexChanged, which assigns the
            // dimension to the selected variable.
            IDimension dim = oDimensionality;
            if (dim != null)
            {
                oDimensionCombo.Items.Add(dim);
                oDimensionCombo.SelectedIndex = 0;
            }
            else
            {
                // Without a fixed dimension, every data-source dimension is listed with none
                // selected, so OK stays disabled until the user picks one; this path needs the
                // hosting question's data source document.
                DataSource ds = oHostingQuestion.DataSourceDocument.DataSource;
                for (int i = 0; i < ds.Dimensions.Count; ++i)
                {
                    oDimensionCombo.Items.Add(ds.Dimensions[i]);
                }

                oOkButton.Enabled = false;
            }

            this.oPanel.Controls.Add(oDimensionCombo);
        }
        /// <summary>
        /// Label for the dimension picker, aligned with the type label at y = 112 + 20 + 8 = 140;
        /// CreateLevelLabel positions itself below it, so this label must exist first.
        /// </summary>
        protected void CreateDimensionLabel()
        {
            if (oDimensionLabel != null)
            {
                return;
            }

            oDimensionLabel = new System.Windows.Forms.Label();
            oDimensionLabel.Visible = false;
            oDimensionLabel.BackColor = System.Drawing.Color.Transparent;
            oDimensionLabel.Location = new System.Drawing.Point(oTypeLabel.Location.X, oTypeLabel.Bottom + 8);
            oDimensionLabel.Name = "oDimensionLabel";
            oDimensionLabel.Size = new System.Drawing.Size(88, 20);
            oDimensionLabel.TabIndex = 0;

            oDimensionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            oDimensionLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "DIMENSIONALITY");

            this.oPanel.Controls.Add(oDimensionLabel);
        }
        /// <summary>
        /// Refills the level picker with the levels of dim. It does nothing when the picker has not
        /// been created, and it leaves the picker empty when dim is null.
        /// </summary>
        protected void LoadLevelsCombo(IDimension dim)
        {
            if (oLevelCombo == null)
            {
                return;
            }
            oLevelCombo.Items.Clear();

            if (dim == null)
            {
                return;
            }

            for (int i = 0; i < dim.Levels.Count; ++i)
            {
                oLevelCombo.Items.Add(dim.Levels[i]);
            }
        }
        /// <summary>
        /// Places the level picker 8 pixels below the dimension picker, at y = 141 + 21 + 8 = 170,
        /// so CreateDimensionCombo must have run first. Its tab index follows the dimension picker,
        /// and OK and Cancel move back again.
        /// </summary>
        protected void CreateLevelCombo()
        {
            if (oLevelCombo != null)
            {
                return;
            }

            oLevelCombo = new System.Windows.Forms.ComboBox();
            oLevelCombo.Visible = false;
            oLevelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            oLevelCombo.Name = "oLevelCombo";
            oLevelCombo.Size = oTypeCombo.Size;
            oLevelCombo.Location = new System.Drawing.Point(oDimensionCombo.Location.X, oDimensionCombo.Bottom + 8);
            oLevelCombo.SelectedValueChanged += new EventHandler(oLevelCombo_SelectedValueChanged);

            oLevelCombo.TabIndex = 4;
            oOkButton.TabIndex = 5;
            oCancelButton.TabIndex = 6;

            this.oPanel.Controls.Add(oLevelCombo);
        }
        /// <summary>
        /// Label placed under the dimension label at y = 140 + 20 + 8 = 168, so oDimensionLabel
        /// must already exist.
        /// </summary>
        protected void CreateLevelLabel()
        {
            if (oLevelLabel != null)
            {
                return;
            }

            oLevelLabel = new System.Windows.Forms.Label();
            oLevelLabel.Visible = false;
            oLevelLabel.BackColor = System.Drawing.Color.Transparent;
            oLevelLabel.Location = new System.Drawing.Point(oTypeLabel.Location.X, oDimensionLabel.Bottom + 8);
            oLevelLabel.Name = "oLevelLabel";
            oLevelLabel.Size = new System.Drawing.Size(88, 20);
            oLevelLabel.TabIndex = 0;

            oLevelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            oLevelLabel.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "LEVEL");

            this.oPanel.Controls.Add(oLevelLabel);
        }
        /// <summary>
        /// Rebuilds the candidate list from oAllowedTypes. The dynamic pickers are removed and
        /// disposed first, and the next selection creates them again for the new candidate.
        /// </summary>
        protected void RefreshTypeCombo()
        {
            oTypeCombo.Items.Clear();

            if (oDimensionCombo != null)
            {
                oPanel.Controls.Remove(oDimensionCombo);
                oDimensionCombo.Dispose();
                oDimensionCombo = null;
            }
            if (oDimensionLabel != null)
            {
                oPanel.Controls.Remove(oDimensionLabel);
                oDimensionLabel.Dispose();
                oDimensionLabel = null;
            }
            if (oLevelLabel != null)
            {
                oPanel.Controls.Remove(oLevelLabel);
                oLevelLabel.Dispose();
                oLevelLabel = null;
            }
            if (oLevelCombo != null)
            {
                oPanel.Controls.Remove(oLevelCombo);
                oLevelCombo.Dispose();
                oLevelCombo = null;
            }

            // Plain Level and Slicer flags are honoured only when the question has a data source;
            // their expression flags are not gated by this.
            bool dsInitialized = (oHostingQuestion != null && oHostingQuestion.DataSourceDID != null);

            // Each test passes only when all bits of the flag are set in the allowed mask; for
            // example, a mask containing String and NumericExpression yields one string candidate
            // and one numeric candidate.
            int tmp = (int)oAllowedTypes;
            int flag;

            flag = (int)ParameterValueTypes.Measure;
            if ((tmp & flag) == flag)
            {
                MeasureVariable mv = new MeasureVariable(cMeasureVarCaption);
                // The measure candidate is bound at once to the first measure dimension of the
                // data source, so allowing Measure needs a hosting question whose data source has
                // at least one measure dimension.
                mv.Dimensionality = oHostingQuestion.DataSourceDocument.DataSource.MeasureDimensions[0];
                oTypeCombo.Items.Add(mv);
            }
            flag = (int)ParameterValueTypes.String;
            int flagEnum = (int)ParameterValueTypes.StringExpression;
            if ((tmp & flag) == flag || (tmp & flagEnum) == flagEnum)
            {
                StringVariable sv = new StringVariable(cStringVarCaption);
                oTypeCombo.Items.Add(sv);
            }
            flag = (int)ParameterValueTypes.Number;
            flagEnum = (int)ParameterValueTypes.NumericExpression;
            if ((tmp & flag) == flag || (tmp &  flagEnum) == flagEnum)
            {
                NumericVariable nv = new NumericVariable(cNumericVarCaption);
                oTypeCombo.Items.Add(nv);
            }

            flag = (int)ParameterValueTypes.Level;
            flagEnum = (int)ParameterValueTypes.LevelExpression;
            // Because && binds tighter than ||, this reads as (dsInitialized and Level) or
            // LevelExpression, so LevelExpression adds the candidate even without a data source;
            // the slicer test below behaves the same way.
            if (dsInitialized && (tmp & flag) == flag || (tmp & flagEnum) == flagEnum)
            {
                string varTitle = (oDimensionality == null ? cSlicerVarCaption : oDimensionality.Caption);
                LevelVariable lv = new LevelVariable(varTitle);
                oTypeCombo.Items.Add(lv);
            }
            flag = (int)ParameterValueTypes.Slicer;
            flagEnum = (int)ParameterValueTypes.SlicerExpression;
            if (dsInitialized && (tmp & flag) == flag || (tmp & flagEnum) == flagEnum)
            {
                // Slicers are restricted to the same dimension only for parameters named "From" or
                // "Slicers Of The Same Dimension", in any letter case, since both sides are
                // lower-cased.
                bool restrictToSameDimension = (oParameterName != null && (oParameterName.Equals("From".ToLower())
                                                    || oParameterName.Equals("Slicers Of The Same Dimension".ToLower())));
                string varTitle = (oDimensionality == null ? cSlicerVarCaption : oDimensionality.Caption);
                SlicerVariable sv = new SlicerVariable(varTitle, restrictToSameDimension);
                oTypeCombo.Items.Add(sv);
            }

            // Selecting the first candidate fires oTypeCombo_SelectedIndexChanged and thus
            // UpdateSelectedVariable; if no allowed type matched, the list is empty and this
            // assignment throws ArgumentOutOfRangeException.
            oTypeCombo.SelectedIndex = 0;
        }
        /// <summary>
        /// Editing counterpart: it clears the same dynamic pickers, then shows only the given
        /// variable and locks the combo so the variable's kind cannot change. Selecting that
        /// variable still runs UpdateSelectedVariable, which loads its caption and description.
        /// </summary>
        protected void RefreshTypeCombo(IVariable var)
        {
            oTypeCombo.Items.Clear();

            if (oDimensionCombo != null)
            {
                oPanel.Controls.Remove(oDimensionCombo);
                oDimensionCombo.Dispose();
                oDimensionCombo = null;
            }
            if (oDimensionLabel != null)
            {
                oPanel.Controls.Remove(oDimensionLabel);
                oDimensionLabel.Dispose();
                oDimensionLabel = null;
            }
            if (oLevelLabel != null)
            {
                oPanel.Controls.Remove(oLevelLabel);
                oLevelLabel.Dispose();
                oLevelLabel = null;
            }
            if (oLevelCombo != null)
            {
                oPanel.Controls.Remove(oLevelCombo);
                oLevelCombo.Dispose();
                oLevelCombo = null;
            }

            oTypeCombo.Items.Add(var);
            oTypeCombo.SelectedIndex = 0;
            oTypeCombo.Enabled = false;
        }
        /// <summary>
        /// Syncs the form with the chosen candidate. Caption and description are copied only when
        /// non-null, so a candidate without a description leaves the previous text in place.
        /// </summary>
        protected void UpdateSelectedVariable()
        {
            IVariable v = SelectedVariable;

            if (v.Caption != null)
            {
                oCaptionTextbox.Text = v.Caption;
            }
            if (v.Description != null)
            {
                oDescTextbox.Text = v.Description;
            }

            // Measure variables are data-bound, but here they are treated like plain variables and
            // get no dimension picker.
            if (v is IDataboundVariable && !(v is MeasureVariable))
            {
                // On first use the pickers are created, and CreateDimensionCombo sets the OK state
                // itself. Later calls copy the picker's current dimension into the new candidate
                // and enable OK, or disable OK while no dimension is chosen.
                if (oDimensionCombo == null)
                {
                    CreateDimensionCombo();
                    CreateDimensionLabel();
                }
                else if (oDimensionCombo.SelectedItem is IDimension)
                {
                    (v as IDataboundVariable).Dimensionality = oDimensionCombo.SelectedItem as IDimension;
                    oOkButton.Enabled = true;
                }
                else
                {
                    oOkButton.Enabled = false;
                }
                IDataboundVariable databound = v as IDataboundVariable;
                if (!oDimensionCombo.Visible)
                {
                    oDimensionCombo.Visible = true;
                }
                if (!oDimensionLabel.Visible)
                {
                    oDimensionLabel.Visible = true;
                }

                // Only slicers flagged RestrinctToLevel also need a level picker, which is created
                // on first need after the dimension controls it sits under.
                if (databound is SlicerVariable)
                {
                    SlicerVariable slv = databound as SlicerVariable;
                    if (slv.RestrinctToLevel)
                    {
                        if (oLevelCombo == null)
                        {
                            CreateLevelCombo();
                            CreateLevelLabel();
                        }

                        if (!oLevelCombo.Visible)
                        {
                            oLevelCombo.Visible = true;
                        }
                        if (!oLevelLabel.Visible)
                        {
                            oLevelLabel.Visible = true;
                        }

                        // A slicer that already has a level shows just that level, preselected;
                        // otherwise the dimension's levels are listed unselected, and OK waits for
                        // a choice.
                        if (slv.Level != null)
                        {
                            oLevelCombo.Items.Add(slv.Level);
                            oLevelCombo.SelectedIndex = 0;
                        }
                        else
                        {
                            LoadLevelsCombo(databound.Dimensionality);
                            oOkButton.Enabled = false;
                        }
                    }
                }
            }
            else
            {
                // Kinds that are not bound to data need no dimension, so OK is enabled and any
                // dynamic pickers that exist are hidden rather than disposed.
                oOkButton.Enabled = true;
                if (oDimensionCombo != null && oDimensionCombo.Visible)
                {
                    oDimensionCombo.Visible = false;
                }
                if (oDimensionLabel != null && oDimensionLabel.Visible)
                {
                    oDimensionLabel.Visible = false;
                }
                if (oLevelCombo != null && oLevelCombo.Visible)
                {
                    oLevelCombo.Visible = false;
                }
                if (oLevelLabel != null && oLevelLabel.Visible)
                {
                    oLevelLabel.Visible = false;
                }
            }
        }
        #endregion 

        #region Public Properties

        /// <summary>
        /// The setter lower-cases non-null names and stores null as it is. It does not rebuild the
        /// type combo, so a new name affects the candidates only after RefreshTypeCombo runs.
        /// </summary>
        public string ParameterName
        {
            get
            {
                return oParameterName;
            }
            set
            {
                oParameterName = value;
                if (oParameterName != null)
                {
                    oParameterName = oParameterName.ToLower();
                }
            }
        }
        /// <summary>
        /// The live variable object in the type combo; the pickers and textboxes write into it, and
        /// it is null when no item is selected.
        /// </summary>
        public IVariable SelectedVariable
        {
            get { return oTypeCombo.SelectedItem as IVariable; }
        }
        #endregion 

        #region Public Static Members

        /// <summary>
        /// Maps a variable to its generic caption by runtime type, testing in the order shown so
        /// the first matching check wins; any other kind returns null.
        /// </summary>
        public static string GetCaption(IVariable var)
        {
            if (var is MeasureVariable)
            {
                return cMeasureVarCaption;
            }
            if (var is StringVariable)
            {
                return cStringVarCaption;
            }
            if (var is NumericVariable)
            {
                return cNumericVarCaption;
            }
            if (var is LevelVariable)
            {
                return cLevelVarCaption;
            }
            if (var is SlicerVariable)
            {
                return cSlicerVarCaption;
            }
            return null;
        }
        #endregion 

        #region Overrides

        /// <summary>
        /// Paints the gradient over the whole form except a 30-pixel strip at the bottom, which
        /// keeps the plain background drawn by the base call.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            CommonDrawingFunctions.FillRectangleWithGradientedControlColor(pevent.Graphics, new Rectangle(0, 0, this.Width, this.Height - 30));
        }

        #endregion

        #region Events

        /// <summary>
        /// Setting DialogResult to Cancel makes ShowDialog return Cancel once the form closes.
        /// </summary>
        private void oCancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void oOkButton_Click(object sender, System.EventArgs e)
        {
            // A new parameter must have a caption that is unique within the question, compared
            // case-insensitively against the textbox text; on a clash, an error box names the
            // question and the dialog stays open.
            if (!oEditing)
            {
                for (int i = 0; i < oHostingQuestion.Variables.Count; ++i)
                {
                    if (oHostingQuestion.Variables[i].Caption.ToLower().Equals(oCaptionTextbox.Text.ToLower()))
                    {
                        MessageBox.Show(this, oCaptionLabel.Text + " " + ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "ALREADY_EXISTS_IN") + " " +
                                        oHostingQuestion.Title, ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "NAME_ALREADY_EXISTS"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }
            }
            // Only after the check passes does the variable get its default value and the form
            // close with OK.
            SelectedVariable.CreateDefaultValue();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Assigns the picked level to a slicer candidate and enables OK, since a chosen level
        /// completes the required input.
        /// </summary>
        private void oLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!(oLevelCombo.SelectedItem is ILevel))
            {
                return;
            }
            ILevel level = oLevelCombo.SelectedItem as ILevel;

            IVariable v = SelectedVariable;
            if (v is SlicerVariable)
            {
                (v as SlicerVariable).Level = level;
            }
            if (!oOkButton.Enabled)
            {
                oOkButton.Enabled = true;
            }
        }

        /// <summary>
        /// Changing the dimension writes it to the candidate and reloads the level picker. A
        /// level-restricted slicer then loses its old level, and OK is disabled. Otherwise OK is
        /// re-enabled once no level choice is pending, that is, when the level picker is absent,
        /// hidden or has a selection. For example, picking a dimension for a slicer without a level
        /// restriction enables OK at once.
        /// </summary>
        private void oDimensionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selections that are not dimensions, such as a null selection.
            if (!(oDimensionCombo.SelectedItem is IDimension))
            {
                return;
            }
            IDimension dim = oDimensionCombo.SelectedItem as IDimension;

            (SelectedVariable as IDataboundVariable).Dimensionality = dim;
            LoadLevelsCombo(dim);
            SlicerVariable slicer = SelectedVariable as SlicerVariable;
            if (oLevelCombo != null && slicer != null && slicer.RestrinctToLevel)
            {
                slicer.Level = null;
                oOkButton.Enabled = false;
            }

            if (!oOkButton.Enabled)
            {
                if (oLevelCombo == null || !oLevelCombo.Visible || oLevelCombo.SelectedItem != null)
                {
                    oOkButton.Enabled = true;
                }
            }
        }

        private void oTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelectedVariable();
        }

        /// <summary>
        /// An emptied caption box is refilled with the variable's current caption, so a variable
        /// never takes an empty caption from this box.
        /// </summary>
        private void oCaptionTextbox_LostFocus(object sender, EventArgs e)
        {
            if (oCaptionTextbox.Text.Equals(string.Empty))
            {
                oCaptionTextbox.Text = SelectedVariable.Caption;
                return;
            }
            SelectedVariable.Caption = oCaptionTextbox.Text;
        }

        /// <summary>
        /// The description is copied unconditionally, so clearing the box clears the description.
        /// </summary>
        private void oDescTextbox_LostFocus(object sender, EventArgs e)
        {
            SelectedVariable.Description = oDescTextbox.Text;
        }
        #endregion 
    }
}
