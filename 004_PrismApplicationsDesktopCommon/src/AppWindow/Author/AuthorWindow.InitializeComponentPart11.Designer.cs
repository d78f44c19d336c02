namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    partial class AuthorWindow
    {
        void InitializeComponentPart11()
        {
    		this.labelItem233.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem233.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem89
    		// 
    		this.comboBoxItem89.AutoCollapseOnClick = false;
    		this.comboBoxItem89.Caption = "Dimension:";
    		this.comboBoxItem89.ComboWidth = 100;
    		this.comboBoxItem89.DropDownHeight = 106;
    		this.comboBoxItem89.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem89.ItemHeight = 16;
    		this.comboBoxItem89.Name = "comboBoxItem89";
    		// 
    		// labelItem234
    		// 
    		this.labelItem234.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem234.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem234.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem234.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem234.Name = "labelItem234";
    		this.labelItem234.PaddingBottom = 1;
    		this.labelItem234.PaddingLeft = 10;
    		this.labelItem234.PaddingTop = 1;
    		this.labelItem234.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem234.Text = "Rolling Sum";
    		// 
    		// buttonItem878
    		// 
    		this.buttonItem878.GlobalName = "SumRP";
    		this.buttonItem878.ImagePaddingHorizontal = 8;
    		this.buttonItem878.Name = "buttonItem878";
    		this.buttonItem878.Text = "Over Previous Periods";
    		// 
    		// labelItem235
    		// 
    		this.labelItem235.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem235.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem235.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem235.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem235.Name = "labelItem235";
    		this.labelItem235.PaddingBottom = 1;
    		this.labelItem235.PaddingLeft = 10;
    		this.labelItem235.PaddingTop = 1;
    		this.labelItem235.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem235.Text = "Periods";
    		// 
    		// comboBoxItem90
    		// 
    		this.comboBoxItem90.AutoCollapseOnClick = false;
    		this.comboBoxItem90.Caption = "Count Periods:";
    		this.comboBoxItem90.ComboWidth = 60;
    		this.comboBoxItem90.DropDownHeight = 106;
    		this.comboBoxItem90.GlobalName = "RollingSumNumberOfPeriods";
    		this.comboBoxItem90.ItemHeight = 16;
    		this.comboBoxItem90.Name = "comboBoxItem90";
    		// 
    		// buttonItem879
    		// 
    		this.buttonItem879.GlobalName = "RollingPeriodsAverage";
    		this.buttonItem879.ImagePaddingHorizontal = 8;
    		this.buttonItem879.Name = "buttonItem879";
    		this.buttonItem879.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem236,
            this.comboBoxItem91,
            this.labelItem237,
            this.buttonItem880,
            this.labelItem238,
            this.comboBoxItem92});
    		this.buttonItem879.Text = "Rolling Average";
    		// 
    		// labelItem236
    		// 
    		this.labelItem236.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem236.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem236.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem236.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem236.GlobalName = "TimeLabel";
    		this.labelItem236.Name = "labelItem236";
    		this.labelItem236.PaddingBottom = 1;
    		this.labelItem236.PaddingLeft = 10;
    		this.labelItem236.PaddingTop = 1;
    		this.labelItem236.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem236.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem91
    		// 
    		this.comboBoxItem91.AutoCollapseOnClick = false;
    		this.comboBoxItem91.Caption = "Dimension:";
    		this.comboBoxItem91.ComboWidth = 100;
    		this.comboBoxItem91.DropDownHeight = 106;
    		this.comboBoxItem91.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem91.ItemHeight = 16;
    		this.comboBoxItem91.Name = "comboBoxItem91";
    		// 
    		// labelItem237
    		// 
    		this.labelItem237.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem237.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem237.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem237.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem237.Name = "labelItem237";
    		this.labelItem237.PaddingBottom = 1;
    		this.labelItem237.PaddingLeft = 10;
    		this.labelItem237.PaddingTop = 1;
    		this.labelItem237.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem237.Text = "Rolling Average";
    		// 
    		// buttonItem880
    		// 
    		this.buttonItem880.GlobalName = "AvgRP";
    		this.buttonItem880.ImagePaddingHorizontal = 8;
    		this.buttonItem880.Name = "buttonItem880";
    		this.buttonItem880.Text = "Over Previous Periods";
    		// 
    		// labelItem238
    		// 
    		this.labelItem238.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem238.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem238.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem238.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem238.Name = "labelItem238";
    		this.labelItem238.PaddingBottom = 1;
    		this.labelItem238.PaddingLeft = 10;
    		this.labelItem238.PaddingTop = 1;
    		this.labelItem238.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem238.Text = "Periods";
    		// 
    		// comboBoxItem92
    		// 
    		this.comboBoxItem92.AutoCollapseOnClick = false;
    		this.comboBoxItem92.Caption = "Count Periods:";
    		this.comboBoxItem92.ComboWidth = 60;
    		this.comboBoxItem92.DropDownHeight = 106;
    		this.comboBoxItem92.GlobalName = "RollingAvgNumberOfPeriods";
    		this.comboBoxItem92.ItemHeight = 16;
    		this.comboBoxItem92.Name = "comboBoxItem92";
    		// 
    		// buttonItem881
    		// 
    		this.buttonItem881.GlobalName = "SumOver";
    		this.buttonItem881.ImagePaddingHorizontal = 8;
    		this.buttonItem881.Name = "buttonItem881";
    		this.buttonItem881.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem93,
            this.buttonItem882});
    		this.buttonItem881.Text = "(Hidden) Sum Over";
    		this.buttonItem881.Visible = false;
    		// 
    		// comboBoxItem93
    		// 
    		this.comboBoxItem93.Caption = "Dimension:";
    		this.comboBoxItem93.ComboWidth = 125;
    		this.comboBoxItem93.DropDownHeight = 106;
    		this.comboBoxItem93.GlobalName = "SumOverDimensionsCombo";
    		this.comboBoxItem93.ItemHeight = 16;
    		this.comboBoxItem93.Name = "comboBoxItem93";
    		this.comboBoxItem93.Visible = false;
    		// 
    		// buttonItem882
    		// 
    		this.buttonItem882.BeginGroup = true;
    		this.buttonItem882.GlobalName = "SumOverNoSetsAvailable";
    		this.buttonItem882.ImagePaddingHorizontal = 8;
    		this.buttonItem882.Name = "buttonItem882";
    		this.buttonItem882.Text = "No Sets Available";
    		this.buttonItem882.Visible = false;
    		// 
    		// buttonItem883
    		// 
    		this.buttonItem883.GlobalName = "AverageOver";
    		this.buttonItem883.ImagePaddingHorizontal = 8;
    		this.buttonItem883.Name = "buttonItem883";
    		this.buttonItem883.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem94,
            this.buttonItem884});
    		this.buttonItem883.Text = "(Hidden) Average Over";
    		this.buttonItem883.Visible = false;
    		// 
    		// comboBoxItem94
    		// 
    		this.comboBoxItem94.Caption = "Dimension:";
    		this.comboBoxItem94.ComboWidth = 125;
    		this.comboBoxItem94.DropDownHeight = 106;
    		this.comboBoxItem94.GlobalName = "AvgOverDimensionsCombo";
    		this.comboBoxItem94.ItemHeight = 16;
    		this.comboBoxItem94.Name = "comboBoxItem94";
    		// 
    		// buttonItem884
    		// 
    		this.buttonItem884.BeginGroup = true;
    		this.buttonItem884.GlobalName = "AvgOverNoSetsAvailable";
    		this.buttonItem884.ImagePaddingHorizontal = 8;
    		this.buttonItem884.Name = "buttonItem884";
    		this.buttonItem884.Text = "No Sets Available";
    		// 
    		// buttonItem885
    		// 
    		this.buttonItem885.GlobalName = "MinOver";
    		this.buttonItem885.ImagePaddingHorizontal = 8;
    		this.buttonItem885.Name = "buttonItem885";
    		this.buttonItem885.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem95,
            this.buttonItem886});
    		this.buttonItem885.Text = "(Hidden) Min Over";
    		this.buttonItem885.Visible = false;
    		// 
    		// comboBoxItem95
    		// 
    		this.comboBoxItem95.Caption = "Dimension:";
    		this.comboBoxItem95.ComboWidth = 125;
    		this.comboBoxItem95.DropDownHeight = 106;
    		this.comboBoxItem95.GlobalName = "MinDimensionsCombo";
    		this.comboBoxItem95.ItemHeight = 16;
    		this.comboBoxItem95.Name = "comboBoxItem95";
    		// 
    		// buttonItem886
    		// 
    		this.buttonItem886.BeginGroup = true;
    		this.buttonItem886.GlobalName = "MinOverNoSetsAvailable";
    		this.buttonItem886.ImagePaddingHorizontal = 8;
    		this.buttonItem886.Name = "buttonItem886";
    		this.buttonItem886.Text = "No Sets Available";
    		// 
    		// buttonItem887
    		// 
    		this.buttonItem887.GlobalName = "MaxOver";
    		this.buttonItem887.ImagePaddingHorizontal = 8;
    		this.buttonItem887.Name = "buttonItem887";
    		this.buttonItem887.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem96,
            this.buttonItem888});
    		this.buttonItem887.Text = "(Hidden) Max Over";
    		this.buttonItem887.Visible = false;
    		// 
    		// comboBoxItem96
    		// 
    		this.comboBoxItem96.Caption = "Dimension:";
    		this.comboBoxItem96.ComboWidth = 125;
    		this.comboBoxItem96.DropDownHeight = 106;
    		this.comboBoxItem96.GlobalName = "MaxOverNoSetsAvailable";
    		this.comboBoxItem96.ItemHeight = 16;
    		this.comboBoxItem96.Name = "comboBoxItem96";
    		// 
    		// buttonItem888
    		// 
    		this.buttonItem888.BeginGroup = true;
    		this.buttonItem888.GlobalName = "MaxOverNoSetsAvailable";
    		this.buttonItem888.ImagePaddingHorizontal = 8;
    		this.buttonItem888.Name = "buttonItem888";
    		this.buttonItem888.Text = "No Sets Available";
    		// 
    		// labelItem72
    		// 
    		this.labelItem72.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem72.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem72.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem72.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem72.Name = "labelItem72";
    		this.labelItem72.PaddingBottom = 1;
    		this.labelItem72.PaddingLeft = 10;
    		this.labelItem72.PaddingTop = 1;
    		this.labelItem72.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem72.Text = "Time";
    		// 
    		// buttonItem622
    		// 
    		this.buttonItem622.GlobalName = "Growth";
    		this.buttonItem622.ImagePaddingHorizontal = 8;
    		this.buttonItem622.Name = "buttonItem622";
    		this.buttonItem622.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem73,
            this.comboBoxItem33,
            this.labelItem74,
            this.buttonItem623,
            this.labelItem75,
            this.buttonItem624,
            this.buttonItem625,
            this.buttonItem626,
            this.buttonItem627,
            this.buttonItem628,
            this.buttonItem629,
            this.labelItem76,
            this.comboBoxItem34});
    		this.buttonItem622.Text = "&Growth";
    		// 
    		// labelItem73
    		// 
    		this.labelItem73.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem73.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem73.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem73.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem73.GlobalName = "TimeLabel";
    		this.labelItem73.Name = "labelItem73";
    		this.labelItem73.PaddingBottom = 1;
    		this.labelItem73.PaddingLeft = 10;
    		this.labelItem73.PaddingTop = 1;
    		this.labelItem73.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem73.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem33
    		// 
    		this.comboBoxItem33.AutoCollapseOnClick = false;
    		this.comboBoxItem33.Caption = "Dimension:";
    		this.comboBoxItem33.ComboWidth = 100;
    		this.comboBoxItem33.DropDownHeight = 106;
    		this.comboBoxItem33.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem33.ItemHeight = 16;
    		this.comboBoxItem33.Name = "comboBoxItem33";
    		// 
    		// labelItem74
    		// 
    		this.labelItem74.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem74.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem74.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem74.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem74.Name = "labelItem74";
    		this.labelItem74.PaddingBottom = 1;
    		this.labelItem74.PaddingLeft = 10;
    		this.labelItem74.PaddingTop = 1;
    		this.labelItem74.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem74.Text = "Growth";
    		// 
    		// buttonItem623
    		// 
    		this.buttonItem623.GlobalName = "GrowthPrevPeriod";
    		this.buttonItem623.ImagePaddingHorizontal = 8;
    		this.buttonItem623.Name = "buttonItem623";
    		this.buttonItem623.Text = "Over Previous Period";
    		// 
    		// labelItem75
    		// 
    		this.labelItem75.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem75.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem75.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem75.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem75.Name = "labelItem75";
    		this.labelItem75.PaddingBottom = 1;
    		this.labelItem75.PaddingLeft = 10;
    		this.labelItem75.PaddingTop = 1;
    		this.labelItem75.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem75.Text = "Growth Over Same Period";
    		// 
    		// buttonItem624
    		// 
    		this.buttonItem624.GlobalName = "GrowthParallelY";
    		this.buttonItem624.ImagePaddingHorizontal = 8;
    		this.buttonItem624.Name = "buttonItem624";
    		this.buttonItem624.Text = "Prior Year";
    		// 
    		// buttonItem625
    		// 
    		this.buttonItem625.GlobalName = "GrowthParallelQ";
    		this.buttonItem625.ImagePaddingHorizontal = 8;
    		this.buttonItem625.Name = "buttonItem625";
    		this.buttonItem625.Text = "Prior Quarter";
    		// 
    		// buttonItem626
    		// 
    		this.buttonItem626.GlobalName = "GrowthParallelM";
    		this.buttonItem626.ImagePaddingHorizontal = 8;
    		this.buttonItem626.Name = "buttonItem626";
    		this.buttonItem626.Text = "Prior Month";
    		// 
    		// buttonItem627
    		// 
    		this.buttonItem627.GlobalName = "GrowthParallelD";
    		this.buttonItem627.ImagePaddingHorizontal = 8;
    		this.buttonItem627.Name = "buttonItem627";
    		this.buttonItem627.Text = "Prior Day";
    		// 
    		// buttonItem628
    		// 
    		this.buttonItem628.GlobalName = "GrowthParallelH";
    		this.buttonItem628.ImagePaddingHorizontal = 8;
    		this.buttonItem628.Name = "buttonItem628";
    		this.buttonItem628.Text = "Previous Hour";
    		// 
    		// buttonItem629
    		// 
    		this.buttonItem629.GlobalName = "GrowthParallelMNT";
    		this.buttonItem629.ImagePaddingHorizontal = 8;
    		this.buttonItem629.Name = "buttonItem629";
    		this.buttonItem629.Text = "Previous Minute";
    		// 
    		// labelItem76
    		// 
    		this.labelItem76.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem76.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem76.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem76.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem76.Name = "labelItem76";
    		this.labelItem76.PaddingBottom = 1;
    		this.labelItem76.PaddingLeft = 10;
    		this.labelItem76.PaddingTop = 1;
    		this.labelItem76.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem76.Text = "Periods";
    		// 
    		// comboBoxItem34
    		// 
    		this.comboBoxItem34.Caption = "Count Back Periods:";
    		this.comboBoxItem34.ComboWidth = 60;
    		this.comboBoxItem34.DropDownHeight = 106;
    		this.comboBoxItem34.GlobalName = "GrowthNumberOfPeriods";
    		this.comboBoxItem34.ItemHeight = 16;
    		this.comboBoxItem34.Name = "comboBoxItem34";
    		// 
    		// buttonItem630
    		// 
    		this.buttonItem630.GlobalName = "GrowthRate";
    		this.buttonItem630.ImagePaddingHorizontal = 8;
    		this.buttonItem630.Name = "buttonItem630";
    		this.buttonItem630.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem77,
            this.comboBoxItem35,
            this.labelItem78,
            this.buttonItem631,
            this.labelItem79,
            this.buttonItem632,
            this.buttonItem633,
            this.buttonItem634,
            this.buttonItem635,
            this.buttonItem636,
            this.buttonItem637,
            this.labelItem80,
            this.comboBoxItem36});
    		this.buttonItem630.Text = "Growth Rate";
    		this.buttonItem630.Visible = false;
    		// 
    		// labelItem77
    		// 
    		this.labelItem77.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem77.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem77.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem77.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem77.GlobalName = "TimeLabel";
    		this.labelItem77.Name = "labelItem77";
    		this.labelItem77.PaddingBottom = 1;
    		this.labelItem77.PaddingLeft = 10;
    		this.labelItem77.PaddingTop = 1;
    		this.labelItem77.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem77.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem35
    		// 
    		this.comboBoxItem35.AutoCollapseOnClick = false;
    		this.comboBoxItem35.Caption = "Dimension:";
    		this.comboBoxItem35.ComboWidth = 100;
    		this.comboBoxItem35.DropDownHeight = 106;
    		this.comboBoxItem35.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem35.ItemHeight = 16;
    		this.comboBoxItem35.Name = "comboBoxItem35";
    		// 
    		// labelItem78
    		// 
    		this.labelItem78.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem78.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem78.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem78.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem78.Name = "labelItem78";
    		this.labelItem78.PaddingBottom = 1;
    		this.labelItem78.PaddingLeft = 10;
    		this.labelItem78.PaddingTop = 1;
    		this.labelItem78.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem78.Text = "Growth Rate";
    		// 
    		// buttonItem631
    		// 
    		this.buttonItem631.GlobalName = "GrowthRatePrevPeriod";
    		this.buttonItem631.ImagePaddingHorizontal = 8;
    		this.buttonItem631.Name = "buttonItem631";
    		this.buttonItem631.Text = "Over Previous Period";
    		// 
    		// labelItem79
    		// 
    		this.labelItem79.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem79.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem79.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem79.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem79.Name = "labelItem79";
    		this.labelItem79.PaddingBottom = 1;
    		this.labelItem79.PaddingLeft = 10;
    		this.labelItem79.PaddingTop = 1;
    		this.labelItem79.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem79.Text = "Growth Over Same Period";
    		// 
    		// buttonItem632
    		// 
    		this.buttonItem632.GlobalName = "GrowthRateParallelY";
    		this.buttonItem632.ImagePaddingHorizontal = 8;
    		this.buttonItem632.Name = "buttonItem632";
    		this.buttonItem632.Text = "Prior Year";
    		// 
    		// buttonItem633
    		// 
    		this.buttonItem633.GlobalName = "GrowthRateParallelQ";
    		this.buttonItem633.ImagePaddingHorizontal = 8;
    		this.buttonItem633.Name = "buttonItem633";
    		this.buttonItem633.Text = "Prior Quarter";
    		// 
    		// buttonItem634
    		// 
    		this.buttonItem634.GlobalName = "GrowthRateParallelM";
    		this.buttonItem634.ImagePaddingHorizontal = 8;
    		this.buttonItem634.Name = "buttonItem634";
    		this.buttonItem634.Text = "Prior Month";
    		// 
    		// buttonItem635
    		// 
    		this.buttonItem635.BeginGroup = true;
    		this.buttonItem635.GlobalName = "GrowthRateParallelD";
    		this.buttonItem635.ImagePaddingHorizontal = 8;
    		this.buttonItem635.Name = "buttonItem635";
    		this.buttonItem635.Text = "Prior Day";
    		// 
    		// buttonItem636
    		// 
    		this.buttonItem636.GlobalName = "GrowthRateParallelH";
    		this.buttonItem636.ImagePaddingHorizontal = 8;
    		this.buttonItem636.Name = "buttonItem636";
    		this.buttonItem636.Text = "Previous Hour";
    		// 
    		// buttonItem637
    		// 
    		this.buttonItem637.GlobalName = "GrowthRateParallelMNT";
    		this.buttonItem637.ImagePaddingHorizontal = 8;
    		this.buttonItem637.Name = "buttonItem637";
    		this.buttonItem637.Text = "Previous Minute";
    		// 
    		// labelItem80
    		// 
    		this.labelItem80.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem80.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem80.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem80.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem80.Name = "labelItem80";
    		this.labelItem80.PaddingBottom = 1;
    		this.labelItem80.PaddingLeft = 10;
    		this.labelItem80.PaddingTop = 1;
    		this.labelItem80.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem80.Text = "Periods";
    		// 
    		// comboBoxItem36
    		// 
    		this.comboBoxItem36.Caption = "Count Back Periods:";
    		this.comboBoxItem36.ComboWidth = 60;
    		this.comboBoxItem36.DropDownHeight = 106;
    		this.comboBoxItem36.GlobalName = "GrowthRateNumberOfPeriods";
    		this.comboBoxItem36.ItemHeight = 16;
    		this.comboBoxItem36.Name = "comboBoxItem36";
    		// 
    		// buttonItem638
    		// 
    		this.buttonItem638.BeginGroup = true;
    		this.buttonItem638.GlobalName = "Difference";
    		this.buttonItem638.ImagePaddingHorizontal = 8;
    		this.buttonItem638.Name = "buttonItem638";
    		this.buttonItem638.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem81,
            this.comboBoxItem37,
            this.labelItem82,
            this.buttonItem639,
            this.labelItem83,
            this.buttonItem640,
            this.buttonItem641,
            this.buttonItem642,
            this.buttonItem643,
            this.buttonItem644,
            this.buttonItem645,
            this.labelItem84,
            this.comboBoxItem38});
    		this.buttonItem638.Text = "Difference";
    		// 
    		// labelItem81
    		// 
    		this.labelItem81.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem81.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem81.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem81.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem81.GlobalName = "TimeLabel";
    		this.labelItem81.Name = "labelItem81";
    		this.labelItem81.PaddingBottom = 1;
    		this.labelItem81.PaddingLeft = 10;
    		this.labelItem81.PaddingTop = 1;
    		this.labelItem81.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem81.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem37
    		// 
    		this.comboBoxItem37.AutoCollapseOnClick = false;
    		this.comboBoxItem37.Caption = "Dimension:";
    		this.comboBoxItem37.ComboWidth = 100;
    		this.comboBoxItem37.DropDownHeight = 106;
    		this.comboBoxItem37.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem37.ItemHeight = 16;
    		this.comboBoxItem37.Name = "comboBoxItem37";
    		// 
    		// labelItem82
    		// 
    		this.labelItem82.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem82.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem82.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem82.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem82.Name = "labelItem82";
    		this.labelItem82.PaddingBottom = 1;
    		this.labelItem82.PaddingLeft = 10;
    		this.labelItem82.PaddingTop = 1;
    		this.labelItem82.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem82.Text = "Difference";
    		// 
    		// buttonItem639
    		// 
    		this.buttonItem639.GlobalName = "DiffPrior";
    		this.buttonItem639.ImagePaddingHorizontal = 8;
    		this.buttonItem639.Name = "buttonItem639";
    		this.buttonItem639.Text = "Over Previous Period";
    		// 
    		// labelItem83
    		// 
    		this.labelItem83.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem83.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem83.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem83.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem83.Name = "labelItem83";
    		this.labelItem83.PaddingBottom = 1;
    		this.labelItem83.PaddingLeft = 10;
    		this.labelItem83.PaddingTop = 1;
    		this.labelItem83.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem83.Text = "Difference Over Same Period";
    		// 
    		// buttonItem640
    		// 
    		this.buttonItem640.GlobalName = "DiffParallelY";
    		this.buttonItem640.ImagePaddingHorizontal = 8;
    		this.buttonItem640.Name = "buttonItem640";
    		this.buttonItem640.Text = "Prior Year";
    		// 
    		// buttonItem641
    		// 
    		this.buttonItem641.GlobalName = "DiffParallelQ";
    		this.buttonItem641.ImagePaddingHorizontal = 8;
    		this.buttonItem641.Name = "buttonItem641";
    		this.buttonItem641.Text = "Prior Quarter";
    		// 
    		// buttonItem642
    		// 
    		this.buttonItem642.GlobalName = "DiffParallelM";
    		this.buttonItem642.ImagePaddingHorizontal = 8;
    		this.buttonItem642.Name = "buttonItem642";
    		this.buttonItem642.Text = "Prior Month";
    		// 
    		// buttonItem643
    		// 
    		this.buttonItem643.BeginGroup = true;
    		this.buttonItem643.GlobalName = "DiffParallelD";
    		this.buttonItem643.ImagePaddingHorizontal = 8;
    		this.buttonItem643.Name = "buttonItem643";
    		this.buttonItem643.Text = "Prior Day";
    		// 
    		// buttonItem644
    		// 
    		this.buttonItem644.GlobalName = "DiffParallelH";
    		this.buttonItem644.ImagePaddingHorizontal = 8;
    		this.buttonItem644.Name = "buttonItem644";
    		this.buttonItem644.Text = "Previous Hour";
    		// 
    		// buttonItem645
    		// 
    		this.buttonItem645.GlobalName = "DiffParallelMNT";
    		this.buttonItem645.ImagePaddingHorizontal = 8;
    		this.buttonItem645.Name = "buttonItem645";
    		this.buttonItem645.Text = "Previous Minute";
    		// 
    		// labelItem84
    		// 
    		this.labelItem84.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem84.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem84.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem84.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem84.Name = "labelItem84";
    		this.labelItem84.PaddingBottom = 1;
    		this.labelItem84.PaddingLeft = 10;
    		this.labelItem84.PaddingTop = 1;
    		this.labelItem84.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem84.Text = "Periods";
    		// 
    		// comboBoxItem38
    		// 
    		this.comboBoxItem38.Caption = "Count Back Periods:";
    		this.comboBoxItem38.ComboWidth = 60;
    		this.comboBoxItem38.DropDownHeight = 106;
    		this.comboBoxItem38.GlobalName = "DiffNumberOfPeriods";
    		this.comboBoxItem38.ItemHeight = 16;
    		this.comboBoxItem38.Name = "comboBoxItem38";
    		// 
    		// buttonItem646
    		// 
    		this.buttonItem646.GlobalName = "Contribution";
    		this.buttonItem646.ImagePaddingHorizontal = 8;
    		this.buttonItem646.Name = "buttonItem646";
    		this.buttonItem646.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem85,
            this.comboBoxItem39,
            this.labelItem86,
            this.buttonItem647,
            this.buttonItem648,
            this.buttonItem649,
            this.buttonItem650,
            this.buttonItem651,
            this.buttonItem652,
            this.buttonItem653,
            this.buttonItem654,
            this.labelItem87,
            this.comboBoxItem40,
            this.buttonItem655,
            this.buttonItem656});
    		this.buttonItem646.Text = "Contribution";
    		// 
    		// labelItem85
    		// 
    		this.labelItem85.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem85.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem85.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem85.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem85.GlobalName = "TimeLabel";
    		this.labelItem85.Name = "labelItem85";
    		this.labelItem85.PaddingBottom = 1;
    		this.labelItem85.PaddingLeft = 10;
    		this.labelItem85.PaddingTop = 1;
    		this.labelItem85.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem85.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem39
    		// 
    		this.comboBoxItem39.AutoCollapseOnClick = false;
    		this.comboBoxItem39.Caption = "Dimension:";
    		this.comboBoxItem39.ComboWidth = 100;
    		this.comboBoxItem39.DropDownHeight = 106;
    		this.comboBoxItem39.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem39.ItemHeight = 16;
    		this.comboBoxItem39.Name = "comboBoxItem39";
    		// 
    		// labelItem86
    		// 
    		this.labelItem86.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem86.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem86.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem86.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem86.Name = "labelItem86";
    		this.labelItem86.PaddingBottom = 1;
    		this.labelItem86.PaddingLeft = 10;
    		this.labelItem86.PaddingTop = 1;
    		this.labelItem86.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem86.Text = "Contribution To Time";
    		// 
    		// buttonItem647
    		// 
    		this.buttonItem647.GlobalName = "ContributionY";
    		this.buttonItem647.ImagePaddingHorizontal = 8;
    		this.buttonItem647.Name = "buttonItem647";
    		this.buttonItem647.Text = "To Year";
    		// 
    		// buttonItem648
    		// 
    		this.buttonItem648.GlobalName = "ContributionQ";
    		this.buttonItem648.ImagePaddingHorizontal = 8;
    		this.buttonItem648.Name = "buttonItem648";
    		this.buttonItem648.Text = "To Quarter";
    		// 
    		// buttonItem649
    		// 
    		this.buttonItem649.GlobalName = "ContributionM";
    		this.buttonItem649.ImagePaddingHorizontal = 8;
    		this.buttonItem649.Name = "buttonItem649";
    		this.buttonItem649.Text = "To Month";
    		// 
    		// buttonItem650
    		// 
    		this.buttonItem650.GlobalName = "ContributionD";
    		this.buttonItem650.ImagePaddingHorizontal = 8;
    		this.buttonItem650.Name = "buttonItem650";
    		this.buttonItem650.Text = "To Day";
    		// 
    		// buttonItem651
    		// 
    		this.buttonItem651.GlobalName = "ContributionH";
    		this.buttonItem651.ImagePaddingHorizontal = 8;
    		this.buttonItem651.Name = "buttonItem651";
    		this.buttonItem651.Text = "To Hour";
    		// 
    		// buttonItem652
    		// 
    		this.buttonItem652.GlobalName = "ContributionMN";
    		this.buttonItem652.ImagePaddingHorizontal = 8;
    		this.buttonItem652.Name = "buttonItem652";
    		this.buttonItem652.Text = "To Minute";
    		// 
    		// buttonItem653
    		// 
    		this.buttonItem653.BeginGroup = true;
    		this.buttonItem653.GlobalName = "ContributionToParent";
    		this.buttonItem653.ImagePaddingHorizontal = 8;
    		this.buttonItem653.Name = "buttonItem653";
    		this.buttonItem653.Text = "To Parent";
    		// 
    		// buttonItem654
    		// 
    		this.buttonItem654.GlobalName = "ContributionTotal";
    		this.buttonItem654.ImagePaddingHorizontal = 8;
    		this.buttonItem654.Name = "buttonItem654";
    		this.buttonItem654.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
    		// 
    		// labelItem87
    		// 
    		this.labelItem87.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem87.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem87.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem87.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem87.Name = "labelItem87";
    		this.labelItem87.PaddingBottom = 1;
    		this.labelItem87.PaddingLeft = 10;
    		this.labelItem87.PaddingTop = 1;
    		this.labelItem87.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem87.Text = "Contribution To Other Dimensions";
    		// 
    		// comboBoxItem40
    		// 
    		this.comboBoxItem40.Caption = "Dimension:";
    		this.comboBoxItem40.DropDownHeight = 106;
    		this.comboBoxItem40.GlobalName = "ContributionDimensionsCombo";
    		this.comboBoxItem40.ItemHeight = 16;
    		this.comboBoxItem40.Name = "comboBoxItem40";
    		// 
    		// buttonItem655
    		// 
    		this.buttonItem655.BeginGroup = true;
    		this.buttonItem655.GlobalName = "ContributionToParent";
    		this.buttonItem655.ImagePaddingHorizontal = 8;
    		this.buttonItem655.Name = "buttonItem655";
    		this.buttonItem655.Text = "To Parent";
    		// 
    		// buttonItem656
    		// 
    		this.buttonItem656.GlobalName = "ContributionTotal";
    		this.buttonItem656.ImagePaddingHorizontal = 8;
    		this.buttonItem656.Name = "buttonItem656";
    		this.buttonItem656.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
    		// 
    		// buttonItem657
    		// 
    		this.buttonItem657.BeginGroup = true;
    		this.buttonItem657.GlobalName = "AtPeriod";
    		this.buttonItem657.ImagePaddingHorizontal = 8;
    		this.buttonItem657.Name = "buttonItem657";
    		this.buttonItem657.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem88,
            this.comboBoxItem41,
            this.labelItem89,
            this.buttonItem658,
            this.labelItem90,
            this.buttonItem659,
            this.buttonItem660,
            this.buttonItem661,
            this.buttonItem662,
            this.buttonItem663,
            this.buttonItem664,
            this.labelItem91,
            this.comboBoxItem42});
    		this.buttonItem657.Text = "(Hidden) For Past Period";
    		this.buttonItem657.Visible = false;
    		// 
    		// labelItem88
    		// 
    		this.labelItem88.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem88.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem88.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem88.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem88.GlobalName = "TimeLabel";
    		this.labelItem88.Name = "labelItem88";
    		this.labelItem88.PaddingBottom = 1;
    		this.labelItem88.PaddingLeft = 10;
    		this.labelItem88.PaddingTop = 1;
    		this.labelItem88.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem88.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem41
    		// 
    		this.comboBoxItem41.AutoCollapseOnClick = false;
    		this.comboBoxItem41.Caption = "Dimension:";
    		this.comboBoxItem41.ComboWidth = 100;
    		this.comboBoxItem41.DropDownHeight = 106;
    		this.comboBoxItem41.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem41.ItemHeight = 16;
    		this.comboBoxItem41.Name = "comboBoxItem41";
    		// 
    		// labelItem89
    		// 
    		this.labelItem89.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem89.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem89.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem89.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem89.Name = "labelItem89";
    		this.labelItem89.PaddingBottom = 1;
    		this.labelItem89.PaddingLeft = 10;
    		this.labelItem89.PaddingTop = 1;
    		this.labelItem89.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem89.Text = "Previous Period";
    		// 
    		// buttonItem658
    		// 
    		this.buttonItem658.GlobalName = "PreviousPeriod";
    		this.buttonItem658.ImagePaddingHorizontal = 8;
    		this.buttonItem658.Name = "buttonItem658";
    		this.buttonItem658.Text = "Previous Period";
    		// 
    		// labelItem90
    		// 
    		this.labelItem90.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem90.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem90.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem90.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem90.Name = "labelItem90";
    		this.labelItem90.PaddingBottom = 1;
    		this.labelItem90.PaddingLeft = 10;
    		this.labelItem90.PaddingTop = 1;
    		this.labelItem90.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem90.Text = "Parallel Period";
    		// 
    		// buttonItem659
    		// 
    		this.buttonItem659.GlobalName = "ParallelY";
    		this.buttonItem659.ImagePaddingHorizontal = 8;
    		this.buttonItem659.Name = "buttonItem659";
    		this.buttonItem659.Text = "Prior Year";
    		// 
    		// buttonItem660
    		// 
    		this.buttonItem660.GlobalName = "ParallelQ";
    		this.buttonItem660.ImagePaddingHorizontal = 8;
    		this.buttonItem660.Name = "buttonItem660";
    		this.buttonItem660.Text = "Prior Quarter";
    		// 
    		// buttonItem661
    		// 
    		this.buttonItem661.GlobalName = "ParallelM";
    		this.buttonItem661.ImagePaddingHorizontal = 8;
    		this.buttonItem661.Name = "buttonItem661";
    		this.buttonItem661.Text = "Prior Month";
    		// 
    		// buttonItem662
    		// 
    		this.buttonItem662.BeginGroup = true;
    		this.buttonItem662.GlobalName = "ParallelD";
    		this.buttonItem662.ImagePaddingHorizontal = 8;
    		this.buttonItem662.Name = "buttonItem662";
    		this.buttonItem662.Text = "Prior Day";
    		// 
    		// buttonItem663
    		// 
    		this.buttonItem663.GlobalName = "ParallelH";
    		this.buttonItem663.ImagePaddingHorizontal = 8;
    		this.buttonItem663.Name = "buttonItem663";
    		this.buttonItem663.Text = "Previous Hour";
    		// 
    		// buttonItem664
    		// 
    		this.buttonItem664.GlobalName = "ParallelMNT";
    		this.buttonItem664.ImagePaddingHorizontal = 8;
    		this.buttonItem664.Name = "buttonItem664";
    		this.buttonItem664.Text = "Previous Minute";
    		// 
    		// labelItem91
    		// 
    		this.labelItem91.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem91.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem91.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem91.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem91.Name = "labelItem91";
    		this.labelItem91.PaddingBottom = 1;
    		this.labelItem91.PaddingLeft = 10;
    		this.labelItem91.PaddingTop = 1;
    		this.labelItem91.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem91.Text = "Periods";
    		// 
    		// comboBoxItem42
    		// 
    		this.comboBoxItem42.Caption = "Count Periods:";
    		this.comboBoxItem42.ComboWidth = 60;
    		this.comboBoxItem42.DropDownHeight = 106;
    		this.comboBoxItem42.GlobalName = "AtPeriodNumberOfPeriods";
    		this.comboBoxItem42.ItemHeight = 16;
    		this.comboBoxItem42.Name = "comboBoxItem42";
    		// 
    		// buttonItem665
    		// 
    		this.buttonItem665.BeginGroup = true;
    		this.buttonItem665.GlobalName = "CountActivePeriods";
    		this.buttonItem665.ImagePaddingHorizontal = 8;
    		this.buttonItem665.Name = "buttonItem665";
    		this.buttonItem665.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem92,
            this.buttonItem666,
            this.buttonItem667,
            this.buttonItem668,
            this.buttonItem669,
            this.buttonItem670,
            this.buttonItem671,
            this.buttonItem672,
            this.comboBoxItem43});
    		this.buttonItem665.Text = "(Hidden) Count Active Period";
    		this.buttonItem665.Visible = false;
    		// 
    		// labelItem92
    		// 
    		this.labelItem92.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem92.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem92.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem92.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem92.Name = "labelItem92";
    		this.labelItem92.PaddingBottom = 1;
    		this.labelItem92.PaddingLeft = 10;
    		this.labelItem92.PaddingTop = 1;
    		this.labelItem92.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem92.Text = "Count Active Periods";
    		// 
    		// buttonItem666
    		// 
    		this.buttonItem666.GlobalName = "CountChildren";
    		this.buttonItem666.ImagePaddingHorizontal = 8;
    		this.buttonItem666.Name = "buttonItem666";
    		this.buttonItem666.Text = "Active Children";
    		// 
    		// buttonItem667
    		// 
    		this.buttonItem667.BeginGroup = true;
    		this.buttonItem667.GlobalName = "CountY";
    		this.buttonItem667.ImagePaddingHorizontal = 8;
    		this.buttonItem667.Name = "buttonItem667";
    		this.buttonItem667.Text = "Active Years";
    		// 
    		// buttonItem668
    		// 
    		this.buttonItem668.GlobalName = "CountQ";
    		this.buttonItem668.ImagePaddingHorizontal = 8;
    		this.buttonItem668.Name = "buttonItem668";
    		this.buttonItem668.Text = "Active Quarters";
    		// 
    		// buttonItem669
    		// 
    		this.buttonItem669.GlobalName = "CountM";
    		this.buttonItem669.ImagePaddingHorizontal = 8;
    		this.buttonItem669.Name = "buttonItem669";
    		this.buttonItem669.Text = "Active Months";
    		// 
    		// buttonItem670
    		// 
    		this.buttonItem670.BeginGroup = true;
    		this.buttonItem670.GlobalName = "CountD";
    		this.buttonItem670.ImagePaddingHorizontal = 8;
    		this.buttonItem670.Name = "buttonItem670";
    		this.buttonItem670.Text = "Active Days";
    		// 
    		// buttonItem671
    		// 
    		this.buttonItem671.GlobalName = "CountH";
    		this.buttonItem671.ImagePaddingHorizontal = 8;
    		this.buttonItem671.Name = "buttonItem671";
    		this.buttonItem671.Text = "Active Hours";
    		// 
    		// buttonItem672
    		// 
    		this.buttonItem672.GlobalName = "CountS";
    		this.buttonItem672.ImagePaddingHorizontal = 8;
    		this.buttonItem672.Name = "buttonItem672";
    		this.buttonItem672.Text = "Active Seconds";
    		// 
    		// comboBoxItem43
    		// 
    		this.comboBoxItem43.BeginGroup = true;
    		this.comboBoxItem43.Caption = "Count Back Periods:";
    		this.comboBoxItem43.DropDownHeight = 106;
    		this.comboBoxItem43.GlobalName = "CountTimeNumberOfPeriods";
    		this.comboBoxItem43.ItemHeight = 16;
    		this.comboBoxItem43.Name = "comboBoxItem43";
    		this.comboBoxItem43.Visible = false;
    		// 
    		// buttonItem673
    		// 
    		this.buttonItem673.BeginGroup = true;
    		this.buttonItem673.GlobalName = "RunningSum";
    		this.buttonItem673.ImagePaddingHorizontal = 8;
    		this.buttonItem673.Name = "buttonItem673";
    		this.buttonItem673.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem93,
            this.comboBoxItem44,
            this.labelItem94,
            this.buttonItem674,
            this.buttonItem675,
            this.buttonItem676,
            this.buttonItem677,
            this.buttonItem678,
            this.buttonItem679});
    		this.buttonItem673.Text = "Running Sum";
    		// 
    		// labelItem93
    		// 
    		this.labelItem93.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem93.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem93.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem93.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem93.GlobalName = "TimeLabel";
    		this.labelItem93.Name = "labelItem93";
    		this.labelItem93.PaddingBottom = 1;
    		this.labelItem93.PaddingLeft = 10;
    		this.labelItem93.PaddingTop = 1;
    		this.labelItem93.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem93.Text = "Select Time Dimension";
    		// 
    		// comboBoxItem44
    		// 
    		this.comboBoxItem44.AutoCollapseOnClick = false;
    		this.comboBoxItem44.Caption = "Dimension:";
    		this.comboBoxItem44.ComboWidth = 100;
    		this.comboBoxItem44.DropDownHeight = 106;
    		this.comboBoxItem44.GlobalName = "TimeDimensionsCombo";
    		this.comboBoxItem44.ItemHeight = 16;
    		this.comboBoxItem44.Name = "comboBoxItem44";
    		// 
    		// labelItem94
    		// 
    		this.labelItem94.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
    		this.labelItem94.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
    		this.labelItem94.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
    		this.labelItem94.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
    		this.labelItem94.Name = "labelItem94";
    		this.labelItem94.PaddingBottom = 1;
    		this.labelItem94.PaddingLeft = 10;
    		this.labelItem94.PaddingTop = 1;
    		this.labelItem94.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
    		this.labelItem94.Text = "Running Sum";
    		// 
    		// buttonItem674
    		// 
    		this.buttonItem674.GlobalName = "SumYTD";
    		this.buttonItem674.ImagePaddingHorizontal = 8;
    		this.buttonItem674.Name = "buttonItem674";
    		this.buttonItem674.Text = "Year-To-Date";
    		// 
    		// buttonItem675
    		// 
    		this.buttonItem675.GlobalName = "SumQTD";
    		this.buttonItem675.ImagePaddingHorizontal = 8;
    		this.buttonItem675.Name = "buttonItem675";
    		this.buttonItem675.Text = "Quarter-To-Date";
    		// 
    		// buttonItem676
    		// 
    		this.buttonItem676.GlobalName = "SumMTD";
    		this.buttonItem676.ImagePaddingHorizontal = 8;
    		this.buttonItem676.Name = "buttonItem676";
    		this.buttonItem676.Text = "Month-To-Date";
    		// 
    		// buttonItem677
    		// 
    		this.buttonItem677.BeginGroup = true;
    		this.buttonItem677.GlobalName = "SumDTD";
    		this.buttonItem677.ImagePaddingHorizontal = 8;
    		this.buttonItem677.Name = "buttonItem677";
    		this.buttonItem677.Text = "From Beginning Of Day";
    		this.buttonItem677.Visible = false;
    		// 
    		// buttonItem678
    		// 
    		this.buttonItem678.GlobalName = "SumHTD";
    		this.buttonItem678.ImagePaddingHorizontal = 8;
    		this.buttonItem678.Name = "buttonItem678";
    		this.buttonItem678.Text = "This Hour";
    		this.buttonItem678.Visible = false;
    		// 
    		// buttonItem679
    		// 
    		this.buttonItem679.GlobalName = "SumMNTD";
    		this.buttonItem679.ImagePaddingHorizontal = 8;
    		this.buttonItem679.Name = "buttonItem679";
    		this.buttonItem679.Text = "This Minute";
    		this.buttonItem679.Visible = false;
    		// 
    		// buttonItem680
    		// 
    		this.buttonItem680.GlobalName = "RunningAverage";
    		this.buttonItem680.ImagePaddingHorizontal = 8;
    		this.buttonItem680.Name = "buttonItem680";

        }
    }    
}
