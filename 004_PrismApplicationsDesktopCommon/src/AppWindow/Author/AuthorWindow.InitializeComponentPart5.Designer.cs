#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using NQuery;
using DevComponents.DotNetBar;
using System.Web;

using System.ComponentModel;
using System.Diagnostics;

#endregion

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    public partial class AuthorWindow : AppWindowBase, Prism.Runtime.AES.Windows.IStatusBarHost, Prism.Runtime.Common.Controls.IWindow, System.Windows.Forms.IWin32Window
    {
        #region ********** Component Infrastructure

        /// <summary>
        /// Builds the time-formula, grid and widget menus; period buttons share Tag strings "1"
        /// (year) through "6" (minute).
        /// </summary>
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager a = new System.ComponentModel.ComponentResourceManager(typeof(AuthorWindow));
            this.comboBoxItem158.DropDownHeight = 106;
            this.comboBoxItem158.GlobalName = "DiffNumberOfPeriods";
            this.comboBoxItem158.ItemHeight = 16;
            this.comboBoxItem158.Name = "comboBoxItem158";
            this.buttonItem1111.GlobalName = "Contribution";
            this.buttonItem1111.ImagePaddingHorizontal = 8;
            this.buttonItem1111.Name = "buttonItem1111";
            this.buttonItem1111.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem339,
            this.comboBoxItem159,
            this.labelItem340,
            this.buttonItem1112,
            this.buttonItem1113,
            this.buttonItem1114,
            this.buttonItem1115,
            this.buttonItem1116,
            this.buttonItem1117,
            this.buttonItem1118,
            this.buttonItem1119,
            this.labelItem341,
            this.comboBoxItem160,
            this.buttonItem1120,
            this.buttonItem1121});
            this.buttonItem1111.Text = "Contribution";
            this.labelItem339.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem339.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem339.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem339.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem339.GlobalName = "TimeLabel";
            this.labelItem339.Name = "labelItem339";
            this.labelItem339.PaddingBottom = 1;
            this.labelItem339.PaddingLeft = 10;
            this.labelItem339.PaddingTop = 1;
            this.labelItem339.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem339.Text = "Select Time Dimension";
            this.comboBoxItem159.AutoCollapseOnClick = false;
            this.comboBoxItem159.Caption = "Dimension:";
            this.comboBoxItem159.ComboWidth = 100;
            this.comboBoxItem159.DropDownHeight = 106;
            this.comboBoxItem159.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem159.ItemHeight = 16;
            this.comboBoxItem159.Name = "comboBoxItem159";
            this.labelItem340.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem340.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem340.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem340.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem340.Name = "labelItem340";
            this.labelItem340.PaddingBottom = 1;
            this.labelItem340.PaddingLeft = 10;
            this.labelItem340.PaddingTop = 1;
            this.labelItem340.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem340.Text = "Contribution To Time";
            this.buttonItem1112.GlobalName = "ContributionY";
            this.buttonItem1112.ImagePaddingHorizontal = 8;
            this.buttonItem1112.Name = "buttonItem1112";
            this.buttonItem1112.Tag = "1";
            this.buttonItem1112.Text = "To Year";
            this.buttonItem1113.GlobalName = "ContributionQ";
            this.buttonItem1113.ImagePaddingHorizontal = 8;
            this.buttonItem1113.Name = "buttonItem1113";
            this.buttonItem1113.Tag = "2";
            this.buttonItem1113.Text = "To Quarter";
            this.buttonItem1114.GlobalName = "ContributionM";
            this.buttonItem1114.ImagePaddingHorizontal = 8;
            this.buttonItem1114.Name = "buttonItem1114";
            this.buttonItem1114.Tag = "3";
            this.buttonItem1114.Text = "To Month";
            this.buttonItem1115.GlobalName = "ContributionD";
            this.buttonItem1115.ImagePaddingHorizontal = 8;
            this.buttonItem1115.Name = "buttonItem1115";
            this.buttonItem1115.Tag = "4";
            this.buttonItem1115.Text = "To Day";
            this.buttonItem1116.GlobalName = "ContributionH";
            this.buttonItem1116.ImagePaddingHorizontal = 8;
            this.buttonItem1116.Name = "buttonItem1116";
            this.buttonItem1116.Tag = "5";
            this.buttonItem1116.Text = "To Hour";
            this.buttonItem1117.GlobalName = "ContributionMN";
            this.buttonItem1117.ImagePaddingHorizontal = 8;
            this.buttonItem1117.Name = "buttonItem1117";
            this.buttonItem1117.Tag = "6";
            this.buttonItem1117.Text = "To Minute";
            this.buttonItem1117.Visible = false;
            this.buttonItem1118.BeginGroup = true;
            this.buttonItem1118.GlobalName = "ContributionToParent";
            this.buttonItem1118.ImagePaddingHorizontal = 8;
            this.buttonItem1118.Name = "buttonItem1118";
            this.buttonItem1118.Text = "To Parent";
            this.buttonItem1119.GlobalName = "ContributionTotal";
            this.buttonItem1119.ImagePaddingHorizontal = 8;
            this.buttonItem1119.Name = "buttonItem1119";
            this.buttonItem1119.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            this.labelItem341.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem341.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem341.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem341.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem341.GlobalName = "LblContributionToOtherDimensions";
            this.labelItem341.Name = "labelItem341";
            this.labelItem341.PaddingBottom = 1;
            this.labelItem341.PaddingLeft = 10;
            this.labelItem341.PaddingTop = 1;
            this.labelItem341.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem341.Text = "Contribution To Other Dimensions";
            this.labelItem341.Visible = false;
            this.comboBoxItem160.Caption = "Dimension:";
            this.comboBoxItem160.DropDownHeight = 106;
            this.comboBoxItem160.GlobalName = "ContributionDimensionsCombo";
            this.comboBoxItem160.ItemHeight = 16;
            this.comboBoxItem160.Name = "comboBoxItem160";
            this.buttonItem1120.BeginGroup = true;
            this.buttonItem1120.GlobalName = "ContributionToParentOld";
            this.buttonItem1120.ImagePaddingHorizontal = 8;
            this.buttonItem1120.Name = "buttonItem1120";
            this.buttonItem1120.Text = "To Parent";
            this.buttonItem1120.Visible = false;
            this.buttonItem1121.GlobalName = "ContributionTotalOld";
            this.buttonItem1121.ImagePaddingHorizontal = 8;
            this.buttonItem1121.Name = "buttonItem1121";
            this.buttonItem1121.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            this.buttonItem1121.Visible = false;
            this.buttonItem1122.BeginGroup = true;
            this.buttonItem1122.GlobalName = "RunningSum";
            this.buttonItem1122.ImagePaddingHorizontal = 8;
            this.buttonItem1122.Name = "buttonItem1122";
            this.buttonItem1122.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem342,
            this.comboBoxItem161,
            this.labelItem343,
            this.buttonItem1123,
            this.buttonItem1124,
            this.buttonItem1125,
            this.buttonItem1126,
            this.buttonItem1127,
            this.buttonItem1128});
            this.buttonItem1122.Text = "Running Sum";
            this.labelItem342.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem342.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem342.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem342.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem342.GlobalName = "TimeLabel";
            this.labelItem342.Name = "labelItem342";
            this.labelItem342.PaddingBottom = 1;
            this.labelItem342.PaddingLeft = 10;
            this.labelItem342.PaddingTop = 1;
            this.labelItem342.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem342.Text = "Select Time Dimension";
            this.comboBoxItem161.AutoCollapseOnClick = false;
            this.comboBoxItem161.Caption = "Dimension:";
            this.comboBoxItem161.ComboWidth = 100;
            this.comboBoxItem161.DropDownHeight = 106;
            this.comboBoxItem161.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem161.ItemHeight = 16;
            this.comboBoxItem161.Name = "comboBoxItem161";
            this.labelItem343.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem343.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem343.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem343.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem343.Name = "labelItem343";
            this.labelItem343.PaddingBottom = 1;
            this.labelItem343.PaddingLeft = 10;
            this.labelItem343.PaddingTop = 1;
            this.labelItem343.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem343.Text = "Running Sum";
            this.buttonItem1123.GlobalName = "SumYTD";
            this.buttonItem1123.ImagePaddingHorizontal = 8;
            this.buttonItem1123.Name = "buttonItem1123";
            this.buttonItem1123.Tag = "1";
            this.buttonItem1123.Text = "Year-To-Date";
            this.buttonItem1124.GlobalName = "SumQTD";
            this.buttonItem1124.ImagePaddingHorizontal = 8;
            this.buttonItem1124.Name = "buttonItem1124";
            this.buttonItem1124.Tag = "2";
            this.buttonItem1124.Text = "Quarter-To-Date";
            this.buttonItem1125.GlobalName = "SumMTD";
            this.buttonItem1125.ImagePaddingHorizontal = 8;
            this.buttonItem1125.Name = "buttonItem1125";
            this.buttonItem1125.Tag = "3";
            this.buttonItem1125.Text = "Month-To-Date";
            this.buttonItem1126.BeginGroup = true;
            this.buttonItem1126.GlobalName = "SumDTD";
            this.buttonItem1126.ImagePaddingHorizontal = 8;
            this.buttonItem1126.Name = "buttonItem1126";
            this.buttonItem1126.Tag = "4";
            this.buttonItem1126.Text = "From Beginning Of Day";
            this.buttonItem1126.Visible = false;
            this.buttonItem1127.GlobalName = "SumHTD";
            this.buttonItem1127.ImagePaddingHorizontal = 8;
            this.buttonItem1127.Name = "buttonItem1127";
            this.buttonItem1127.Tag = "5";
            this.buttonItem1127.Text = "This Hour";
            this.buttonItem1127.Visible = false;
            this.buttonItem1128.GlobalName = "SumMNTD";
            this.buttonItem1128.ImagePaddingHorizontal = 8;
            this.buttonItem1128.Name = "buttonItem1128";
            this.buttonItem1128.Tag = "6";
            this.buttonItem1128.Text = "This Minute";
            this.buttonItem1128.Visible = false;
            this.buttonItem1129.GlobalName = "RunningAverage";
            this.buttonItem1129.ImagePaddingHorizontal = 8;
            this.buttonItem1129.Name = "buttonItem1129";
            this.buttonItem1129.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem344,
            this.comboBoxItem162,
            this.labelItem345,
            this.buttonItem1130,
            this.buttonItem1131,
            this.buttonItem1132,
            this.buttonItem1133,
            this.buttonItem1134,
            this.buttonItem1135});
            this.buttonItem1129.Text = "Running Average";
            this.labelItem344.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem344.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem344.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem344.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem344.GlobalName = "TimeLabel";
            this.labelItem344.Name = "labelItem344";
            this.labelItem344.PaddingBottom = 1;
            this.labelItem344.PaddingLeft = 10;
            this.labelItem344.PaddingTop = 1;
            this.labelItem344.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem344.Text = "Select Time Dimension";
            this.comboBoxItem162.AutoCollapseOnClick = false;
            this.comboBoxItem162.Caption = "Dimension:";
            this.comboBoxItem162.ComboWidth = 100;
            this.comboBoxItem162.DropDownHeight = 106;
            this.comboBoxItem162.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem162.ItemHeight = 16;
            this.comboBoxItem162.Name = "comboBoxItem162";
            this.labelItem345.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem345.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem345.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem345.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem345.Name = "labelItem345";
            this.labelItem345.PaddingBottom = 1;
            this.labelItem345.PaddingLeft = 10;
            this.labelItem345.PaddingTop = 1;
            this.labelItem345.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem345.Text = "Running Average";
            this.buttonItem1130.GlobalName = "AvgYTD";
            this.buttonItem1130.ImagePaddingHorizontal = 8;
            this.buttonItem1130.Name = "buttonItem1130";
            this.buttonItem1130.Tag = "1";
            this.buttonItem1130.Text = "Year-To-Date";
            this.buttonItem1131.GlobalName = "AvgQTD";
            this.buttonItem1131.ImagePaddingHorizontal = 8;
            this.buttonItem1131.Name = "buttonItem1131";
            this.buttonItem1131.Tag = "2";
            this.buttonItem1131.Text = "Quarter-To-Date";
            this.buttonItem1132.GlobalName = "AvgMTD";
            this.buttonItem1132.ImagePaddingHorizontal = 8;
            this.buttonItem1132.Name = "buttonItem1132";
            this.buttonItem1132.Tag = "3";
            this.buttonItem1132.Text = "Month-To-Date";
            this.buttonItem1133.BeginGroup = true;
            this.buttonItem1133.GlobalName = "AvgDTD";
            this.buttonItem1133.ImagePaddingHorizontal = 8;
            this.buttonItem1133.Name = "buttonItem1133";
            this.buttonItem1133.Tag = "4";
            this.buttonItem1133.Text = "From Beginning Of Day";
            this.buttonItem1133.Visible = false;
            this.buttonItem1134.GlobalName = "AvgHTD";
            this.buttonItem1134.ImagePaddingHorizontal = 8;
            this.buttonItem1134.Name = "buttonItem1134";
            this.buttonItem1134.Tag = "5";
            this.buttonItem1134.Text = "This Hour";
            this.buttonItem1134.Visible = false;
            this.buttonItem1135.GlobalName = "AvgMNTD";
            this.buttonItem1135.ImagePaddingHorizontal = 8;
            this.buttonItem1135.Name = "buttonItem1135";
            this.buttonItem1135.Tag = "6";
            this.buttonItem1135.Text = "This Minute";
            this.buttonItem1135.Visible = false;
            this.buttonItem1136.BeginGroup = true;
            this.buttonItem1136.GlobalName = "RollingPeriodsSum";
            this.buttonItem1136.ImagePaddingHorizontal = 8;
            this.buttonItem1136.Name = "buttonItem1136";
            this.buttonItem1136.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem346,
            this.comboBoxItem163,
            this.labelItem347,
            this.buttonItem1137,
            this.labelItem348,
            this.comboBoxItem164});
            this.buttonItem1136.Text = "Rolling Sum";
            this.labelItem346.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem346.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem346.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem346.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem346.GlobalName = "TimeLabel";
            this.labelItem346.Name = "labelItem346";
            this.labelItem346.PaddingBottom = 1;
            this.labelItem346.PaddingLeft = 10;
            this.labelItem346.PaddingTop = 1;
            this.labelItem346.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem346.Text = "Select Time Dimension";
            this.comboBoxItem163.AutoCollapseOnClick = false;
            this.comboBoxItem163.Caption = "Dimension:";
            this.comboBoxItem163.ComboWidth = 100;
            this.comboBoxItem163.DropDownHeight = 106;
            this.comboBoxItem163.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem163.ItemHeight = 16;
            this.comboBoxItem163.Name = "comboBoxItem163";
            this.labelItem347.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem347.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem347.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem347.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem347.Name = "labelItem347";
            this.labelItem347.PaddingBottom = 1;
            this.labelItem347.PaddingLeft = 10;
            this.labelItem347.PaddingTop = 1;
            this.labelItem347.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem347.Text = "Rolling Sum";
            this.buttonItem1137.GlobalName = "SumRP";
            this.buttonItem1137.ImagePaddingHorizontal = 8;
            this.buttonItem1137.Name = "buttonItem1137";
            this.buttonItem1137.Text = "Over Previous Periods";
            this.labelItem348.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem348.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem348.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem348.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem348.Name = "labelItem348";
            this.labelItem348.PaddingBottom = 1;
            this.labelItem348.PaddingLeft = 10;
            this.labelItem348.PaddingTop = 1;
            this.labelItem348.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem348.Text = "Periods";
            this.comboBoxItem164.AutoCollapseOnClick = false;
            this.comboBoxItem164.Caption = "Count Periods:";
            this.comboBoxItem164.ComboWidth = 60;
            this.comboBoxItem164.DropDownHeight = 106;
            this.comboBoxItem164.GlobalName = "RollingSumNumberOfPeriods";
            this.comboBoxItem164.ItemHeight = 16;
            this.comboBoxItem164.Name = "comboBoxItem164";
            this.buttonItem1138.GlobalName = "RollingPeriodsAverage";
            this.buttonItem1138.ImagePaddingHorizontal = 8;
            this.buttonItem1138.Name = "buttonItem1138";
            this.buttonItem1138.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem349,
            this.comboBoxItem165,
            this.labelItem350,
            this.buttonItem1139,
            this.labelItem351,
            this.comboBoxItem166});
            this.buttonItem1138.Text = "Rolling Average";
            this.labelItem349.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem349.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem349.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem349.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem349.GlobalName = "TimeLabel";
            this.labelItem349.Name = "labelItem349";
            this.labelItem349.PaddingBottom = 1;
            this.labelItem349.PaddingLeft = 10;
            this.labelItem349.PaddingTop = 1;
            this.labelItem349.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem349.Text = "Select Time Dimension";
            this.comboBoxItem165.AutoCollapseOnClick = false;
            this.comboBoxItem165.Caption = "Dimension:";
            this.comboBoxItem165.ComboWidth = 100;
            this.comboBoxItem165.DropDownHeight = 106;
            this.comboBoxItem165.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem165.ItemHeight = 16;
            this.comboBoxItem165.Name = "comboBoxItem165";
            this.labelItem350.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem350.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem350.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem350.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem350.Name = "labelItem350";
            this.labelItem350.PaddingBottom = 1;
            this.labelItem350.PaddingLeft = 10;
            this.labelItem350.PaddingTop = 1;
            this.labelItem350.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem350.Text = "Rolling Average";
            this.buttonItem1139.GlobalName = "AvgRP";
            this.buttonItem1139.ImagePaddingHorizontal = 8;
            this.buttonItem1139.Name = "buttonItem1139";
            this.buttonItem1139.Text = "Over Previous Periods";
            this.labelItem351.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem351.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem351.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem351.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem351.Name = "labelItem351";
            this.labelItem351.PaddingBottom = 1;
            this.labelItem351.PaddingLeft = 10;
            this.labelItem351.PaddingTop = 1;
            this.labelItem351.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem351.Text = "Periods";
            this.comboBoxItem166.AutoCollapseOnClick = false;
            this.comboBoxItem166.Caption = "Count Periods:";
            this.comboBoxItem166.ComboWidth = 60;
            this.comboBoxItem166.DropDownHeight = 106;
            this.comboBoxItem166.GlobalName = "RollingAvgNumberOfPeriods";
            this.comboBoxItem166.ItemHeight = 16;
            this.comboBoxItem166.Name = "comboBoxItem166";
            this.buttonItem37.GlobalName = "HiddenQuickFunctions";
            this.buttonItem37.ImagePaddingHorizontal = 8;
            this.buttonItem37.Name = "buttonItem37";
            this.buttonItem37.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem51,
            this.buttonItem1001,
            this.buttonItem1009,
            this.buttonItem1035,
            this.buttonItem1037,
            this.buttonItem1039,
            this.buttonItem1041});
            this.buttonItem37.Text = "New <b>&Quick Formula</b>  (<b>Hidden</b>)";
            this.labelItem51.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem51.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem51.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem51.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem51.Name = "labelItem51";
            this.labelItem51.PaddingBottom = 1;
            this.labelItem51.PaddingLeft = 10;
            this.labelItem51.PaddingTop = 1;
            this.labelItem51.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem51.Text = "Time";
            this.buttonItem1001.BeginGroup = true;
            this.buttonItem1001.GlobalName = "AtPeriod";
            this.buttonItem1001.ImagePaddingHorizontal = 8;
            this.buttonItem1001.Name = "buttonItem1001";
            this.buttonItem1001.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem285,
            this.comboBoxItem126,
            this.labelItem286,
            this.buttonItem1002,
            this.labelItem287,
            this.buttonItem1003,
            this.buttonItem1004,
            this.buttonItem1005,
            this.buttonItem1006,
            this.buttonItem1007,
            this.buttonItem1008,
            this.labelItem288,
            this.comboBoxItem127});
            this.buttonItem1001.Text = "(Hidden) For Past Period";
            this.buttonItem1001.Visible = false;
            this.labelItem285.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem285.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem285.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem285.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem285.GlobalName = "TimeLabel";
            this.labelItem285.Name = "labelItem285";
            this.labelItem285.PaddingBottom = 1;
            this.labelItem285.PaddingLeft = 10;
            this.labelItem285.PaddingTop = 1;
            this.labelItem285.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem285.Text = "Select Time Dimension";
            this.comboBoxItem126.AutoCollapseOnClick = false;
            this.comboBoxItem126.Caption = "Dimension:";
            this.comboBoxItem126.ComboWidth = 100;
            this.comboBoxItem126.DropDownHeight = 106;
            this.comboBoxItem126.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem126.ItemHeight = 16;
            this.comboBoxItem126.Name = "comboBoxItem126";
            this.labelItem286.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem286.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem286.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem286.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem286.Name = "labelItem286";
            this.labelItem286.PaddingBottom = 1;
            this.labelItem286.PaddingLeft = 10;
            this.labelItem286.PaddingTop = 1;
            this.labelItem286.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem286.Text = "Previous Period";
            this.buttonItem1002.GlobalName = "PreviousPeriod";
            this.buttonItem1002.ImagePaddingHorizontal = 8;
            this.buttonItem1002.Name = "buttonItem1002";
            this.buttonItem1002.Text = "Previous Period";
            this.labelItem287.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem287.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem287.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem287.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem287.Name = "labelItem287";
            this.labelItem287.PaddingBottom = 1;
            this.labelItem287.PaddingLeft = 10;
            this.labelItem287.PaddingTop = 1;
            this.labelItem287.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem287.Text = "Parallel Period";
            this.buttonItem1003.GlobalName = "ParallelY";
            this.buttonItem1003.ImagePaddingHorizontal = 8;
            this.buttonItem1003.Name = "buttonItem1003";
            this.buttonItem1003.Text = "Prior Year";
            this.buttonItem1004.GlobalName = "ParallelQ";
            this.buttonItem1004.ImagePaddingHorizontal = 8;
            this.buttonItem1004.Name = "buttonItem1004";
            this.buttonItem1004.Text = "Prior Quarter";
            this.buttonItem1005.GlobalName = "ParallelM";
            this.buttonItem1005.ImagePaddingHorizontal = 8;
            this.buttonItem1005.Name = "buttonItem1005";
            this.buttonItem1005.Text = "Prior Month";
            this.buttonItem1006.BeginGroup = true;
            this.buttonItem1006.GlobalName = "ParallelD";
            this.buttonItem1006.ImagePaddingHorizontal = 8;
            this.buttonItem1006.Name = "buttonItem1006";
            this.buttonItem1006.Text = "Prior Day";
            this.buttonItem1007.GlobalName = "ParallelH";
            this.buttonItem1007.ImagePaddingHorizontal = 8;
            this.buttonItem1007.Name = "buttonItem1007";
            this.buttonItem1007.Text = "Previous Hour";
            this.buttonItem1008.GlobalName = "ParallelMNT";
            this.buttonItem1008.ImagePaddingHorizontal = 8;
            this.buttonItem1008.Name = "buttonItem1008";
            this.buttonItem1008.Text = "Previous Minute";
            this.labelItem288.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem288.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem288.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem288.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem288.Name = "labelItem288";
            this.labelItem288.PaddingBottom = 1;
            this.labelItem288.PaddingLeft = 10;
            this.labelItem288.PaddingTop = 1;
            this.labelItem288.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem288.Text = "Periods";
            this.comboBoxItem127.Caption = "Count Periods:";
            this.comboBoxItem127.ComboWidth = 60;
            this.comboBoxItem127.DropDownHeight = 106;
            this.comboBoxItem127.GlobalName = "AtPeriodNumberOfPeriods";
            this.comboBoxItem127.ItemHeight = 16;
            this.comboBoxItem127.Name = "comboBoxItem127";
            this.buttonItem1009.BeginGroup = true;
            this.buttonItem1009.GlobalName = "CountActivePeriods";
            this.buttonItem1009.ImagePaddingHorizontal = 8;
            this.buttonItem1009.Name = "buttonItem1009";
            this.buttonItem1009.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem289,
            this.buttonItem1010,
            this.buttonItem1011,
            this.buttonItem1012,
            this.buttonItem1013,
            this.buttonItem1014,
            this.buttonItem1015,
            this.buttonItem1016,
            this.comboBoxItem128});
            this.buttonItem1009.Text = "(Hidden) Count Active Period";
            this.buttonItem1009.Visible = false;
            this.labelItem289.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem289.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem289.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem289.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem289.Name = "labelItem289";
            this.labelItem289.PaddingBottom = 1;
            this.labelItem289.PaddingLeft = 10;
            this.labelItem289.PaddingTop = 1;
            this.labelItem289.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem289.Text = "Count Active Periods";
            this.buttonItem1010.GlobalName = "CountChildren";
            this.buttonItem1010.ImagePaddingHorizontal = 8;
            this.buttonItem1010.Name = "buttonItem1010";
            this.buttonItem1010.Text = "Active Children";
            this.buttonItem1011.BeginGroup = true;
            this.buttonItem1011.GlobalName = "CountY";
            this.buttonItem1011.ImagePaddingHorizontal = 8;
            this.buttonItem1011.Name = "buttonItem1011";
            this.buttonItem1011.Text = "Active Years";
            this.buttonItem1012.GlobalName = "CountQ";
            this.buttonItem1012.ImagePaddingHorizontal = 8;
            this.buttonItem1012.Name = "buttonItem1012";
            this.buttonItem1012.Text = "Active Quarters";
            this.buttonItem1013.GlobalName = "CountM";
            this.buttonItem1013.ImagePaddingHorizontal = 8;
            this.buttonItem1013.Name = "buttonItem1013";
            this.buttonItem1013.Text = "Active Months";
            this.buttonItem1014.BeginGroup = true;
            this.buttonItem1014.GlobalName = "CountD";
            this.buttonItem1014.ImagePaddingHorizontal = 8;
            this.buttonItem1014.Name = "buttonItem1014";
            this.buttonItem1014.Text = "Active Days";
            this.buttonItem1015.GlobalName = "CountH";
            this.buttonItem1015.ImagePaddingHorizontal = 8;
            this.buttonItem1015.Name = "buttonItem1015";
            this.buttonItem1015.Text = "Active Hours";
            this.buttonItem1016.GlobalName = "CountS";
            this.buttonItem1016.ImagePaddingHorizontal = 8;
            this.buttonItem1016.Name = "buttonItem1016";
            this.buttonItem1016.Text = "Active Seconds";
            this.comboBoxItem128.BeginGroup = true;
            this.comboBoxItem128.Caption = "Count Back Periods:";
            this.comboBoxItem128.DropDownHeight = 106;
            this.comboBoxItem128.GlobalName = "CountTimeNumberOfPeriods";
            this.comboBoxItem128.ItemHeight = 16;
            this.comboBoxItem128.Name = "comboBoxItem128";
            this.comboBoxItem128.Visible = false;
            this.buttonItem1035.GlobalName = "SumOver";
            this.buttonItem1035.ImagePaddingHorizontal = 8;
            this.buttonItem1035.Name = "buttonItem1035";
            this.buttonItem1035.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem135,
            this.buttonItem1036});
            this.buttonItem1035.Text = "(Hidden) Sum Over";
            this.buttonItem1035.Visible = false;
            this.comboBoxItem135.Caption = "Dimension:";
            this.comboBoxItem135.ComboWidth = 125;
            this.comboBoxItem135.DropDownHeight = 106;
            this.comboBoxItem135.GlobalName = "SumOverDimensionsCombo";
            this.comboBoxItem135.ItemHeight = 16;
            this.comboBoxItem135.Name = "comboBoxItem135";
            this.comboBoxItem135.Visible = false;
            this.buttonItem1036.BeginGroup = true;
            this.buttonItem1036.GlobalName = "SumOverNoSetsAvailable";
            this.buttonItem1036.ImagePaddingHorizontal = 8;
            this.buttonItem1036.Name = "buttonItem1036";
            this.buttonItem1036.Text = "No Sets Available";
            this.buttonItem1036.Visible = false;
            this.buttonItem1037.GlobalName = "AverageOver";
            this.buttonItem1037.ImagePaddingHorizontal = 8;
            this.buttonItem1037.Name = "buttonItem1037";
            this.buttonItem1037.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem136,
            this.buttonItem1038});
            this.buttonItem1037.Text = "(Hidden) Average Over";
            this.buttonItem1037.Visible = false;
            this.comboBoxItem136.Caption = "Dimension:";
            this.comboBoxItem136.ComboWidth = 125;
            this.comboBoxItem136.DropDownHeight = 106;
            this.comboBoxItem136.GlobalName = "AvgOverDimensionsCombo";
            this.comboBoxItem136.ItemHeight = 16;
            this.comboBoxItem136.Name = "comboBoxItem136";
            this.buttonItem1038.BeginGroup = true;
            this.buttonItem1038.GlobalName = "AvgOverNoSetsAvailable";
            this.buttonItem1038.ImagePaddingHorizontal = 8;
            this.buttonItem1038.Name = "buttonItem1038";
            this.buttonItem1038.Text = "No Sets Available";
            this.buttonItem1039.GlobalName = "MinOver";
            this.buttonItem1039.ImagePaddingHorizontal = 8;
            this.buttonItem1039.Name = "buttonItem1039";
            this.buttonItem1039.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem137,
            this.buttonItem1040});
            this.buttonItem1039.Text = "(Hidden) Min Over";
            this.buttonItem1039.Visible = false;
            this.comboBoxItem137.Caption = "Dimension:";
            this.comboBoxItem137.ComboWidth = 125;
            this.comboBoxItem137.DropDownHeight = 106;
            this.comboBoxItem137.GlobalName = "MinDimensionsCombo";
            this.comboBoxItem137.ItemHeight = 16;
            this.comboBoxItem137.Name = "comboBoxItem137";
            this.buttonItem1040.BeginGroup = true;
            this.buttonItem1040.GlobalName = "MinOverNoSetsAvailable";
            this.buttonItem1040.ImagePaddingHorizontal = 8;
            this.buttonItem1040.Name = "buttonItem1040";
            this.buttonItem1040.Text = "No Sets Available";
            this.buttonItem1041.GlobalName = "MaxOver";
            this.buttonItem1041.ImagePaddingHorizontal = 8;
            this.buttonItem1041.Name = "buttonItem1041";
            this.buttonItem1041.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboBoxItem138,
            this.buttonItem1042});
            this.buttonItem1041.Text = "(Hidden) Max Over";
            this.buttonItem1041.Visible = false;
            this.comboBoxItem138.Caption = "Dimension:";
            this.comboBoxItem138.ComboWidth = 125;
            this.comboBoxItem138.DropDownHeight = 106;
            this.comboBoxItem138.GlobalName = "MaxOverNoSetsAvailable";
            this.comboBoxItem138.ItemHeight = 16;
            this.comboBoxItem138.Name = "comboBoxItem138";
            this.buttonItem1042.BeginGroup = true;
            this.buttonItem1042.GlobalName = "MaxOverNoSetsAvailable";
            this.buttonItem1042.ImagePaddingHorizontal = 8;
            this.buttonItem1042.Name = "buttonItem1042";
            this.buttonItem1042.Text = "No Sets Available";
            this.AddFormulaIntoRepository.GlobalName = "AddFormulaIntoRepository";
            this.AddFormulaIntoRepository.ImagePaddingHorizontal = 8;
            this.AddFormulaIntoRepository.Name = "AddFormulaIntoRepository";
            this.AddFormulaIntoRepository.Text = "Add Formula Into <b>Repositor&y</b>";
            this.GridElement_Filter.GlobalName = "GridElement_Filter";
            this.GridElement_Filter.ImagePaddingHorizontal = 8;
            this.GridElement_Filter.Name = "GridElement_Filter";
            this.GridElement_Filter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ClearSetFilter,
            this.ApplySetFilter});
            this.GridElement_Filter.Text = "&Filter";
            this.ClearSetFilter.GlobalName = "ClearSetFilter";
            this.ClearSetFilter.ImagePaddingHorizontal = 8;
            this.ClearSetFilter.Name = "ClearSetFilter";
            this.ClearSetFilter.Text = "&Clear Filter";
            this.ApplySetFilter.BeginGroup = true;
            this.ApplySetFilter.GlobalName = "ApplySetFilter";
            this.ApplySetFilter.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.set_small;
            this.ApplySetFilter.ImagePaddingHorizontal = 8;
            this.ApplySetFilter.Name = "ApplySetFilter";
            this.ApplySetFilter.Text = "Apply &New Filter...";
            this.GridElement_SubTotals.GlobalName = "GridElement_SubTotals";
            this.GridElement_SubTotals.ImagePaddingHorizontal = 8;
            this.GridElement_SubTotals.Name = "GridElement_SubTotals";
            this.GridElement_SubTotals.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem233,
            this.buttonItem165,
            this.buttonItem164,
            this.buttonItem167,
            this.buttonItem166});
            this.GridElement_SubTotals.Text = "Sub &Totals";
            this.buttonItem233.GlobalItem = false;
            this.buttonItem233.GlobalName = "TotalSum";
            this.buttonItem233.ImagePaddingHorizontal = 8;
            this.buttonItem233.Name = "buttonItem233";
            this.buttonItem233.Text = "&Sum";
            this.buttonItem165.GlobalItem = false;
            this.buttonItem165.GlobalName = "TotalAverage";
            this.buttonItem165.ImagePaddingHorizontal = 8;
            this.buttonItem165.Name = "buttonItem165";
            this.buttonItem165.Text = "&Average";
            this.buttonItem164.GlobalItem = false;
            this.buttonItem164.GlobalName = "TotalCount";
            this.buttonItem164.ImagePaddingHorizontal = 8;
            this.buttonItem164.Name = "buttonItem164";
            this.buttonItem164.Text = "&Count";
            this.buttonItem167.GlobalItem = false;
            this.buttonItem167.GlobalName = "TotalMax";
            this.buttonItem167.ImagePaddingHorizontal = 8;
            this.buttonItem167.Name = "buttonItem167";
            this.buttonItem167.Text = "&Max";
            this.buttonItem166.GlobalItem = false;
            this.buttonItem166.GlobalName = "TotalMin";
            this.buttonItem166.ImagePaddingHorizontal = 8;
            this.buttonItem166.Name = "buttonItem166";
            this.buttonItem166.Text = "M&in";
            this.buttonItem120.ImagePaddingHorizontal = 8;
            this.buttonItem120.Name = "buttonItem120";
            this.buttonItem120.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.IMG_LoadImage,
            this.IMG_ReloadImage});
            this.buttonItem120.Text = "<b>Image</b> Widget Commands";
            this.IMG_LoadImage.GlobalName = "IMG_LoadImage";
            this.IMG_LoadImage.ImagePaddingHorizontal = 8;
            this.IMG_LoadImage.Name = "IMG_LoadImage";
            this.IMG_LoadImage.Text = "Load Image";
            this.IMG_LoadImage.Tooltip = "<b>Load</b> an image from file.";
            this.IMG_ReloadImage.GlobalName = "IMG_ReloadImage";
            this.IMG_ReloadImage.ImagePaddingHorizontal = 8;
            this.IMG_ReloadImage.Name = "IMG_ReloadImage";
            this.IMG_ReloadImage.Text = "Reload Image";
            this.IMG_ReloadImage.Tooltip = "<b>Reload</b> image from source file.";
            this.buttonItem137.ImagePaddingHorizontal = 8;
            this.buttonItem137.Name = "buttonItem137";
            this.buttonItem137.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.Combo_ShowQuickFind});
            this.buttonItem137.Text = "<b>Members Combo</b> Commands";
            this.Combo_ShowQuickFind.GlobalName = "Combo_ShowQuickFind";
            this.Combo_ShowQuickFind.ImagePaddingHorizontal = 8;
            this.Combo_ShowQuickFind.Name = "Combo_ShowQuickFind";
            this.Combo_ShowQuickFind.Text = "Find Members...";
            this.Combo_ShowQuickFind.Tooltip = "Find a <b>Member</b>";
            this.DateTimeCommands_Hidden.ImagePaddingHorizontal = 8;
            this.DateTimeCommands_Hidden.Name = "DateTimeCommands_Hidden";
            this.DateTimeCommands_Hidden.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.DateWidgetPreferences});
            this.DateTimeCommands_Hidden.Text = "<b>DateTime Combo</b> Commands";
            this.DateWidgetPreferences.GlobalName = "DateWidgetPreferences";
            this.DateWidgetPreferences.ImagePaddingHorizontal = 8;
            this.DateWidgetPreferences.Name = "DateWidgetPreferences";
            this.DateWidgetPreferences.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem128,
            this.buttonItem108,
            this.buttonItem109,
            this.buttonItem138});
            this.DateWidgetPreferences.Text = "Preferences";
            this.DateWidgetPreferences.Tooltip = "Change <b>Picker</b>  type.";
            this.labelItem128.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem128.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem128.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem128.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem128.Name = "labelItem128";
            this.labelItem128.PaddingBottom = 1;
            this.labelItem128.PaddingLeft = 10;
            this.labelItem128.PaddingTop = 1;
            this.labelItem128.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem128.Text = "Change Picker To";
            this.buttonItem108.GlobalItem = false;
            this.buttonItem108.GlobalName = "UpdateComboToSingleMonth";
            this.buttonItem108.ImagePaddingHorizontal = 8;
            this.buttonItem108.Name = "buttonItem108";
            this.buttonItem108.Text = "Date";
            this.buttonItem108.Tooltip = "Switch Picker to <b>Date</b>";
            this.buttonItem109.GlobalItem = false;
            this.buttonItem109.GlobalName = "UpdateComboToRangeMonth";
            this.buttonItem109.ImagePaddingHorizontal = 8;
            this.buttonItem109.Name = "buttonItem109";
            this.buttonItem109.Text = "Date Range";
            this.buttonItem109.Tooltip = "Switch Picker to <b>Date Range</b>";
            this.buttonItem138.BeginGroup = true;
            this.buttonItem138.GlobalItem = false;
            this.buttonItem138.GlobalName = "DateCombo_SwitchToMembers";
            this.buttonItem138.ImagePaddingHorizontal = 8;
            this.buttonItem138.Name = "buttonItem138";
            this.buttonItem138.Text = "Default";
            this.buttonItem138.Tooltip = "Switch Picker to <b>Default Tree</b>";
            this.buttonItem63.ImagePaddingHorizontal = 8;
            this.buttonItem63.Name = "buttonItem63";
            this.buttonItem63.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.EditIndicatorData});
            this.buttonItem63.Text = "<b>Indicator</b> Commands";
            this.EditIndicatorData.GlobalName = "EditIndicatorData";
            this.EditIndicatorData.ImagePaddingHorizontal = 8;
            this.EditIndicatorData.Name = "EditIndicatorData";
            this.EditIndicatorData.Text = "Indicator Preferences";
            this.EditIndicatorData.Tooltip = "Open the Indicator preferences dialog.";
            this.buttonItem14.ImagePaddingHorizontal = 8;
            this.buttonItem14.Name = "buttonItem14";
            this.buttonItem14.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.TS_ShowFindButton});
            this.buttonItem14.Text = "<b>Text Search</b> Commands";
            this.TS_ShowFindButton.GlobalName = "TS_ShowFindButton";
            this.TS_ShowFindButton.ImagePaddingHorizontal = 8;
            this.TS_ShowFindButton.Name = "TS_ShowFindButton";
            this.TS_ShowFindButton.Text = "Show Find Button";
            this.TS_ShowFindButton.Tooltip = "Show/Hide the <b>Find Button</b>";
            this.WidgetSize_Menu.GlobalName = "menu:WidgetSize_Menu";
            this.WidgetSize_Menu.Image = ((System.Drawing.Image)(a.GetObject("WidgetSize_Menu.Image")));
            this.WidgetSize_Menu.ImagePaddingHorizontal = 8;
            this.WidgetSize_Menu.Name = "WidgetSize_Menu";
            this.WidgetSize_Menu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem174,
            this.buttonItem99,
            this.buttonItem100,
            this.buttonItem101,
            this.IAS_AutoSizeNone,
            this.labelItem172,
            this.buttonItem28,
            this.buttonItem95});
            this.WidgetSize_Menu.Text = "&Widget Size";
            this.WidgetSize_Menu.Tooltip = "Modify widget size settings.";
            this.labelItem174.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem174.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem174.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem174.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem174.Name = "labelItem174";
            this.labelItem174.PaddingBottom = 1;
            this.labelItem174.PaddingLeft = 10;
            this.labelItem174.PaddingTop = 1;
            this.labelItem174.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem174.Text = "Auto Fit to Content";
            this.buttonItem99.GlobalName = "IAS_AutoSizeWidth";
            this.buttonItem99.ImagePaddingHorizontal = 8;
            this.buttonItem99.Name = "buttonItem99";
            this.buttonItem99.Text = "&Width";
            this.buttonItem99.Tooltip = "Fit widget width to its content.";
            this.buttonItem100.GlobalName = "IAS_AutoSizeHeight";
            this.buttonItem100.ImagePaddingHorizontal = 8;
            this.buttonItem100.Name = "buttonItem100";
            this.buttonItem100.Text = "&Height";
            this.buttonItem100.Tooltip = "Fit widget height to its content.";
            this.buttonItem101.GlobalName = "IAS_AutoSizeBoth";
            this.buttonItem101.ImagePaddingHorizontal = 8;
            this.buttonItem101.Name = "buttonItem101";
            this.buttonItem101.Text = "&Both";
        }
        #endregion
    }
}
