/*
 * Wraps one DimensionsProperties control, docked to fill, and forwards each call to it. InitNew or
 * InitEdit loads a metadata definition and table schema into the inner control.
 * MissingVarifications reports what still needs settling, and SaveNewMDD writes the edits and
 * returns the resulting update info. MDD reads the definition back from the inner control, so
 * after SaveNewMDD it reflects the saved state.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases;
using System.ComponentModel;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using LanveRel.InformationSourceWizard.Handlers;
using Prism.Runtime.AES.Host;
using System.Drawing;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
  public class DatasourceProperties : UserControl
  {
    private System.ComponentModel.IContainer components = null;
    private DimensionsProperties dimensionsProperties;

    public DatasourceProperties()
    {
      InitializeComponent();

      this.Cursor = Cursors.WaitCursor;
      this.Cursor = Cursors.Default;
    }

    public MetaDataDefinition MDD
    {
      get { return dimensionsProperties.MDD; }
    }

    public void InitNew(MetaDataDefinition mdd, TableSchema schema,string provider, Environment env)
    {
      dimensionsProperties.InitNew(mdd, schema,provider, env);
    }

    public void InitEdit(MetaDataDefinition mdd, TableSchema schema, TableSchema updatedSchema, CSVSchema updatedCSVSchema, string provider, LevelFields levelFields, Environment env, bool showRedDimensions, bool showGreenDimensions)
    {
      dimensionsProperties.InitEdit(mdd, schema, updatedSchema, updatedCSVSchema, provider, levelFields, env, showRedDimensions, showGreenDimensions);
    }

    /// <summary>
    /// The wait cursor is shown only while the inner save runs. The dialog stores the returned
    /// mapper in its args.
    /// </summary>
    public MetaDataUpdateInfo SaveNewMDD()
    {
      this.Cursor = Cursors.WaitCursor;

      MetaDataUpdateInfo mapper = dimensionsProperties.SaveNewMDD();

      this.Cursor = Cursors.Default;

      return mapper;
    }

    public List<DimensionsGrid.MISSING_VERIFICATIONS> MissingVarifications(bool showRedDimensionsNotification, bool showGreenDimensionsNotification)
    {
      return dimensionsProperties.MissingVarifications(showRedDimensionsNotification, showGreenDimensionsNotification);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the inner control at the same 560 by 412 size and docks it to fill. It starts with
    /// null metadata and schemas and an empty provider until InitNew or InitEdit runs.
    /// </summary>
    private void InitializeComponent()
    {
      this.dimensionsProperties = new DimensionsProperties();
      this.SuspendLayout();
      // 
      // dimensionsProperties
      // 
      this.dimensionsProperties.BackColor = System.Drawing.Color.White;
      this.dimensionsProperties.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dimensionsProperties.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.dimensionsProperties.Location = new System.Drawing.Point(0, 0);
      this.dimensionsProperties.MDD = null;
      this.dimensionsProperties.Name = "dimensionsProperties";
      this.dimensionsProperties.Provider = "";
      this.dimensionsProperties.Schema = null;
      this.dimensionsProperties.Size = new System.Drawing.Size(560, 412);
      this.dimensionsProperties.TabIndex = 3;
      this.dimensionsProperties.UpdatedCSVSchema = null;
      this.dimensionsProperties.UpdatedSchema = null;
      // 
      // DatasourceProperties
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.dimensionsProperties);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "DatasourceProperties";
      this.Size = new System.Drawing.Size(560, 412);
      this.ResumeLayout(false);
    }
  }
}
