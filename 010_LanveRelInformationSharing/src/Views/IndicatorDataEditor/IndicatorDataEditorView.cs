/*
 * Runs a fixed-size modal dialog that edits an indicator document's threshold and appearance
 * settings and writes them back to the document's indicator element. IndicatorDataEditorView
 * builds an IndicatorMainControl in LoadView from its first argument, and the control binds a
 * Threshold page and an Appearance page to that document. Apply copies the pages' values onto the
 * element inside an ElementPropertiesChanged command that supports undo, runs it through a chain
 * command, then runs an element refresh. Apply starts disabled and is turned on through
 * EnableApplyButton. Ok applies pending changes before closing with an OK result; Cancel closes
 * with a Cancel result and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Widgets;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Common;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
    /// <summary>
    /// Caption and value pair that cannot change after construction; ToString returns the caption,
    /// so a list control holding these items shows the caption text.
    /// </summary>
    class MultiplierItem
    {
        string oCaption;
        float oValue;
        internal MultiplierItem(string caption, float val)
        {
            oCaption = caption;
            oValue = val;
        }
        public string Caption
        {
            get
            {
                return oCaption;
            }
        }
        public float Value
        {
            get
            {
                return oValue;
            }
        }

        public override string ToString()
        {
            return oCaption;
        }

    }

    #region IndicatorDataEditorView


    /// <summary>
    /// Modal floating view attached to indicator documents; it only hosts IndicatorMainControl and
    /// relays that control's Ok and Cancel presses.
    /// </summary>
    [AttachDocument("LanveRel.InformationSharing.Documents.IndicatorDocument")]
    public class IndicatorDataEditorView : FloatingView
    {
       
        IndicatorMainControl oIndicatorMainControl;

        public IndicatorDataEditorView(Environment env)
            : base(env)
        {
            FloatingFrameType = global::Prism.Runtime.AES.FloatingFrameType.ModalFloatingForm;
            // Setting the minimum, maximum, default and current size to the same value locks the
            // dialog at 400 by 450 pixels.
            MinSize = MaxSize = ViewDefaultSize = Size = new Size(400, 450);
            DisableCanvas = true;
            DisableAllHandlers = true;
        }

        public void OkButtonPressed()
        {
            // The result is stored before the parent frame is closed, so it is already set when
            // Close runs.
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK);
            ParentFrame.Close();
        }
        public void CancelButtonPressed()
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Cancel);
            ParentFrame.Close();
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        public override bool LoadView(params object[] args)
        {
            // args[0] must be an IndicatorDocument, because the control constructor reads the
            // document's IndicatorElement straight away.
            oIndicatorMainControl = new IndicatorMainControl(_env, args[0] as IndicatorDocument, this);
            Controls.Add(oIndicatorMainControl);
            oIndicatorMainControl.Dock = DockStyle.Fill;
            // A DateTimeDocument argument gets calendar titles; every other document gets
            // indicator titles.
            if (args[0] is DateTimeDocument)
            {
                Title = "Calendar Properties";
                SubTitle = "change the calendar properties";
            }
            else
            {
                Title = "Indicator Properties";
                SubTitle = "change the indicator properties";
            }
            return true;
        }
    }

    #endregion

    #region IndicatorMainControl
    public class IndicatorMainControl : UserControl
    {
        internal static string RESOURCE_LOCATION = "Prism.Runtime.Common.Resources.UI.";
        TabPage tabPage1;
        TabPage tabPage2;
        TabPage tabPage3;
        TabControl oTabControl;
        Button oOkButton;
        Button oCancelButton;
        Button oApplyButton;
        IndicatorDocument oDoc;
        internal IndicatorThreshold oIndicatorThreshold;
        IndicatorAppearance oIndicatorAppearance;
        IndicatorDataEditorView oView;

        public IndicatorMainControl(Environment env, IndicatorDocument doc, IndicatorDataEditorView view)
        {
            // InitializeComponent must run first, because it creates the tab pages, the threshold
            // and appearance editors and the buttons used below.
            InitializeComponent();
            oView = view;
            oDoc = doc;
            oIndicatorThreshold.SetDocument(doc);
            // Threshold is the first page added to the tab control, so removing index 0 leaves a
            // non-gauge element with only the Appearance page.
            if (!(doc.IndicatorElement is IGauge))
            {
                oTabControl.TabPages.RemoveAt(0);
            }

            oIndicatorAppearance.SetDocument(doc);
            oTabControl.SelectedTab = tabPage1;
            VisualStylesPainter.SetVisualStyleSupport(oOkButton, true);
            
            VisualStylesPainter.SetVisualStyleSupport(oCancelButton, true);
            VisualStylesPainter.SetVisualStyleSupport(oApplyButton, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            // Apply stays disabled until EnableApplyButton(true) is called, so a fresh dialog with
            // no edits applies nothing on Ok.
            oApplyButton.Enabled = false;
        }

        
        #region Component Designer generated code
        private Container components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
           
            this.oTabControl = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.oIndicatorThreshold = new IndicatorThreshold();
            this.tabPage3 = new TabPage();
            this.oIndicatorAppearance = new IndicatorAppearance();

            this.oOkButton = new Button();
            this.oCancelButton = new Button();
            this.oApplyButton = new Button();
            this.oTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            //
            // oTabControl
            //
            this.oTabControl.Anchor = ((AnchorStyles)(((((AnchorStyles.Top |
                 AnchorStyles.Bottom)
                      | AnchorStyles.Left)
                | AnchorStyles.Right))));
            this.oTabControl.Controls.Add(this.tabPage2);
            this.oTabControl.Controls.Add(this.tabPage3);
            this.oTabControl.Location = new Point(8, 8);
            this.oTabControl.Name = "oTabControl";
            this.oTabControl.SelectedIndex = 0;
            this.oTabControl.Size = new Size(400, 362);
            this.oTabControl.TabIndex = 0;
            this.oTabControl.SelectedIndexChanged += new EventHandler(oTabControl_SelectedIndexChanged);

            //
            // tabPage2
            //
            this.tabPage2.BackColor = SystemColors.Control;
            this.tabPage2.Controls.Add(oIndicatorThreshold);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new Size(392, 336);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Threshold";

            //
            // tabPage3
            //
            
            this.tabPage3.BackColor = SystemColors.Control;
            this.tabPage3.Controls.Add(oIndicatorAppearance);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new Size(392, 336);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Appearance";

            //
            // oIndicatorThreshold
            //
            this.oIndicatorThreshold.Dock = DockStyle.Fill;
            this.oIndicatorThreshold.Location = new Point(0, 0);
            this.oIndicatorThreshold.Name = "oIndicatorThreshold";
            this.oIndicatorThreshold.Ranges = new RangeItem[0];
            this.oIndicatorThreshold.Size = new Size(392, 336);
            this.oIndicatorThreshold.TabIndex = 0;
            
            //
            // oIndicatorAppearance
            //
            this.oIndicatorAppearance.Dock = DockStyle.Fill;
            this.oIndicatorAppearance.Location = new Point(0, 0);
            this.oIndicatorAppearance.Name = "oIndicatorAppearance";
            this.oIndicatorAppearance.Size = new Size(392, 336);
            this.oIndicatorAppearance.TabIndex = 0;

            this.oOkButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom |
                AnchorStyles.Right)));
            this.oOkButton.DialogResult = DialogResult.OK;
            this.oOkButton.Location = new Point(158, 378);
            this.oOkButton.Name = "oOkButton";
            this.oOkButton.TabIndex = 6;
            this.oOkButton.Text = "Ok";
            this.oOkButton.Click += new EventHandler(oOkButton_Click);

            //
            // oCancelButton
            //
            this.oCancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom |
                AnchorStyles.Right)));
            this.oCancelButton.DialogResult = DialogResult.Cancel;
            this.oCancelButton.Location = new Point(244, 378);
            this.oCancelButton.Name = "oCancelButton";
            this.oCancelButton.TabIndex = 7;
            this.oCancelButton.Text = "Cancel";
            this.oCancelButton.Click += new EventHandler(oCancelButton_Click);

            //
            // oApplyButton
            //
            this.oApplyButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom |
                AnchorStyles.Right)));
            this.oApplyButton.Location = new Point(330, 378);
            this.oApplyButton.Name = "oApplyButton";
            this.oApplyButton.TabIndex = 8;
            this.oApplyButton.Text = "Apply";
            this.oApplyButton.Click += new EventHandler(oApplyButton_Click);
            //
            // IndicatorMainControl
            //
            
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.oApplyButton);
            this.Controls.Add(this.oCancelButton);
            this.Controls.Add(this.oOkButton);
            this.Controls.Add(this.oTabControl);
            this.Name = "IndicatorMainControl";
            this.Size = new Size(416, 408);
            this.oTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        void oIndicatorData_MinMaxValuesChanged()
        {
        }
        void oCancelButton_Click(object sender, EventArgs e)
        {
            oView.CancelButtonPressed();
        }

        void oOkButton_Click(object sender, EventArgs e)
        {
            // Pending edits are written only when Apply is enabled; after the write the dialog
            // closes either way.
            if (oApplyButton.Enabled == true)
            {
                oApplyButton_Click(sender, e);
            }
            oView.OkButtonPressed();
        }

        void oApplyButton_Click(object sender, EventArgs e)
        {
            // A disabled Apply button makes this handler do nothing, so a second call after a
            // successful apply has no effect.
            if (oApplyButton.Enabled == true)
            {
                List<string> tags1 = new List<string>();
                List<string> tags2 = new List<string>();

                ChainsCommand cc1 = oDoc.CreateContextCommand("ChainsC") as ChainsCommand;

                LanveRel.IntelliAppServices.IntelliAppManagerDocument intelliapp = oDoc.Root.IntelliApp;


                ElementPropertiesChangedCommand epce = oDoc.CreateContextCommand("ElementPropertiesChanged")
                    as ElementPropertiesChangedCommand;

                epce.SupportUndo = true;
                // The element's current state is captured before any property is written, so undo
                // can restore the values from before this apply.
                epce.OldElementKey = oDoc.CurrentState;

                // The ranges are updated before MaxValue and MinValue are read, so the scale
                // receives the values from the latest edits.
                oIndicatorThreshold.UpdateAllRanges();
                oDoc.IndicatorElement.MaxScale = (float)oIndicatorThreshold.MaxValue;
                oDoc.IndicatorElement.MinScale = (float)oIndicatorThreshold.MinValue;
                
                if (oDoc.IndicatorElement is IGauge)
                {
                    IGauge igauge = (oDoc.IndicatorElement as IGauge);
                    oDoc.RangesSceame = oIndicatorThreshold.RangeSceame;
                    igauge.Multiplier = oIndicatorThreshold.Multiplier;
                    RangeArea[] rngArea = new RangeArea[oIndicatorThreshold.Ranges.Length];
                    igauge.ShowThreshold = oIndicatorAppearance .ShowThreshold ;
                    // If the end increment is -1, or the start is larger than the end, both
                    // increments take the start value. For example, start 5 and end 3 give 5 and
                    // 5, while start 2 and end 4 give 2 and 4.
                    if (oIndicatorAppearance.ThresholdEndtIncreament == -1 || oIndicatorAppearance.ThresholdStartIncreament > oIndicatorAppearance.ThresholdEndtIncreament)
                    {
                        igauge.StartThresholdIncreament = oIndicatorAppearance .ThresholdStartIncreament;
                        igauge.EndThresholdIncreament = oIndicatorAppearance.ThresholdStartIncreament;
                    }
                    else
                    {
                        igauge.StartThresholdIncreament = oIndicatorAppearance.ThresholdStartIncreament;
                        igauge.EndThresholdIncreament = oIndicatorAppearance.ThresholdEndtIncreament;
                    }

                    // The font family and style come from the Appearance page, but the size stays
                    // the gauge's current multiplier font size.
                    igauge.MultiplierFont = new Font(oIndicatorAppearance.MultiplierFont.FontFamily, igauge.MultiplierFont.Size, oIndicatorAppearance.MultiplierFont.Style);
                    igauge.MultiplierFontColor = oIndicatorAppearance.MultiplierGradientColorPicker.EndColor ;

                    // Each threshold range is copied into a new RangeArea with its colors and
                    // bounds, and the whole array replaces the gauge's areas in a single
                    // assignment.
                    for (int i = 0; i < oIndicatorThreshold.Ranges.Length; i++)
                    {
                        RangeArea rng = new RangeArea();
                        rng.StartColor = oIndicatorThreshold.Ranges[i].StartColor;
                        rng.EndColor = oIndicatorThreshold.Ranges[i].EndColor;
                        rng.Min = oIndicatorThreshold.Ranges[i].Min;
                        rng.Max = oIndicatorThreshold.Ranges[i].Max;
                        rngArea[i] = rng;
                    }

                    igauge.Areas = rngArea;
                    oDoc.ThresholdAutoRangeValues = oIndicatorThreshold.AutoRangeValues;
                    oDoc.IndicatorElement.UpdateView();
                }

                // The selection decides which part of the element the font write that follows is
                // made against: the indicator part for gauges and the value part otherwise. The
                // background, highlight, border and value-color writes all happen while Value is
                // selected, and the selection is cleared afterwards.
                if (oDoc.IndicatorElement is IGauge)
                {
                    oDoc.IndicatorElement.SelectedElements = SelectedElements.Indicator;
                }
                else
                {
                    oDoc.IndicatorElement.SelectedElements = SelectedElements.Value;
                }
                oDoc.IndicatorElement.IndicatorFont = new Font(oIndicatorAppearance.ValuesFont.FontFamily.Name, oDoc.IndicatorElement.IndicatorFont.Size, oIndicatorAppearance.ValuesFont.Style);
                oDoc.IndicatorElement.SelectedElements = SelectedElements.Value;
                oDoc.IndicatorElement.BackColor = oIndicatorAppearance.BackgroundGradientColorPicker.EndColor;
                oDoc.IndicatorElement.ShowBackHighlight = oIndicatorAppearance.ShowHightlightCheckBox.Checked;

                oDoc.IndicatorElement.BorderColor = oIndicatorAppearance.BorderGradientColorPicker.EndColor;
                oDoc.IndicatorElement.IndicatorFontColor = oIndicatorAppearance.ValuesGradientColorPicker.EndColor;
                oDoc.IndicatorElement.SelectedElements = SelectedElements.None;

                // The property-change command is added to the chain and executed, then the element
                // is refreshed, and Apply is disabled again until the next edit.
                cc1.AddCommand(epce);
                cc1.Execute();
               
                RefreshElementCommand cc2 = oDoc.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                cc2.Execute();

                oApplyButton.Enabled = false;
            }
        }


        void oTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // On every tab switch, the threshold page's current maximum and minimum are passed
            // back through SetStartEndValues, with the maximum first.
            oIndicatorThreshold.SetStartEndValues(oIndicatorThreshold.MaxValue, oIndicatorThreshold.MinValue);
        }


        #region Community

        /// <summary>
        /// Turns Apply on or off; Ok reads this same state to decide whether it must apply changes
        /// before closing.
        /// </summary>
        internal void EnableApplyButton(bool val)
        {
            oApplyButton.Enabled = val;
        }
        #endregion

    }
    #endregion
}
