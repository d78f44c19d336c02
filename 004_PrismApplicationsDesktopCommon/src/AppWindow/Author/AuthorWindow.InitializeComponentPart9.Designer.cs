namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    partial class AuthorWindow
    {
        private void InitializeComponentPart9()
        {
            // 
            // labelItem241
            // 
            this.labelItem241.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem241.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem241.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem241.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem241.Name = "labelItem241";
            this.labelItem241.PaddingBottom = 1;
            this.labelItem241.PaddingLeft = 10;
            this.labelItem241.PaddingTop = 1;
            this.labelItem241.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem241.Text = "Growth";
            // 
            // buttonItem890
            // 
            this.buttonItem890.GlobalName = "GrowthPrevPeriod";
            this.buttonItem890.ImagePaddingHorizontal = 8;
            this.buttonItem890.Name = "buttonItem890";
            this.buttonItem890.Text = "Over Previous Period";
            // 
            // labelItem242
            // 
            this.labelItem242.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem242.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem242.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem242.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem242.Name = "labelItem242";
            this.labelItem242.PaddingBottom = 1;
            this.labelItem242.PaddingLeft = 10;
            this.labelItem242.PaddingTop = 1;
            this.labelItem242.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem242.Text = "Growth Over Same Period";
            // 
            // buttonItem891
            // 
            this.buttonItem891.GlobalName = "GrowthParallelY";
            this.buttonItem891.ImagePaddingHorizontal = 8;
            this.buttonItem891.Name = "buttonItem891";
            this.buttonItem891.Tag = "1";
            this.buttonItem891.Text = "Prior Year";
            // 
            // buttonItem892
            // 
            this.buttonItem892.GlobalName = "GrowthParallelQ";
            this.buttonItem892.ImagePaddingHorizontal = 8;
            this.buttonItem892.Name = "buttonItem892";
            this.buttonItem892.Tag = "2";
            this.buttonItem892.Text = "Prior Quarter";
            // 
            // buttonItem893
            // 
            this.buttonItem893.GlobalName = "GrowthParallelM";
            this.buttonItem893.ImagePaddingHorizontal = 8;
            this.buttonItem893.Name = "buttonItem893";
            this.buttonItem893.Tag = "3";
            this.buttonItem893.Text = "Prior Month";
            // 
            // buttonItem894
            // 
            this.buttonItem894.GlobalName = "GrowthParallelD";
            this.buttonItem894.ImagePaddingHorizontal = 8;
            this.buttonItem894.Name = "buttonItem894";
            this.buttonItem894.Tag = "4";
            this.buttonItem894.Text = "Prior Day";
            // 
            // buttonItem895
            // 
            this.buttonItem895.GlobalName = "GrowthParallelH";
            this.buttonItem895.ImagePaddingHorizontal = 8;
            this.buttonItem895.Name = "buttonItem895";
            this.buttonItem895.Tag = "5";
            this.buttonItem895.Text = "Previous Hour";
            this.buttonItem895.Visible = false;
            // 
            // buttonItem896
            // 
            this.buttonItem896.GlobalName = "GrowthParallelMNT";
            this.buttonItem896.ImagePaddingHorizontal = 8;
            this.buttonItem896.Name = "buttonItem896";
            this.buttonItem896.Tag = "6";
            this.buttonItem896.Text = "Previous Minute";
            this.buttonItem896.Visible = false;
            // 
            // labelItem243
            // 
            this.labelItem243.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem243.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem243.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem243.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem243.Name = "labelItem243";
            this.labelItem243.PaddingBottom = 1;
            this.labelItem243.PaddingLeft = 10;
            this.labelItem243.PaddingTop = 1;
            this.labelItem243.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem243.Text = "Periods";
            // 
            // comboBoxItem98
            // 
            this.comboBoxItem98.Caption = "Count Back Periods:";
            this.comboBoxItem98.ComboWidth = 60;
            this.comboBoxItem98.DropDownHeight = 106;
            this.comboBoxItem98.GlobalName = "GrowthNumberOfPeriods";
            this.comboBoxItem98.ItemHeight = 16;
            this.comboBoxItem98.Name = "comboBoxItem98";
            // 
            // buttonItem897
            // 
            this.buttonItem897.GlobalName = "GrowthRate";
            this.buttonItem897.ImagePaddingHorizontal = 8;
            this.buttonItem897.Name = "buttonItem897";
            this.buttonItem897.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem244,
            this.comboBoxItem99,
            this.labelItem245,
            this.buttonItem898,
            this.labelItem246,
            this.buttonItem899,
            this.buttonItem900,
            this.buttonItem901,
            this.buttonItem902,
            this.buttonItem903,
            this.buttonItem904,
            this.labelItem247,
            this.comboBoxItem100});
            this.buttonItem897.Text = "Growth Rate";
            this.buttonItem897.Visible = false;
            // 
            // labelItem244
            // 
            this.labelItem244.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem244.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem244.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem244.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem244.GlobalName = "TimeLabel";
            this.labelItem244.Name = "labelItem244";
            this.labelItem244.PaddingBottom = 1;
            this.labelItem244.PaddingLeft = 10;
            this.labelItem244.PaddingTop = 1;
            this.labelItem244.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem244.Text = "Select Time Dimension";
            // 
            // comboBoxItem99
            // 
            this.comboBoxItem99.AutoCollapseOnClick = false;
            this.comboBoxItem99.Caption = "Dimension:";
            this.comboBoxItem99.ComboWidth = 100;
            this.comboBoxItem99.DropDownHeight = 106;
            this.comboBoxItem99.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem99.ItemHeight = 16;
            this.comboBoxItem99.Name = "comboBoxItem99";
            // 
            // labelItem245
            // 
            this.labelItem245.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem245.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem245.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem245.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem245.Name = "labelItem245";
            this.labelItem245.PaddingBottom = 1;
            this.labelItem245.PaddingLeft = 10;
            this.labelItem245.PaddingTop = 1;
            this.labelItem245.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem245.Text = "Growth Rate";
            // 
            // buttonItem898
            // 
            this.buttonItem898.GlobalName = "GrowthRatePrevPeriod";
            this.buttonItem898.ImagePaddingHorizontal = 8;
            this.buttonItem898.Name = "buttonItem898";
            this.buttonItem898.Text = "Over Previous Period";
            // 
            // labelItem246
            // 
            this.labelItem246.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem246.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem246.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem246.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem246.Name = "labelItem246";
            this.labelItem246.PaddingBottom = 1;
            this.labelItem246.PaddingLeft = 10;
            this.labelItem246.PaddingTop = 1;
            this.labelItem246.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem246.Text = "Growth Over Same Period";
            // 
            // buttonItem899
            // 
            this.buttonItem899.GlobalName = "GrowthRateParallelY";
            this.buttonItem899.ImagePaddingHorizontal = 8;
            this.buttonItem899.Name = "buttonItem899";
            this.buttonItem899.Text = "Prior Year";
            // 
            // buttonItem900
            // 
            this.buttonItem900.GlobalName = "GrowthRateParallelQ";
            this.buttonItem900.ImagePaddingHorizontal = 8;
            this.buttonItem900.Name = "buttonItem900";
            this.buttonItem900.Text = "Prior Quarter";
            // 
            // buttonItem901
            // 
            this.buttonItem901.GlobalName = "GrowthRateParallelM";
            this.buttonItem901.ImagePaddingHorizontal = 8;
            this.buttonItem901.Name = "buttonItem901";
            this.buttonItem901.Text = "Prior Month";
            // 
            // buttonItem902
            // 
            this.buttonItem902.BeginGroup = true;
            this.buttonItem902.GlobalName = "GrowthRateParallelD";
            this.buttonItem902.ImagePaddingHorizontal = 8;
            this.buttonItem902.Name = "buttonItem902";
            this.buttonItem902.Text = "Prior Day";
            // 
            // buttonItem903
            // 
            this.buttonItem903.GlobalName = "GrowthRateParallelH";
            this.buttonItem903.ImagePaddingHorizontal = 8;
            this.buttonItem903.Name = "buttonItem903";
            this.buttonItem903.Text = "Previous Hour";
            // 
            // buttonItem904
            // 
            this.buttonItem904.GlobalName = "GrowthRateParallelMNT";
            this.buttonItem904.ImagePaddingHorizontal = 8;
            this.buttonItem904.Name = "buttonItem904";
            this.buttonItem904.Text = "Previous Minute";
            // 
            // labelItem247
            // 
            this.labelItem247.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem247.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem247.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem247.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem247.Name = "labelItem247";
            this.labelItem247.PaddingBottom = 1;
            this.labelItem247.PaddingLeft = 10;
            this.labelItem247.PaddingTop = 1;
            this.labelItem247.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem247.Text = "Periods";
            // 
            // comboBoxItem100
            // 
            this.comboBoxItem100.Caption = "Count Back Periods:";
            this.comboBoxItem100.ComboWidth = 60;
            this.comboBoxItem100.DropDownHeight = 106;
            this.comboBoxItem100.GlobalName = "GrowthRateNumberOfPeriods";
            this.comboBoxItem100.ItemHeight = 16;
            this.comboBoxItem100.Name = "comboBoxItem100";
            // 
            // buttonItem905
            // 
            this.buttonItem905.BeginGroup = true;
            this.buttonItem905.GlobalName = "Difference";
            this.buttonItem905.ImagePaddingHorizontal = 8;
            this.buttonItem905.Name = "buttonItem905";
            this.buttonItem905.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem248,
            this.comboBoxItem101,
            this.labelItem249,
            this.buttonItem906,
            this.labelItem250,
            this.buttonItem907,
            this.buttonItem908,
            this.buttonItem909,
            this.buttonItem910,
            this.buttonItem911,
            this.buttonItem912,
            this.labelItem251,
            this.comboBoxItem102});
            this.buttonItem905.Text = "Difference";
            // 
            // labelItem248
            // 
            this.labelItem248.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem248.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem248.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem248.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem248.GlobalName = "TimeLabel";
            this.labelItem248.Name = "labelItem248";
            this.labelItem248.PaddingBottom = 1;
            this.labelItem248.PaddingLeft = 10;
            this.labelItem248.PaddingTop = 1;
            this.labelItem248.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem248.Text = "Select Time Dimension";
            // 
            // comboBoxItem101
            // 
            this.comboBoxItem101.AutoCollapseOnClick = false;
            this.comboBoxItem101.Caption = "Dimension:";
            this.comboBoxItem101.ComboWidth = 100;
            this.comboBoxItem101.DropDownHeight = 106;
            this.comboBoxItem101.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem101.ItemHeight = 16;
            this.comboBoxItem101.Name = "comboBoxItem101";
            // 
            // labelItem249
            // 
            this.labelItem249.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem249.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem249.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem249.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem249.Name = "labelItem249";
            this.labelItem249.PaddingBottom = 1;
            this.labelItem249.PaddingLeft = 10;
            this.labelItem249.PaddingTop = 1;
            this.labelItem249.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem249.Text = "Difference";
            // 
            // buttonItem906
            // 
            this.buttonItem906.GlobalName = "DiffPrior";
            this.buttonItem906.ImagePaddingHorizontal = 8;
            this.buttonItem906.Name = "buttonItem906";
            this.buttonItem906.Text = "Over Previous Period";
            // 
            // labelItem250
            // 
            this.labelItem250.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem250.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem250.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem250.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem250.Name = "labelItem250";
            this.labelItem250.PaddingBottom = 1;
            this.labelItem250.PaddingLeft = 10;
            this.labelItem250.PaddingTop = 1;
            this.labelItem250.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem250.Text = "Difference Over Same Period";
            // 
            // buttonItem907
            // 
            this.buttonItem907.GlobalName = "DiffParallelY";
            this.buttonItem907.ImagePaddingHorizontal = 8;
            this.buttonItem907.Name = "buttonItem907";
            this.buttonItem907.Tag = "1";
            this.buttonItem907.Text = "Prior Year";
            // 
            // buttonItem908
            // 
            this.buttonItem908.GlobalName = "DiffParallelQ";
            this.buttonItem908.ImagePaddingHorizontal = 8;
            this.buttonItem908.Name = "buttonItem908";
            this.buttonItem908.Tag = "2";
            this.buttonItem908.Text = "Prior Quarter";
            // 
            // buttonItem909
            // 
            this.buttonItem909.GlobalName = "DiffParallelM";
            this.buttonItem909.ImagePaddingHorizontal = 8;
            this.buttonItem909.Name = "buttonItem909";
            this.buttonItem909.Tag = "3";
            this.buttonItem909.Text = "Prior Month";
            // 
            // buttonItem910
            // 
            this.buttonItem910.GlobalName = "DiffParallelD";
            this.buttonItem910.ImagePaddingHorizontal = 8;
            this.buttonItem910.Name = "buttonItem910";
            this.buttonItem910.Tag = "4";
            this.buttonItem910.Text = "Prior Day";
            // 
            // buttonItem911
            // 
            this.buttonItem911.GlobalName = "DiffParallelH";
            this.buttonItem911.ImagePaddingHorizontal = 8;
            this.buttonItem911.Name = "buttonItem911";
            this.buttonItem911.Tag = "5";
            this.buttonItem911.Text = "Previous Hour";
            this.buttonItem911.Visible = false;
            // 
            // buttonItem912
            // 
            this.buttonItem912.GlobalName = "DiffParallelMNT";
            this.buttonItem912.ImagePaddingHorizontal = 8;
            this.buttonItem912.Name = "buttonItem912";
            this.buttonItem912.Tag = "6";
            this.buttonItem912.Text = "Previous Minute";
            this.buttonItem912.Visible = false;
            // 
            // labelItem251
            // 
            this.labelItem251.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem251.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem251.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem251.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem251.Name = "labelItem251";
            this.labelItem251.PaddingBottom = 1;
            this.labelItem251.PaddingLeft = 10;
            this.labelItem251.PaddingTop = 1;
            this.labelItem251.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem251.Text = "Periods";
            // 
            // comboBoxItem102
            // 
            this.comboBoxItem102.Caption = "Count Back Periods:";
            this.comboBoxItem102.ComboWidth = 60;
            this.comboBoxItem102.DropDownHeight = 106;
            this.comboBoxItem102.GlobalName = "DiffNumberOfPeriods";
            this.comboBoxItem102.ItemHeight = 16;
            this.comboBoxItem102.Name = "comboBoxItem102";
            // 
            // buttonItem913
            // 
            this.buttonItem913.GlobalName = "Contribution";
            this.buttonItem913.ImagePaddingHorizontal = 8;
            this.buttonItem913.Name = "buttonItem913";
            this.buttonItem913.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem252,
            this.comboBoxItem103,
            this.labelItem253,
            this.buttonItem914,
            this.buttonItem915,
            this.buttonItem916,
            this.buttonItem917,
            this.buttonItem918,
            this.buttonItem919,
            this.buttonItem920,
            this.buttonItem921,
            this.labelItem254,
            this.comboBoxItem104,
            this.buttonItem922,
            this.buttonItem923});
            this.buttonItem913.Text = "Contribution";
            // 
            // labelItem252
            // 
            this.labelItem252.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem252.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem252.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem252.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem252.GlobalName = "TimeLabel";
            this.labelItem252.Name = "labelItem252";
            this.labelItem252.PaddingBottom = 1;
            this.labelItem252.PaddingLeft = 10;
            this.labelItem252.PaddingTop = 1;
            this.labelItem252.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem252.Text = "Select Time Dimension";
            // 
            // comboBoxItem103
            // 
            this.comboBoxItem103.AutoCollapseOnClick = false;
            this.comboBoxItem103.Caption = "Dimension:";
            this.comboBoxItem103.ComboWidth = 100;
            this.comboBoxItem103.DropDownHeight = 106;
            this.comboBoxItem103.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem103.ItemHeight = 16;
            this.comboBoxItem103.Name = "comboBoxItem103";
            // 
            // labelItem253
            // 
            this.labelItem253.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem253.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem253.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem253.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem253.Name = "labelItem253";
            this.labelItem253.PaddingBottom = 1;
            this.labelItem253.PaddingLeft = 10;
            this.labelItem253.PaddingTop = 1;
            this.labelItem253.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem253.Text = "Contribution To Time";
            // 
            // buttonItem914
            // 
            this.buttonItem914.GlobalName = "ContributionY";
            this.buttonItem914.ImagePaddingHorizontal = 8;
            this.buttonItem914.Name = "buttonItem914";
            this.buttonItem914.Tag = "1";
            this.buttonItem914.Text = "To Year";
            // 
            // buttonItem915
            // 
            this.buttonItem915.GlobalName = "ContributionQ";
            this.buttonItem915.ImagePaddingHorizontal = 8;
            this.buttonItem915.Name = "buttonItem915";
            this.buttonItem915.Tag = "2";
            this.buttonItem915.Text = "To Quarter";
            // 
            // buttonItem916
            // 
            this.buttonItem916.GlobalName = "ContributionM";
            this.buttonItem916.ImagePaddingHorizontal = 8;
            this.buttonItem916.Name = "buttonItem916";
            this.buttonItem916.Tag = "3";
            this.buttonItem916.Text = "To Month";
            // 
            // buttonItem917
            // 
            this.buttonItem917.GlobalName = "ContributionD";
            this.buttonItem917.ImagePaddingHorizontal = 8;
            this.buttonItem917.Name = "buttonItem917";
            this.buttonItem917.Tag = "4";
            this.buttonItem917.Text = "To Day";
            // 
            // buttonItem918
            // 
            this.buttonItem918.GlobalName = "ContributionH";
            this.buttonItem918.ImagePaddingHorizontal = 8;
            this.buttonItem918.Name = "buttonItem918";
            this.buttonItem918.Tag = "5";
            this.buttonItem918.Text = "To Hour";
            // 
            // buttonItem919
            // 
            this.buttonItem919.GlobalName = "ContributionMN";
            this.buttonItem919.ImagePaddingHorizontal = 8;
            this.buttonItem919.Name = "buttonItem919";
            this.buttonItem919.Tag = "6";
            this.buttonItem919.Text = "To Minute";
            this.buttonItem919.Visible = false;
            // 
            // buttonItem920
            // 
            this.buttonItem920.BeginGroup = true;
            this.buttonItem920.GlobalName = "ContributionToParent";
            this.buttonItem920.ImagePaddingHorizontal = 8;
            this.buttonItem920.Name = "buttonItem920";
            this.buttonItem920.Text = "To Parent";
            // 
            // buttonItem921
            // 
            this.buttonItem921.GlobalName = "ContributionTotal";
            this.buttonItem921.ImagePaddingHorizontal = 8;
            this.buttonItem921.Name = "buttonItem921";
            this.buttonItem921.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            // 
            // labelItem254
            // 
            this.labelItem254.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem254.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem254.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem254.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem254.Name = "labelItem254";
            this.labelItem254.PaddingBottom = 1;
            this.labelItem254.PaddingLeft = 10;
            this.labelItem254.PaddingTop = 1;
            this.labelItem254.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem254.Text = "Contribution To Other Dimensions";
            // 
            // comboBoxItem104
            // 
            this.comboBoxItem104.Caption = "Dimension:";
            this.comboBoxItem104.DropDownHeight = 106;
            this.comboBoxItem104.GlobalName = "ContributionDimensionsCombo";
            this.comboBoxItem104.ItemHeight = 16;
            this.comboBoxItem104.Name = "comboBoxItem104";
            // 
            // buttonItem922
            // 
            this.buttonItem922.BeginGroup = true;
            this.buttonItem922.GlobalName = "ContributionToParent";
            this.buttonItem922.ImagePaddingHorizontal = 8;
            this.buttonItem922.Name = "buttonItem922";
            this.buttonItem922.Text = "To Parent";
            this.buttonItem922.Visible = false;
            // 
            // buttonItem923
            // 
            this.buttonItem923.GlobalName = "ContributionTotal";
            this.buttonItem923.ImagePaddingHorizontal = 8;
            this.buttonItem923.Name = "buttonItem923";
            this.buttonItem923.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            // 
            // buttonItem924
            // 
            this.buttonItem924.BeginGroup = true;
            this.buttonItem924.GlobalName = "AtPeriod";
            this.buttonItem924.ImagePaddingHorizontal = 8;
            this.buttonItem924.Name = "buttonItem924";
            this.buttonItem924.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem255,
            this.comboBoxItem105,
            this.labelItem256,
            this.buttonItem925,
            this.labelItem257,
            this.buttonItem926,
            this.buttonItem927,
            this.buttonItem928,
            this.buttonItem929,
            this.buttonItem930,
            this.buttonItem931,
            this.labelItem258,
            this.comboBoxItem106});
            this.buttonItem924.Text = "(Hidden) For Past Period";
            this.buttonItem924.Visible = false;
            // 
            // labelItem255
            // 
            this.labelItem255.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem255.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem255.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem255.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem255.GlobalName = "TimeLabel";
            this.labelItem255.Name = "labelItem255";
            this.labelItem255.PaddingBottom = 1;
            this.labelItem255.PaddingLeft = 10;
            this.labelItem255.PaddingTop = 1;
            this.labelItem255.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem255.Text = "Select Time Dimension";
            // 
            // comboBoxItem105
            // 
            this.comboBoxItem105.AutoCollapseOnClick = false;
            this.comboBoxItem105.Caption = "Dimension:";
            this.comboBoxItem105.ComboWidth = 100;
            this.comboBoxItem105.DropDownHeight = 106;
            this.comboBoxItem105.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem105.ItemHeight = 16;
            this.comboBoxItem105.Name = "comboBoxItem105";
            // 
            // labelItem256
            // 
            this.labelItem256.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem256.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem256.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem256.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem256.Name = "labelItem256";
            this.labelItem256.PaddingBottom = 1;
            this.labelItem256.PaddingLeft = 10;
            this.labelItem256.PaddingTop = 1;
            this.labelItem256.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem256.Text = "Previous Period";
            // 
            // buttonItem925
            // 
            this.buttonItem925.GlobalName = "PreviousPeriod";
            this.buttonItem925.ImagePaddingHorizontal = 8;
            this.buttonItem925.Name = "buttonItem925";
            this.buttonItem925.Text = "Previous Period";
            // 
            // labelItem257
            // 
            this.labelItem257.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem257.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem257.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem257.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem257.Name = "labelItem257";
            this.labelItem257.PaddingBottom = 1;
            this.labelItem257.PaddingLeft = 10;
            this.labelItem257.PaddingTop = 1;
            this.labelItem257.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem257.Text = "Parallel Period";
            // 
            // buttonItem926
            // 
            this.buttonItem926.GlobalName = "ParallelY";
            this.buttonItem926.ImagePaddingHorizontal = 8;
            this.buttonItem926.Name = "buttonItem926";
            this.buttonItem926.Text = "Prior Year";
            // 
            // buttonItem927
            // 
            this.buttonItem927.GlobalName = "ParallelQ";
            this.buttonItem927.ImagePaddingHorizontal = 8;
            this.buttonItem927.Name = "buttonItem927";
            this.buttonItem927.Text = "Prior Quarter";
            // 
            // buttonItem928
            // 
            this.buttonItem928.GlobalName = "ParallelM";
            this.buttonItem928.ImagePaddingHorizontal = 8;
            this.buttonItem928.Name = "buttonItem928";
            this.buttonItem928.Text = "Prior Month";
            // 
            // buttonItem929
            // 
            this.buttonItem929.BeginGroup = true;
            this.buttonItem929.GlobalName = "ParallelD";
            this.buttonItem929.ImagePaddingHorizontal = 8;
            this.buttonItem929.Name = "buttonItem929";
            this.buttonItem929.Text = "Prior Day";
            // 
            // buttonItem930
            // 
            this.buttonItem930.GlobalName = "ParallelH";
            this.buttonItem930.ImagePaddingHorizontal = 8;
            this.buttonItem930.Name = "buttonItem930";
            this.buttonItem930.Text = "Previous Hour";
            // 
            // buttonItem931
            // 
            this.buttonItem931.GlobalName = "ParallelMNT";
            this.buttonItem931.ImagePaddingHorizontal = 8;
            this.buttonItem931.Name = "buttonItem931";
            this.buttonItem931.Text = "Previous Minute";
            // 
            // labelItem258
            // 
            this.labelItem258.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem258.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem258.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem258.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem258.Name = "labelItem258";
            this.labelItem258.PaddingBottom = 1;
            this.labelItem258.PaddingLeft = 10;
            this.labelItem258.PaddingTop = 1;
            this.labelItem258.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem258.Text = "Periods";
            // 
            // comboBoxItem106
            // 
            this.comboBoxItem106.Caption = "Count Periods:";
            this.comboBoxItem106.ComboWidth = 60;
            this.comboBoxItem106.DropDownHeight = 106;
            this.comboBoxItem106.GlobalName = "AtPeriodNumberOfPeriods";
            this.comboBoxItem106.ItemHeight = 16;
            this.comboBoxItem106.Name = "comboBoxItem106";
            // 
            // buttonItem932
            // 
            this.buttonItem932.BeginGroup = true;
            this.buttonItem932.GlobalName = "CountActivePeriods";
            this.buttonItem932.ImagePaddingHorizontal = 8;
            this.buttonItem932.Name = "buttonItem932";
            this.buttonItem932.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem259,
            this.buttonItem933,
            this.buttonItem934,
            this.buttonItem935,
            this.buttonItem936,
            this.buttonItem937,
            this.buttonItem938,
            this.buttonItem939,
            this.comboBoxItem107});
            this.buttonItem932.Text = "(Hidden) Count Active Period";
            this.buttonItem932.Visible = false;
            // 
            // labelItem259
            // 
            this.labelItem259.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem259.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem259.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem259.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem259.Name = "labelItem259";
            this.labelItem259.PaddingBottom = 1;
            this.labelItem259.PaddingLeft = 10;
            this.labelItem259.PaddingTop = 1;
            this.labelItem259.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem259.Text = "Count Active Periods";
            // 
            // buttonItem933
            // 
            this.buttonItem933.GlobalName = "CountChildren";
            this.buttonItem933.ImagePaddingHorizontal = 8;
            this.buttonItem933.Name = "buttonItem933";
            this.buttonItem933.Text = "Active Children";
            // 
            // buttonItem934
            // 
            this.buttonItem934.BeginGroup = true;
            this.buttonItem934.GlobalName = "CountY";
            this.buttonItem934.ImagePaddingHorizontal = 8;
            this.buttonItem934.Name = "buttonItem934";
            this.buttonItem934.Text = "Active Years";
            // 
            // buttonItem935
            // 
            this.buttonItem935.GlobalName = "CountQ";
            this.buttonItem935.ImagePaddingHorizontal = 8;
            this.buttonItem935.Name = "buttonItem935";
            this.buttonItem935.Text = "Active Quarters";
            // 
            // buttonItem936
            // 
            this.buttonItem936.GlobalName = "CountM";
            this.buttonItem936.ImagePaddingHorizontal = 8;
            this.buttonItem936.Name = "buttonItem936";
            this.buttonItem936.Text = "Active Months";
            // 
            // buttonItem937
            // 
            this.buttonItem937.BeginGroup = true;
            this.buttonItem937.GlobalName = "CountD";
            this.buttonItem937.ImagePaddingHorizontal = 8;
            this.buttonItem937.Name = "buttonItem937";
            this.buttonItem937.Text = "Active Days";
            // 
            // buttonItem938
            // 
            this.buttonItem938.GlobalName = "CountH";
            this.buttonItem938.ImagePaddingHorizontal = 8;
            this.buttonItem938.Name = "buttonItem938";
            this.buttonItem938.Text = "Active Hours";
            // 
            // buttonItem939
            // 
            this.buttonItem939.GlobalName = "CountS";
            this.buttonItem939.ImagePaddingHorizontal = 8;
            this.buttonItem939.Name = "buttonItem939";
            this.buttonItem939.Text = "Active Seconds";
            // 
            // comboBoxItem107
            // 
            this.comboBoxItem107.BeginGroup = true;
            this.comboBoxItem107.Caption = "Count Back Periods:";
            this.comboBoxItem107.DropDownHeight = 106;
            this.comboBoxItem107.GlobalName = "CountTimeNumberOfPeriods";
            this.comboBoxItem107.ItemHeight = 16;
            this.comboBoxItem107.Name = "comboBoxItem107";
            this.comboBoxItem107.Visible = false;
            // 
            // buttonItem940
            // 
            this.buttonItem940.BeginGroup = true;
            this.buttonItem940.GlobalName = "RunningSum";
            this.buttonItem940.ImagePaddingHorizontal = 8;
            this.buttonItem940.Name = "buttonItem940";
            this.buttonItem940.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem260,
            this.comboBoxItem108,
            this.labelItem261,
            this.buttonItem941,
            this.buttonItem942,
            this.buttonItem943,
            this.buttonItem944,
            this.buttonItem945,
            this.buttonItem946});
            this.buttonItem940.Text = "Running Sum";
            // 
            // labelItem260
            // 
            this.labelItem260.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem260.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem260.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem260.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem260.GlobalName = "TimeLabel";
            this.labelItem260.Name = "labelItem260";
            this.labelItem260.PaddingBottom = 1;
            this.labelItem260.PaddingLeft = 10;
            this.labelItem260.PaddingTop = 1;
            this.labelItem260.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem260.Text = "Select Time Dimension";
            // 
            // comboBoxItem108
            // 
            this.comboBoxItem108.AutoCollapseOnClick = false;
            this.comboBoxItem108.Caption = "Dimension:";
            this.comboBoxItem108.ComboWidth = 100;
            this.comboBoxItem108.DropDownHeight = 106;
            this.comboBoxItem108.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem108.ItemHeight = 16;
            this.comboBoxItem108.Name = "comboBoxItem108";
            // 
            // labelItem261
            // 
            this.labelItem261.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem261.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem261.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem261.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem261.Name = "labelItem261";
            this.labelItem261.PaddingBottom = 1;
            this.labelItem261.PaddingLeft = 10;
            this.labelItem261.PaddingTop = 1;
            this.labelItem261.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem261.Text = "Running Sum";
            // 
            // buttonItem941
            // 
            this.buttonItem941.GlobalName = "SumYTD";
            this.buttonItem941.ImagePaddingHorizontal = 8;
            this.buttonItem941.Name = "buttonItem941";
            this.buttonItem941.Tag = "1";
            this.buttonItem941.Text = "Year-To-Date";
            // 
            // buttonItem942
            // 
            this.buttonItem942.GlobalName = "SumQTD";
            this.buttonItem942.ImagePaddingHorizontal = 8;
            this.buttonItem942.Name = "buttonItem942";
            this.buttonItem942.Tag = "2";
            this.buttonItem942.Text = "Quarter-To-Date";
            // 
            // buttonItem943
            // 
            this.buttonItem943.GlobalName = "SumMTD";
            this.buttonItem943.ImagePaddingHorizontal = 8;
            this.buttonItem943.Name = "buttonItem943";
            this.buttonItem943.Tag = "3";
            this.buttonItem943.Text = "Month-To-Date";
            // 
            // buttonItem944
            // 
            this.buttonItem944.BeginGroup = true;
            this.buttonItem944.GlobalName = "SumDTD";
            this.buttonItem944.ImagePaddingHorizontal = 8;
            this.buttonItem944.Name = "buttonItem944";
            this.buttonItem944.Tag = "4";
            this.buttonItem944.Text = "From Beginning Of Day";
            this.buttonItem944.Visible = false;
            // 
            // buttonItem945
            // 
            this.buttonItem945.GlobalName = "SumHTD";
            this.buttonItem945.ImagePaddingHorizontal = 8;
            this.buttonItem945.Name = "buttonItem945";
            this.buttonItem945.Tag = "5";
            this.buttonItem945.Text = "This Hour";
            this.buttonItem945.Visible = false;
            // 
            // buttonItem946
            // 
            this.buttonItem946.GlobalName = "SumMNTD";
            this.buttonItem946.ImagePaddingHorizontal = 8;
            this.buttonItem946.Name = "buttonItem946";
            this.buttonItem946.Tag = "6";
            this.buttonItem946.Text = "This Minute";
            this.buttonItem946.Visible = false;
            // 
            // buttonItem947
            // 
            this.buttonItem947.GlobalName = "RunningAverage";
            this.buttonItem947.ImagePaddingHorizontal = 8;
            this.buttonItem947.Name = "buttonItem947";
            this.buttonItem947.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem262,
            this.comboBoxItem109,
            this.labelItem263,
            this.buttonItem948,
            this.buttonItem949,
            this.buttonItem950,
            this.buttonItem951,
            this.buttonItem952,
            this.buttonItem953});
            this.buttonItem947.Text = "Running Average";
            // 
            // labelItem262
            // 
            this.labelItem262.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem262.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem262.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem262.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem262.GlobalName = "TimeLabel";
            this.labelItem262.Name = "labelItem262";
            this.labelItem262.PaddingBottom = 1;
            this.labelItem262.PaddingLeft = 10;
            this.labelItem262.PaddingTop = 1;
            this.labelItem262.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem262.Text = "Select Time Dimension";
            // 
            // comboBoxItem109
            // 
            this.comboBoxItem109.AutoCollapseOnClick = false;
            this.comboBoxItem109.Caption = "Dimension:";
            this.comboBoxItem109.ComboWidth = 100;
            this.comboBoxItem109.DropDownHeight = 106;
            this.comboBoxItem109.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem109.ItemHeight = 16;
            this.comboBoxItem109.Name = "comboBoxItem109";
            // 
            // labelItem263
            // 
            this.labelItem263.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem263.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem263.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem263.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem263.Name = "labelItem263";
            this.labelItem263.PaddingBottom = 1;
            this.labelItem263.PaddingLeft = 10;
            this.labelItem263.PaddingTop = 1;
            this.labelItem263.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem263.Text = "Running Average";
            // 
            // buttonItem948
            // 
            this.buttonItem948.GlobalName = "AvgYTD";
            this.buttonItem948.ImagePaddingHorizontal = 8;
            this.buttonItem948.Name = "buttonItem948";
            this.buttonItem948.Tag = "1";
            this.buttonItem948.Text = "Year-To-Date";
            // 
            // buttonItem949
            // 
            this.buttonItem949.GlobalName = "AvgQTD";
            this.buttonItem949.ImagePaddingHorizontal = 8;
            this.buttonItem949.Name = "buttonItem949";
            this.buttonItem949.Tag = "2";
            this.buttonItem949.Text = "Quarter-To-Date";
            // 
            // buttonItem950
            // 
            this.buttonItem950.GlobalName = "AvgMTD";
            this.buttonItem950.ImagePaddingHorizontal = 8;
            this.buttonItem950.Name = "buttonItem950";
            this.buttonItem950.Tag = "3";
            this.buttonItem950.Text = "Month-To-Date";
            // 
            // buttonItem951
            // 
            this.buttonItem951.BeginGroup = true;
            this.buttonItem951.GlobalName = "AvgDTD";
            this.buttonItem951.ImagePaddingHorizontal = 8;
            this.buttonItem951.Name = "buttonItem951";
            this.buttonItem951.Tag = "4";
            this.buttonItem951.Text = "From Beginning Of Day";
            this.buttonItem951.Visible = false;
            // 
            // buttonItem952
            // 
            this.buttonItem952.GlobalName = "AvgHTD";
            this.buttonItem952.ImagePaddingHorizontal = 8;
            this.buttonItem952.Name = "buttonItem952";
            this.buttonItem952.Tag = "5";
            this.buttonItem952.Text = "This Hour";
            this.buttonItem952.Visible = false;
            // 
            // buttonItem953
            // 
            this.buttonItem953.GlobalName = "AvgMNTD";
            this.buttonItem953.ImagePaddingHorizontal = 8;
            this.buttonItem953.Name = "buttonItem953";
            this.buttonItem953.Tag = "6";
            this.buttonItem953.Text = "This Minute";
            this.buttonItem953.Visible = false;
            // 
            // buttonItem954
            // 
            this.buttonItem954.BeginGroup = true;
            this.buttonItem954.GlobalName = "RollingPeriodsSum";
            this.buttonItem954.ImagePaddingHorizontal = 8;
            this.buttonItem954.Name = "buttonItem954";
            this.buttonItem954.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem264,
            this.comboBoxItem110,
            this.labelItem265,
            this.buttonItem955,
            this.labelItem266,
            this.comboBoxItem111});
            this.buttonItem954.Text = "Rolling Sum";
            // 
            // labelItem264
            // 
            this.labelItem264.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem264.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem264.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem264.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem264.GlobalName = "TimeLabel";
            this.labelItem264.Name = "labelItem264";
            this.labelItem264.PaddingBottom = 1;
            this.labelItem264.PaddingLeft = 10;
            this.labelItem264.PaddingTop = 1;
            this.labelItem264.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem264.Text = "Select Time Dimension";
            // 
            // comboBoxItem110
            // 
            this.comboBoxItem110.AutoCollapseOnClick = false;
            this.comboBoxItem110.Caption = "Dimension:";
            this.comboBoxItem110.ComboWidth = 100;
            this.comboBoxItem110.DropDownHeight = 106;
            this.comboBoxItem110.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem110.ItemHeight = 16;
            this.comboBoxItem110.Name = "comboBoxItem110";
            // 
            // labelItem265
            // 
            this.labelItem265.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem265.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem265.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem265.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem265.Name = "labelItem265";
            this.labelItem265.PaddingBottom = 1;
            this.labelItem265.PaddingLeft = 10;
            this.labelItem265.PaddingTop = 1;
            this.labelItem265.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem265.Text = "Rolling Sum";
            // 
            // buttonItem955
            // 
            this.buttonItem955.GlobalName = "SumRP";
            this.buttonItem955.ImagePaddingHorizontal = 8;
            this.buttonItem955.Name = "buttonItem955";
            this.buttonItem955.Text = "Over Previous Periods";
            // 
            // labelItem266
            // 
            this.labelItem266.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem266.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem266.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem266.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem266.Name = "labelItem266";
            this.labelItem266.PaddingBottom = 1;
            this.labelItem266.PaddingLeft = 10;
            this.labelItem266.PaddingTop = 1;
            this.labelItem266.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem266.Text = "Periods";
            // 
            // comboBoxItem111
            // 
            this.comboBoxItem111.AutoCollapseOnClick = false;
            this.comboBoxItem111.Caption = "Count Periods:";
            this.comboBoxItem111.ComboWidth = 60;
            this.comboBoxItem111.DropDownHeight = 106;
            this.comboBoxItem111.GlobalName = "RollingSumNumberOfPeriods";
            this.comboBoxItem111.ItemHeight = 16;
            this.comboBoxItem111.Name = "comboBoxItem111";
            // 
            // buttonItem956
            // 
            this.buttonItem956.GlobalName = "RollingPeriodsAverage";
            this.buttonItem956.ImagePaddingHorizontal = 8;
            this.buttonItem956.Name = "buttonItem956";
            this.buttonItem956.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem267,
            this.comboBoxItem112,
            this.labelItem268,
            this.buttonItem957,
            this.labelItem269,
            this.comboBoxItem113});
            this.buttonItem956.Text = "Rolling Average";
            // 
            // labelItem267
            // 
            this.labelItem267.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem267.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem267.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem267.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem267.GlobalName = "TimeLabel";
            this.labelItem267.Name = "labelItem267";
            this.labelItem267.PaddingBottom = 1;
            this.labelItem267.PaddingLeft = 10;
            this.labelItem267.PaddingTop = 1;
            this.labelItem267.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem267.Text = "Select Time Dimension";
            // 
            // comboBoxItem112
            // 
            this.comboBoxItem112.AutoCollapseOnClick = false;
            this.comboBoxItem112.Caption = "Dimension:";
            this.comboBoxItem112.ComboWidth = 100;
            this.comboBoxItem112.DropDownHeight = 106;
            this.comboBoxItem112.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem112.ItemHeight = 16;
            this.comboBoxItem112.Name = "comboBoxItem112";
            // 
            // labelItem268
            // 
            this.labelItem268.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem268.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem268.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem268.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem268.Name = "labelItem268";
            this.labelItem268.PaddingBottom = 1;
            this.labelItem268.PaddingLeft = 10;
            this.labelItem268.PaddingTop = 1;
            this.labelItem268.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem268.Text = "Rolling Average";
            // 
            // buttonItem957
            // 
            this.buttonItem957.GlobalName = "AvgRP";
            this.buttonItem957.ImagePaddingHorizontal = 8;
            this.buttonItem957.Name = "buttonItem957";
            this.buttonItem957.Text = "Over Previous Periods";
            // 
            // labelItem269
            // 
            this.labelItem269.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem269.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem269.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem269.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem269.Name = "labelItem269";
            this.labelItem269.PaddingBottom = 1;
            this.labelItem269.PaddingLeft = 10;
            this.labelItem269.PaddingTop = 1;
            this.labelItem269.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem269.Text = "Periods";
            // 
            // comboBoxItem113
            // 
            this.comboBoxItem113.AutoCollapseOnClick = false;
            this.comboBoxItem113.Caption = "Count Periods:";
            this.comboBoxItem113.ComboWidth = 60;
            this.comboBoxItem113.DropDownHeight = 106;
        }
    }
}
