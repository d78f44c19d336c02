using System.ComponentModel;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Prism.Runtime.Common.Timers;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// Base class for chart parameters
    /// </summary>
    public class ChartTabBase : UserControl
    {
        #region Constant Fields 
        /// <summary>
        /// Serves as both key and caption of the synthetic entry that applies a setting to every
        /// series. A real series with this name could not be told apart.
        /// </summary>
        public const string ALL_SERIES = "All Series";
        #endregion
        
        #region Instance Fields
        /// <summary>
        /// The chart the tab edits. It may be null, and members reading it must allow for that.
        /// </summary>
        protected Dundas.Charting.WinControl.Chart oChart;
        protected bool wo = true;
        #endregion

        public ChartTabBase()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Whether chart is enabled for 3D.
        /// </summary>
        protected bool Is3D
        {
            // Only the chart area named "Default" is read. With no chart attached the result is
            // false.
            get
            {
                if (oChart != null)
                {
                    return oChart.ChartAreas["Default"].Area3DStyle.Enable3D;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion
        #region Generators

        /// <summary>
        /// Generate an "All Series" needed in Area Selector for most charts
        /// </summary>
        /// <returns>SeriesObject with attributes set for creating an "All Series" option</returns>
        internal SeriesObject CreateAllSeries()
        {
            // IsAllSeries lets handlers tell this entry from a real series, since it has no Value
            // or seriesType.
            return new SeriesObject { key = ALL_SERIES, caption = ALL_SERIES, IsAllSeries = true };
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed designer components are released here. The chart reference is not
            // disposed by this class.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }

            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChartTabBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ChartTabBase";
            this.Size = new System.Drawing.Size(472, 392);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
