/*
 * Lets the user reorder chart series shown as ListItem entries in a list box by moving the
 * selected entry one place up or down. The constructor fills the list from parallel name and value
 * arrays and selects the first entry, which runs SeriesListBox_SelectedIndexChanged to set which
 * move buttons are usable. Each move enables Apply. Apply raises ApplyButtonClicked with the
 * current order and disables itself again, so Apply's enabled state marks moves made since the
 * start or the last Apply, and OkButton_Click reads it. The final order is read through
 * GetOrderedListNames, GetOrderedListValues or GetItems.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

// Prism using statements
using Prism.Runtime.Common;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.CanvasViews.Sheet.Chart;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// This dialog is used to change the ordering of series in the chart sheet object
    /// </summary>
    public class SeriesOrderingEditor : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button DownButton;
        private System.Windows.Forms.Button TopButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox SeriesListBox;
        private System.Windows.Forms.Button OkButton;
        private Dundas.Charting.WinControl.SeriesCollection oSeriesCollection;
        private ChartPreferences oChartPreferences;
        private ChartView oChartView;
        /// <summary>
        /// Gates UpdateChartSeries: when false, that method does nothing.
        /// </summary>
        private bool oPieMode;
        private System.Windows.Forms.Button CancelButton1;
        private System.Windows.Forms.Button ApplyButton;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Handlers receive the array built by GetItems, which holds the same ListItem instances
        /// the list box holds.
        /// </summary>
        public event ApplyButtonEventHandler ApplyButtonClicked;

        /// <summary>
        /// names and values are parallel: values needs at least names.Length entries or indexing
        /// throws. With no names it returns right after InitializeComponent, so the selection
        /// handler is never attached and Apply keeps its designer default enabled state.
        /// </summary>
        internal SeriesOrderingEditor(string[] names, string[] values)
        {
            InitializeComponent();

            if (names.Length == 0)
                return;

            SeriesListBox.Items.Clear();
            for (int i = 0; i < names.Length; ++i)
                SeriesListBox.Items.Add( new ListItem(names[i], values[i]));

            // The handler is attached before SelectedIndex is set, so that assignment fires it and
            // disables TopButton for the first row.
            SeriesListBox.SelectedIndexChanged += new EventHandler(SeriesListBox_SelectedIndexChanged);
            SeriesListBox.SelectedIndex = 0;

            // Disabled because nothing has moved yet; OkButton_Click treats a disabled Apply as
            // "no pending change".
            ApplyButton.Enabled = false;

            // Only direct children of the form are passed; nested controls are not visited.
            for (int i = 0; i < this.Controls.Count; ++i)
                VisualStylesPainter.SetVisualStyleSupport(this.Controls[i], true);

            // We can only disable these buttons as the list box gets initialized
            if (names.Length == 1)
            {
                // With a single entry, index 0 is both first and last, and the handler's first
                // branch has just enabled DownButton, so both buttons are switched off here.
                TopButton.Enabled = false;
                DownButton.Enabled = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Overriden to make sure the window closes and is disposed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed (e);
            // The form disposes itself once closed, so an instance is not reused after it closes.
            base.Dispose();
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeriesOrderingEditor));
            this.DownButton = new System.Windows.Forms.Button();
            this.TopButton = new System.Windows.Forms.Button();
            this.SeriesListBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // downButton
            // 
            this.DownButton.BackColor = System.Drawing.Color.Transparent;
            this.DownButton.Image = ((System.Drawing.Image)(resources.GetObject("DownButton.Image")));
            this.DownButton.Location = new System.Drawing.Point(11, 89);
            this.DownButton.Name = "DownButton";
            this.DownButton.Size = new System.Drawing.Size(20, 52);
            this.DownButton.TabIndex = 2;
            this.DownButton.UseVisualStyleBackColor = false;
            this.DownButton.Click += new System.EventHandler(DownButton_Click);
            // 
            // topButton
            // 
            this.TopButton.BackColor = System.Drawing.Color.Transparent;
            this.TopButton.Image = ((System.Drawing.Image)(resources.GetObject("TopButton.Image")));
            this.TopButton.Location = new System.Drawing.Point(11, 32);
            this.TopButton.Name = "TopButton";
            this.TopButton.Size = new System.Drawing.Size(20, 51);
            this.TopButton.TabIndex = 1;
            this.TopButton.UseVisualStyleBackColor = false;
            this.TopButton.Click += new System.EventHandler(TopButton_Click);
            // 
            // seriesListBox
            // 
            this.SeriesListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SeriesListBox.Location = new System.Drawing.Point(37, 32);
            this.SeriesListBox.Name = "SeriesListBox";
            this.SeriesListBox.Size = new System.Drawing.Size(232, 184);
            this.SeriesListBox.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 16);
            this.label1.TabIndex = 14;
            this.label1.Text = "Change the ordering of the series:";
            // 
            // okButton
            // 
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(62, 224);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(65, 23);
            this.OkButton.TabIndex = 4;
            this.OkButton.Text = "Ok";
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(OkButton_Click);
            // 
            // CancelButton1
            // 
            this.CancelButton1.BackColor = System.Drawing.Color.Transparent;
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(133, 224);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(65, 23);
            this.CancelButton1.TabIndex = 5;
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.UseVisualStyleBackColor = false;
            // 
            // ApplyButton
            // 
            this.ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.ApplyButton.Location = new System.Drawing.Point(204, 224);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(65, 23);
            this.ApplyButton.TabIndex = 6;
            this.ApplyButton.Text = "Apply";
            this.ApplyButton.UseVisualStyleBackColor = false;
            this.ApplyButton.Click += new System.EventHandler(ApplyButton_Click);
            // 
            // SeriesOrderingEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(276, 257);
            this.Controls.Add(this.ApplyButton);
            this.Controls.Add(this.CancelButton1);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SeriesListBox);
            this.Controls.Add(this.DownButton);
            this.Controls.Add(this.TopButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SeriesOrderingEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Series Ordering";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(SeriesOrderingEditor_KeyUp);
            this.ResumeLayout(false);

        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Keeps the move buttons in step with the selection. With 3 entries, index 0 gives Top off
        /// and Down on, index 2 gives Down off and Top on, and index 1 enables both. No selection
        /// (-1) falls into the last branch.
        /// </summary>
        private void SeriesListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(SeriesListBox.SelectedIndex == 0)
            {
                TopButton.Enabled = false;
                DownButton.Enabled = true;
            }
            else if (SeriesListBox.SelectedIndex == (SeriesListBox.Items.Count - 1))
            {
                DownButton.Enabled = false;
                TopButton.Enabled = true;
            }
            else
            {
                DownButton.Enabled = true;
                TopButton.Enabled = true;   
            }
        }

        private void ApplyButton_Click(object sender, System.EventArgs e)
        {
            // The delegate is null when nothing has subscribed.
            if (ApplyButtonClicked != null)
                ApplyButtonClicked.Invoke(GetItems());

            // Turned off after publishing, so OK reports Cancel unless further moves follow.
            ApplyButton.Enabled = false;
        }

        private void DownButton_Click(object sender, System.EventArgs e)
        {
            int index = SeriesListBox.SelectedIndex;
            if (index < 0)
                return; // no selection

            // The last row has nowhere lower to go.
            if (index >= (SeriesListBox.Items.Count - 1))
                return; // cannot move down

            // The entry is removed and reinserted one place lower. For [A,B,C] with A selected:
            // removing gives [B,C], inserting at 1 gives [B,A,C]. Reselecting index 1 keeps A
            // selected and refires the button-state handler.
            object item = SeriesListBox.Items[index];
            SeriesListBox.Items.RemoveAt(index);
            SeriesListBox.Items.Insert(index + 1, item);
            SeriesListBox.SelectedIndex = index + 1;
            ApplyButton.Enabled = true;
        }

        /// <summary>
        /// Sets the OK button's own DialogResult: Cancel when Apply is disabled, OK when moves are
        /// pending. The Return key also routes here through SeriesOrderingEditor_KeyUp.
        /// </summary>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            if (!ApplyButton.Enabled)
            {
                OkButton.DialogResult = DialogResult.Cancel;
                return;
            }

            OkButton.DialogResult = DialogResult.OK;
        }

        private void TopButton_Click(object sender, System.EventArgs e)
        {
            // Moves the selected entry up one place. This relies on TopButton being disabled at
            // index 0, since inserting at -1 would throw. For [A,B,C] with C selected: removing
            // gives [A,B], inserting at 1 gives [A,C,B].
            int index = SeriesListBox.SelectedIndex;
            if (index < 0)
                return; // no selection

            object item = SeriesListBox.Items[index];
            SeriesListBox.Items.RemoveAt(index);
            SeriesListBox.Items.Insert(index - 1, item);
            SeriesListBox.SelectedIndex = index - 1;
            ApplyButton.Enabled = true;
        }
        #endregion

        private void SeriesOrderingEditor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        /// <summary>
        /// Returns the values in the current display order, so a value sits at the same index as
        /// its name from GetOrderedListNames.
        /// </summary>
        internal string[] GetOrderedListValues()
        {
            string[] orderedListValues = new string[SeriesListBox.Items.Count];
            // go through the listbox entries, extract the item values, and move into
            // the array for return
            for (int i=0; i < SeriesListBox.Items.Count; i++)
            {
                // The as-cast yields null for an entry that is not a ListItem, and reading Value
                // then throws.
                orderedListValues[i] = (SeriesListBox.Items[i] as ListItem).Value;
            }
            return orderedListValues;
        }

        internal string[] GetOrderedListNames()
        {
            string[] orderedListNames = new string[SeriesListBox.Items.Count];

            // go through the listbox entries, extract the item names, and move into
            // the array for return
            for (int i=0; i < SeriesListBox.Items.Count; i++)
            {
                orderedListNames[i] = (SeriesListBox.Items[i] as ListItem).Name;
            }
            return orderedListNames;
        }

        /// <summary>
        /// Builds a new array, so reordering it does not reorder the list, but its elements are the
        /// list's own ListItem objects.
        /// </summary>
        internal ListItem[] GetItems()
        {
            ListItem[] items = new ListItem[SeriesListBox.Items.Count];
            SeriesListBox.Items.CopyTo(items, 0);
            return items;
        }

        // This method is only used when the chart is pie chart to identify the first visible series and plot it as outer pie.
        private void UpdateChartSeries()
        {
            // check to see if the chart is already a pie type
            // for PieChart and Doughnut chart due to the limitation in the dundas chart component
            if (oPieMode)
            {
                // Finds the first pie or doughnut series. If that series is index 0, nothing
                // changes.
                for (int i=0; i < this.oSeriesCollection.Count; i++)
                {
                    if ((this.oSeriesCollection [i].Type == SeriesChartType.Pie ||
                        this.oSeriesCollection[i].Type == SeriesChartType.Doughnut))
                    {
                        if ( i == 0 )
                            // the outer pie is the first series, no need to exchange.
                            return;

                        // switch the chart types between the series
                        SeriesChartType chartType = this.oSeriesCollection[0].Type;
                        ChartDataAdapter.CloneSeriesApppearance( this.oChartView, this.oSeriesCollection[i], this.oSeriesCollection [ 0 ], true, true );
                        this.oSeriesCollection[0].Enabled = true;

                        this.oSeriesCollection[i].Type = chartType;
                        this.oSeriesCollection[i].Enabled = false;
                        // Clears the pie-specific point settings on the series that leaves the pie
                        // role.
                        UpdatePieSeriesData( this.oSeriesCollection[i], false );

                        // Rebuilds the list from the collection. Enabled series show their type,
                        // for example legend "Sales" of type Pie becomes "Sales (Pie)", while
                        // disabled ones show the legend text alone.
                        SeriesListBox.Items.Clear();

                        for (int j=0; j < this.oSeriesCollection.Count; j++)
                        {
                            SeriesObject seriesObject = new SeriesObject();
                            seriesObject.key = oSeriesCollection[j].Name;
                            seriesObject.seriesType = oSeriesCollection[j].Type;
                            if (oSeriesCollection[j].Enabled)
                                seriesObject.caption = this.oSeriesCollection[j].LegendText + " (" + Enum.GetName (typeof(SeriesChartType), this.oSeriesCollection[j].Type) + ")";
                            else
                                seriesObject.caption = this.oSeriesCollection[j].LegendText;

                            SeriesListBox.Items.Add(seriesObject);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Walks every point. ToPie true copies each point's axis label into its legend text and
        /// shows labels as values. False clears the color, legend text, custom attributes and label
        /// flag.
        /// </summary>
        internal void UpdatePieSeriesData( Series series, bool ToPie )
        {
            // according to legend text and value formatting options specified to update the labels in the pie chart.
            for (int i = 0; i < series.Points.Count; i++)
            {
                DataPoint point = series.Points [ i ];
                if ( ToPie )
                {
                    point.LegendText = point.AxisLabel;
                    point.ShowLabelAsValue = true;
                }
                else
                {
                    point.Color = Color.Empty;
                    point.LegendText = "";
                    point.ShowLabelAsValue = false;
                    point.CustomAttributes = "";
                }
            }
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
            base.OnPaintBackground (pevent);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint (e);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged (e);
        }

        /// <summary>
        /// Return runs the same logic as clicking OK. Escape sets Cancel as the result before
        /// closing.
        /// </summary>
        private void SeriesOrderingEditor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OkButton_Click(this, System.EventArgs.Empty);
            }
            else
                if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Signature of ApplyButtonClicked: the items in their current display order.
        /// </summary>
        public delegate void ApplyButtonEventHandler(ListItem[] items);
    }
}
