namespace Prism.Applications.Desktop.Common.AppWindow.Author {
    /// <summary>
    /// AuthorWindow
    /// </summary>
    public partial class AuthorWindow : AppWindowBase, Prism.Runtime.AES.Windows.IStatusBarHost, Prism.Runtime.Common.Controls.IWindow, System.Windows.Forms.IWin32Window {
        
        private void InitializeComponentPart10() {
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem113)).GlobalName = "RollingAvgNumberOfPeriods";
            this.comboBoxItem113.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem113)).Name = "comboBoxItem113";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem958)).GlobalName = "SumOver";
            this.buttonItem958.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem958)).Name = "buttonItem958";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem958)).Text = "(Hidden) Sum Over";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem958)).Visible = false;
            this.buttonItem958.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.comboBoxItem114,
                        this.buttonItem959});
            this.comboBoxItem114.Caption = "Dimension:";
            this.comboBoxItem114.ComboWidth = 125;
            this.comboBoxItem114.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem114)).GlobalName = "SumOverDimensionsCombo";
            this.comboBoxItem114.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem114)).Name = "comboBoxItem114";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem114)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem959)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem959)).GlobalName = "SumOverNoSetsAvailable";
            this.buttonItem959.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem959)).Name = "buttonItem959";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem959)).Text = "No Sets Available";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem959)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem960)).GlobalName = "AverageOver";
            this.buttonItem960.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem960)).Name = "buttonItem960";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem960)).Text = "(Hidden) Average Over";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem960)).Visible = false;
            this.buttonItem960.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.comboBoxItem115,
                        this.buttonItem961});
            this.comboBoxItem115.Caption = "Dimension:";
            this.comboBoxItem115.ComboWidth = 125;
            this.comboBoxItem115.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem115)).GlobalName = "AvgOverDimensionsCombo";
            this.comboBoxItem115.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem115)).Name = "comboBoxItem115";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem961)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem961)).GlobalName = "AvgOverNoSetsAvailable";
            this.buttonItem961.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem961)).Name = "buttonItem961";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem961)).Text = "No Sets Available";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem962)).GlobalName = "MinOver";
            this.buttonItem962.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem962)).Name = "buttonItem962";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem962)).Text = "(Hidden) Min Over";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem962)).Visible = false;
            this.buttonItem962.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.comboBoxItem116,
                        this.buttonItem963});
            this.comboBoxItem116.Caption = "Dimension:";
            this.comboBoxItem116.ComboWidth = 125;
            this.comboBoxItem116.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem116)).GlobalName = "MinDimensionsCombo";
            this.comboBoxItem116.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem116)).Name = "comboBoxItem116";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem963)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem963)).GlobalName = "MinOverNoSetsAvailable";
            this.buttonItem963.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem963)).Name = "buttonItem963";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem963)).Text = "No Sets Available";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem964)).GlobalName = "MaxOver";
            this.buttonItem964.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem964)).Name = "buttonItem964";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem964)).Text = "(Hidden) Max Over";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem964)).Visible = false;
            this.buttonItem964.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.comboBoxItem117,
                        this.buttonItem965});
            this.comboBoxItem117.Caption = "Dimension:";
            this.comboBoxItem117.ComboWidth = 125;
            this.comboBoxItem117.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem117)).GlobalName = "MaxOverNoSetsAvailable";
            this.comboBoxItem117.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem117)).Name = "comboBoxItem117";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem965)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem965)).GlobalName = "MaxOverNoSetsAvailable";
            this.buttonItem965.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem965)).Name = "buttonItem965";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem965)).Text = "No Sets Available";
            this.labelItem140.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem140.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem140.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem140.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem140)).Name = "labelItem140";
            this.labelItem140.PaddingBottom = 1;
            this.labelItem140.PaddingLeft = 10;
            this.labelItem140.PaddingTop = 1;
            this.labelItem140.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem140)).Text = "Time";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem65)).GlobalName = "Growth";
            this.buttonItem65.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem65)).Name = "buttonItem65";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem65)).Text = "&Growth";
            this.buttonItem65.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem209,
                        this.comboBoxItem76,
                        this.labelItem210,
                        this.buttonItem133,
                        this.labelItem211,
                        this.buttonItem135,
                        this.buttonItem171,
                        this.buttonItem184,
                        this.buttonItem282,
                        this.buttonItem286,
                        this.buttonItem294,
                        this.labelItem212,
                        this.comboBoxItem77});
            this.labelItem209.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem209.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem209.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem209.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem209)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem209)).Name = "labelItem209";
            this.labelItem209.PaddingBottom = 1;
            this.labelItem209.PaddingLeft = 10;
            this.labelItem209.PaddingTop = 1;
            this.labelItem209.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem209)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem76)).AutoCollapseOnClick = false;
            this.comboBoxItem76.Caption = "Dimension:";
            this.comboBoxItem76.ComboWidth = 100;
            this.comboBoxItem76.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem76)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem76.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem76)).Name = "comboBoxItem76";
            this.labelItem210.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem210.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem210.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem210.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem210)).Name = "labelItem210";
            this.labelItem210.PaddingBottom = 1;
            this.labelItem210.PaddingLeft = 10;
            this.labelItem210.PaddingTop = 1;
            this.labelItem210.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem210)).Text = "Growth";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem133)).GlobalName = "GrowthPrevPeriod";
            this.buttonItem133.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem133)).Name = "buttonItem133";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem133)).Text = "Over Previous Period";
            this.labelItem211.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem211.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem211.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem211.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem211)).Name = "labelItem211";
            this.labelItem211.PaddingBottom = 1;
            this.labelItem211.PaddingLeft = 10;
            this.labelItem211.PaddingTop = 1;
            this.labelItem211.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem211)).Text = "Growth Over Same Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem135)).GlobalName = "GrowthParallelY";
            this.buttonItem135.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem135)).Name = "buttonItem135";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem135)).Text = "Prior Year";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem171)).GlobalName = "GrowthParallelQ";
            this.buttonItem171.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem171)).Name = "buttonItem171";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem171)).Text = "Prior Quarter";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem184)).GlobalName = "GrowthParallelM";
            this.buttonItem184.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem184)).Name = "buttonItem184";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem184)).Text = "Prior Month";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem282)).GlobalName = "GrowthParallelD";
            this.buttonItem282.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem282)).Name = "buttonItem282";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem282)).Text = "Prior Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem286)).GlobalName = "GrowthParallelH";
            this.buttonItem286.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem286)).Name = "buttonItem286";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem286)).Text = "Previous Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem286)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem294)).GlobalName = "GrowthParallelMNT";
            this.buttonItem294.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem294)).Name = "buttonItem294";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem294)).Text = "Previous Minute";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem294)).Visible = false;
            this.labelItem212.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem212.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem212.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem212.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem212)).Name = "labelItem212";
            this.labelItem212.PaddingBottom = 1;
            this.labelItem212.PaddingLeft = 10;
            this.labelItem212.PaddingTop = 1;
            this.labelItem212.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem212)).Text = "Periods";
            this.comboBoxItem77.Caption = "Count Back Periods:";
            this.comboBoxItem77.ComboWidth = 60;
            this.comboBoxItem77.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem77)).GlobalName = "GrowthNumberOfPeriods";
            this.comboBoxItem77.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem77)).Name = "comboBoxItem77";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem295)).GlobalName = "GrowthRate";
            this.buttonItem295.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem295)).Name = "buttonItem295";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem295)).Text = "Growth Rate";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem295)).Visible = false;
            this.buttonItem295.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem213,
                        this.comboBoxItem78,
                        this.labelItem214,
                        this.buttonItem312,
                        this.labelItem215,
                        this.buttonItem324,
                        this.buttonItem325,
                        this.buttonItem346,
                        this.buttonItem365,
                        this.buttonItem366,
                        this.buttonItem367,
                        this.labelItem216,
                        this.comboBoxItem79});
            this.labelItem213.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem213.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem213.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem213.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem213)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem213)).Name = "labelItem213";
            this.labelItem213.PaddingBottom = 1;
            this.labelItem213.PaddingLeft = 10;
            this.labelItem213.PaddingTop = 1;
            this.labelItem213.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem213)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem78)).AutoCollapseOnClick = false;
            this.comboBoxItem78.Caption = "Dimension:";
            this.comboBoxItem78.ComboWidth = 100;
            this.comboBoxItem78.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem78)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem78.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem78)).Name = "comboBoxItem78";
            this.labelItem214.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem214.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem214.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem214.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem214)).Name = "labelItem214";
            this.labelItem214.PaddingBottom = 1;
            this.labelItem214.PaddingLeft = 10;
            this.labelItem214.PaddingTop = 1;
            this.labelItem214.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem214)).Text = "Growth Rate";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem312)).GlobalName = "GrowthRatePrevPeriod";
            this.buttonItem312.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem312)).Name = "buttonItem312";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem312)).Text = "Over Previous Period";
            this.labelItem215.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem215.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem215.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem215.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem215)).Name = "labelItem215";
            this.labelItem215.PaddingBottom = 1;
            this.labelItem215.PaddingLeft = 10;
            this.labelItem215.PaddingTop = 1;
            this.labelItem215.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem215)).Text = "Growth Over Same Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem324)).GlobalName = "GrowthRateParallelY";
            this.buttonItem324.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem324)).Name = "buttonItem324";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem324)).Text = "Prior Year";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem325)).GlobalName = "GrowthRateParallelQ";
            this.buttonItem325.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem325)).Name = "buttonItem325";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem325)).Text = "Prior Quarter";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem346)).GlobalName = "GrowthRateParallelM";
            this.buttonItem346.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem346)).Name = "buttonItem346";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem346)).Text = "Prior Month";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem365)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem365)).GlobalName = "GrowthRateParallelD";
            this.buttonItem365.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem365)).Name = "buttonItem365";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem365)).Text = "Prior Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem366)).GlobalName = "GrowthRateParallelH";
            this.buttonItem366.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem366)).Name = "buttonItem366";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem366)).Text = "Previous Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem367)).GlobalName = "GrowthRateParallelMNT";
            this.buttonItem367.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem367)).Name = "buttonItem367";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem367)).Text = "Previous Minute";
            this.labelItem216.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem216.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem216.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem216.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem216)).Name = "labelItem216";
            this.labelItem216.PaddingBottom = 1;
            this.labelItem216.PaddingLeft = 10;
            this.labelItem216.PaddingTop = 1;
            this.labelItem216.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem216)).Text = "Periods";
            this.comboBoxItem79.Caption = "Count Back Periods:";
            this.comboBoxItem79.ComboWidth = 60;
            this.comboBoxItem79.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem79)).GlobalName = "GrowthRateNumberOfPeriods";
            this.comboBoxItem79.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem79)).Name = "comboBoxItem79";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem372)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem372)).GlobalName = "Difference";
            this.buttonItem372.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem372)).Name = "buttonItem372";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem372)).Text = "Difference";
            this.buttonItem372.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem217,
                        this.comboBoxItem80,
                        this.labelItem218,
                        this.buttonItem380,
                        this.labelItem219,
                        this.buttonItem381,
                        this.buttonItem399,
                        this.buttonItem407,
                        this.buttonItem408,
                        this.buttonItem412,
                        this.buttonItem476,
                        this.labelItem220,
                        this.comboBoxItem81});
            this.labelItem217.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem217.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem217.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem217.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem217)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem217)).Name = "labelItem217";
            this.labelItem217.PaddingBottom = 1;
            this.labelItem217.PaddingLeft = 10;
            this.labelItem217.PaddingTop = 1;
            this.labelItem217.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem217)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem80)).AutoCollapseOnClick = false;
            this.comboBoxItem80.Caption = "Dimension:";
            this.comboBoxItem80.ComboWidth = 100;
            this.comboBoxItem80.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem80)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem80.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem80)).Name = "comboBoxItem80";
            this.labelItem218.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem218.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem218.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem218.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem218)).Name = "labelItem218";
            this.labelItem218.PaddingBottom = 1;
            this.labelItem218.PaddingLeft = 10;
            this.labelItem218.PaddingTop = 1;
            this.labelItem218.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem218)).Text = "Difference";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem380)).GlobalName = "DiffPrior";
            this.buttonItem380.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem380)).Name = "buttonItem380";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem380)).Text = "Over Previous Period";
            this.labelItem219.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem219.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem219.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem219.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem219)).Name = "labelItem219";
            this.labelItem219.PaddingBottom = 1;
            this.labelItem219.PaddingLeft = 10;
            this.labelItem219.PaddingTop = 1;
            this.labelItem219.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem219)).Text = "Difference Over Same Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem381)).GlobalName = "DiffParallelY";
            this.buttonItem381.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem381)).Name = "buttonItem381";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem381)).Tag = "1";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem381)).Text = "Prior Year";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem399)).GlobalName = "DiffParallelQ";
            this.buttonItem399.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem399)).Name = "buttonItem399";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem399)).Tag = "2";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem399)).Text = "Prior Quarter";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem407)).GlobalName = "DiffParallelM";
            this.buttonItem407.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem407)).Name = "buttonItem407";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem407)).Text = "Prior Month";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem408)).GlobalName = "DiffParallelD";
            this.buttonItem408.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem408)).Name = "buttonItem408";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem408)).Text = "Prior Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem412)).GlobalName = "DiffParallelH";
            this.buttonItem412.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem412)).Name = "buttonItem412";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem412)).Text = "Previous Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem412)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem476)).GlobalName = "DiffParallelMNT";
            this.buttonItem476.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem476)).Name = "buttonItem476";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem476)).Text = "Previous Minute";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem476)).Visible = false;
            this.labelItem220.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem220.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem220.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem220.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem220)).Name = "labelItem220";
            this.labelItem220.PaddingBottom = 1;
            this.labelItem220.PaddingLeft = 10;
            this.labelItem220.PaddingTop = 1;
            this.labelItem220.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem220)).Text = "Periods";
            this.comboBoxItem81.Caption = "Count Back Periods:";
            this.comboBoxItem81.ComboWidth = 60;
            this.comboBoxItem81.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem81)).GlobalName = "DiffNumberOfPeriods";
            this.comboBoxItem81.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem81)).Name = "comboBoxItem81";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem483)).GlobalName = "Contribution";
            this.buttonItem483.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem483)).Name = "buttonItem483";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem483)).Text = "Contribution";
            this.buttonItem483.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem221,
                        this.comboBoxItem82,
                        this.labelItem222,
                        this.buttonItem495,
                        this.buttonItem496,
                        this.buttonItem503,
                        this.buttonItem621,
                        this.buttonItem699,
                        this.buttonItem700,
                        this.buttonItem701,
                        this.buttonItem702,
                        this.labelItem223,
                        this.comboBoxItem83,
                        this.buttonItem703,
                        this.buttonItem846});
            this.labelItem221.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem221.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem221.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem221.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem221)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem221)).Name = "labelItem221";
            this.labelItem221.PaddingBottom = 1;
            this.labelItem221.PaddingLeft = 10;
            this.labelItem221.PaddingTop = 1;
            this.labelItem221.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem221)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem82)).AutoCollapseOnClick = false;
            this.comboBoxItem82.Caption = "Dimension:";
            this.comboBoxItem82.ComboWidth = 100;
            this.comboBoxItem82.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem82)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem82.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem82)).Name = "comboBoxItem82";
            this.labelItem222.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem222.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem222.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem222.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem222)).Name = "labelItem222";
            this.labelItem222.PaddingBottom = 1;
            this.labelItem222.PaddingLeft = 10;
            this.labelItem222.PaddingTop = 1;
            this.labelItem222.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem222)).Text = "Contribution To Time";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem495)).GlobalName = "ContributionY";
            this.buttonItem495.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem495)).Name = "buttonItem495";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem495)).Text = "To Year";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem496)).GlobalName = "ContributionQ";
            this.buttonItem496.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem496)).Name = "buttonItem496";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem496)).Text = "To Quarter";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem503)).GlobalName = "ContributionM";
            this.buttonItem503.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem503)).Name = "buttonItem503";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem503)).Text = "To Month";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem621)).GlobalName = "ContributionD";
            this.buttonItem621.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem621)).Name = "buttonItem621";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem621)).Text = "To Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem699)).GlobalName = "ContributionH";
            this.buttonItem699.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem699)).Name = "buttonItem699";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem699)).Text = "To Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem700)).GlobalName = "ContributionMN";
            this.buttonItem700.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem700)).Name = "buttonItem700";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem700)).Text = "To Minute";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem700)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem701)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem701)).GlobalName = "ContributionToParent";
            this.buttonItem701.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem701)).Name = "buttonItem701";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem701)).Text = "To Parent";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem702)).GlobalName = "ContributionTotal";
            this.buttonItem702.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem702)).Name = "buttonItem702";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem702)).Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            this.labelItem223.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem223.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem223.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem223.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem223)).Name = "labelItem223";
            this.labelItem223.PaddingBottom = 1;
            this.labelItem223.PaddingLeft = 10;
            this.labelItem223.PaddingTop = 1;
            this.labelItem223.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem223)).Text = "Contribution To Other Dimensions";
            this.comboBoxItem83.Caption = "Dimension:";
            this.comboBoxItem83.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem83)).GlobalName = "ContributionDimensionsCombo";
            this.comboBoxItem83.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem83)).Name = "comboBoxItem83";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem703)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem703)).GlobalName = "ContributionToParent";
            this.buttonItem703.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem703)).Name = "buttonItem703";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem703)).Text = "To Parent";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem703)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem846)).GlobalName = "ContributionTotal";
            this.buttonItem846.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem846)).Name = "buttonItem846";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem846)).Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem847)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem847)).GlobalName = "AtPeriod";
            this.buttonItem847.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem847)).Name = "buttonItem847";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem847)).Text = "(Hidden) For Past Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem847)).Visible = false;
            this.buttonItem847.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem224,
                        this.comboBoxItem84,
                        this.labelItem225,
                        this.buttonItem848,
                        this.labelItem226,
                        this.buttonItem849,
                        this.buttonItem850,
                        this.buttonItem851,
                        this.buttonItem852,
                        this.buttonItem853,
                        this.buttonItem854,
                        this.labelItem227,
                        this.comboBoxItem85});
            this.labelItem224.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem224.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem224.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem224.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem224)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem224)).Name = "labelItem224";
            this.labelItem224.PaddingBottom = 1;
            this.labelItem224.PaddingLeft = 10;
            this.labelItem224.PaddingTop = 1;
            this.labelItem224.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem224)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem84)).AutoCollapseOnClick = false;
            this.comboBoxItem84.Caption = "Dimension:";
            this.comboBoxItem84.ComboWidth = 100;
            this.comboBoxItem84.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem84)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem84.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem84)).Name = "comboBoxItem84";
            this.labelItem225.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem225.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem225.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem225.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem225)).Name = "labelItem225";
            this.labelItem225.PaddingBottom = 1;
            this.labelItem225.PaddingLeft = 10;
            this.labelItem225.PaddingTop = 1;
            this.labelItem225.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem225)).Text = "Previous Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem848)).GlobalName = "PreviousPeriod";
            this.buttonItem848.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem848)).Name = "buttonItem848";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem848)).Text = "Previous Period";
            this.labelItem226.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem226.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem226.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem226.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem226)).Name = "labelItem226";
            this.labelItem226.PaddingBottom = 1;
            this.labelItem226.PaddingLeft = 10;
            this.labelItem226.PaddingTop = 1;
            this.labelItem226.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem226)).Text = "Parallel Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem849)).GlobalName = "ParallelY";
            this.buttonItem849.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem849)).Name = "buttonItem849";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem849)).Text = "Prior Year";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem850)).GlobalName = "ParallelQ";
            this.buttonItem850.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem850)).Name = "buttonItem850";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem850)).Text = "Prior Quarter";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem851)).GlobalName = "ParallelM";
            this.buttonItem851.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem851)).Name = "buttonItem851";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem851)).Text = "Prior Month";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem852)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem852)).GlobalName = "ParallelD";
            this.buttonItem852.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem852)).Name = "buttonItem852";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem852)).Text = "Prior Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem853)).GlobalName = "ParallelH";
            this.buttonItem853.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem853)).Name = "buttonItem853";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem853)).Text = "Previous Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem854)).GlobalName = "ParallelMNT";
            this.buttonItem854.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem854)).Name = "buttonItem854";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem854)).Text = "Previous Minute";
            this.labelItem227.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem227.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem227.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem227.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem227)).Name = "labelItem227";
            this.labelItem227.PaddingBottom = 1;
            this.labelItem227.PaddingLeft = 10;
            this.labelItem227.PaddingTop = 1;
            this.labelItem227.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem227)).Text = "Periods";
            this.comboBoxItem85.Caption = "Count Periods:";
            this.comboBoxItem85.ComboWidth = 60;
            this.comboBoxItem85.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem85)).GlobalName = "AtPeriodNumberOfPeriods";
            this.comboBoxItem85.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem85)).Name = "comboBoxItem85";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem855)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem855)).GlobalName = "CountActivePeriods";
            this.buttonItem855.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem855)).Name = "buttonItem855";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem855)).Text = "(Hidden) Count Active Period";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem855)).Visible = false;
            this.buttonItem855.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem228,
                        this.buttonItem856,
                        this.buttonItem857,
                        this.buttonItem858,
                        this.buttonItem859,
                        this.buttonItem860,
                        this.buttonItem861,
                        this.buttonItem862,
                        this.comboBoxItem86});
            this.labelItem228.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem228.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem228.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem228.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem228)).Name = "labelItem228";
            this.labelItem228.PaddingBottom = 1;
            this.labelItem228.PaddingLeft = 10;
            this.labelItem228.PaddingTop = 1;
            this.labelItem228.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem228)).Text = "Count Active Periods";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem856)).GlobalName = "CountChildren";
            this.buttonItem856.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem856)).Name = "buttonItem856";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem856)).Text = "Active Children";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem857)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem857)).GlobalName = "CountY";
            this.buttonItem857.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem857)).Name = "buttonItem857";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem857)).Text = "Active Years";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem858)).GlobalName = "CountQ";
            this.buttonItem858.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem858)).Name = "buttonItem858";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem858)).Text = "Active Quarters";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem859)).GlobalName = "CountM";
            this.buttonItem859.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem859)).Name = "buttonItem859";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem859)).Text = "Active Months";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem860)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem860)).GlobalName = "CountD";
            this.buttonItem860.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem860)).Name = "buttonItem860";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem860)).Text = "Active Days";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem861)).GlobalName = "CountH";
            this.buttonItem861.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem861)).Name = "buttonItem861";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem861)).Text = "Active Hours";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem862)).GlobalName = "CountS";
            this.buttonItem862.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem862)).Name = "buttonItem862";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem862)).Text = "Active Seconds";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem86)).BeginGroup = true;
            this.comboBoxItem86.Caption = "Count Back Periods:";
            this.comboBoxItem86.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem86)).GlobalName = "CountTimeNumberOfPeriods";
            this.comboBoxItem86.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem86)).Name = "comboBoxItem86";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem86)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem863)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem863)).GlobalName = "RunningSum";
            this.buttonItem863.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem863)).Name = "buttonItem863";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem863)).Text = "Running Sum";
            this.buttonItem863.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem229,
                        this.comboBoxItem87,
                        this.labelItem230,
                        this.buttonItem864,
                        this.buttonItem865,
                        this.buttonItem866,
                        this.buttonItem867,
                        this.buttonItem868,
                        this.buttonItem869});
            this.labelItem229.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem229.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem229.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem229.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem229)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem229)).Name = "labelItem229";
            this.labelItem229.PaddingBottom = 1;
            this.labelItem229.PaddingLeft = 10;
            this.labelItem229.PaddingTop = 1;
            this.labelItem229.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem229)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem87)).AutoCollapseOnClick = false;
            this.comboBoxItem87.Caption = "Dimension:";
            this.comboBoxItem87.ComboWidth = 100;
            this.comboBoxItem87.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem87)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem87.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem87)).Name = "comboBoxItem87";
            this.labelItem230.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem230.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem230.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem230.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem230)).Name = "labelItem230";
            this.labelItem230.PaddingBottom = 1;
            this.labelItem230.PaddingLeft = 10;
            this.labelItem230.PaddingTop = 1;
            this.labelItem230.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem230)).Text = "Running Sum";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem864)).GlobalName = "SumYTD";
            this.buttonItem864.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem864)).Name = "buttonItem864";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem864)).Text = "Year-To-Date";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem865)).GlobalName = "SumQTD";
            this.buttonItem865.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem865)).Name = "buttonItem865";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem865)).Text = "Quarter-To-Date";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem866)).GlobalName = "SumMTD";
            this.buttonItem866.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem866)).Name = "buttonItem866";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem866)).Text = "Month-To-Date";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem867)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem867)).GlobalName = "SumDTD";
            this.buttonItem867.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem867)).Name = "buttonItem867";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem867)).Text = "From Beginning Of Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem867)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem868)).GlobalName = "SumHTD";
            this.buttonItem868.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem868)).Name = "buttonItem868";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem868)).Text = "This Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem868)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem869)).GlobalName = "SumMNTD";
            this.buttonItem869.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem869)).Name = "buttonItem869";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem869)).Text = "This Minute";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem869)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem870)).GlobalName = "RunningAverage";
            this.buttonItem870.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem870)).Name = "buttonItem870";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem870)).Text = "Running Average";
            this.buttonItem870.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem231,
                        this.comboBoxItem88,
                        this.labelItem232,
                        this.buttonItem871,
                        this.buttonItem872,
                        this.buttonItem873,
                        this.buttonItem874,
                        this.buttonItem875,
                        this.buttonItem876});
            this.labelItem231.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem231.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem231.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem231.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem231)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem231)).Name = "labelItem231";
            this.labelItem231.PaddingBottom = 1;
            this.labelItem231.PaddingLeft = 10;
            this.labelItem231.PaddingTop = 1;
            this.labelItem231.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem231)).Text = "Select Time Dimension";
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem88)).AutoCollapseOnClick = false;
            this.comboBoxItem88.Caption = "Dimension:";
            this.comboBoxItem88.ComboWidth = 100;
            this.comboBoxItem88.DropDownHeight = 106;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem88)).GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem88.ItemHeight = 16;
            ((DevComponents.DotNetBar.BaseItem)(this.comboBoxItem88)).Name = "comboBoxItem88";
            this.labelItem232.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem232.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem232.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem232.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem232)).Name = "labelItem232";
            this.labelItem232.PaddingBottom = 1;
            this.labelItem232.PaddingLeft = 10;
            this.labelItem232.PaddingTop = 1;
            this.labelItem232.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem232)).Text = "Running Average";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem871)).GlobalName = "AvgYTD";
            this.buttonItem871.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem871)).Name = "buttonItem871";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem871)).Text = "Year-To-Date";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem872)).GlobalName = "AvgQTD";
            this.buttonItem872.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem872)).Name = "buttonItem872";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem872)).Text = "Quarter-To-Date";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem873)).GlobalName = "AvgMTD";
            this.buttonItem873.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem873)).Name = "buttonItem873";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem873)).Text = "Month-To-Date";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem874)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem874)).GlobalName = "AvgDTD";
            this.buttonItem874.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem874)).Name = "buttonItem874";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem874)).Text = "From Beginning Of Day";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem874)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem875)).GlobalName = "AvgHTD";
            this.buttonItem875.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem875)).Name = "buttonItem875";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem875)).Text = "This Hour";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem875)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem876)).GlobalName = "AvgMNTD";
            this.buttonItem876.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem876)).Name = "buttonItem876";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem876)).Text = "This Minute";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem876)).Visible = false;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem877)).BeginGroup = true;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem877)).GlobalName = "RollingPeriodsSum";
            this.buttonItem877.ImagePaddingHorizontal = 8;
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem877)).Name = "buttonItem877";
            ((DevComponents.DotNetBar.BaseItem)(this.buttonItem877)).Text = "Rolling Sum";
            this.buttonItem877.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                        this.labelItem233,
                        this.comboBoxItem89,
                        this.labelItem234,
                        this.buttonItem878,
                        this.labelItem235,
                        this.comboBoxItem90});
            this.labelItem233.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem233.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem233.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem233.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem233)).GlobalName = "TimeLabel";
            ((DevComponents.DotNetBar.BaseItem)(this.labelItem233)).Name = "labelItem233";
            this.labelItem233.PaddingBottom = 1;
            this.labelItem233.PaddingLeft = 10;
            this.labelItem233.PaddingTop = 1;
        }
    }
}
