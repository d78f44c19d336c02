namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    using System.Windows.Forms;

    using DevComponents.DotNetBar;

    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Windows;
    using Prism.Runtime.Common.Controls;

    /// <summary>
    /// Represents a visualizer author window.
    /// </summary>
    public partial class AuthorWindow : AppWindowBase, IStatusBarHost
    {
        /// <summary>
        /// Initializes the component part8.
        /// </summary>
        private void InitializeComponentPart8()
        {
            this.buttonItem990.GlobalName = "GrowthParallelM";
            this.buttonItem990.ImagePaddingHorizontal = 8;
            this.buttonItem990.Name = "buttonItem990";
            this.buttonItem990.Tag = "3";
            this.buttonItem990.Text = "Prior Month";
            this.buttonItem1017.GlobalName = "GrowthParallelD";
            this.buttonItem1017.ImagePaddingHorizontal = 8;
            this.buttonItem1017.Name = "buttonItem1017";
            this.buttonItem1017.Tag = "4";
            this.buttonItem1017.Text = "Prior Day";
            this.buttonItem1024.GlobalName = "GrowthParallelH";
            this.buttonItem1024.ImagePaddingHorizontal = 8;
            this.buttonItem1024.Name = "buttonItem1024";
            this.buttonItem1024.Tag = "5";
            this.buttonItem1024.Text = "Previous Hour";
            this.buttonItem1024.Visible = false;
            this.buttonItem1031.GlobalName = "GrowthParallelMNT";
            this.buttonItem1031.ImagePaddingHorizontal = 8;
            this.buttonItem1031.Name = "buttonItem1031";
            this.buttonItem1031.Tag = "6";
            this.buttonItem1031.Text = "Previous Minute";
            this.buttonItem1031.Visible = false;
            this.labelItem304.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem304.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem304.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem304.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem304.Name = "labelItem304";
            this.labelItem304.PaddingBottom = 1;
            this.labelItem304.PaddingLeft = 10;
            this.labelItem304.PaddingTop = 1;
            this.labelItem304.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem304.Text = "Periods";
            this.comboBoxItem140.Caption = "Count Back Periods:";
            this.comboBoxItem140.ComboWidth = 60;
            this.comboBoxItem140.DropDownHeight = 106;
            this.comboBoxItem140.GlobalName = "GrowthNumberOfPeriods";
            this.comboBoxItem140.ItemHeight = 16;
            this.comboBoxItem140.Name = "comboBoxItem140";
            this.buttonItem1033.GlobalName = "GrowthRate";
            this.buttonItem1033.ImagePaddingHorizontal = 8;
            this.buttonItem1033.Name = "buttonItem1033";
            this.buttonItem1033.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem305, 
                    this.comboBoxItem141, 
                    this.labelItem306, 
                    this.buttonItem1043, 
                    this.labelItem307, 
                    this.buttonItem1044, 
                    this.buttonItem1045, 
                    this.buttonItem1046, 
                    this.buttonItem1047, 
                    this.buttonItem1048, 
                    this.buttonItem1049, 
                    this.labelItem308, 
                    this.comboBoxItem142});
            this.buttonItem1033.Text = "Growth Rate";
            this.buttonItem1033.Visible = false;
            this.labelItem305.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem305.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem305.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem305.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem305.GlobalName = "TimeLabel";
            this.labelItem305.Name = "labelItem305";
            this.labelItem305.PaddingBottom = 1;
            this.labelItem305.PaddingLeft = 10;
            this.labelItem305.PaddingTop = 1;
            this.labelItem305.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem305.Text = "Select Time Dimension";
            this.comboBoxItem141.AutoCollapseOnClick = false;
            this.comboBoxItem141.Caption = "Dimension:";
            this.comboBoxItem141.ComboWidth = 100;
            this.comboBoxItem141.DropDownHeight = 106;
            this.comboBoxItem141.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem141.ItemHeight = 16;
            this.comboBoxItem141.Name = "comboBoxItem141";
            this.labelItem306.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem306.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem306.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem306.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem306.Name = "labelItem306";
            this.labelItem306.PaddingBottom = 1;
            this.labelItem306.PaddingLeft = 10;
            this.labelItem306.PaddingTop = 1;
            this.labelItem306.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem306.Text = "Growth Rate";
            this.buttonItem1043.GlobalName = "GrowthRatePrevPeriod";
            this.buttonItem1043.ImagePaddingHorizontal = 8;
            this.buttonItem1043.Name = "buttonItem1043";
            this.buttonItem1043.Text = "Over Previous Period";
            this.labelItem307.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem307.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem307.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem307.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem307.Name = "labelItem307";
            this.labelItem307.PaddingBottom = 1;
            this.labelItem307.PaddingLeft = 10;
            this.labelItem307.PaddingTop = 1;
            this.labelItem307.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem307.Text = "Growth Over Same Period";
            this.buttonItem1044.GlobalName = "GrowthRateParallelY";
            this.buttonItem1044.ImagePaddingHorizontal = 8;
            this.buttonItem1044.Name = "buttonItem1044";
            this.buttonItem1044.Text = "Prior Year";
            this.buttonItem1045.GlobalName = "GrowthRateParallelQ";
            this.buttonItem1045.ImagePaddingHorizontal = 8;
            this.buttonItem1045.Name = "buttonItem1045";
            this.buttonItem1045.Text = "Prior Quarter";
            this.buttonItem1046.GlobalName = "GrowthRateParallelM";
            this.buttonItem1046.ImagePaddingHorizontal = 8;
            this.buttonItem1046.Name = "buttonItem1046";
            this.buttonItem1046.Text = "Prior Month";
            this.buttonItem1047.BeginGroup = true;
            this.buttonItem1047.GlobalName = "GrowthRateParallelD";
            this.buttonItem1047.ImagePaddingHorizontal = 8;
            this.buttonItem1047.Name = "buttonItem1047";
            this.buttonItem1047.Text = "Prior Day";
            this.buttonItem1048.GlobalName = "GrowthRateParallelH";
            this.buttonItem1048.ImagePaddingHorizontal = 8;
            this.buttonItem1048.Name = "buttonItem1048";
            this.buttonItem1048.Text = "Previous Hour";
            this.buttonItem1049.GlobalName = "GrowthRateParallelMNT";
            this.buttonItem1049.ImagePaddingHorizontal = 8;
            this.buttonItem1049.Name = "buttonItem1049";
            this.buttonItem1049.Text = "Previous Minute";
            this.labelItem308.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem308.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem308.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem308.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem308.Name = "labelItem308";
            this.labelItem308.PaddingBottom = 1;
            this.labelItem308.PaddingLeft = 10;
            this.labelItem308.PaddingTop = 1;
            this.labelItem308.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem308.Text = "Periods";
            this.comboBoxItem142.Caption = "Count Back Periods:";
            this.comboBoxItem142.ComboWidth = 60;
            this.comboBoxItem142.DropDownHeight = 106;
            this.comboBoxItem142.GlobalName = "GrowthRateNumberOfPeriods";
            this.comboBoxItem142.ItemHeight = 16;
            this.comboBoxItem142.Name = "comboBoxItem142";
            this.buttonItem1050.BeginGroup = true;
            this.buttonItem1050.GlobalName = "Difference";
            this.buttonItem1050.ImagePaddingHorizontal = 8;
            this.buttonItem1050.Name = "buttonItem1050";
            this.buttonItem1050.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem309, 
                    this.comboBoxItem143, 
                    this.labelItem310, 
                    this.buttonItem1051, 
                    this.labelItem311, 
                    this.buttonItem1052, 
                    this.buttonItem1053, 
                    this.buttonItem1054, 
                    this.buttonItem1055, 
                    this.buttonItem1056, 
                    this.buttonItem1057, 
                    this.labelItem312, 
                    this.comboBoxItem144});
            this.buttonItem1050.Text = "Difference";
            this.labelItem309.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem309.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem309.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem309.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem309.GlobalName = "TimeLabel";
            this.labelItem309.Name = "labelItem309";
            this.labelItem309.PaddingBottom = 1;
            this.labelItem309.PaddingLeft = 10;
            this.labelItem309.PaddingTop = 1;
            this.labelItem309.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem309.Text = "Select Time Dimension";
            this.comboBoxItem143.AutoCollapseOnClick = false;
            this.comboBoxItem143.Caption = "Dimension:";
            this.comboBoxItem143.ComboWidth = 100;
            this.comboBoxItem143.DropDownHeight = 106;
            this.comboBoxItem143.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem143.ItemHeight = 16;
            this.comboBoxItem143.Name = "comboBoxItem143";
            this.labelItem310.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem310.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem310.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem310.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem310.Name = "labelItem310";
            this.labelItem310.PaddingBottom = 1;
            this.labelItem310.PaddingLeft = 10;
            this.labelItem310.PaddingTop = 1;
            this.labelItem310.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem310.Text = "Difference";
            this.buttonItem1051.GlobalName = "DiffPrior";
            this.buttonItem1051.ImagePaddingHorizontal = 8;
            this.buttonItem1051.Name = "buttonItem1051";
            this.buttonItem1051.Text = "Over Previous Period";
            this.labelItem311.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem311.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem311.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem311.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem311.Name = "labelItem311";
            this.labelItem311.PaddingBottom = 1;
            this.labelItem311.PaddingLeft = 10;
            this.labelItem311.PaddingTop = 1;
            this.labelItem311.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem311.Text = "Difference Over Same Period";
            this.buttonItem1052.GlobalName = "DiffParallelY";
            this.buttonItem1052.ImagePaddingHorizontal = 8;
            this.buttonItem1052.Name = "buttonItem1052";
            this.buttonItem1052.Tag = "1";
            this.buttonItem1052.Text = "Prior Year";
            this.buttonItem1053.GlobalName = "DiffParallelQ";
            this.buttonItem1053.ImagePaddingHorizontal = 8;
            this.buttonItem1053.Name = "buttonItem1053";
            this.buttonItem1053.Tag = "2";
            this.buttonItem1053.Text = "Prior Quarter";
            this.buttonItem1054.GlobalName = "DiffParallelM";
            this.buttonItem1054.ImagePaddingHorizontal = 8;
            this.buttonItem1054.Name = "buttonItem1054";
            this.buttonItem1054.Tag = "3";
            this.buttonItem1054.Text = "Prior Month";
            this.buttonItem1055.GlobalName = "DiffParallelD";
            this.buttonItem1055.ImagePaddingHorizontal = 8;
            this.buttonItem1055.Name = "buttonItem1055";
            this.buttonItem1055.Tag = "4";
            this.buttonItem1055.Text = "Prior Day";
            this.buttonItem1056.GlobalName = "DiffParallelH";
            this.buttonItem1056.ImagePaddingHorizontal = 8;
            this.buttonItem1056.Name = "buttonItem1056";
            this.buttonItem1056.Tag = "5";
            this.buttonItem1056.Text = "Previous Hour";
            this.buttonItem1056.Visible = false;
            this.buttonItem1057.GlobalName = "DiffParallelMNT";
            this.buttonItem1057.ImagePaddingHorizontal = 8;
            this.buttonItem1057.Name = "buttonItem1057";
            this.buttonItem1057.Tag = "6";
            this.buttonItem1057.Text = "Previous Minute";
            this.buttonItem1057.Visible = false;
            this.labelItem312.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem312.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem312.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem312.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem312.Name = "labelItem312";
            this.labelItem312.PaddingBottom = 1;
            this.labelItem312.PaddingLeft = 10;
            this.labelItem312.PaddingTop = 1;
            this.labelItem312.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem312.Text = "Periods";
            this.comboBoxItem144.Caption = "Count Back Periods:";
            this.comboBoxItem144.ComboWidth = 60;
            this.comboBoxItem144.DropDownHeight = 106;
            this.comboBoxItem144.GlobalName = "DiffNumberOfPeriods";
            this.comboBoxItem144.ItemHeight = 16;
            this.comboBoxItem144.Name = "comboBoxItem144";
            this.buttonItem1058.GlobalName = "Contribution";
            this.buttonItem1058.ImagePaddingHorizontal = 8;
            this.buttonItem1058.Name = "buttonItem1058";
            this.buttonItem1058.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem313, 
                    this.comboBoxItem145, 
                    this.labelItem314, 
                    this.buttonItem1059, 
                    this.buttonItem1060, 
                    this.buttonItem1061, 
                    this.buttonItem1062, 
                    this.buttonItem1063, 
                    this.buttonItem1064, 
                    this.buttonItem1065, 
                    this.buttonItem1066, 
                    this.labelItem315, 
                    this.comboBoxItem146, 
                    this.buttonItem1067, 
                    this.buttonItem1068});
            this.buttonItem1058.Text = "Contribution";
            this.labelItem313.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem313.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem313.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem313.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem313.GlobalName = "TimeLabel";
            this.labelItem313.Name = "labelItem313";
            this.labelItem313.PaddingBottom = 1;
            this.labelItem313.PaddingLeft = 10;
            this.labelItem313.PaddingTop = 1;
            this.labelItem313.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem313.Text = "Select Time Dimension";
            this.comboBoxItem145.AutoCollapseOnClick = false;
            this.comboBoxItem145.Caption = "Dimension:";
            this.comboBoxItem145.ComboWidth = 100;
            this.comboBoxItem145.DropDownHeight = 106;
            this.comboBoxItem145.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem145.ItemHeight = 16;
            this.comboBoxItem145.Name = "comboBoxItem145";
            this.labelItem314.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem314.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem314.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem314.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem314.Name = "labelItem314";
            this.labelItem314.PaddingBottom = 1;
            this.labelItem314.PaddingLeft = 10;
            this.labelItem314.PaddingTop = 1;
            this.labelItem314.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem314.Text = "Contribution To Time";
            this.buttonItem1059.GlobalName = "ContributionY";
            this.buttonItem1059.ImagePaddingHorizontal = 8;
            this.buttonItem1059.Name = "buttonItem1059";
            this.buttonItem1059.Tag = "1";
            this.buttonItem1059.Text = "To Year";
            this.buttonItem1060.GlobalName = "ContributionQ";
            this.buttonItem1060.ImagePaddingHorizontal = 8;
            this.buttonItem1060.Name = "buttonItem1060";
            this.buttonItem1060.Tag = "2";
            this.buttonItem1060.Text = "To Quarter";
            this.buttonItem1061.GlobalName = "ContributionM";
            this.buttonItem1061.ImagePaddingHorizontal = 8;
            this.buttonItem1061.Name = "buttonItem1061";
            this.buttonItem1061.Tag = "3";
            this.buttonItem1061.Text = "To Month";
            this.buttonItem1062.GlobalName = "ContributionD";
            this.buttonItem1062.ImagePaddingHorizontal = 8;
            this.buttonItem1062.Name = "buttonItem1062";
            this.buttonItem1062.Tag = "4";
            this.buttonItem1062.Text = "To Day";
            this.buttonItem1063.GlobalName = "ContributionH";
            this.buttonItem1063.ImagePaddingHorizontal = 8;
            this.buttonItem1063.Name = "buttonItem1063";
            this.buttonItem1063.Tag = "5";
            this.buttonItem1063.Text = "To Hour";
            this.buttonItem1064.GlobalName = "ContributionMN";
            this.buttonItem1064.ImagePaddingHorizontal = 8;
            this.buttonItem1064.Name = "buttonItem1064";
            this.buttonItem1064.Tag = "6";
            this.buttonItem1064.Text = "To Minute";
            this.buttonItem1064.Visible = false;
            this.buttonItem1065.BeginGroup = true;
            this.buttonItem1065.GlobalName = "ContributionToParent";
            this.buttonItem1065.ImagePaddingHorizontal = 8;
            this.buttonItem1065.Name = "buttonItem1065";
            this.buttonItem1065.Text = "To Parent";
            this.buttonItem1066.GlobalName = "ContributionTotal";
            this.buttonItem1066.ImagePaddingHorizontal = 8;
            this.buttonItem1066.Name = "buttonItem1066";
            this.buttonItem1066.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            this.labelItem315.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem315.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem315.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem315.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem315.Name = "labelItem315";
            this.labelItem315.PaddingBottom = 1;
            this.labelItem315.PaddingLeft = 10;
            this.labelItem315.PaddingTop = 1;
            this.labelItem315.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem315.Text = "Contribution To Other Dimensions";
            this.labelItem315.Visible = false;
            this.comboBoxItem146.Caption = "Dimension:";
            this.comboBoxItem146.DropDownHeight = 106;
            this.comboBoxItem146.GlobalName = "ContributionDimensionsCombo";
            this.comboBoxItem146.ItemHeight = 16;
            this.comboBoxItem146.Name = "comboBoxItem146";
            this.buttonItem1067.BeginGroup = true;
            this.buttonItem1067.GlobalName = "ContributionToParentOld";
            this.buttonItem1067.ImagePaddingHorizontal = 8;
            this.buttonItem1067.Name = "buttonItem1067";
            this.buttonItem1067.Text = "To Parent";
            this.buttonItem1067.Visible = false;
            this.buttonItem1068.GlobalName = "ContributionTotalOld";
            this.buttonItem1068.ImagePaddingHorizontal = 8;
            this.buttonItem1068.Name = "buttonItem1068";
            this.buttonItem1068.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            this.buttonItem1068.Visible = false;
            this.buttonItem1069.BeginGroup = true;
            this.buttonItem1069.GlobalName = "RunningSum";
            this.buttonItem1069.ImagePaddingHorizontal = 8;
            this.buttonItem1069.Name = "buttonItem1069";
            this.buttonItem1069.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem316, 
                    this.comboBoxItem147, 
                    this.labelItem317, 
                    this.buttonItem1070, 
                    this.buttonItem1071, 
                    this.buttonItem1072, 
                    this.buttonItem1073, 
                    this.buttonItem1074, 
                    this.buttonItem1075});
            this.buttonItem1069.Text = "Running Sum";
            this.labelItem316.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem316.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem316.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem316.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem316.GlobalName = "TimeLabel";
            this.labelItem316.Name = "labelItem316";
            this.labelItem316.PaddingBottom = 1;
            this.labelItem316.PaddingLeft = 10;
            this.labelItem316.PaddingTop = 1;
            this.labelItem316.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem316.Text = "Select Time Dimension";
            this.comboBoxItem147.AutoCollapseOnClick = false;
            this.comboBoxItem147.Caption = "Dimension:";
            this.comboBoxItem147.ComboWidth = 100;
            this.comboBoxItem147.DropDownHeight = 106;
            this.comboBoxItem147.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem147.ItemHeight = 16;
            this.comboBoxItem147.Name = "comboBoxItem147";
            this.labelItem317.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem317.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem317.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem317.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem317.Name = "labelItem317";
            this.labelItem317.PaddingBottom = 1;
            this.labelItem317.PaddingLeft = 10;
            this.labelItem317.PaddingTop = 1;
            this.labelItem317.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem317.Text = "Running Sum";
            this.buttonItem1070.GlobalName = "SumYTD";
            this.buttonItem1070.ImagePaddingHorizontal = 8;
            this.buttonItem1070.Name = "buttonItem1070";
            this.buttonItem1070.Tag = "1";
            this.buttonItem1070.Text = "Year-To-Date";
            this.buttonItem1071.GlobalName = "SumQTD";
            this.buttonItem1071.ImagePaddingHorizontal = 8;
            this.buttonItem1071.Name = "buttonItem1071";
            this.buttonItem1071.Tag = "2";
            this.buttonItem1071.Text = "Quarter-To-Date";
            this.buttonItem1072.GlobalName = "SumMTD";
            this.buttonItem1072.ImagePaddingHorizontal = 8;
            this.buttonItem1072.Name = "buttonItem1072";
            this.buttonItem1072.Tag = "3";
            this.buttonItem1072.Text = "Month-To-Date";
            this.buttonItem1073.BeginGroup = true;
            this.buttonItem1073.GlobalName = "SumDTD";
            this.buttonItem1073.ImagePaddingHorizontal = 8;
            this.buttonItem1073.Name = "buttonItem1073";
            this.buttonItem1073.Tag = "4";
            this.buttonItem1073.Text = "From Beginning Of Day";
            this.buttonItem1073.Visible = false;
            this.buttonItem1074.GlobalName = "SumHTD";
            this.buttonItem1074.ImagePaddingHorizontal = 8;
            this.buttonItem1074.Name = "buttonItem1074";
            this.buttonItem1074.Tag = "5";
            this.buttonItem1074.Text = "This Hour";
            this.buttonItem1074.Visible = false;
            this.buttonItem1075.GlobalName = "SumMNTD";
            this.buttonItem1075.ImagePaddingHorizontal = 8;
            this.buttonItem1075.Name = "buttonItem1075";
            this.buttonItem1075.Tag = "6";
            this.buttonItem1075.Text = "This Minute";
            this.buttonItem1075.Visible = false;
            this.buttonItem1076.GlobalName = "RunningAverage";
            this.buttonItem1076.ImagePaddingHorizontal = 8;
            this.buttonItem1076.Name = "buttonItem1076";
            this.buttonItem1076.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem318, 
                    this.comboBoxItem148, 
                    this.labelItem319, 
                    this.buttonItem1077, 
                    this.buttonItem1078, 
                    this.buttonItem1079, 
                    this.buttonItem1080, 
                    this.buttonItem1081, 
                    this.buttonItem1082});
            this.buttonItem1076.Text = "Running Average";
            this.labelItem318.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem318.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem318.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem318.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem318.GlobalName = "TimeLabel";
            this.labelItem318.Name = "labelItem318";
            this.labelItem318.PaddingBottom = 1;
            this.labelItem318.PaddingLeft = 10;
            this.labelItem318.PaddingTop = 1;
            this.labelItem318.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem318.Text = "Select Time Dimension";
            this.comboBoxItem148.AutoCollapseOnClick = false;
            this.comboBoxItem148.Caption = "Dimension:";
            this.comboBoxItem148.ComboWidth = 100;
            this.comboBoxItem148.DropDownHeight = 106;
            this.comboBoxItem148.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem148.ItemHeight = 16;
            this.comboBoxItem148.Name = "comboBoxItem148";
            this.labelItem319.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem319.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem319.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem319.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem319.Name = "labelItem319";
            this.labelItem319.PaddingBottom = 1;
            this.labelItem319.PaddingLeft = 10;
            this.labelItem319.PaddingTop = 1;
            this.labelItem319.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem319.Text = "Running Average";
            this.buttonItem1077.GlobalName = "AvgYTD";
            this.buttonItem1077.ImagePaddingHorizontal = 8;
            this.buttonItem1077.Name = "buttonItem1077";
            this.buttonItem1077.Tag = "1";
            this.buttonItem1077.Text = "Year-To-Date";
            this.buttonItem1078.GlobalName = "AvgQTD";
            this.buttonItem1078.ImagePaddingHorizontal = 8;
            this.buttonItem1078.Name = "buttonItem1078";
            this.buttonItem1078.Tag = "2";
            this.buttonItem1078.Text = "Quarter-To-Date";
            this.buttonItem1079.GlobalName = "AvgMTD";
            this.buttonItem1079.ImagePaddingHorizontal = 8;
            this.buttonItem1079.Name = "buttonItem1079";
            this.buttonItem1079.Tag = "3";
            this.buttonItem1079.Text = "Month-To-Date";
            this.buttonItem1080.BeginGroup = true;
            this.buttonItem1080.GlobalName = "AvgDTD";
            this.buttonItem1080.ImagePaddingHorizontal = 8;
            this.buttonItem1080.Name = "buttonItem1080";
            this.buttonItem1080.Tag = "4";
            this.buttonItem1080.Text = "From Beginning Of Day";
            this.buttonItem1080.Visible = false;
            this.buttonItem1081.GlobalName = "AvgHTD";
            this.buttonItem1081.ImagePaddingHorizontal = 8;
            this.buttonItem1081.Name = "buttonItem1081";
            this.buttonItem1081.Tag = "5";
            this.buttonItem1081.Text = "This Hour";
            this.buttonItem1081.Visible = false;
            this.buttonItem1082.GlobalName = "AvgMNTD";
            this.buttonItem1082.ImagePaddingHorizontal = 8;
            this.buttonItem1082.Name = "buttonItem1082";
            this.buttonItem1082.Tag = "6";
            this.buttonItem1082.Text = "This Minute";
            this.buttonItem1082.Visible = false;
            this.buttonItem1083.BeginGroup = true;
            this.buttonItem1083.GlobalName = "RollingPeriodsSum";
            this.buttonItem1083.ImagePaddingHorizontal = 8;
            this.buttonItem1083.Name = "buttonItem1083";
            this.buttonItem1083.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem320, 
                    this.comboBoxItem149, 
                    this.labelItem321, 
                    this.buttonItem1084, 
                    this.labelItem322, 
                    this.comboBoxItem150});
            this.buttonItem1083.Text = "Rolling Sum";
            this.labelItem320.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem320.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem320.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem320.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem320.GlobalName = "TimeLabel";
            this.labelItem320.Name = "labelItem320";
            this.labelItem320.PaddingBottom = 1;
            this.labelItem320.PaddingLeft = 10;
            this.labelItem320.PaddingTop = 1;
            this.labelItem320.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem320.Text = "Select Time Dimension";
            this.comboBoxItem149.AutoCollapseOnClick = false;
            this.comboBoxItem149.Caption = "Dimension:";
            this.comboBoxItem149.ComboWidth = 100;
            this.comboBoxItem149.DropDownHeight = 106;
            this.comboBoxItem149.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem149.ItemHeight = 16;
            this.comboBoxItem149.Name = "comboBoxItem149";
            this.labelItem321.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem321.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem321.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem321.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem321.Name = "labelItem321";
            this.labelItem321.PaddingBottom = 1;
            this.labelItem321.PaddingLeft = 10;
            this.labelItem321.PaddingTop = 1;
            this.labelItem321.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem321.Text = "Rolling Sum";
            this.buttonItem1084.GlobalName = "SumRP";
            this.buttonItem1084.ImagePaddingHorizontal = 8;
            this.buttonItem1084.Name = "buttonItem1084";
            this.buttonItem1084.Text = "Over Previous Periods";
            this.labelItem322.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem322.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem322.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem322.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem322.Name = "labelItem322";
            this.labelItem322.PaddingBottom = 1;
            this.labelItem322.PaddingLeft = 10;
            this.labelItem322.PaddingTop = 1;
            this.labelItem322.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem322.Text = "Periods";
            this.comboBoxItem150.AutoCollapseOnClick = false;
            this.comboBoxItem150.Caption = "Count Periods:";
            this.comboBoxItem150.ComboWidth = 60;
            this.comboBoxItem150.DropDownHeight = 106;
            this.comboBoxItem150.GlobalName = "RollingSumNumberOfPeriods";
            this.comboBoxItem150.ItemHeight = 16;
            this.comboBoxItem150.Name = "comboBoxItem150";
            this.buttonItem1085.GlobalName = "RollingPeriodsAverage";
            this.buttonItem1085.ImagePaddingHorizontal = 8;
            this.buttonItem1085.Name = "buttonItem1085";
            this.buttonItem1085.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem323, 
                    this.comboBoxItem151, 
                    this.labelItem324, 
                    this.buttonItem1086, 
                    this.labelItem325, 
                    this.comboBoxItem152});
            this.buttonItem1085.Text = "Rolling Average";
            this.labelItem323.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem323.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem323.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem323.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem323.GlobalName = "TimeLabel";
            this.labelItem323.Name = "labelItem323";
            this.labelItem323.PaddingBottom = 1;
            this.labelItem323.PaddingLeft = 10;
            this.labelItem323.PaddingTop = 1;
            this.labelItem323.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem323.Text = "Select Time Dimension";
            this.comboBoxItem151.AutoCollapseOnClick = false;
            this.comboBoxItem151.Caption = "Dimension:";
            this.comboBoxItem151.ComboWidth = 100;
            this.comboBoxItem151.DropDownHeight = 106;
            this.comboBoxItem151.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem151.ItemHeight = 16;
            this.comboBoxItem151.Name = "comboBoxItem151";
            this.labelItem324.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem324.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem324.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem324.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem324.Name = "labelItem324";
            this.labelItem324.PaddingBottom = 1;
            this.labelItem324.PaddingLeft = 10;
            this.labelItem324.PaddingTop = 1;
            this.labelItem324.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem324.Text = "Rolling Average";
            this.buttonItem1086.GlobalName = "AvgRP";
            this.buttonItem1086.ImagePaddingHorizontal = 8;
            this.buttonItem1086.Name = "buttonItem1086";
            this.buttonItem1086.Text = "Over Previous Periods";
            this.labelItem325.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem325.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem325.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem325.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem325.Name = "labelItem325";
            this.labelItem325.PaddingBottom = 1;
            this.labelItem325.PaddingLeft = 10;
            this.labelItem325.PaddingTop = 1;
            this.labelItem325.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem325.Text = "Periods";
            this.comboBoxItem152.AutoCollapseOnClick = false;
            this.comboBoxItem152.Caption = "Count Periods:";
            this.comboBoxItem152.ComboWidth = 60;
            this.comboBoxItem152.DropDownHeight = 106;
            this.comboBoxItem152.GlobalName = "RollingAvgNumberOfPeriods";
            this.comboBoxItem152.ItemHeight = 16;
            this.comboBoxItem152.Name = "comboBoxItem152";
            this.labelItem64.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem64.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem64.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem64.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem64.GlobalName = "TimeLabel";
            this.labelItem64.Name = "labelItem64";
            this.labelItem64.PaddingBottom = 1;
            this.labelItem64.PaddingLeft = 10;
            this.labelItem64.PaddingTop = 1;
            this.labelItem64.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem64.Text = "Select Time Dimension";
            this.comboBoxItem27.DropDownHeight = 106;
            this.comboBoxItem27.Name = "comboBoxItem27";
            this.labelItem70.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem70.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem70.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem70.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem70.Name = "labelItem70";
            this.labelItem70.PaddingBottom = 1;
            this.labelItem70.PaddingLeft = 10;
            this.labelItem70.PaddingTop = 1;
            this.labelItem70.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem70.Text = "Previous Period";
            this.buttonItem606.GlobalName = "PreviousPeriod";
            this.buttonItem606.ImagePaddingHorizontal = 8;
            this.buttonItem606.Name = "buttonItem606";
            this.buttonItem606.Text = "Previous Period";
            this.labelItem31.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem31.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem31.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem31.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem31.Name = "labelItem31";
            this.labelItem31.PaddingBottom = 1;
            this.labelItem31.PaddingLeft = 10;
            this.labelItem31.PaddingTop = 1;
            this.labelItem31.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem31.Text = "Parallel Period";
            this.buttonItem521.GlobalName = "ParallelY";
            this.buttonItem521.ImagePaddingHorizontal = 8;
            this.buttonItem521.Name = "buttonItem521";
            this.buttonItem521.Text = "Prior Year";
            this.buttonItem527.GlobalName = "ParallelQ";
            this.buttonItem527.ImagePaddingHorizontal = 8;
            this.buttonItem527.Name = "buttonItem527";
            this.buttonItem527.Text = "Prior Quarter";
            this.buttonItem528.GlobalName = "ParallelM";
            this.buttonItem528.ImagePaddingHorizontal = 8;
            this.buttonItem528.Name = "buttonItem528";
            this.buttonItem528.Text = "Prior Month";
            this.buttonItem529.BeginGroup = true;
            this.buttonItem529.GlobalName = "ParallelD";
            this.buttonItem529.ImagePaddingHorizontal = 8;
            this.buttonItem529.Name = "buttonItem529";
            this.buttonItem529.Text = "Prior Day";
            this.buttonItem530.GlobalName = "ParallelH";
            this.buttonItem530.ImagePaddingHorizontal = 8;
            this.buttonItem530.Name = "buttonItem530";
            this.buttonItem530.Text = "Previous Hour";
            this.buttonItem531.GlobalName = "ParallelMNT";
            this.buttonItem531.ImagePaddingHorizontal = 8;
            this.buttonItem531.Name = "buttonItem531";
            this.buttonItem531.Text = "Previous Minute";
            this.labelItem32.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem32.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem32.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem32.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem32.Name = "labelItem32";
            this.labelItem32.PaddingBottom = 1;
            this.labelItem32.PaddingLeft = 10;
            this.labelItem32.PaddingTop = 1;
            this.labelItem32.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem32.Text = "Periods";
            this.comboBoxItem2.DropDownHeight = 106;
            this.comboBoxItem2.Name = "comboBoxItem2";
            this.labelItem33.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem33.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem33.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem33.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem33.Name = "labelItem33";
            this.labelItem33.PaddingBottom = 1;
            this.labelItem33.PaddingLeft = 10;
            this.labelItem33.PaddingTop = 1;
            this.labelItem33.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem33.Text = "Count Active Periods";
            this.buttonItem556.GlobalName = "CountChildren";
            this.buttonItem556.ImagePaddingHorizontal = 8;
            this.buttonItem556.Name = "buttonItem556";
            this.buttonItem556.Text = "Active Children";
            this.CountY.BeginGroup = true;
            this.CountY.GlobalName = "CountY";
            this.CountY.ImagePaddingHorizontal = 8;
            this.CountY.Name = "CountY";
            this.CountY.Text = "Active Years";
            this.CountQ.GlobalName = "CountQ";
            this.CountQ.ImagePaddingHorizontal = 8;
            this.CountQ.Name = "CountQ";
            this.CountQ.Text = "Active Quarters";
            this.CountM.GlobalName = "CountM";
            this.CountM.ImagePaddingHorizontal = 8;
            this.CountM.Name = "CountM";
            this.CountM.Text = "Active Months";
            this.CountD.BeginGroup = true;
            this.CountD.GlobalName = "CountD";
            this.CountD.ImagePaddingHorizontal = 8;
            this.CountD.Name = "CountD";
            this.CountD.Text = "Active Days";
            this.CountH.GlobalName = "CountH";
            this.CountH.ImagePaddingHorizontal = 8;
            this.CountH.Name = "CountH";
            this.CountH.Text = "Active Hours";
            this.CountS.GlobalName = "CountS";
            this.CountS.ImagePaddingHorizontal = 8;
            this.CountS.Name = "CountS";
            this.CountS.Text = "Active Seconds";
            this.comboBoxItem9.DropDownHeight = 106;
            this.comboBoxItem9.Name = "comboBoxItem9";
            this.comboBoxItem8.DropDownHeight = 106;
            this.comboBoxItem8.Name = "comboBoxItem8";
            this.buttonItem519.BeginGroup = true;
            this.buttonItem519.GlobalName = "SumOverNoSetsAvailable";
            this.buttonItem519.ImagePaddingHorizontal = 8;
            this.buttonItem519.Name = "buttonItem519";
            this.buttonItem519.Text = "No Sets Available";
            this.buttonItem519.Visible = false;
            this.comboBoxItem5.DropDownHeight = 106;
            this.comboBoxItem5.Name = "comboBoxItem5";
            this.buttonItem323.BeginGroup = true;
            this.buttonItem323.GlobalName = "AvgOverNoSetsAvailable";
            this.buttonItem323.ImagePaddingHorizontal = 8;
            this.buttonItem323.Name = "buttonItem323";
            this.buttonItem323.Text = "No Sets Available";
            this.comboBoxItem6.DropDownHeight = 106;
            this.comboBoxItem6.Name = "comboBoxItem6";
            this.buttonItem416.BeginGroup = true;
            this.buttonItem416.GlobalName = "MinOverNoSetsAvailable";
            this.buttonItem416.ImagePaddingHorizontal = 8;
            this.buttonItem416.Name = "buttonItem416";
            this.buttonItem416.Text = "No Sets Available";
            this.comboBoxItem7.DropDownHeight = 106;
            this.comboBoxItem7.Name = "comboBoxItem7";
            this.buttonItem426.BeginGroup = true;
            this.buttonItem426.GlobalName = "MaxOverNoSetsAvailable";
            this.buttonItem426.ImagePaddingHorizontal = 8;
            this.buttonItem426.Name = "buttonItem426";
            this.buttonItem426.Text = "No Sets Available";
            this.labelItem239.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
            this.labelItem239.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem239.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem239.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem239.Name = "labelItem239";
            this.labelItem239.PaddingBottom = 1;
            this.labelItem239.PaddingLeft = 10;
            this.labelItem239.PaddingTop = 1;
            this.labelItem239.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem239.Text = "Time";
            this.buttonItem889.GlobalName = "Growth";
            this.buttonItem889.ImagePaddingHorizontal = 8;
            this.buttonItem889.Name = "buttonItem889";
            this.buttonItem889.SubItems.AddRange(
                new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem240, 
                    this.comboBoxItem97, 
                    this.labelItem241, 
                    this.buttonItem890, 
                    this.labelItem242, 
                    this.buttonItem891, 
                    this.buttonItem892, 
                    this.buttonItem893, 
                    this.buttonItem894, 
                    this.buttonItem895, 
                    this.buttonItem896, 
                    this.labelItem243, 
                    this.comboBoxItem98});
            this.buttonItem889.Text = "&Growth";
            this.labelItem240.BackColor = System.Drawing.Color.FromArgb(
                221, 
                231, 
                238);
            this.labelItem240.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem240.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem240.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
            this.labelItem240.GlobalName = "TimeLabel";
            this.labelItem240.Name = "labelItem240";
            this.labelItem240.PaddingBottom = 1;
            this.labelItem240.PaddingLeft = 10;
            this.labelItem240.PaddingTop = 1;
            this.labelItem240.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
            this.labelItem240.Text = "Select Time Dimension";
            this.comboBoxItem97.AutoCollapseOnClick = false;
            this.comboBoxItem97.Caption = "Dimension:";
            this.comboBoxItem97.ComboWidth = 100;
            this.comboBoxItem97.DropDownHeight = 106;
            this.comboBoxItem97.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem97.ItemHeight = 16;
            this.comboBoxItem97.Name = "comboBoxItem97";
        }
    }
}
