using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views.NewDataSource
{
    public partial class NewDataSource
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblName;
        private TextBox txtBoxDataSourceCaption;
        private Button btnProperties;
        private ToolTip tipDataSourceCaptionExists;
        private Label lblErrorMessage;
        private PictureBox picNameFlag;
        private TableLayoutPanel tableLayoutPanel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblName = new Label();
            this.txtBoxDataSourceCaption = new TextBox();
            this.btnProperties = new Button();
            this.tipDataSourceCaptionExists = new ToolTip(this.components);
            this.lblErrorMessage = new Label();
            this.picNameFlag = new PictureBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.picNameFlag)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new Point(0, 6);
            this.lblName.Margin = new Padding(0, 6, 3, 4);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(184, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "New Data Source Name:";
            // 
            // txtBoxDataSourceCaption
            // 
            this.txtBoxDataSourceCaption.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxDataSourceCaption.Location = new Point(3, 27);
            this.txtBoxDataSourceCaption.Margin = new Padding(3, 4, 3, 4);
            this.txtBoxDataSourceCaption.Name = "txtBoxDataSourceCaption";
            this.txtBoxDataSourceCaption.Size = new Size(283, 21);
            this.txtBoxDataSourceCaption.TabIndex = 0;
            this.txtBoxDataSourceCaption.Text = "MyNewDataSource";
            this.txtBoxDataSourceCaption.TextChanged += new System.EventHandler(this.txtBoxDataSourceCaption_TextChanged);
            // 
            // btnProperties
            // 
            this.btnProperties.Anchor = AnchorStyles.Right;
            this.tableLayoutPanel1.SetColumnSpan(this.btnProperties, 2);
            this.btnProperties.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnProperties.Location = new Point(177, 72);
            this.btnProperties.Margin = new Padding(3, 3, 3, 4);
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Size = new Size(139, 23);
            this.btnProperties.TabIndex = 3;
            this.btnProperties.Text = "Edit Dimensions";
            this.btnProperties.UseVisualStyleBackColor = true;
            this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
            // 
            // tipDataSourceCaptionExists
            // 
            this.tipDataSourceCaptionExists.ForeColor = Color.Red;
            this.tipDataSourceCaptionExists.ToolTipTitle = "NOTICE:";
            // 
            // lblErrorMessage
            // 
            this.lblErrorMessage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblErrorMessage.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorMessage.ForeColor = Color.Black;
            this.lblErrorMessage.Location = new Point(3, 52);
            this.lblErrorMessage.Margin = new Padding(3, 0, 3, 4);
            this.lblErrorMessage.Name = "lblErrorMessage";
            this.lblErrorMessage.Size = new Size(283, 13);
            this.lblErrorMessage.TabIndex = 22;
            this.lblErrorMessage.Text = "Validation Indication";
            // 
            // picNameFlag
            // 
            this.picNameFlag.Location = new Point(292, 26);
            this.picNameFlag.Name = "picNameFlag";
            this.picNameFlag.Size = new Size(24, 21);
            this.picNameFlag.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picNameFlag.TabIndex = 24;
            this.picNameFlag.TabStop = false;
            this.picNameFlag.MouseLeave += new System.EventHandler(this.picNameFlag_MouseLeave);
            this.picNameFlag.MouseHover += new System.EventHandler(this.picNameFlag_MouseHover);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lblName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblErrorMessage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.picNameFlag, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtBoxDataSourceCaption, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnProperties, 0, 3);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(320, 100);
            this.tableLayoutPanel1.TabIndex = 25;
            // 
            // NewDataSource
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "NewDataSource";
            this.Size = new Size(320, 100);
            ((System.ComponentModel.ISupportInitialize)(this.picNameFlag)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
