using Prism.Runtime.AES.Windows;

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    public partial class AuthorWindow : AppWindowBase, IStatusBarHost
    {
        private void InitializeComponentPart12()
        {
            buttonItem680.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem95,
            comboBoxItem45,
            labelItem96,
            buttonItem681,
            buttonItem682,
            buttonItem683,
            buttonItem684,
            buttonItem685,
            buttonItem686});
            buttonItem680.Text = "Running Average";
            labelItem95.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem95.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem95.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem95.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem95.GlobalName = "TimeLabel";
            labelItem95.Name = "labelItem95";
            labelItem95.PaddingBottom = 1;
            labelItem95.PaddingLeft = 10;
            labelItem95.PaddingTop = 1;
            labelItem95.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem95.Text = "Select Time Dimension";
            comboBoxItem45.AutoCollapseOnClick = false;
            comboBoxItem45.Caption = "Dimension:";
            comboBoxItem45.ComboWidth = 100;
            comboBoxItem45.DropDownHeight = 106;
            comboBoxItem45.GlobalName = "TimeDimensionsCombo";
            comboBoxItem45.ItemHeight = 16;
            comboBoxItem45.Name = "comboBoxItem45";
            labelItem96.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem96.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem96.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem96.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem96.Name = "labelItem96";
            labelItem96.PaddingBottom = 1;
            labelItem96.PaddingLeft = 10;
            labelItem96.PaddingTop = 1;
            labelItem96.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem96.Text = "Running Average";
            buttonItem681.GlobalName = "AvgYTD";
            buttonItem681.ImagePaddingHorizontal = 8;
            buttonItem681.Name = "buttonItem681";
            buttonItem681.Text = "Year-To-Date";
            buttonItem682.GlobalName = "AvgQTD";
            buttonItem682.ImagePaddingHorizontal = 8;
            buttonItem682.Name = "buttonItem682";
            buttonItem682.Text = "Quarter-To-Date";
            buttonItem683.GlobalName = "AvgMTD";
            buttonItem683.ImagePaddingHorizontal = 8;
            buttonItem683.Name = "buttonItem683";
            buttonItem683.Text = "Month-To-Date";
            buttonItem684.BeginGroup = true;
            buttonItem684.GlobalName = "AvgDTD";
            buttonItem684.ImagePaddingHorizontal = 8;
            buttonItem684.Name = "buttonItem684";
            buttonItem684.Text = "From Beginning Of Day";
            buttonItem684.Visible = false;
            buttonItem685.GlobalName = "AvgHTD";
            buttonItem685.ImagePaddingHorizontal = 8;
            buttonItem685.Name = "buttonItem685";
            buttonItem685.Text = "This Hour";
            buttonItem685.Visible = false;
            buttonItem686.GlobalName = "AvgMNTD";
            buttonItem686.ImagePaddingHorizontal = 8;
            buttonItem686.Name = "buttonItem686";
            buttonItem686.Text = "This Minute";
            buttonItem686.Visible = false;
            buttonItem687.BeginGroup = true;
            buttonItem687.GlobalName = "RollingPeriodsSum";
            buttonItem687.ImagePaddingHorizontal = 8;
            buttonItem687.Name = "buttonItem687";
            buttonItem687.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem97,
            comboBoxItem46,
            labelItem98,
            buttonItem688,
            labelItem99,
            comboBoxItem47});
            buttonItem687.Text = "Rolling Sum";
            labelItem97.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem97.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem97.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem97.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem97.GlobalName = "TimeLabel";
            labelItem97.Name = "labelItem97";
            labelItem97.PaddingBottom = 1;
            labelItem97.PaddingLeft = 10;
            labelItem97.PaddingTop = 1;
            labelItem97.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem97.Text = "Select Time Dimension";
            comboBoxItem46.AutoCollapseOnClick = false;
            comboBoxItem46.Caption = "Dimension:";
            comboBoxItem46.ComboWidth = 100;
            comboBoxItem46.DropDownHeight = 106;
            comboBoxItem46.GlobalName = "TimeDimensionsCombo";
            comboBoxItem46.ItemHeight = 16;
            comboBoxItem46.Name = "comboBoxItem46";
            labelItem98.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem98.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem98.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem98.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem98.Name = "labelItem98";
            labelItem98.PaddingBottom = 1;
            labelItem98.PaddingLeft = 10;
            labelItem98.PaddingTop = 1;
            labelItem98.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem98.Text = "Rolling Sum";
            buttonItem688.GlobalName = "SumRP";
            buttonItem688.ImagePaddingHorizontal = 8;
            buttonItem688.Name = "buttonItem688";
            buttonItem688.Text = "Over Previous Periods";
            labelItem99.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem99.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem99.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem99.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem99.Name = "labelItem99";
            labelItem99.PaddingBottom = 1;
            labelItem99.PaddingLeft = 10;
            labelItem99.PaddingTop = 1;
            labelItem99.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem99.Text = "Periods";
            comboBoxItem47.AutoCollapseOnClick = false;
            comboBoxItem47.Caption = "Count Periods:";
            comboBoxItem47.ComboWidth = 60;
            comboBoxItem47.DropDownHeight = 106;
            comboBoxItem47.GlobalName = "RollingSumNumberOfPeriods";
            comboBoxItem47.ItemHeight = 16;
            comboBoxItem47.Name = "comboBoxItem47";
            buttonItem689.GlobalName = "RollingPeriodsAverage";
            buttonItem689.ImagePaddingHorizontal = 8;
            buttonItem689.Name = "buttonItem689";
            buttonItem689.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem100,
            comboBoxItem48,
            labelItem101,
            buttonItem690,
            labelItem102,
            comboBoxItem49});
            buttonItem689.Text = "Rolling Average";
            labelItem100.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem100.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem100.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem100.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem100.GlobalName = "TimeLabel";
            labelItem100.Name = "labelItem100";
            labelItem100.PaddingBottom = 1;
            labelItem100.PaddingLeft = 10;
            labelItem100.PaddingTop = 1;
            labelItem100.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem100.Text = "Select Time Dimension";
            comboBoxItem48.AutoCollapseOnClick = false;
            comboBoxItem48.Caption = "Dimension:";
            comboBoxItem48.ComboWidth = 100;
            comboBoxItem48.DropDownHeight = 106;
            comboBoxItem48.GlobalName = "TimeDimensionsCombo";
            comboBoxItem48.ItemHeight = 16;
            comboBoxItem48.Name = "comboBoxItem48";
            labelItem101.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem101.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem101.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem101.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem101.Name = "labelItem101";
            labelItem101.PaddingBottom = 1;
            labelItem101.PaddingLeft = 10;
            labelItem101.PaddingTop = 1;
            labelItem101.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem101.Text = "Rolling Average";
            buttonItem690.GlobalName = "AvgRP";
            buttonItem690.ImagePaddingHorizontal = 8;
            buttonItem690.Name = "buttonItem690";
            buttonItem690.Text = "Over Previous Periods";
            labelItem102.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem102.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem102.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem102.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem102.Name = "labelItem102";
            labelItem102.PaddingBottom = 1;
            labelItem102.PaddingLeft = 10;
            labelItem102.PaddingTop = 1;
            labelItem102.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem102.Text = "Periods";
            comboBoxItem49.AutoCollapseOnClick = false;
            comboBoxItem49.Caption = "Count Periods:";
            comboBoxItem49.ComboWidth = 60;
            comboBoxItem49.DropDownHeight = 106;
            comboBoxItem49.GlobalName = "RollingAvgNumberOfPeriods";
            comboBoxItem49.ItemHeight = 16;
            comboBoxItem49.Name = "comboBoxItem49";
            buttonItem691.GlobalName = "SumOver";
            buttonItem691.ImagePaddingHorizontal = 8;
            buttonItem691.Name = "buttonItem691";
            buttonItem691.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            comboBoxItem50,
            buttonItem692});
            buttonItem691.Text = "(Hidden) Sum Over";
            buttonItem691.Visible = false;
            comboBoxItem50.Caption = "Dimension:";
            comboBoxItem50.ComboWidth = 125;
            comboBoxItem50.DropDownHeight = 106;
            comboBoxItem50.GlobalName = "SumOverDimensionsCombo";
            comboBoxItem50.ItemHeight = 16;
            comboBoxItem50.Name = "comboBoxItem50";
            comboBoxItem50.Visible = false;
            buttonItem692.BeginGroup = true;
            buttonItem692.GlobalName = "SumOverNoSetsAvailable";
            buttonItem692.ImagePaddingHorizontal = 8;
            buttonItem692.Name = "buttonItem692";
            buttonItem692.Text = "No Sets Available";
            buttonItem693.GlobalName = "AverageOver";
            buttonItem693.ImagePaddingHorizontal = 8;
            buttonItem693.Name = "buttonItem693";
            buttonItem693.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            comboBoxItem51,
            buttonItem694});
            buttonItem693.Text = "(Hidden) Average Over";
            buttonItem693.Visible = false;
            comboBoxItem51.Caption = "Dimension:";
            comboBoxItem51.ComboWidth = 125;
            comboBoxItem51.DropDownHeight = 106;
            comboBoxItem51.GlobalName = "AvgOverDimensionsCombo";
            comboBoxItem51.ItemHeight = 16;
            comboBoxItem51.Name = "comboBoxItem51";
            buttonItem694.BeginGroup = true;
            buttonItem694.GlobalName = "AvgOverNoSetsAvailable";
            buttonItem694.ImagePaddingHorizontal = 8;
            buttonItem694.Name = "buttonItem694";
            buttonItem694.Text = "No Sets Available";
            buttonItem695.GlobalName = "MinOver";
            buttonItem695.ImagePaddingHorizontal = 8;
            buttonItem695.Name = "buttonItem695";
            buttonItem695.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            comboBoxItem52,
            buttonItem696});
            buttonItem695.Text = "(Hidden) Min Over";
            buttonItem695.Visible = false;
            comboBoxItem52.Caption = "Dimension:";
            comboBoxItem52.ComboWidth = 125;
            comboBoxItem52.DropDownHeight = 106;
            comboBoxItem52.GlobalName = "MinDimensionsCombo";
            comboBoxItem52.ItemHeight = 16;
            comboBoxItem52.Name = "comboBoxItem52";
            buttonItem696.BeginGroup = true;
            buttonItem696.GlobalName = "MinOverNoSetsAvailable";
            buttonItem696.ImagePaddingHorizontal = 8;
            buttonItem696.Name = "buttonItem696";
            buttonItem696.Text = "No Sets Available";
            buttonItem697.GlobalName = "MaxOver";
            buttonItem697.ImagePaddingHorizontal = 8;
            buttonItem697.Name = "buttonItem697";
            buttonItem697.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            comboBoxItem53,
            buttonItem698});
            buttonItem697.Text = "(Hidden) Max Over";
            buttonItem697.Visible = false;
            comboBoxItem53.Caption = "Dimension:";
            comboBoxItem53.ComboWidth = 125;
            comboBoxItem53.DropDownHeight = 106;
            comboBoxItem53.GlobalName = "MaxOverNoSetsAvailable";
            comboBoxItem53.ItemHeight = 16;
            comboBoxItem53.Name = "comboBoxItem53";
            buttonItem698.BeginGroup = true;
            buttonItem698.GlobalName = "MaxOverNoSetsAvailable";
            buttonItem698.ImagePaddingHorizontal = 8;
            buttonItem698.Name = "buttonItem698";
            buttonItem698.Text = "No Sets Available";
            labelItem148.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem148.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem148.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem148.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem148.Name = "labelItem148";
            labelItem148.PaddingBottom = 1;
            labelItem148.PaddingLeft = 10;
            labelItem148.PaddingTop = 1;
            labelItem148.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem148.Text = "Member";
            buttonItem115.ImagePaddingHorizontal = 8;
            buttonItem115.Name = "buttonItem115";
            buttonItem115.Text = "&Rename...";
            buttonItem112.ImagePaddingHorizontal = 8;
            buttonItem112.Name = "buttonItem112";
            buttonItem112.Text = "Set As Default &Scope";
            labelItem150.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem150.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem150.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem150.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem150.Name = "labelItem150";
            labelItem150.PaddingBottom = 1;
            labelItem150.PaddingLeft = 10;
            labelItem150.PaddingTop = 1;
            labelItem150.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem150.Text = "Multi Level Member";
            buttonItem363.ImagePaddingHorizontal = 8;
            buttonItem363.Name = "buttonItem363";
            buttonItem363.Text = "&Rename...";
            buttonItem204.ImagePaddingHorizontal = 8;
            buttonItem204.Name = "buttonItem204";
            buttonItem204.Text = "Set As Default &Scope";
            buttonItem205.BeginGroup = true;
            buttonItem205.ImagePaddingHorizontal = 8;
            buttonItem205.Name = "buttonItem205";
            buttonItem205.Text = "Select All &Children";
            labelItem149.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem149.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem149.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem149.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem149.Name = "labelItem149";
            labelItem149.PaddingBottom = 1;
            labelItem149.PaddingLeft = 10;
            labelItem149.PaddingTop = 1;
            labelItem149.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem149.Text = "Muliple Members";
            buttonItem364.ImagePaddingHorizontal = 8;
            buttonItem364.Name = "buttonItem364";
            buttonItem364.Text = "New Group...";
            buttonItem212.ImagePaddingHorizontal = 8;
            buttonItem212.Name = "buttonItem212";
            buttonItem212.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            buttonItem214,
            buttonItem215,
            buttonItem245,
            buttonItem283});
            buttonItem212.Text = "New Aggregation";
            buttonItem214.ImagePaddingHorizontal = 8;
            buttonItem214.Name = "buttonItem214";
            buttonItem214.Text = "Sum";
            buttonItem215.ImagePaddingHorizontal = 8;
            buttonItem215.Name = "buttonItem215";
            buttonItem215.Text = "Average";
            buttonItem245.ImagePaddingHorizontal = 8;
            buttonItem245.Name = "buttonItem245";
            buttonItem245.Text = "Min";
            buttonItem283.ImagePaddingHorizontal = 8;
            buttonItem283.Name = "buttonItem283";
            buttonItem283.Text = "Max";
            labelItem161.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem161.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem161.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem161.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem161.Name = "labelItem161";
            labelItem161.PaddingBottom = 1;
            labelItem161.PaddingLeft = 10;
            labelItem161.PaddingTop = 1;
            labelItem161.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem161.Text = "Measure";
            buttonItem368.ImagePaddingHorizontal = 8;
            buttonItem368.Name = "buttonItem368";
            buttonItem368.Text = "&Rename...";
            buttonItem370.ImagePaddingHorizontal = 8;
            buttonItem370.Name = "buttonItem370";
            buttonItem370.Text = "Set As &Default Measure";
            labelItem162.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem162.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem162.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem162.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem162.Name = "labelItem162";
            labelItem162.PaddingBottom = 1;
            labelItem162.PaddingLeft = 10;
            labelItem162.PaddingTop = 1;
            labelItem162.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem162.Text = "Quick Formulas";
            QuickFunctionsGlobal.GlobalName = "QuickFunctionsGlobal";
            QuickFunctionsGlobal.ImagePaddingHorizontal = 8;
            QuickFunctionsGlobal.Name = "QuickFunctionsGlobal";
            QuickFunctionsGlobal.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem163,
            buttonItem385,
            buttonItem708,
            buttonItem716,
            buttonItem729,
            buttonItem795,
            buttonItem812,
            buttonItem820,
            buttonItem827,
            buttonItem834,
            buttonItem836,
            labelItem197,
            buttonItem838,
            buttonItem840,
            buttonItem842,
            buttonItem844});
            QuickFunctionsGlobal.Text = "&New <b>Quick Formula</b>";
            labelItem163.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem163.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem163.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem163.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem163.Name = "labelItem163";
            labelItem163.PaddingBottom = 1;
            labelItem163.PaddingLeft = 10;
            labelItem163.PaddingTop = 1;
            labelItem163.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem163.Text = "Time Formulas";
            buttonItem385.GlobalName = "Growth";
            buttonItem385.ImagePaddingHorizontal = 8;
            buttonItem385.Name = "buttonItem385";
            buttonItem385.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem164,
            comboBoxItem55,
            labelItem165,
            buttonItem397,
            labelItem166,
            buttonItem417,
            buttonItem418,
            buttonItem419,
            buttonItem705,
            buttonItem706,
            buttonItem707,
            labelItem167,
            comboBoxItem56});
            buttonItem385.Text = "&Growth";
            labelItem164.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem164.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem164.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem164.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem164.GlobalName = "TimeLabel";
            labelItem164.Name = "labelItem164";
            labelItem164.PaddingBottom = 1;
            labelItem164.PaddingLeft = 10;
            labelItem164.PaddingTop = 1;
            labelItem164.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem164.Text = "Select Time Dimension";
            comboBoxItem55.AutoCollapseOnClick = false;
            comboBoxItem55.Caption = "Dimension:";
            comboBoxItem55.ComboWidth = 100;
            comboBoxItem55.DropDownHeight = 106;
            comboBoxItem55.GlobalName = "TimeDimensionsCombo";
            comboBoxItem55.ItemHeight = 16;
            comboBoxItem55.Name = "comboBoxItem55";
            labelItem165.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem165.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem165.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem165.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem165.Name = "labelItem165";
            labelItem165.PaddingBottom = 1;
            labelItem165.PaddingLeft = 10;
            labelItem165.PaddingTop = 1;
            labelItem165.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem165.Text = "Growth";
            buttonItem397.GlobalName = "GrowthPrevPeriod";
            buttonItem397.ImagePaddingHorizontal = 8;
            buttonItem397.Name = "buttonItem397";
            buttonItem397.Text = "Over Previous Period";
            labelItem166.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem166.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem166.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem166.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem166.Name = "labelItem166";
            labelItem166.PaddingBottom = 1;
            labelItem166.PaddingLeft = 10;
            labelItem166.PaddingTop = 1;
            labelItem166.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem166.Text = "Growth Over Same Period";
            buttonItem417.GlobalName = "GrowthParallelY";
            buttonItem417.ImagePaddingHorizontal = 8;
            buttonItem417.Name = "buttonItem417";
            buttonItem417.Text = "Prior Year";
            buttonItem418.GlobalName = "GrowthParallelQ";
            buttonItem418.ImagePaddingHorizontal = 8;
            buttonItem418.Name = "buttonItem418";
            buttonItem418.Text = "Prior Quarter";
            buttonItem419.GlobalName = "GrowthParallelM";
            buttonItem419.ImagePaddingHorizontal = 8;
            buttonItem419.Name = "buttonItem419";
            buttonItem419.Text = "Prior Month";
            buttonItem705.BeginGroup = true;
            buttonItem705.GlobalName = "GrowthParallelD";
            buttonItem705.ImagePaddingHorizontal = 8;
            buttonItem705.Name = "buttonItem705";
            buttonItem705.Text = "Prior Day";
            buttonItem706.GlobalName = "GrowthParallelH";
            buttonItem706.ImagePaddingHorizontal = 8;
            buttonItem706.Name = "buttonItem706";
            buttonItem706.Text = "Previous Hour";
            buttonItem707.GlobalName = "GrowthParallelMNT";
            buttonItem707.ImagePaddingHorizontal = 8;
            buttonItem707.Name = "buttonItem707";
            buttonItem707.Text = "Previous Minute";
            labelItem167.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem167.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem167.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem167.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem167.Name = "labelItem167";
            labelItem167.PaddingBottom = 1;
            labelItem167.PaddingLeft = 10;
            labelItem167.PaddingTop = 1;
            labelItem167.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem167.Text = "Periods";
            comboBoxItem56.Caption = "Count Back Periods:";
            comboBoxItem56.ComboWidth = 60;
            comboBoxItem56.DropDownHeight = 106;
            comboBoxItem56.GlobalName = "GrowthNumberOfPeriods";
            comboBoxItem56.ItemHeight = 16;
            comboBoxItem56.Name = "comboBoxItem56";
            buttonItem708.GlobalName = "GrowthRate";
            buttonItem708.ImagePaddingHorizontal = 8;
            buttonItem708.Name = "buttonItem708";
            buttonItem708.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem168,
            comboBoxItem57,
            labelItem169,
            buttonItem709,
            labelItem171,
            buttonItem710,
            buttonItem711,
            buttonItem712,
            buttonItem713,
            buttonItem714,
            buttonItem715,
            labelItem173,
            comboBoxItem58});
            buttonItem708.Text = "Growth Rate";
            labelItem168.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem168.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem168.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem168.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem168.GlobalName = "TimeLabel";
            labelItem168.Name = "labelItem168";
            labelItem168.PaddingBottom = 1;
            labelItem168.PaddingLeft = 10;
            labelItem168.PaddingTop = 1;
            labelItem168.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem168.Text = "Select Time Dimension";
            comboBoxItem57.AutoCollapseOnClick = false;
            comboBoxItem57.Caption = "Dimension:";
            comboBoxItem57.ComboWidth = 100;
            comboBoxItem57.DropDownHeight = 106;
            comboBoxItem57.GlobalName = "TimeDimensionsCombo";
            comboBoxItem57.ItemHeight = 16;
            comboBoxItem57.Name = "comboBoxItem57";
            labelItem169.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem169.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem169.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem169.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem169.Name = "labelItem169";
            labelItem169.PaddingBottom = 1;
            labelItem169.PaddingLeft = 10;
            labelItem169.PaddingTop = 1;
            labelItem169.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem169.Text = "Growth Rate";
            buttonItem709.GlobalName = "GrowthRatePrevPeriod";
            buttonItem709.ImagePaddingHorizontal = 8;
            buttonItem709.Name = "buttonItem709";
            buttonItem709.Text = "Over Previous Period";
            labelItem171.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem171.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem171.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem171.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem171.Name = "labelItem171";
            labelItem171.PaddingBottom = 1;
            labelItem171.PaddingLeft = 10;
            labelItem171.PaddingTop = 1;
            labelItem171.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem171.Text = "Growth Over Same Period";
            buttonItem710.GlobalName = "GrowthRateParallelY";
            buttonItem710.ImagePaddingHorizontal = 8;
            buttonItem710.Name = "buttonItem710";
            buttonItem710.Text = "Prior Year";
            buttonItem711.GlobalName = "GrowthRateParallelQ";
            buttonItem711.ImagePaddingHorizontal = 8;
            buttonItem711.Name = "buttonItem711";
            buttonItem711.Text = "Prior Quarter";
            buttonItem712.GlobalName = "GrowthRateParallelM";
            buttonItem712.ImagePaddingHorizontal = 8;
            buttonItem712.Name = "buttonItem712";
            buttonItem712.Text = "Prior Month";
            buttonItem713.BeginGroup = true;
            buttonItem713.GlobalName = "GrowthRateParallelD";
            buttonItem713.ImagePaddingHorizontal = 8;
            buttonItem713.Name = "buttonItem713";
            buttonItem713.Text = "Prior Day";
            buttonItem714.GlobalName = "GrowthRateParallelH";
            buttonItem714.ImagePaddingHorizontal = 8;
            buttonItem714.Name = "buttonItem714";
            buttonItem714.Text = "Previous Hour";
            buttonItem715.GlobalName = "GrowthRateParallelMNT";
            buttonItem715.ImagePaddingHorizontal = 8;
            buttonItem715.Name = "buttonItem715";
            buttonItem715.Text = "Previous Minute";
            labelItem173.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem173.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem173.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem173.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem173.Name = "labelItem173";
            labelItem173.PaddingBottom = 1;
            labelItem173.PaddingLeft = 10;
            labelItem173.PaddingTop = 1;
            labelItem173.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem173.Text = "Periods";
            comboBoxItem58.Caption = "Count Back Periods:";
            comboBoxItem58.ComboWidth = 60;
            comboBoxItem58.DropDownHeight = 106;
            comboBoxItem58.GlobalName = "GrowthRateNumberOfPeriods";
            comboBoxItem58.ItemHeight = 16;
            comboBoxItem58.Name = "comboBoxItem58";
            buttonItem716.BeginGroup = true;
            buttonItem716.GlobalName = "Difference";
            buttonItem716.ImagePaddingHorizontal = 8;
            buttonItem716.Name = "buttonItem716";
            buttonItem716.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem175,
            comboBoxItem59,
            labelItem176,
            buttonItem717,
            labelItem177,
            buttonItem718,
            buttonItem719,
            buttonItem720,
            buttonItem721,
            buttonItem722,
            buttonItem726,
            labelItem178,
            comboBoxItem60});
            buttonItem716.Text = "Difference";
            labelItem175.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem175.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem175.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem175.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem175.GlobalName = "TimeLabel";
            labelItem175.Name = "labelItem175";
            labelItem175.PaddingBottom = 1;
            labelItem175.PaddingLeft = 10;
            labelItem175.PaddingTop = 1;
            labelItem175.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem175.Text = "Select Time Dimension";
            comboBoxItem59.AutoCollapseOnClick = false;
            comboBoxItem59.Caption = "Dimension:";
            comboBoxItem59.ComboWidth = 100;
            comboBoxItem59.DropDownHeight = 106;
            comboBoxItem59.GlobalName = "TimeDimensionsCombo";
            comboBoxItem59.ItemHeight = 16;
            comboBoxItem59.Name = "comboBoxItem59";
            labelItem176.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem176.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem176.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem176.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem176.Name = "labelItem176";
            labelItem176.PaddingBottom = 1;
            labelItem176.PaddingLeft = 10;
            labelItem176.PaddingTop = 1;
            labelItem176.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem176.Text = "Difference";
            buttonItem717.GlobalName = "DiffPrior";
            buttonItem717.ImagePaddingHorizontal = 8;
            buttonItem717.Name = "buttonItem717";
            buttonItem717.Text = "Over Previous Period";
            labelItem177.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem177.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem177.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem177.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem177.Name = "labelItem177";
            labelItem177.PaddingBottom = 1;
            labelItem177.PaddingLeft = 10;
            labelItem177.PaddingTop = 1;
            labelItem177.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem177.Text = "Difference Over Same Period";
            buttonItem718.GlobalName = "DiffParallelY";
            buttonItem718.ImagePaddingHorizontal = 8;
            buttonItem718.Name = "buttonItem718";
            buttonItem718.Text = "Prior Year";
            buttonItem719.GlobalName = "DiffParallelQ";
            buttonItem719.ImagePaddingHorizontal = 8;
            buttonItem719.Name = "buttonItem719";
            buttonItem719.Text = "Prior Quarter";
            buttonItem720.GlobalName = "DiffParallelM";
            buttonItem720.ImagePaddingHorizontal = 8;
            buttonItem720.Name = "buttonItem720";
            buttonItem720.Text = "Prior Month";
            buttonItem721.BeginGroup = true;
            buttonItem721.GlobalName = "DiffParallelD";
            buttonItem721.ImagePaddingHorizontal = 8;
            buttonItem721.Name = "buttonItem721";
            buttonItem721.Text = "Prior Day";
            buttonItem722.GlobalName = "DiffParallelH";
            buttonItem722.ImagePaddingHorizontal = 8;
            buttonItem722.Name = "buttonItem722";
            buttonItem722.Text = "Previous Hour";
            buttonItem726.GlobalName = "DiffParallelMNT";
            buttonItem726.ImagePaddingHorizontal = 8;
            buttonItem726.Name = "buttonItem726";
            buttonItem726.Text = "Previous Minute";
            labelItem178.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem178.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem178.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem178.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem178.Name = "labelItem178";
            labelItem178.PaddingBottom = 1;
            labelItem178.PaddingLeft = 10;
            labelItem178.PaddingTop = 1;
            labelItem178.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem178.Text = "Periods";
            comboBoxItem60.Caption = "Count Back Periods:";
            comboBoxItem60.ComboWidth = 60;
            comboBoxItem60.DropDownHeight = 106;
            comboBoxItem60.GlobalName = "DiffNumberOfPeriods";
            comboBoxItem60.ItemHeight = 16;
            comboBoxItem60.Name = "comboBoxItem60";
            buttonItem729.GlobalName = "Contribution";
            buttonItem729.ImagePaddingHorizontal = 8;
            buttonItem729.Name = "buttonItem729";
            buttonItem729.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem179,
            comboBoxItem61,
            labelItem180,
            buttonItem730,
            buttonItem746,
            buttonItem747,
            buttonItem748,
            buttonItem749,
            buttonItem750,
            buttonItem777,
            buttonItem778,
            labelItem181,
            comboBoxItem62,
            buttonItem779,
            buttonItem794});
            buttonItem729.Text = "Contribution";
            labelItem179.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem179.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem179.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem179.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem179.GlobalName = "TimeLabel";
            labelItem179.Name = "labelItem179";
            labelItem179.PaddingBottom = 1;
            labelItem179.PaddingLeft = 10;
            labelItem179.PaddingTop = 1;
            labelItem179.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem179.Text = "Select Time Dimension";
            comboBoxItem61.AutoCollapseOnClick = false;
            comboBoxItem61.Caption = "Dimension:";
            comboBoxItem61.ComboWidth = 100;
            comboBoxItem61.DropDownHeight = 106;
            comboBoxItem61.GlobalName = "TimeDimensionsCombo";
            comboBoxItem61.ItemHeight = 16;
            comboBoxItem61.Name = "comboBoxItem61";
            labelItem180.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem180.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem180.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem180.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem180.Name = "labelItem180";
            labelItem180.PaddingBottom = 1;
            labelItem180.PaddingLeft = 10;
            labelItem180.PaddingTop = 1;
            labelItem180.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem180.Text = "Contribution To Time";
            buttonItem730.GlobalName = "ContributionY";
            buttonItem730.ImagePaddingHorizontal = 8;
            buttonItem730.Name = "buttonItem730";
            buttonItem730.Text = "To Year";
            buttonItem746.GlobalName = "ContributionQ";
            buttonItem746.ImagePaddingHorizontal = 8;
            buttonItem746.Name = "buttonItem746";
            buttonItem746.Text = "To Quarter";
            buttonItem747.GlobalName = "ContributionM";
            buttonItem747.ImagePaddingHorizontal = 8;
            buttonItem747.Name = "buttonItem747";
            buttonItem747.Text = "To Month";
            buttonItem748.BeginGroup = true;
            buttonItem748.GlobalName = "ContributionD";
            buttonItem748.ImagePaddingHorizontal = 8;
            buttonItem748.Name = "buttonItem748";
            buttonItem748.Text = "To Day";
            buttonItem749.GlobalName = "ContributionH";
            buttonItem749.ImagePaddingHorizontal = 8;
            buttonItem749.Name = "buttonItem749";
            buttonItem749.Text = "To Hour";
            buttonItem750.GlobalName = "ContributionMN";
            buttonItem750.ImagePaddingHorizontal = 8;
            buttonItem750.Name = "buttonItem750";
            buttonItem750.Text = "To Minute";
            buttonItem777.BeginGroup = true;
            buttonItem777.GlobalName = "ContributionToParent";
            buttonItem777.ImagePaddingHorizontal = 8;
            buttonItem777.Name = "buttonItem777";
            buttonItem777.Text = "To Parent";
            buttonItem778.GlobalName = "ContributionTotal";
            buttonItem778.ImagePaddingHorizontal = 8;
            buttonItem778.Name = "buttonItem778";
            buttonItem778.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            labelItem181.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem181.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem181.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem181.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem181.Name = "labelItem181";
            labelItem181.PaddingBottom = 1;
            labelItem181.PaddingLeft = 10;
            labelItem181.PaddingTop = 1;
            labelItem181.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem181.Text = "Contribution To Other Dimensions";
            comboBoxItem62.Caption = "Dimension:";
            comboBoxItem62.DropDownHeight = 106;
            comboBoxItem62.GlobalName = "ContributionDimensionsCombo";
            comboBoxItem62.ItemHeight = 16;
            comboBoxItem62.Name = "comboBoxItem62";
            buttonItem779.BeginGroup = true;
            buttonItem779.GlobalName = "ContributionParent";
            buttonItem779.ImagePaddingHorizontal = 8;
            buttonItem779.Name = "buttonItem779";
            buttonItem779.Text = "To Parent";
            buttonItem794.GlobalName = "ContributionTotal";
            buttonItem794.ImagePaddingHorizontal = 8;
            buttonItem794.Name = "buttonItem794";
            buttonItem794.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            buttonItem795.BeginGroup = true;
            buttonItem795.GlobalName = "AtPeriod";
            buttonItem795.ImagePaddingHorizontal = 8;
            buttonItem795.Name = "buttonItem795";
            buttonItem795.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem182,
            comboBoxItem63,
            labelItem183,
            buttonItem805,
            labelItem184,
            buttonItem806,
            buttonItem807,
            buttonItem808,
            buttonItem809,
            buttonItem810,
            buttonItem811,
            labelItem185,
            comboBoxItem64});
            buttonItem795.Text = "(Hidden) For Past Period";
            labelItem182.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem182.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem182.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem182.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem182.GlobalName = "TimeLabel";
            labelItem182.Name = "labelItem182";
            labelItem182.PaddingBottom = 1;
            labelItem182.PaddingLeft = 10;
            labelItem182.PaddingTop = 1;
            labelItem182.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            labelItem182.Text = "Select Time Dimension";
            comboBoxItem63.AutoCollapseOnClick = false;
            comboBoxItem63.Caption = "Dimension:";
            comboBoxItem63.ComboWidth = 100;
            comboBoxItem63.DropDownHeight = 106;
            comboBoxItem63.GlobalName = "TimeDimensionsCombo";
            comboBoxItem63.ItemHeight = 16;
            comboBoxItem63.Name = "comboBoxItem63";
            labelItem183.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem183.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem183.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem183.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            labelItem183.Name = "labelItem183";
            labelItem183.PaddingBottom = 1;
            labelItem183.PaddingLeft = 10;
            labelItem183.PaddingTop = 1;
        }
    }
}
