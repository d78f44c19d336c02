/*
 * A floating dialog view for editing an action's caption. LoadView takes exactly one ActionBase,
 * clones it and shows its caption in the text box. OK writes the text back into the clone, reports
 * the clone through PrismDialogResult and closes the host form. Cancel only closes, so the action
 * passed in is left as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;

namespace LanveRel.IntelliAppServices.Views.EditActionView
{
  public class EditActionView : FloatingView
  {
    /// <summary>
    /// Clone made by LoadView. LoadView must run before OK is clicked, because _ok_Click writes
    /// into this object.
    /// </summary>
    private ActionBase _action;
    private TextBox _caption;
    private Prism.Runtime.Common.Controls.XPPanel xpPanel1;
    private Label label1;
    private Button _cancel;
    private Button _ok;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Builds the controls only: no environment, size, title or OK/Cancel registration.
    /// </summary>
    public EditActionView()
    {
      InitializeComponent();
    }

    public EditActionView(Prism.Runtime.AES.Host.Environment env)
      : base(env)
    {
      InitializeComponent();
      // Setting default, current, minimum and maximum size to the same 360x176 matches the
      // designer size and keeps the view from being resized.
      ViewDefaultSize = Size = MinSize = MaxSize = new Size(360, 176);
      Title = "Edit Action";

      // Must come after InitializeComponent, because _ok and _cancel are null until it creates
      // them.
      OKButton = _ok;
      CancelButton = _cancel;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._caption = new System.Windows.Forms.TextBox();
      this.xpPanel1 = new Prism.Runtime.Common.Controls.XPPanel();
      this.label1 = new System.Windows.Forms.Label();
      this._cancel = new System.Windows.Forms.Button();
      this._ok = new System.Windows.Forms.Button();
      this.xpPanel1.SuspendLayout();
      this.SuspendLayout();
      //
      // _caption
      //
      this._caption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._caption.Location = new System.Drawing.Point(96, 16);
      this._caption.Name = "_caption";
      this._caption.Size = new System.Drawing.Size(240, 20);
      this._caption.TabIndex = 0;
      this._caption.Text = "";
      //
      // xpPanel1
      //
      this.xpPanel1.Controls.Add(this.label1);
      this.xpPanel1.Controls.Add(this._caption);
      this.xpPanel1.Location = new System.Drawing.Point(8, 8);
      this.xpPanel1.Name = "xpPanel1";
      this.xpPanel1.Size = new System.Drawing.Size(344, 128);
      this.xpPanel1.TabIndex = 1;
      //
      // label1
      //
      this.label1.BackColor = System.Drawing.Color.Transparent;
      this.label1.Location = new System.Drawing.Point(8, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(72, 20);
      this.label1.TabIndex = 1;
      this.label1.Text = "Caption";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      //
      // _cancel
      //
      this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._cancel.Location = new System.Drawing.Point(176, 144);
      this._cancel.Name = "_cancel";
      this._cancel.Size = new System.Drawing.Size(78, 23);
      this._cancel.TabIndex = 4;
      this._cancel.Text = "&Cancel";
      this._cancel.Click += new System.EventHandler(this._cancel_Click);
      //
      // _ok
      //
      this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._ok.Location = new System.Drawing.Point(88, 144);
      this._ok.Name = "_ok";
      this._ok.Size = new System.Drawing.Size(78, 23);
      this._ok.TabIndex = 5;
      this._ok.Text = "&Ok";
      this._ok.Click += new System.EventHandler(this._ok_Click);
      //
      // ActionEditView
      //
      this.Controls.Add(this._ok);
      this.Controls.Add(this._cancel);
      this.Controls.Add(this.xpPanel1);
      this.Name = "ActionEditView";
      this.Size = new System.Drawing.Size(360, 176);
      this.xpPanel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    //*********************************************************************
    //
    // Method:  LoadView
    //
    /// <summary>
    /// Used to set arguments to load to the view.
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    //
    //*********************************************************************
    public override bool LoadView(params object[] args)
    {
      #region Input Validation
      // Validation runs in order: non-null array, exactly one element, then that element must be
      // an ActionBase.
      if (args == null)
        throw Exceptions.NullReference("args");

      if (args.Length != 1)
        throw Exceptions.ArgumentException("args", "Expecting array containing an ActionBase");

      if (!(args[0] is ActionBase))
        throw TypeErrorException.Generate(args[0].GetType(), typeof(ActionBase));
      #endregion

      // The base is called only once the arguments are known to be valid.
      base.LoadView(args);

      // Editing a clone means the caller's action changes only if it takes the result returned on
      // OK.
      _action = ((ActionBase)args[0]).Clone();
      _caption.Text = _action.Caption;
      return true;
    }

    //*********************************************************************
    //
    // Method:  _ok_Click
    //
    /// <summary>
    /// Handles the "ok" event.  This event sets the dialog results to
    /// the edited action and closes the form.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    //
    //*********************************************************************
    private void _ok_Click(object sender, EventArgs e)
    {
      // The caption is copied from the text box only here, so typing has no effect until OK.
      _action.Caption = _caption.Text;
      PrismDialogResult = new PrismDialogResultArgs(DialogResult.OK, _action);
      // The view is a control inside a form, so it closes the form it is hosted in, not itself.
      FindForm().Close();
    }

    //*********************************************************************
    //
    // Method:  _cancel_Click
    //
    /// <summary>
    /// Closes the form without keeping the changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    //
    //*********************************************************************
    private void _cancel_Click(object sender, EventArgs e)
    {
      // Close the form.  We don't have to set the dialog results because the
      // default is cancel.
      FindForm().Close();
    }
  }
}
