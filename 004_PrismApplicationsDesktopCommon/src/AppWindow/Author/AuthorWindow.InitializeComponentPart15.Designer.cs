using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;
namespace  Prism.Applications.Desktop.Common.AppWindow.Author
{
    public partial class AuthorWindow:AppWindowBase
    {
        #region Designer

        private void InitializeComponentPart15()
        {
            // 
            // buttonItem291
            // 
            this.buttonItem291.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem291.ImagePaddingHorizontal = 8;
            this.buttonItem291.Name = "buttonItem291";
            this.buttonItem291.Tag = "32";
            this.buttonItem291.Text = "All Cells";
            this.buttonItem291.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted";
            // 
            // buttonItem292
            // 
            this.buttonItem292.GlobalItem = false;
            this.buttonItem292.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem292.ImagePaddingHorizontal = 8;
            this.buttonItem292.Name = "buttonItem292";
            this.buttonItem292.Tag = "64";
            this.buttonItem292.Text = "All Cells With Formating";
            this.buttonItem292.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted with formating";
            // 
            // buttonItem313
            // 
            this.buttonItem313.GlobalItem = false;
            this.buttonItem313.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem313.ImagePaddingHorizontal = 8;
            this.buttonItem313.Name = "buttonItem313";
            this.buttonItem313.Tag = "2";
            this.buttonItem313.Text = "Merged";
            this.buttonItem313.Tooltip = "All grouped data will be merged";
            // 
            // buttonItem314
            // 
            this.buttonItem314.GlobalItem = false;
            this.buttonItem314.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem314.ImagePaddingHorizontal = 8;
            this.buttonItem314.Name = "buttonItem314";
            this.buttonItem314.Tag = "4";
            this.buttonItem314.Text = "Merged With Formating";
            this.buttonItem314.Tooltip = "All grouped data will be merged with formating";
            // 
            // buttonItem315
            // 
            this.buttonItem315.BeginGroup = true;
            this.buttonItem315.GlobalItem = false;
            this.buttonItem315.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem315.ImagePaddingHorizontal = 8;
            this.buttonItem315.Name = "buttonItem315";
            this.buttonItem315.Tag = "8";
            this.buttonItem315.Text = "Grouped";
            this.buttonItem315.Tooltip = "All grouped data will not merged and will be inserted once";
            // 
            // buttonItem316
            // 
            this.buttonItem316.GlobalItem = false;
            this.buttonItem316.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem316.ImagePaddingHorizontal = 8;
            this.buttonItem316.Name = "buttonItem316";
            this.buttonItem316.Tag = "16";
            this.buttonItem316.Text = "Grouped With Formating";
            this.buttonItem316.Tooltip = "All grouped data will not merged and will be interted once with formating";
            // 
            // buttonItem317
            // 
            this.buttonItem317.BeginGroup = true;
            this.buttonItem317.GlobalItem = false;
            this.buttonItem317.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem317.ImagePaddingHorizontal = 8;
            this.buttonItem317.Name = "buttonItem317";
            this.buttonItem317.Tag = "32";
            this.buttonItem317.Text = "All Cells";
            this.buttonItem317.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted";
            // 
            // buttonItem318
            // 
            this.buttonItem318.GlobalItem = false;
            this.buttonItem318.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem318.ImagePaddingHorizontal = 8;
            this.buttonItem318.Name = "buttonItem318";
            this.buttonItem318.Tag = "64";
            this.buttonItem318.Text = "All Cells With Formating";
            this.buttonItem318.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted with formating";
            // 
            // buttonItem347
            // 
            this.buttonItem347.GlobalItem = false;
            this.buttonItem347.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem347.ImagePaddingHorizontal = 8;
            this.buttonItem347.Name = "buttonItem347";
            this.buttonItem347.Tag = "2";
            this.buttonItem347.Text = "Merged";
            this.buttonItem347.Tooltip = "All grouped data will be merged";
            // 
            // buttonItem348
            // 
            this.buttonItem348.GlobalItem = false;
            this.buttonItem348.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem348.ImagePaddingHorizontal = 8;
            this.buttonItem348.Name = "buttonItem348";
            this.buttonItem348.Tag = "4";
            this.buttonItem348.Text = "Merged With Formating";
            this.buttonItem348.Tooltip = "All grouped data will be merged with formating";
            // 
            // buttonItem349
            // 
            this.buttonItem349.BeginGroup = true;
            this.buttonItem349.GlobalItem = false;
            this.buttonItem349.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem349.ImagePaddingHorizontal = 8;
            this.buttonItem349.Name = "buttonItem349";
            this.buttonItem349.Tag = "8";
            this.buttonItem349.Text = "Grouped";
            this.buttonItem349.Tooltip = "All grouped data will not merged and will be inserted once";
            // 
            // buttonItem350
            // 
            this.buttonItem350.GlobalItem = false;
            this.buttonItem350.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem350.ImagePaddingHorizontal = 8;
            this.buttonItem350.Name = "buttonItem350";
            this.buttonItem350.Tag = "16";
            this.buttonItem350.Text = "Grouped With Formating";
            this.buttonItem350.Tooltip = "All grouped data will not merged and will be interted once with formating";
            // 
            // buttonItem351
            // 
            this.buttonItem351.BeginGroup = true;
            this.buttonItem351.GlobalItem = false;
            this.buttonItem351.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem351.ImagePaddingHorizontal = 8;
            this.buttonItem351.Name = "buttonItem351";
            this.buttonItem351.Tag = "32";
            this.buttonItem351.Text = "All Cells";
            this.buttonItem351.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted";
            // 
            // buttonItem352
            // 
            this.buttonItem352.GlobalItem = false;
            this.buttonItem352.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem352.ImagePaddingHorizontal = 8;
            this.buttonItem352.Name = "buttonItem352";
            this.buttonItem352.Tag = "64";
            this.buttonItem352.Text = "All Cells With Formating";
            this.buttonItem352.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted with formating";
            // 
            // buttonItem373
            // 
            this.buttonItem373.GlobalItem = false;
            this.buttonItem373.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem373.ImagePaddingHorizontal = 8;
            this.buttonItem373.Name = "buttonItem373";
            this.buttonItem373.Tag = "2";
            this.buttonItem373.Text = "Merged";
            this.buttonItem373.Tooltip = "All grouped data will be merged";
            // 
            // buttonItem374
            // 
            this.buttonItem374.GlobalItem = false;
            this.buttonItem374.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem374.ImagePaddingHorizontal = 8;
            this.buttonItem374.Name = "buttonItem374";
            this.buttonItem374.Tag = "4";
            this.buttonItem374.Text = "Merged With Formating";
            this.buttonItem374.Tooltip = "All grouped data will be merged with formating";
            // 
            // buttonItem375
            // 
            this.buttonItem375.BeginGroup = true;
            this.buttonItem375.GlobalItem = false;
            this.buttonItem375.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem375.ImagePaddingHorizontal = 8;
            this.buttonItem375.Name = "buttonItem375";
            this.buttonItem375.Tag = "8";
            this.buttonItem375.Text = "Grouped";
            this.buttonItem375.Tooltip = "All grouped data will not merged and will be inserted once";
            // 
            // buttonItem376
            // 
            this.buttonItem376.GlobalItem = false;
            this.buttonItem376.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem376.ImagePaddingHorizontal = 8;
            this.buttonItem376.Name = "buttonItem376";
            this.buttonItem376.Tag = "16";
            this.buttonItem376.Text = "Grouped With Formating";
            this.buttonItem376.Tooltip = "All grouped data will not merged and will be interted once with formating";
            // 
            // buttonItem377
            // 
            this.buttonItem377.BeginGroup = true;
            this.buttonItem377.GlobalItem = false;
            this.buttonItem377.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem377.ImagePaddingHorizontal = 8;
            this.buttonItem377.Name = "buttonItem377";
            this.buttonItem377.Tag = "32";
            this.buttonItem377.Text = "All Cells";
            this.buttonItem377.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted";
            // 
            // buttonItem378
            // 
            this.buttonItem378.GlobalItem = false;
            this.buttonItem378.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem378.ImagePaddingHorizontal = 8;
            this.buttonItem378.Name = "buttonItem378";
            this.buttonItem378.Tag = "64";
            this.buttonItem378.Text = "All Cells With Formating";
            this.buttonItem378.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted with formating";
            // 
            // buttonItem400
            // 
            this.buttonItem400.GlobalItem = false;
            this.buttonItem400.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem400.ImagePaddingHorizontal = 8;
            this.buttonItem400.Name = "buttonItem400";
            this.buttonItem400.Tag = "2";
            this.buttonItem400.Text = "Merged";
            this.buttonItem400.Tooltip = "All grouped data will be merged";
            // 
            // buttonItem401
            // 
            this.buttonItem401.GlobalItem = false;
            this.buttonItem401.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem401.ImagePaddingHorizontal = 8;
            this.buttonItem401.Name = "buttonItem401";
            this.buttonItem401.Tag = "4";
            this.buttonItem401.Text = "Merged With Formating";
            this.buttonItem401.Tooltip = "All grouped data will be merged with formating";
            // 
            // buttonItem402
            // 
            this.buttonItem402.BeginGroup = true;
            this.buttonItem402.GlobalItem = false;
            this.buttonItem402.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem402.ImagePaddingHorizontal = 8;
            this.buttonItem402.Name = "buttonItem402";
            this.buttonItem402.Tag = "8";
            this.buttonItem402.Text = "Grouped";
            this.buttonItem402.Tooltip = "All grouped data will not merged and will be inserted once";
            // 
            // buttonItem403
            // 
            this.buttonItem403.GlobalItem = false;
            this.buttonItem403.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem403.ImagePaddingHorizontal = 8;
            this.buttonItem403.Name = "buttonItem403";
            this.buttonItem403.Tag = "16";
            this.buttonItem403.Text = "Grouped With Formating";
            this.buttonItem403.Tooltip = "All grouped data will not merged and will be interted once with formating";
            // 
            // buttonItem404
            // 
            this.buttonItem404.BeginGroup = true;
            this.buttonItem404.GlobalItem = false;
            this.buttonItem404.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem404.ImagePaddingHorizontal = 8;
            this.buttonItem404.Name = "buttonItem404";
            this.buttonItem404.Tag = "32";
            this.buttonItem404.Text = "All Cells";
            this.buttonItem404.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted";
            // 
            // buttonItem405
            // 
            this.buttonItem405.GlobalItem = false;
            this.buttonItem405.GlobalName = "ExportWidgetsToExcel";
            this.buttonItem405.ImagePaddingHorizontal = 8;
            this.buttonItem405.Name = "buttonItem405";
            this.buttonItem405.Tag = "64";
            this.buttonItem405.Text = "All Cells With Formating";
            this.buttonItem405.Tooltip = "All cells (including grouped) will be drawn, each cell in the grouped will be ins" +
    "erted with formating";
            // 
            // dockSite4
            // 
            this.dockSite4.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite4.Location = new System.Drawing.Point(0, 262);
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new System.Drawing.Size(284, 0);
            this.dockSite4.TabIndex = 16;
            this.dockSite4.TabStop = false;
            // 
            // dockSite2
            // 
            this.dockSite2.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.Location = new System.Drawing.Point(284, 291);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(0, 0);
            this.dockSite2.TabIndex = 14;
            this.dockSite2.TabStop = false;
            // 
            // itemContainer1
            // 
            this.itemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer1.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1,
            this.itemContainer2});
            // 
            // labelItem1
            // 
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.Text = "Guages";
            // 
            // itemContainer2
            // 
            this.itemContainer2.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer2.Name = "itemContainer2";
            this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem420,
            this.buttonItem421,
            this.buttonItem423});
            // 
            // buttonItem420
            // 
            this.buttonItem420.ImagePaddingHorizontal = 8;
            this.buttonItem420.Name = "buttonItem420";
            this.buttonItem420.Text = "buttonItem420";
            // 
            // buttonItem421
            // 
            this.buttonItem421.ImagePaddingHorizontal = 8;
            this.buttonItem421.Name = "buttonItem421";
            this.buttonItem421.Text = "buttonItem421";
            // 
            // buttonItem423
            // 
            this.buttonItem423.ImagePaddingHorizontal = 8;
            this.buttonItem423.Name = "buttonItem423";
            this.buttonItem423.Text = "Linear";
            // 
            // labelItem2
            // 
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.Text = "Light";
            // 
            // itemContainer4
            // 
            this.itemContainer4.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer4.Name = "itemContainer4";
            this.itemContainer4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem424,
            this.buttonItem425});
            // 
            // buttonItem424
            // 
            this.buttonItem424.ImagePaddingHorizontal = 8;
            this.buttonItem424.Name = "buttonItem424";
            this.buttonItem424.Text = "buttonItem424";
            // 
            // buttonItem425
            // 
            this.buttonItem425.ImagePaddingHorizontal = 8;
            this.buttonItem425.Name = "buttonItem425";
            this.buttonItem425.Text = "buttonItem425";
            // 
            // itemContainer14
            // 
            this.itemContainer14.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer14.Name = "itemContainer14";
            this.itemContainer14.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem442,
            this.buttonItem443});
            // 
            // buttonItem442
            // 
            this.buttonItem442.ImagePaddingHorizontal = 8;
            this.buttonItem442.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem442.Name = "buttonItem442";
            this.buttonItem442.Text = "Pivot";
            // 
            // buttonItem443
            // 
            this.buttonItem443.ImagePaddingHorizontal = 8;
            this.buttonItem443.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem443.Name = "buttonItem443";
            this.buttonItem443.Text = "Table";
            // 
            // TextBoxAAA
            // 
            this.TextBoxAAA.ImagePaddingHorizontal = 8;
            this.TextBoxAAA.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.TextBoxAAA.Name = "TextBoxAAA";
            this.TextBoxAAA.Text = "Text Box";
            // 
            // buttonItem449
            // 
            this.buttonItem449.ImagePaddingHorizontal = 8;
            this.buttonItem449.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem449.Name = "buttonItem449";
            this.buttonItem449.Text = "Image";
            // 
            // buttonItem450
            // 
            this.buttonItem450.ImagePaddingHorizontal = 8;
            this.buttonItem450.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem450.Name = "buttonItem450";
            this.buttonItem450.Text = "Panel";
            // 
            // buttonItem447
            // 
            this.buttonItem447.ImagePaddingHorizontal = 8;
            this.buttonItem447.Name = "buttonItem447";
            this.buttonItem447.Text = "buttonItem447";
            // 
            // labelItem7
            // 
            this.labelItem7.Name = "labelItem7";
            this.labelItem7.Text = "labelItem7";
            // 
            // itemContainer13
            // 
            this.itemContainer13.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer13.Name = "itemContainer13";
            this.itemContainer13.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem441});
            // 
            // buttonItem441
            // 
            this.buttonItem441.ImagePaddingHorizontal = 8;
            this.buttonItem441.Name = "buttonItem441";
            this.buttonItem441.Text = "buttonItem441";
            // 
            // itemContainer15
            // 
            this.itemContainer15.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer15.Name = "itemContainer15";
            this.itemContainer15.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem445,
            this.buttonItem446});
            // 
            // buttonItem445
            // 
            this.buttonItem445.ImagePaddingHorizontal = 8;
            this.buttonItem445.Name = "buttonItem445";
            this.buttonItem445.Text = "buttonItem445";
            // 
            // buttonItem446
            // 
            this.buttonItem446.ImagePaddingHorizontal = 8;
            this.buttonItem446.Name = "buttonItem446";
            this.buttonItem446.Text = "buttonItem446";
            // 
            // contextMenuBar2
            // 
            this.contextMenuBar2.AntiAlias = true;
            this.contextMenuBar2.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.contextMenuBar2.Location = new System.Drawing.Point(0, 0);
            this.contextMenuBar2.Name = "contextMenuBar2";
            this.contextMenuBar2.Size = new System.Drawing.Size(0, 24);
            this.contextMenuBar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.contextMenuBar2.TabIndex = 0;
            this.contextMenuBar2.TabStop = false;
            // 
            // itemContainer9
            // 
            this.itemContainer9.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer9.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer9.Name = "itemContainer9";
            this.itemContainer9.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem8,
            this.itemContainer10,
            this.labelItem9,
            this.itemContainer11,
            this.labelItem10,
            this.itemContainer19});
            // 
            // labelItem8
            // 
            this.labelItem8.Name = "labelItem8";
            this.labelItem8.Text = "Guages";
            // 
            // itemContainer10
            // 
            this.itemContainer10.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer10.Name = "itemContainer10";
            this.itemContainer10.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ClassicCircular,
            this.RoundNumber,
            this.ClassicLiner});
            // 
            // ClassicCircular
            // 
            this.ClassicCircular.Description = "AddItem";
            this.ClassicCircular.ImagePaddingHorizontal = 8;
            this.ClassicCircular.Name = "ClassicCircular";
            this.ClassicCircular.Tag = "0";
            this.ClassicCircular.Text = "buttonItem451";
            this.ClassicCircular.Tooltip = "Classic Circular";
            // 
            // RoundNumber
            // 
            this.RoundNumber.Description = "AddItem";
            this.RoundNumber.ImagePaddingHorizontal = 8;
            this.RoundNumber.Name = "RoundNumber";
            this.RoundNumber.Tag = "3";
            this.RoundNumber.Text = "buttonItem452";
            this.RoundNumber.Tooltip = "Round Number";
            // 
            // ClassicLiner
            // 
            this.ClassicLiner.Description = "AddItem";
            this.ClassicLiner.ImagePaddingHorizontal = 8;
            this.ClassicLiner.Name = "ClassicLiner";
            this.ClassicLiner.Tag = "1";
            this.ClassicLiner.Text = "Linear";
            this.ClassicLiner.Tooltip = "Classic Linear";
            // 
            // labelItem9
            // 
            this.labelItem9.Name = "labelItem9";
            this.labelItem9.Text = "Light";
            // 
            // itemContainer11
            // 
            this.itemContainer11.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer11.Name = "itemContainer11";
            this.itemContainer11.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem454,
            this.buttonItem455});
            // 
            // buttonItem454
            // 
            this.buttonItem454.Description = "AddItem";
            this.buttonItem454.ImagePaddingHorizontal = 8;
            this.buttonItem454.Name = "buttonItem454";
            this.buttonItem454.Tag = "4";
            this.buttonItem454.Text = "buttonItem454";
            this.buttonItem454.Tooltip = "Traffic Light";
            // 
            // buttonItem455
            // 
            this.buttonItem455.Description = "AddItem";
            this.buttonItem455.ImagePaddingHorizontal = 8;
            this.buttonItem455.Name = "buttonItem455";
            this.buttonItem455.Tag = "5";
            this.buttonItem455.Text = "buttonItem455";
            this.buttonItem455.Tooltip = "Round Light";
            // 
            // labelItem10
            // 
            this.labelItem10.Name = "labelItem10";
            this.labelItem10.Text = "Date Time";
            // 
            // itemContainer19
            // 
            this.itemContainer19.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer19.Name = "itemContainer19";
            this.itemContainer19.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem468});
            // 
            // buttonItem468
            // 
            this.buttonItem468.Description = "AddItem";
            this.buttonItem468.ImagePaddingHorizontal = 8;
            this.buttonItem468.Name = "buttonItem468";
            this.buttonItem468.Tag = "80";
            this.buttonItem468.Text = "buttonItem468";
            this.buttonItem468.Tooltip = "Month (Can also be a slector)";
            // 
            // labelItem3
            // 
            this.labelItem3.Name = "labelItem3";
            this.labelItem3.Text = "Column";
            // 
            // itemContainer5
            // 
            this.itemContainer5.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer5.Name = "itemContainer5";
            this.itemContainer5.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem451,
            this.buttonItem452,
            this.buttonItem453});
            // 
            // buttonItem451
            // 
            this.buttonItem451.Description = "AddItem";
            this.buttonItem451.ImagePaddingHorizontal = 8;
            this.buttonItem451.Name = "buttonItem451";
            this.buttonItem451.Tag = "5";
            this.buttonItem451.Text = "buttonItem451";
            this.buttonItem451.Tooltip = "Normal Column";
            // 
            // buttonItem452
            // 
            this.buttonItem452.Description = "AddItem";
            this.buttonItem452.ImagePaddingHorizontal = 8;
            this.buttonItem452.Name = "buttonItem452";
            this.buttonItem452.Tag = "29";
            this.buttonItem452.Text = "buttonItem452";
            this.buttonItem452.Tooltip = "Stacked Column";
            // 
            // buttonItem453
            // 
            this.buttonItem453.Description = "AddItem";
            this.buttonItem453.ImagePaddingHorizontal = 8;
            this.buttonItem453.Name = "buttonItem453";
            this.buttonItem453.Tag = "30";
            this.buttonItem453.Text = "buttonItem453";
            this.buttonItem453.Tooltip = "100% Stacked Column";
            // 
            // labelItem4
            // 
            this.labelItem4.Name = "labelItem4";
            this.labelItem4.Text = "Bar";
            // 
            // itemContainer6
            // 
            this.itemContainer6.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer6.Name = "itemContainer6";
            this.itemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem456,
            this.buttonItem457,
            this.buttonItem458});
            // 
            // buttonItem456
            // 
            this.buttonItem456.Description = "AddItem";
            this.buttonItem456.ImagePaddingHorizontal = 8;
            this.buttonItem456.Name = "buttonItem456";
            this.buttonItem456.Tag = "1";
            this.buttonItem456.Text = "buttonItem456";
            this.buttonItem456.Tooltip = "Normal Bar";
            // 
            // buttonItem457
            // 
            this.buttonItem457.Description = "AddItem";
            this.buttonItem457.ImagePaddingHorizontal = 8;
            this.buttonItem457.Name = "buttonItem457";
            this.buttonItem457.Tag = "27";
            this.buttonItem457.Text = "buttonItem457";
            this.buttonItem457.Tooltip = "Stacked Bar";
            // 
            // buttonItem458
            // 
            this.buttonItem458.Description = "AddItem";
            this.buttonItem458.ImagePaddingHorizontal = 8;
            this.buttonItem458.Name = "buttonItem458";
            this.buttonItem458.Tag = "28";
            this.buttonItem458.Text = "buttonItem458";
            this.buttonItem458.Tooltip = "100% Stacked Bar";
            // 
            // labelItem5
            // 
            this.labelItem5.Name = "labelItem5";
            this.labelItem5.Text = "Pie";
            // 
            // itemContainer7
            // 
            this.itemContainer7.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer7.Name = "itemContainer7";
            this.itemContainer7.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem459,
            this.buttonItem460});
            // 
            // buttonItem459
            // 
            this.buttonItem459.Description = "AddItem";
            this.buttonItem459.ImagePaddingHorizontal = 8;
            this.buttonItem459.Name = "buttonItem459";
            this.buttonItem459.Tag = "13";
            this.buttonItem459.Text = "buttonItem459";
            this.buttonItem459.Tooltip = "Pie";
            // 
            // buttonItem460
            // 
            this.buttonItem460.Description = "AddItem";
            this.buttonItem460.ImagePaddingHorizontal = 8;
            this.buttonItem460.Name = "buttonItem460";
            this.buttonItem460.Tag = "6";
            this.buttonItem460.Text = "buttonItem460";
            this.buttonItem460.Tooltip = "Doughnut";
            // 
            // labelItem6
            // 
            this.labelItem6.Name = "labelItem6";
            this.labelItem6.Text = "Line";
            // 
            // itemContainer8
            // 
            this.itemContainer8.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer8.Name = "itemContainer8";
            this.itemContainer8.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem461,
            this.buttonItem462,
            this.buttonItem463});
            // 
            // buttonItem461
            // 
            this.buttonItem461.Description = "AddItem";
            this.buttonItem461.ImagePaddingHorizontal = 8;
            this.buttonItem461.Name = "buttonItem461";
            this.buttonItem461.Tag = "12";
            this.buttonItem461.Text = "buttonItem461";
            this.buttonItem461.Tooltip = "Line";
            // 
            // buttonItem462
            // 
            this.buttonItem462.Description = "AddItem";
            this.buttonItem462.ImagePaddingHorizontal = 8;
            this.buttonItem462.Name = "buttonItem462";
            this.buttonItem462.Tag = "31";
            this.buttonItem462.Text = "buttonItem462";
            this.buttonItem462.Tooltip = "Step Line";
            // 
            // buttonItem463
            // 
            this.buttonItem463.Description = "AddItem";
            this.buttonItem463.ImagePaddingHorizontal = 8;
            this.buttonItem463.Name = "buttonItem463";
            this.buttonItem463.Tag = "22";
            this.buttonItem463.Text = "buttonItem463";
            this.buttonItem463.Tooltip = "Spline";
            // 
            // buttonItem466
            // 
            this.buttonItem466.Description = "AddItem";
            this.buttonItem466.ImagePaddingHorizontal = 8;
            this.buttonItem466.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem466.Name = "buttonItem466";
            this.buttonItem466.Tag = "40";
            this.buttonItem466.Text = "List Box";
            // 
            // buttonItem472
            // 
            this.buttonItem472.Description = "AddItem";
            this.buttonItem472.ImagePaddingHorizontal = 8;
            this.buttonItem472.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem472.Name = "buttonItem472";
            this.buttonItem472.Tag = "21";
            this.buttonItem472.Text = "Panel";
            // 
            // itemContainer18
            // 
            this.itemContainer18.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer18.Name = "itemContainer18";
            this.itemContainer18.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem473});
            // 
            // buttonItem473
            // 
            this.buttonItem473.Description = "AddItem";
            this.buttonItem473.ImagePaddingHorizontal = 8;
            this.buttonItem473.Name = "buttonItem473";
            this.buttonItem473.Text = "Month";
            // 
            // itemContainer23
            // 
            this.itemContainer23.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer23.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer23.Name = "itemContainer23";
            this.itemContainer23.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem13,
            this.itemContainer24,
            this.labelItem12,
            this.itemContainer3,
            this.Light,
            this.itemContainer25,
            this.labelItem14,
            this.itemContainer26});
            // 
            // labelItem13
            // 
            this.labelItem13.AutoCollapseOnClick = false;
            this.labelItem13.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem13.Name = "labelItem13";
            this.labelItem13.PaddingLeft = 3;
            this.labelItem13.Text = "Guages";
            // 
            // itemContainer24
            // 
            this.itemContainer24.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer24.Name = "itemContainer24";
            this.itemContainer24.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem477,
            this.buttonItem479});
            // 
            // buttonItem477
            // 
            this.buttonItem477.Description = "AddItem";
            this.buttonItem477.GlobalName = "ClassicCircular";
            this.buttonItem477.ImagePaddingHorizontal = 8;
            this.buttonItem477.Name = "buttonItem477";
            this.buttonItem477.Tag = "60-0";
            this.buttonItem477.Text = "buttonItem438";
            // 
            // buttonItem479
            // 
            this.buttonItem479.Description = "AddItem";
            this.buttonItem479.GlobalName = "ClassicLInear";
            this.buttonItem479.ImagePaddingHorizontal = 8;
            this.buttonItem479.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.buttonItem479.Name = "buttonItem479";
            this.buttonItem479.Tag = "60-1";
            this.buttonItem479.Text = "Linear";
            // 
            // labelItem12
            // 
            this.labelItem12.AutoCollapseOnClick = false;
            this.labelItem12.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem12.Name = "labelItem12";
            this.labelItem12.PaddingLeft = 3;
            this.labelItem12.Text = "Numeric";
            // 
            // itemContainer3
            // 
            this.itemContainer3.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem478,
            this.DigitalNumericButtonItem});
            // 
            // buttonItem478
            // 
            this.buttonItem478.Description = "AddItem";
            this.buttonItem478.GlobalName = "RoundNumeric";
            this.buttonItem478.ImagePaddingHorizontal = 8;
            this.buttonItem478.Name = "buttonItem478";
            this.buttonItem478.Tag = "60-3";
            this.buttonItem478.Text = "buttonItem439";
            // 
            // DigitalNumericButtonItem
            // 
            this.DigitalNumericButtonItem.Description = "AddItem";
            this.DigitalNumericButtonItem.GlobalName = "DigitalNumeric";
            this.DigitalNumericButtonItem.ImagePaddingHorizontal = 8;
            this.DigitalNumericButtonItem.Name = "DigitalNumericButtonItem";
            this.DigitalNumericButtonItem.Tag = "60-6";
            this.DigitalNumericButtonItem.Text = "Digital";
            // 
            // Light
            // 
            this.Light.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.Light.Name = "Light";
            this.Light.PaddingLeft = 3;
            this.Light.Text = "Light";
            // 
            // itemContainer25
            // 
            this.itemContainer25.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer25.Name = "itemContainer25";
            this.itemContainer25.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem480,
            this.buttonItem481});
            // 
            // buttonItem480
            // 
            this.buttonItem480.Description = "AddItem";
            this.buttonItem480.GlobalName = "TrafficLight";
            this.buttonItem480.ImagePaddingHorizontal = 8;
            this.buttonItem480.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.buttonItem480.Name = "buttonItem480";
            this.buttonItem480.Tag = "60-4";
            this.buttonItem480.Text = "Linear";
            // 
            // buttonItem481
            // 
            this.buttonItem481.Description = "AddItem";
            this.buttonItem481.GlobalName = "RoundLight";
            this.buttonItem481.ImagePaddingHorizontal = 8;
            this.buttonItem481.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.buttonItem481.Name = "buttonItem481";
            this.buttonItem481.Tag = "60-5";
            this.buttonItem481.Text = "Linear";
            // 
            // labelItem14
            // 
            this.labelItem14.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem14.Name = "labelItem14";
            this.labelItem14.PaddingLeft = 3;
            this.labelItem14.Text = "Date Time";
            // 
            // itemContainer26
            // 
            this.itemContainer26.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer26.Name = "itemContainer26";
            this.itemContainer26.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem482});
            // 
            // buttonItem482
            // 
            this.buttonItem482.Description = "AddItem";
            this.buttonItem482.GlobalName = "MonthBox";
            this.buttonItem482.ImagePaddingHorizontal = 8;
            this.buttonItem482.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.buttonItem482.Name = "buttonItem482";
            this.buttonItem482.Tag = "80";
            this.buttonItem482.Text = "Month";
            // 
            // itemContainer27
            // 
            this.itemContainer27.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer27.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer27.Name = "itemContainer27";
            this.itemContainer27.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem15,
            this.itemContainer28,
            this.labelItem16,
            this.itemContainer29,
            this.labelItem17,
            this.itemContainer30,
            this.labelItem18,
            this.itemContainer31});
            // 
            // labelItem15
            // 
            this.labelItem15.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem15.Name = "labelItem15";
            this.labelItem15.PaddingLeft = 3;
            this.labelItem15.Text = "Column";
            // 
            // itemContainer28
            // 
            this.itemContainer28.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer28.Name = "itemContainer28";
            this.itemContainer28.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem484,
            this.buttonItem485,
            this.buttonItem486});
            // 
            // buttonItem484
            // 
            this.buttonItem484.Description = "AddItem";
            this.buttonItem484.GlobalName = "Column";
            this.buttonItem484.ImagePaddingHorizontal = 8;
            this.buttonItem484.Name = "buttonItem484";
            this.buttonItem484.Tag = "10-5";
            this.buttonItem484.Text = "buttonItem438";
            // 
            // buttonItem485
            // 
            this.buttonItem485.Description = "AddItem";
            this.buttonItem485.GlobalName = "StackedColumn";
            this.buttonItem485.ImagePaddingHorizontal = 8;
            this.buttonItem485.Name = "buttonItem485";
            this.buttonItem485.Tag = "10-29";
            this.buttonItem485.Text = "buttonItem439";
            // 
            // buttonItem486
            // 
            this.buttonItem486.Description = "AddItem";
            this.buttonItem486.GlobalName = "100StackedColumn";
            this.buttonItem486.ImagePaddingHorizontal = 8;
            this.buttonItem486.Name = "buttonItem486";
            this.buttonItem486.Tag = "10-30";
            this.buttonItem486.Text = "buttonItem266";
            // 
            // labelItem16
            // 
            this.labelItem16.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem16.Name = "labelItem16";
            this.labelItem16.PaddingLeft = 3;
            this.labelItem16.Text = "Bar";
            // 
            // itemContainer29
            // 
            this.itemContainer29.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer29.Name = "itemContainer29";
            this.itemContainer29.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem487,
            this.buttonItem488,
            this.buttonItem489});
            // 
            // buttonItem487
            // 
            this.buttonItem487.Description = "AddItem";
            this.buttonItem487.GlobalName = "Bar";
            this.buttonItem487.ImagePaddingHorizontal = 8;
            this.buttonItem487.Name = "buttonItem487";
            this.buttonItem487.Tag = "10-1";
            this.buttonItem487.Text = "buttonItem438";
            // 
            // buttonItem488
            // 
            this.buttonItem488.Description = "AddItem";
            this.buttonItem488.GlobalName = "StackedBar";
            this.buttonItem488.ImagePaddingHorizontal = 8;
            this.buttonItem488.Name = "buttonItem488";
            this.buttonItem488.Tag = "10-27";
            this.buttonItem488.Text = "buttonItem438";
            // 
            // buttonItem489
            // 
            this.buttonItem489.Description = "AddItem";
            this.buttonItem489.GlobalName = "100StackedBar";
            this.buttonItem489.ImagePaddingHorizontal = 8;
            this.buttonItem489.Name = "buttonItem489";
            this.buttonItem489.Tag = "10-28";
            this.buttonItem489.Text = "buttonItem438";
            // 
            // labelItem17
            // 
            this.labelItem17.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem17.Name = "labelItem17";
            this.labelItem17.PaddingLeft = 3;
            this.labelItem17.Text = "Pie";
            // 
            // itemContainer30
            // 
            this.itemContainer30.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer30.Name = "itemContainer30";
            this.itemContainer30.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem490,
            this.buttonItem491});
            // 
            // buttonItem490
            // 
            this.buttonItem490.Description = "AddItem";
            this.buttonItem490.GlobalName = "Pie";
            this.buttonItem490.ImagePaddingHorizontal = 8;
            this.buttonItem490.Name = "buttonItem490";
            this.buttonItem490.Tag = "10-13";
            this.buttonItem490.Text = "buttonItem438";
            // 
            // buttonItem491
            // 
            this.buttonItem491.Description = "AddItem";
            this.buttonItem491.GlobalName = "Doughnut";
            this.buttonItem491.ImagePaddingHorizontal = 8;
            this.buttonItem491.Name = "buttonItem491";
            this.buttonItem491.Tag = "10-6";
            this.buttonItem491.Text = "buttonItem438";
            // 
            // labelItem18
            // 
            this.labelItem18.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.labelItem18.Name = "labelItem18";
            this.labelItem18.PaddingLeft = 3;
            this.labelItem18.Text = "Line";
            // 
            // itemContainer31
            // 
            this.itemContainer31.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer31.Name = "itemContainer31";
            this.itemContainer31.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem492,
            this.buttonItem493,
            this.buttonItem494});
            // 
            // buttonItem492
            // 
            this.buttonItem492.Description = "AddItem";
            this.buttonItem492.GlobalName = "Line";
            this.buttonItem492.ImagePaddingHorizontal = 8;
            this.buttonItem492.Name = "buttonItem492";
            this.buttonItem492.Tag = "10-12";
            this.buttonItem492.Text = "buttonItem438";
            // 
            // buttonItem493
            // 
            this.buttonItem493.Description = "AddItem";
            this.buttonItem493.GlobalName = "StepLine";
            this.buttonItem493.ImagePaddingHorizontal = 8;
            this.buttonItem493.Name = "buttonItem493";
            this.buttonItem493.Tag = "10-31";
            this.buttonItem493.Text = "buttonItem438";
            // 
            // buttonItem494
            // 
            this.buttonItem494.Description = "AddItem";
            this.buttonItem494.GlobalName = "Spline";
            this.buttonItem494.ImagePaddingHorizontal = 8;
            this.buttonItem494.Name = "buttonItem494";
            this.buttonItem494.Tag = "10-22";
            this.buttonItem494.Text = "buttonItem438";
            // 
            // itemContainer32
            // 
            this.itemContainer32.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer32.Name = "itemContainer32";
            this.itemContainer32.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem498,
            this.buttonItem499});
            // 
            // buttonItem498
            // 
            this.buttonItem498.Description = "AddItem";
            this.buttonItem498.GlobalName = "Grid";
            this.buttonItem498.ImagePaddingHorizontal = 8;
            this.buttonItem498.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem498.Name = "buttonItem498";
            this.buttonItem498.Tag = "1";
            this.buttonItem498.Text = "Grid";
            // 
            // buttonItem499
            // 
            this.buttonItem499.Description = "AddItem";
            this.buttonItem499.GlobalName = "Table";
            this.buttonItem499.ImagePaddingHorizontal = 8;
            this.buttonItem499.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem499.Name = "buttonItem499";
            this.buttonItem499.Tag = "3";
            this.buttonItem499.Text = "Table";
            // 
            // itemContainer33
            // 
            this.itemContainer33.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer33.Name = "itemContainer33";
            this.itemContainer33.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem497,
            this.buttonItem501,
            this.buttonItem502,
            this.buttonItem500});
            // 
            // buttonItem497
            // 
            this.buttonItem497.Description = "AddItem";
            this.buttonItem497.GlobalName = "DropDwon";
            this.buttonItem497.ImagePaddingHorizontal = 8;
            this.buttonItem497.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem497.Name = "buttonItem497";
        }

        #endregion
    }
}
