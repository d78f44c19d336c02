using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.Editors;
using DevComponents.SuperGrid;
using DevComponents.DotNetBar.Controls;

using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using LanveRel.GridServices;
using LanveRel.Repository;

namespace Prism.Applications.Desktop.Common.AppWindow.Author {
    partial class AuthorWindow {
        /// <summary>
        /// Ends bar initialization and resumes layout, so it runs after the other setup; Tags 1–6
        /// mean year through minute.
        /// </summary>
        private void InitializeComponentPart17() {
            // 
            // labelItem272
            // 
            labelItem272.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem272.Name = "labelItem272";
            labelItem272.PaddingBottom = 1;
            labelItem272.PaddingLeft = 10;
            labelItem272.PaddingTop = 1;
            labelItem272.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem272.Text = "Growth Over Same Period";
            // 
            // buttonItem968
            // 
            buttonItem968.GlobalName = "GrowthParallelY";
            buttonItem968.ImagePaddingHorizontal = 8;
            buttonItem968.Name = "buttonItem968";
            buttonItem968.Tag = "1";
            buttonItem968.Text = "Prior Year";
            // 
            // buttonItem969
            // 
            buttonItem969.GlobalName = "GrowthParallelQ";
            buttonItem969.ImagePaddingHorizontal = 8;
            buttonItem969.Name = "buttonItem969";
            buttonItem969.Tag = "2";
            buttonItem969.Text = "Prior Quarter";
            // 
            // buttonItem970
            // 
            buttonItem970.GlobalName = "GrowthParallelM";
            buttonItem970.ImagePaddingHorizontal = 8;
            buttonItem970.Name = "buttonItem970";
            buttonItem970.Tag = "3";
            buttonItem970.Text = "Prior Month";
            // 
            // buttonItem971
            // 
            buttonItem971.GlobalName = "GrowthParallelD";
            buttonItem971.ImagePaddingHorizontal = 8;
            buttonItem971.Name = "buttonItem971";
            buttonItem971.Tag = "4";
            buttonItem971.Text = "Prior Day";
            // 
            // buttonItem972
            // 
            buttonItem972.GlobalName = "GrowthParallelH";
            buttonItem972.ImagePaddingHorizontal = 8;
            buttonItem972.Name = "buttonItem972";
            buttonItem972.Tag = "5";
            buttonItem972.Text = "Previous Hour";
            buttonItem972.Visible = false;
            // 
            // buttonItem973
            // 
            buttonItem973.GlobalName = "GrowthParallelMNT";
            buttonItem973.ImagePaddingHorizontal = 8;
            buttonItem973.Name = "buttonItem973";
            buttonItem973.Tag = "6";
            buttonItem973.Text = "Previous Minute";
            buttonItem973.Visible = false;
            // 
            // labelItem273
            // 
            labelItem273.BackColor = Color.FromArgb(221, 231, 238);
            labelItem273.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem273.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem273.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem273.Name = "labelItem273";
            labelItem273.PaddingBottom = 1;
            labelItem273.PaddingLeft = 10;
            labelItem273.PaddingTop = 1;
            labelItem273.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem273.Text = "Periods";
            // 
            // comboBoxItem119
            // 
            comboBoxItem119.DropDownHeight = 106;
            comboBoxItem119.Name = "comboBoxItem119";
            // 
            // labelItem274
            // 
            labelItem274.BackColor = Color.FromArgb(221, 231, 238);
            labelItem274.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem274.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem274.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem274.GlobalName = "TimeLabel";
            labelItem274.Name = "labelItem274";
            labelItem274.PaddingBottom = 1;
            labelItem274.PaddingLeft = 10;
            labelItem274.PaddingTop = 1;
            labelItem274.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem274.Text = "Select Time Dimension";
            // 
            // comboBoxItem120
            // 
            comboBoxItem120.DropDownHeight = 106;
            comboBoxItem120.Name = "comboBoxItem120";
            // 
            // labelItem275
            // 
            labelItem275.BackColor = Color.FromArgb(221, 231, 238);
            labelItem275.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem275.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem275.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem275.Name = "labelItem275";
            labelItem275.PaddingBottom = 1;
            labelItem275.PaddingLeft = 10;
            labelItem275.PaddingTop = 1;
            labelItem275.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem275.Text = "Growth Rate";
            // 
            // buttonItem975
            // 
            buttonItem975.GlobalName = "GrowthRatePrevPeriod";
            buttonItem975.ImagePaddingHorizontal = 8;
            buttonItem975.Name = "buttonItem975";
            buttonItem975.Text = "Over Previous Period";
            // 
            // labelItem276
            // 
            labelItem276.BackColor = Color.FromArgb(221, 231, 238);
            labelItem276.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem276.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem276.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem276.Name = "labelItem276";
            labelItem276.PaddingBottom = 1;
            labelItem276.PaddingLeft = 10;
            labelItem276.PaddingTop = 1;
            labelItem276.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem276.Text = "Growth Over Same Period";
            // 
            // buttonItem976
            // 
            buttonItem976.GlobalName = "GrowthRateParallelY";
            buttonItem976.ImagePaddingHorizontal = 8;
            buttonItem976.Name = "buttonItem976";
            buttonItem976.Text = "Prior Year";
            // 
            // buttonItem977
            // 
            buttonItem977.GlobalName = "GrowthRateParallelQ";
            buttonItem977.ImagePaddingHorizontal = 8;
            buttonItem977.Name = "buttonItem977";
            buttonItem977.Text = "Prior Quarter";
            // 
            // buttonItem978
            // 
            buttonItem978.GlobalName = "GrowthRateParallelM";
            buttonItem978.ImagePaddingHorizontal = 8;
            buttonItem978.Name = "buttonItem978";
            buttonItem978.Text = "Prior Month";
            // 
            // buttonItem979
            // 
            buttonItem979.BeginGroup = true;
            buttonItem979.GlobalName = "GrowthRateParallelD";
            buttonItem979.ImagePaddingHorizontal = 8;
            buttonItem979.Name = "buttonItem979";
            buttonItem979.Text = "Prior Day";
            // 
            // buttonItem980
            // 
            buttonItem980.GlobalName = "GrowthRateParallelH";
            buttonItem980.ImagePaddingHorizontal = 8;
            buttonItem980.Name = "buttonItem980";
            buttonItem980.Text = "Previous Hour";
            // 
            // buttonItem981
            // 
            buttonItem981.GlobalName = "GrowthRateParallelMNT";
            buttonItem981.ImagePaddingHorizontal = 8;
            buttonItem981.Name = "buttonItem981";
            buttonItem981.Text = "Previous Minute";
            // 
            // labelItem277
            // 
            labelItem277.BackColor = Color.FromArgb(221, 231, 238);
            labelItem277.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem277.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem277.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem277.Name = "labelItem277";
            labelItem277.PaddingBottom = 1;
            labelItem277.PaddingLeft = 10;
            labelItem277.PaddingTop = 1;
            labelItem277.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem277.Text = "Periods";
            // 
            // comboBoxItem121
            // 
            comboBoxItem121.DropDownHeight = 106;
            comboBoxItem121.Name = "comboBoxItem121";
            // 
            // labelItem278
            // 
            labelItem278.BackColor = Color.FromArgb(221, 231, 238);
            labelItem278.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem278.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem278.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem278.GlobalName = "TimeLabel";
            labelItem278.Name = "labelItem278";
            labelItem278.PaddingBottom = 1;
            labelItem278.PaddingLeft = 10;
            labelItem278.PaddingTop = 1;
            labelItem278.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem278.Text = "Select Time Dimension";
            // 
            // comboBoxItem122
            // 
            comboBoxItem122.DropDownHeight = 106;
            comboBoxItem122.Name = "comboBoxItem122";
            // 
            // labelItem279
            // 
            labelItem279.BackColor = Color.FromArgb(221, 231, 238);
            labelItem279.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem279.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem279.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem279.Name = "labelItem279";
            labelItem279.PaddingBottom = 1;
            labelItem279.PaddingLeft = 10;
            labelItem279.PaddingTop = 1;
            labelItem279.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem279.Text = "Difference";
            // 
            // buttonItem983
            // 
            buttonItem983.GlobalName = "DiffPrior";
            buttonItem983.ImagePaddingHorizontal = 8;
            buttonItem983.Name = "buttonItem983";
            buttonItem983.Text = "Over Previous Period";
            // 
            // labelItem280
            // 
            labelItem280.BackColor = Color.FromArgb(221, 231, 238);
            labelItem280.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem280.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem280.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem280.Name = "labelItem280";
            labelItem280.PaddingBottom = 1;
            labelItem280.PaddingLeft = 10;
            labelItem280.PaddingTop = 1;
            labelItem280.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem280.Text = "Difference Over Same Period";
            // 
            // buttonItem984
            // 
            buttonItem984.GlobalName = "DiffParallelY";
            buttonItem984.ImagePaddingHorizontal = 8;
            buttonItem984.Name = "buttonItem984";
            buttonItem984.Tag = "1";
            buttonItem984.Text = "Prior Year";
            // 
            // buttonItem985
            // 
            buttonItem985.GlobalName = "DiffParallelQ";
            buttonItem985.ImagePaddingHorizontal = 8;
            buttonItem985.Name = "buttonItem985";
            buttonItem985.Tag = "2";
            buttonItem985.Text = "Prior Quarter";
            // 
            // buttonItem986
            // 
            buttonItem986.GlobalName = "DiffParallelM";
            buttonItem986.ImagePaddingHorizontal = 8;
            buttonItem986.Name = "buttonItem986";
            buttonItem986.Tag = "3";
            buttonItem986.Text = "Prior Month";
            // 
            // buttonItem987
            // 
            buttonItem987.GlobalName = "DiffParallelD";
            buttonItem987.ImagePaddingHorizontal = 8;
            buttonItem987.Name = "buttonItem987";
            buttonItem987.Tag = "4";
            buttonItem987.Text = "Prior Day";
            // 
            // buttonItem988
            // 
            buttonItem988.GlobalName = "DiffParallelH";
            buttonItem988.ImagePaddingHorizontal = 8;
            buttonItem988.Name = "buttonItem988";
            buttonItem988.Tag = "5";
            buttonItem988.Text = "Previous Hour";
            buttonItem988.Visible = false;
            // 
            // buttonItem989
            // 
            buttonItem989.GlobalName = "DiffParallelMNT";
            buttonItem989.ImagePaddingHorizontal = 8;
            buttonItem989.Name = "buttonItem989";
            buttonItem989.Tag = "6";
            buttonItem989.Text = "Previous Minute";
            buttonItem989.Visible = false;
            // 
            // labelItem281
            // 
            labelItem281.BackColor = Color.FromArgb(221, 231, 238);
            labelItem281.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem281.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem281.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem281.Name = "labelItem281";
            labelItem281.PaddingBottom = 1;
            labelItem281.PaddingLeft = 10;
            labelItem281.PaddingTop = 1;
            labelItem281.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem281.Text = "Periods";
            // 
            // comboBoxItem123
            // 
            comboBoxItem123.DropDownHeight = 106;
            comboBoxItem123.Name = "comboBoxItem123";
            // 
            // labelItem282
            // 
            labelItem282.BackColor = Color.FromArgb(221, 231, 238);
            labelItem282.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem282.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem282.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem282.GlobalName = "TimeLabel";
            labelItem282.Name = "labelItem282";
            labelItem282.PaddingBottom = 1;
            labelItem282.PaddingLeft = 10;
            labelItem282.PaddingTop = 1;
            labelItem282.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem282.Text = "Select Time Dimension";
            // 
            // comboBoxItem124
            // 
            comboBoxItem124.DropDownHeight = 106;
            comboBoxItem124.Name = "comboBoxItem124";
            // 
            // labelItem283
            // 
            labelItem283.BackColor = Color.FromArgb(221, 231, 238);
            labelItem283.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem283.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem283.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem283.Name = "labelItem283";
            labelItem283.PaddingBottom = 1;
            labelItem283.PaddingLeft = 10;
            labelItem283.PaddingTop = 1;
            labelItem283.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem283.Text = "Contribution To Time";
            // 
            // buttonItem991
            // 
            buttonItem991.GlobalName = "ContributionY";
            buttonItem991.ImagePaddingHorizontal = 8;
            buttonItem991.Name = "buttonItem991";
            buttonItem991.Tag = "1";
            buttonItem991.Text = "To Year";
            // 
            // buttonItem992
            // 
            buttonItem992.GlobalName = "ContributionQ";
            buttonItem992.ImagePaddingHorizontal = 8;
            buttonItem992.Name = "buttonItem992";
            buttonItem992.Tag = "2";
            buttonItem992.Text = "To Quarter";
            // 
            // buttonItem993
            // 
            buttonItem993.GlobalName = "ContributionM";
            buttonItem993.ImagePaddingHorizontal = 8;
            buttonItem993.Name = "buttonItem993";
            buttonItem993.Tag = "3";
            buttonItem993.Text = "To Month";
            // 
            // buttonItem994
            // 
            buttonItem994.GlobalName = "ContributionD";
            buttonItem994.ImagePaddingHorizontal = 8;
            buttonItem994.Name = "buttonItem994";
            buttonItem994.Tag = "4";
            buttonItem994.Text = "To Day";
            // 
            // buttonItem995
            // 
            buttonItem995.GlobalName = "ContributionH";
            buttonItem995.ImagePaddingHorizontal = 8;
            buttonItem995.Name = "buttonItem995";
            buttonItem995.Tag = "5";
            buttonItem995.Text = "To Hour";
            // 
            // buttonItem996
            // 
            buttonItem996.GlobalName = "ContributionMN";
            buttonItem996.ImagePaddingHorizontal = 8;
            buttonItem996.Name = "buttonItem996";
            buttonItem996.Tag = "6";
            buttonItem996.Text = "To Minute";
            buttonItem996.Visible = false;
            // 
            // buttonItem997
            // 
            buttonItem997.BeginGroup = true;
            buttonItem997.GlobalName = "ContributionToParent";
            buttonItem997.ImagePaddingHorizontal = 8;
            buttonItem997.Name = "buttonItem997";
            buttonItem997.Text = "To Parent";
            // 
            // buttonItem998
            // 
            buttonItem998.GlobalName = "ContributionTotal";
            buttonItem998.ImagePaddingHorizontal = 8;
            buttonItem998.Name = "buttonItem998";
            buttonItem998.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            // 
            // labelItem284
            // 
            labelItem284.BackColor = Color.FromArgb(221, 231, 238);
            labelItem284.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem284.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem284.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem284.Name = "labelItem284";
            labelItem284.PaddingBottom = 1;
            labelItem284.PaddingLeft = 10;
            labelItem284.PaddingTop = 1;
            labelItem284.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem284.Text = "Contribution To Other Dimensions";
            labelItem284.Visible = false;
            // 
            // comboBoxItem125
            // 
            comboBoxItem125.DropDownHeight = 106;
            comboBoxItem125.Name = "comboBoxItem125";
            // 
            // buttonItem999
            // 
            buttonItem999.BeginGroup = true;
            buttonItem999.GlobalName = "ContributionToParentOld";
            buttonItem999.ImagePaddingHorizontal = 8;
            buttonItem999.Name = "buttonItem999";
            buttonItem999.Text = "To Parent";
            buttonItem999.Visible = false;
            // 
            // buttonItem1000
            // 
            buttonItem1000.GlobalName = "ContributionTotalOld";
            buttonItem1000.ImagePaddingHorizontal = 8;
            buttonItem1000.Name = "buttonItem1000";
            buttonItem1000.Text = "To Total <b><font color=\"#B77540\">(soon)</font></b>";
            buttonItem1000.Visible = false;
            // 
            // labelItem290
            // 
            labelItem290.BackColor = Color.FromArgb(221, 231, 238);
            labelItem290.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem290.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem290.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem290.GlobalName = "TimeLabel";
            labelItem290.Name = "labelItem290";
            labelItem290.PaddingBottom = 1;
            labelItem290.PaddingLeft = 10;
            labelItem290.PaddingTop = 1;
            labelItem290.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem290.Text = "Select Time Dimension";
            // 
            // comboBoxItem129
            // 
            comboBoxItem129.DropDownHeight = 106;
            comboBoxItem129.Name = "comboBoxItem129";
            // 
            // labelItem291
            // 
            labelItem291.BackColor = Color.FromArgb(221, 231, 238);
            labelItem291.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem291.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem291.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem291.Name = "labelItem291";
            labelItem291.PaddingBottom = 1;
            labelItem291.PaddingLeft = 10;
            labelItem291.PaddingTop = 1;
            labelItem291.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem291.Text = "Running Sum";
            // 
            // buttonItem1018
            // 
            buttonItem1018.GlobalName = "SumYTD";
            buttonItem1018.ImagePaddingHorizontal = 8;
            buttonItem1018.Name = "buttonItem1018";
            buttonItem1018.Tag = "1";
            buttonItem1018.Text = "Year-To-Date";
            // 
            // buttonItem1019
            // 
            buttonItem1019.GlobalName = "SumQTD";
            buttonItem1019.ImagePaddingHorizontal = 8;
            buttonItem1019.Name = "buttonItem1019";
            buttonItem1019.Tag = "2";
            buttonItem1019.Text = "Quarter-To-Date";
            // 
            // buttonItem1020
            // 
            buttonItem1020.GlobalName = "SumMTD";
            buttonItem1020.ImagePaddingHorizontal = 8;
            buttonItem1020.Name = "buttonItem1020";
            buttonItem1020.Tag = "3";
            buttonItem1020.Text = "Month-To-Date";
            // 
            // buttonItem1021
            // 
            buttonItem1021.BeginGroup = true;
            buttonItem1021.GlobalName = "SumDTD";
            buttonItem1021.ImagePaddingHorizontal = 8;
            buttonItem1021.Name = "buttonItem1021";
            buttonItem1021.Tag = "4";
            buttonItem1021.Text = "From Beginning Of Day";
            buttonItem1021.Visible = false;
            // 
            // buttonItem1022
            // 
            buttonItem1022.GlobalName = "SumHTD";
            buttonItem1022.ImagePaddingHorizontal = 8;
            buttonItem1022.Name = "buttonItem1022";
            buttonItem1022.Tag = "5";
            buttonItem1022.Text = "This Hour";
            buttonItem1022.Visible = false;
            // 
            // buttonItem1023
            // 
            buttonItem1023.GlobalName = "SumMNTD";
            buttonItem1023.ImagePaddingHorizontal = 8;
            buttonItem1023.Name = "buttonItem1023";
            buttonItem1023.Tag = "6";
            buttonItem1023.Text = "This Minute";
            buttonItem1023.Visible = false;
            // 
            // labelItem292
            // 
            labelItem292.BackColor = Color.FromArgb(221, 231, 238);
            labelItem292.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem292.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem292.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem292.GlobalName = "TimeLabel";
            labelItem292.Name = "labelItem292";
            labelItem292.PaddingBottom = 1;
            labelItem292.PaddingLeft = 10;
            labelItem292.PaddingTop = 1;
            labelItem292.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem292.Text = "Select Time Dimension";
            // 
            // comboBoxItem130
            // 
            comboBoxItem130.DropDownHeight = 106;
            comboBoxItem130.Name = "comboBoxItem130";
            // 
            // labelItem293
            // 
            labelItem293.BackColor = Color.FromArgb(221, 231, 238);
            labelItem293.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem293.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem293.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem293.Name = "labelItem293";
            labelItem293.PaddingBottom = 1;
            labelItem293.PaddingLeft = 10;
            labelItem293.PaddingTop = 1;
            labelItem293.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem293.Text = "Running Average";
            // 
            // buttonItem1025
            // 
            buttonItem1025.GlobalName = "AvgYTD";
            buttonItem1025.ImagePaddingHorizontal = 8;
            buttonItem1025.Name = "buttonItem1025";
            buttonItem1025.Tag = "1";
            buttonItem1025.Text = "Year-To-Date";
            // 
            // buttonItem1026
            // 
            buttonItem1026.GlobalName = "AvgQTD";
            buttonItem1026.ImagePaddingHorizontal = 8;
            buttonItem1026.Name = "buttonItem1026";
            buttonItem1026.Tag = "2";
            buttonItem1026.Text = "Quarter-To-Date";
            // 
            // buttonItem1027
            // 
            buttonItem1027.GlobalName = "AvgMTD";
            buttonItem1027.ImagePaddingHorizontal = 8;
            buttonItem1027.Name = "buttonItem1027";
            buttonItem1027.Tag = "3";
            buttonItem1027.Text = "Month-To-Date";
            // 
            // buttonItem1028
            // 
            buttonItem1028.BeginGroup = true;
            buttonItem1028.GlobalName = "AvgDTD";
            buttonItem1028.ImagePaddingHorizontal = 8;
            buttonItem1028.Name = "buttonItem1028";
            buttonItem1028.Tag = "4";
            buttonItem1028.Text = "From Beginning Of Day";
            buttonItem1028.Visible = false;
            // 
            // buttonItem1029
            // 
            buttonItem1029.GlobalName = "AvgHTD";
            buttonItem1029.ImagePaddingHorizontal = 8;
            buttonItem1029.Name = "buttonItem1029";
            buttonItem1029.Tag = "5";
            buttonItem1029.Text = "This Hour";
            buttonItem1029.Visible = false;
            // 
            // buttonItem1030
            // 
            buttonItem1030.GlobalName = "AvgMNTD";
            buttonItem1030.ImagePaddingHorizontal = 8;
            buttonItem1030.Name = "buttonItem1030";
            buttonItem1030.Tag = "6";
            buttonItem1030.Text = "This Minute";
            buttonItem1030.Visible = false;
            // 
            // labelItem294
            // 
            labelItem294.BackColor = Color.FromArgb(221, 231, 238);
            labelItem294.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem294.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem294.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem294.GlobalName = "TimeLabel";
            labelItem294.Name = "labelItem294";
            labelItem294.PaddingBottom = 1;
            labelItem294.PaddingLeft = 10;
            labelItem294.PaddingTop = 1;
            labelItem294.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem294.Text = "Select Time Dimension";
            // 
            // comboBoxItem131
            // 
            comboBoxItem131.DropDownHeight = 106;
            comboBoxItem131.Name = "comboBoxItem131";
            // 
            // labelItem295
            // 
            labelItem295.BackColor = Color.FromArgb(221, 231, 238);
            labelItem295.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem295.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem295.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem295.Name = "labelItem295";
            labelItem295.PaddingBottom = 1;
            labelItem295.PaddingLeft = 10;
            labelItem295.PaddingTop = 1;
            labelItem295.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem295.Text = "Rolling Sum";
            // 
            // buttonItem1032
            // 
            buttonItem1032.GlobalName = "SumRP";
            buttonItem1032.ImagePaddingHorizontal = 8;
            buttonItem1032.Name = "buttonItem1032";
            buttonItem1032.Text = "Over Previous Periods";
            // 
            // labelItem296
            // 
            labelItem296.BackColor = Color.FromArgb(221, 231, 238);
            labelItem296.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem296.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem296.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem296.Name = "labelItem296";
            labelItem296.PaddingBottom = 1;
            labelItem296.PaddingLeft = 10;
            labelItem296.PaddingTop = 1;
            labelItem296.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem296.Text = "Periods";
            // 
            // comboBoxItem132
            // 
            comboBoxItem132.DropDownHeight = 106;
            comboBoxItem132.Name = "comboBoxItem132";
            // 
            // labelItem297
            // 
            labelItem297.BackColor = Color.FromArgb(221, 231, 238);
            labelItem297.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem297.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem297.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem297.GlobalName = "TimeLabel";
            labelItem297.Name = "labelItem297";
            labelItem297.PaddingBottom = 1;
            labelItem297.PaddingLeft = 10;
            labelItem297.PaddingTop = 1;
            labelItem297.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem297.Text = "Select Time Dimension";
            // 
            // comboBoxItem133
            // 
            comboBoxItem133.DropDownHeight = 106;
            comboBoxItem133.Name = "comboBoxItem133";
            // 
            // labelItem298
            // 
            labelItem298.BackColor = Color.FromArgb(221, 231, 238);
            labelItem298.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem298.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem298.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem298.Name = "labelItem298";
            labelItem298.PaddingBottom = 1;
            labelItem298.PaddingLeft = 10;
            labelItem298.PaddingTop = 1;
            labelItem298.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem298.Text = "Rolling Average";
            // 
            // buttonItem1034
            // 
            buttonItem1034.GlobalName = "AvgRP";
            buttonItem1034.ImagePaddingHorizontal = 8;
            buttonItem1034.Name = "buttonItem1034";
            buttonItem1034.Text = "Over Previous Periods";
            // 
            // labelItem299
            // 
            labelItem299.BackColor = Color.FromArgb(221, 231, 238);
            labelItem299.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem299.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem299.ForeColor = Color.FromArgb(0, 21, 110);
            labelItem299.Name = "labelItem299";
            labelItem299.PaddingBottom = 1;
            labelItem299.PaddingLeft = 10;
            labelItem299.PaddingTop = 1;
            labelItem299.SingleLineColor = Color.FromArgb(197, 197, 197);
            labelItem299.Text = "Periods";
            // 
            // comboBoxItem134
            // 
            comboBoxItem134.DropDownHeight = 106;
            comboBoxItem134.Name = "comboBoxItem134";
            // 
            // AuthorWindow
            // 
            BackColor = Color.White;
            ClientSize = new Size(284, 262);
            Controls.Add(_mainPanel);
            Controls.Add(_taskpanesplitter);
            Controls.Add(_taskpaneContainer);
            Controls.Add(barLeftDockSite);
            Controls.Add(barRightDockSite);
            Controls.Add(barTopDockSite);
            Controls.Add(barBottomDockSite);
            Controls.Add(dockSite2);
            Controls.Add(_topDockSite);
            Controls.Add(dockSite4);
            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 177);
            Name = "AuthorWindow";
            _topDockSite.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_menuBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_standartBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_contextMenuBars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(contextMenuBar2)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
