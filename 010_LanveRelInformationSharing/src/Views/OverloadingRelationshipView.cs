/*
 * Asks the user to confirm removing a widget's connections to widgets its IntelliApp document
 * reports as overloading relations. CheckValidity queries that document and returns true at once
 * when the list is empty. Otherwise it packs the widget and the list into a private Args object
 * and shows this view as a floating modal, returning true only if the result is Yes. LoadView
 * expects that Args as its single argument, builds the marked-up message and sizes the label and
 * view to the number of listed widgets. The Yes handler runs one removal command per listed widget
 * before closing, while No only closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using LanveRel.IntelliAppServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Tools.Collections;

namespace LanveRel.InformationSharing.Views
{
    public class OverloadingRelationshipView : FloatingView
    {

        #region UI Controls


        private System.Windows.Forms.Button _noButton;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private LabelX _label;
        private Button _yesButton;

        #endregion

        #region Constructor

        /// <summary>
        /// This is an overloaded contructor for this view. This constructor should be
        /// used when a view is being created to interact with the user interface of
        /// the AES environment.
        /// </summary>
        /// <param name="env">Environment in which the view must be used.</param>
        public OverloadingRelationshipView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();

            //Initialize the properties of the View here.
            this.FloatingFrameType = FloatingFrameType.Medium;
            // The view starts fixed at its designer size; LoadView later recomputes the height and
            // resets MinSize and MaxSize to match.
            this.ViewDefaultSize = this.Size;
            this.MaxSize = this.Size;
            this.MinSize = this.Size;

            // Preset to No, so closing the view any way other than the Yes button leaves the
            // result at No.
            this.PrismDialogResult = new PrismDialogResultArgs(System.Windows.Forms.DialogResult.No);

            Title = "Overloading Relationships Detected";
            SubTitle = "confirm relationships removal";

            _yesButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common","YES");
            _noButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common","NO");

        }

        /// <summary>
        /// Only builds the controls; it sets no title, button captions or default result.
        /// </summary>
        public OverloadingRelationshipView()
        {
            InitializeComponent();
        }

        #endregion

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
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._noButton = new System.Windows.Forms.Button();
            this._yesButton = new System.Windows.Forms.Button();
            this._label = new LabelX();
            this.SuspendLayout();
            // 
            // _noButton
            // 
            this._noButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._noButton.Location = new System.Drawing.Point(387, 99);
            this._noButton.Name = "_noButton";
            this._noButton.Size = new System.Drawing.Size(78, 23);
            this._noButton.TabIndex = 1;
            this._noButton.Text = "button1";
            this._noButton.Click += new System.EventHandler(this._noButton_Click);
            // 
            // _yesButton
            // 
            this._yesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._yesButton.Location = new System.Drawing.Point(301, 99);
            this._yesButton.Name = "_yesButton";
            this._yesButton.Size = new System.Drawing.Size(78, 23);
            this._yesButton.TabIndex = 2;
            this._yesButton.Text = "button2";
            this._yesButton.Click += new System.EventHandler(this._yesButton_Click);
            // 
            // _label
            // 
            this._label.AntiAlias = false;
            this._label.BackColor = Color.Transparent;
            this._label.ForeColor = Color.Black;
            this._label.Location = new System.Drawing.Point(8, 8);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(465, 90);
            this._label.TabIndex = 3;
            this._label.TextLineAlignment = StringAlignment.Near;
            // 
            // OverloadingRelationshipView
            // 
            this.Controls.Add(this._label);
            this.Controls.Add(this._yesButton);
            this.Controls.Add(this._noButton);
            this.Name = "OverloadingRelationshipView";
            this.Size = new System.Drawing.Size(480, 129);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Carries the checked widget and the widgets it overloads from CheckValidity to LoadView
        /// and the Yes handler.
        /// </summary>
        private class Args
        {
            internal IWidget _widget;
            internal List<IWidget> _outputs;
        }

        public static bool CheckValidity(IWidget inputWidget, DimensionDictionary inputDims)
        {
            // The widget's Root must implement IIntelliApp, otherwise the as cast yields null and
            // reading IntelliApp throws.
            IntelliAppManagerDocument iapp = (inputWidget.Root as IIntelliApp).IntelliApp;
            List<IWidget> outputs = iapp.GetOverloadingRelations(inputWidget, inputDims);
            // An empty list means there is nothing to remove, so no dialog is shown.
            if (outputs.Count == 0)
                return true;

            Args args = new Args();
            args._outputs = outputs;
            args._widget = inputWidget;

            // By the time Yes is reported, the Yes handler has already run the removal commands.
            return (inputWidget.GetEnvironment().FrameManager.ShowFloatingModal(typeof(OverloadingRelationshipView), args).DialogResult == DialogResult.Yes);
        }

        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            // Anything other than exactly one Args argument is rejected with an ArgumentException.
            if (args.Length != 1 || !(args[0] is Args))
            {
                throw new ArgumentException("Invalid Arguments to OverloadingRelationshipView");
            }

            _args = args[0] as Args;
            _iapp = (_args._widget.Root as IIntelliApp).IntelliApp;

            // The label height is estimated as one font line per counted text line, not measured
            // from the rendered text.
            int lineHeight = _label.Font.Height;
            int labelHeight = 0;

            StringBuilder text = new StringBuilder();

            // The text uses the b and br markup that the DotNetBar LabelX renders.
            text.Append("The Widget '<b>");
            text.Append(_args._widget.Title);
            text.Append("</b>' is connected to one or more widgets that are already scoped by one or more of the widget's dimensions.");
            text.Append("<br></br>");
            text.Append("<br></br>");
            text.Append("The connections between this widget and the following widgets will be removed:");
            text.Append("<br></br>");
            text.Append("<br></br>");
            // Five lines are reserved for the introduction and its breaks.
            labelHeight += 5 * lineHeight;

            for (int i = 0; i < _args._outputs.Count; i++)
            {
                labelHeight += lineHeight;
                text.Append("<b> - ");
                text.Append(_args._outputs[i].Title);
                text.Append("</b><br></br>");
            }

            text.Append("<br></br>");
            text.Append("Do you wish to proceed?");
            text.Append("<br></br>");
            text.Append("<br></br>");
            // For example, three listed widgets with a 13-pixel font give 5*13 + 3*13 + 3*13 = 143
            // pixels.
            labelHeight += 3 * lineHeight;

            _label.Height = labelHeight;
            // The height is label top plus label height plus 4 pixels, the button height and
            // another 4 pixels, so with a top of 8, a label of 143 and a button of 23 it is 182.
            // Min and max are set equal to that size, and the width is unchanged.
            this.Size = this.MinSize = MaxSize = new Size(this.Width, labelHeight + _label.Top + 4 + _noButton.Height + 4);
            _label.Text = text.ToString();

            return true;
        }

        IntelliAppManagerDocument _iapp;
        Args _args;
        private void _yesButton_Click(object sender, System.EventArgs e)
        {
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.Yes);
            // Each listed widget gets its own RemoveWidgetFromWidget command, called with the
            // checked widget's DID, the listed widget's DID and PanelType.Input.
            for (int i = 0; i < _args._outputs.Count; i++)
            {
                RemoveWidgetFromWidgetCommand cmd = _iapp.CreateContextCommand("IntelliApp.RemoveWidgetFromWidget") as RemoveWidgetFromWidgetCommand;
                cmd.Execute(_args._widget.DID, _args._outputs[i].DID, PanelType.Input);
            }

            // Closes the form that hosts this view; the result has already been set to Yes above.
            this.ParentForm.Close();
        }

        private void _noButton_Click(object sender, System.EventArgs e)
        {
            // Sets No explicitly, matching the constructor's preset.
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.No);
            this.ParentForm.Close();
        }
    }
}
