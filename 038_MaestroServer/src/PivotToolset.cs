using System;
using System.Dynamic;
using System.Linq;
using System.Web;
// (namespace Maestro.Core.Entities is declared nowhere and nothing from it is used) using Maestro.Core.Entities;
// (namespace LanveRel.InformationSharing.Configuration is declared nowhere and nothing from it is used) using LanveRel.InformationSharing.Configuration;
using LanveRel.InformationSourceManager.DataFormatting;
// (namespace LanveRel.InformationSourceManager.QueryGeneration is declared nowhere and nothing from it is used) using LanveRel.InformationSourceManager.QueryGeneration;
// (namespace LanveRel.Model.Timing is declared nowhere and nothing from it is used) using LanveRel.Model.Timing;
using Prism.Service.Widgets.Data;
// (alias of a type declared nowhere, not used here) using MC = LanveRel.Model.Timing.TimeUnit;
// (alias of a type declared nowhere, not used here) using PI = Prism.Runtime.Common.PrismLocalization;
using System.Data.SqlClient;
using Prism.Runtime.Common.Drawing;
using System.Drawing;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.ASPxPivotGrid.HtmlControls;
using DevExpress.XtraPivotGrid;
using System.Web.UI.WebControls;
// (namespace Prism.Runtime.Common.Localization is declared nowhere and nothing from it is used) using Prism.Runtime.Common.Localization;
using DevExpress.Data.Labels;
using DevExpress.XtraPrinting;
using DevExpress.XtraPivotGrid.Data;
using LanveRel.InformationSharing;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSourceManager;
using ValvaRo;
// (namespace ValvaRo.Analysis.Expressions is declared nowhere and nothing from it is used) using ValvaRo.Analysis.Expressions;
// (namespace ValvaRo.Cube is declared nowhere and nothing from it is used) using ValvaRo.Cube;
// (namespace ValvaRo.Context is declared nowhere and nothing from it is used) using ValvaRo.Context;
// (namespace ValvaRo.Parameters is declared nowhere and nothing from it is used) using ValvaRo.Parameters;
// (alias of a type declared nowhere, not used here) using QC = LanveRel.InformationSourceManager.QueryGeneration.QueryColumn;
// (alias of a type declared nowhere, not used here) using QT = LanveRel.InformationSourceManager.QueryGeneration.QueryTable;
// (namespace ValvaRo.Ordering is declared nowhere and nothing from it is used) using ValvaRo.Ordering;
using Prism.Service;
using RenneTia.Shared.Dagger;
// (namespace ValvaRo.Analysis is declared nowhere and nothing from it is used) using ValvaRo.Analysis;

namespace Maestro.Server {
    /// <summary>
    /// Helper class for pivot archetype web (serverside) and javascript (clientside) formatting.
    /// </summary>
    public static class PivotToolset {

            #region Server-side Web Formatting
            /// <summary>
            /// Converts horizontal alignment to web.
            /// </summary>
            public static System.Web.UI.WebControls.HorizontalAlign ToHorizontalAlign(this HAlign h) {
                // Values with no web counterpart fall through to NotSet, so the cell keeps its
                // inherited alignment.
                switch (h) {
                    case HAlign.Center: {
                            return System.Web.UI.WebControls.HorizontalAlign.Center;
                        }
                    case HAlign.Left: {
                            return System.Web.UI.WebControls.HorizontalAlign.Left;
                        }
                    case HAlign.Right: {
                            return System.Web.UI.WebControls.HorizontalAlign.Right;
                        }
                    case HAlign.Stretch: {
                            return System.Web.UI.WebControls.HorizontalAlign.Justify;
                        }
                    default: {
                            return System.Web.UI.WebControls.HorizontalAlign.NotSet;
                        }
                }
            }

            /*
             * 
             * Server-side formatting helpers to be applied to cells.
             * 
             */

            /// <summary>
            /// Applies generic formatting to a cell, such as background color, foreground color and alignment.
            /// </summary>
            internal static void ApplyServerSideCellAttributes(DataBoundStyle style, System.Web.UI.WebControls.TableCell cell) {
                // Each property is copied only when the style carries it, so anything the style
                // leaves out stays as the cell already had it.
                Color backColor;
                if (style.TryGetValue<Color>(StyleProperties.BackgroundColorProperty, out backColor)) {
                    cell.BackColor = backColor;
                }
                Color foreColor;
                if (style.TryGetValue<Color>(StyleProperties.ForegroundColorProperty, out foreColor)) {
                    cell.ForeColor = foreColor;
                }
                float fontSize;
                if (style.TryGetValue<float>(StyleProperties.FontSizeProperty, out fontSize)) {
                    // Font size is read as a float and always applied in points.
                    cell.Font.Size = new System.Web.UI.WebControls.FontUnit(fontSize, UnitType.Point);
                }
                string fontName;
                if (style.TryGetValue<string>(StyleProperties.FontFamilyNameProperty, out fontName)) {
                    cell.Font.Name = fontName;
                }
                TextStyle textStyle;
                // TextStyle is read as bit flags: 1 bold, 2 italic, 4 underline, 8 strikeout, so a
                // value of 5 gives bold and underlined text.
                if (style.TryGetValue<TextStyle>(StyleProperties.TextStyleProperty, out textStyle)) {
                    cell.Font.Bold = ((int)textStyle & 1) != 0;
                    cell.Font.Italic = ((int)textStyle & 2) != 0;
                    cell.Font.Underline = ((int)textStyle & 4) != 0;
                    cell.Font.Strikeout = ((int)textStyle & 8) != 0;
                }
            }
            #endregion

            #region Client-side Formatting
        /// <summary>
        /// One shared converter instance for the whole process.
        /// </summary>
        internal static readonly ColorConverter _colorConverter = new ColorConverter();
        /// <summary>
        /// Applies generic formatting onto a static cell from an attached value.
        /// </summary>
        public static void ApplyClientSideAttributes(DataBoundStyle style, System.Web.UI.WebControls.TableCell cell) {
            // The cell gets its "df" attribute only when at least one circle, square or bar
            // property is present.
            bool hasClientSideFormatting = false;
            var dataFormatting = new obj();
            // Keeps the order in which the formats appear in the style, since the keyed object
            // alone does not say which one came first.
            var dataFormattingOrder = new arr();
            #region Attached Properties
            foreach (var attachedProperty in style) {
                if (attachedProperty.Property == DataCircleFormat.DataCircleMetadataProperty) {
                    // Alignment and orientation enum names are lower-cased before they are sent to
                    // the client.
                    dataFormattingOrder.Add("dataCircle");
                    hasClientSideFormatting = true;
                    var dataCircleMetadata = (DataCircleMetadata)attachedProperty.Value;
                    dataFormatting["dataCircle"] = new obj(new {
                        color = dataCircleMetadata.Color,
                        horizontalAlignment = dataCircleMetadata.HorizontalAlignment.ToString().ToLower(),
                        verticalAlignment = dataCircleMetadata.VerticalAlignment.ToString().ToLower(),
                        value = dataCircleMetadata.Value
                    });
                } else if (attachedProperty.Property == DataSquareFormat.DataSquareMetadataProperty) {
                    dataFormattingOrder.Add("dataSquare");
                    hasClientSideFormatting = true;
                    var dataSquareMetadata = (DataSquareMetadata)attachedProperty.Value;
                    dataFormatting["dataSquare"] = new obj(new {
                        color = dataSquareMetadata.Color,
                        horizontalAlignment = dataSquareMetadata.HorizontalAlignment.ToString().ToLower(),
                        verticalAlignment = dataSquareMetadata.VerticalAlignment.ToString().ToLower(),
                        value = dataSquareMetadata.Value
                    });
                } else if (attachedProperty.Property == DataBarFormat.DataBarMetadataProperty) {
                    dataFormattingOrder.Add("dataBar");
                    hasClientSideFormatting = true;
                    var dataBarMetadata = (DataBarMetadata)attachedProperty.Value;
                    dataFormatting["dataBar"] = new obj(new {
                        color = dataBarMetadata.Color,
                        horizontalAlignment = dataBarMetadata.HorizontalAlignment.ToString().ToLower(),
                        verticalAlignment = dataBarMetadata.VerticalAlignment.ToString().ToLower(),
                        orientation = dataBarMetadata.Orientation.ToString().ToLower(),
                        value = dataBarMetadata.Value
                    });
                }
            }
            #endregion Attached Properties
            if (!hasClientSideFormatting) {
                return;
            }
            // Serialised as one JSON object in the "df" attribute, with an "order" list next to
            // the per-format entries.
            dataFormatting["order"] = dataFormattingOrder;
            cell.Attributes["df"] = dataFormatting.ToJson();
        }
        #endregion Client-side Formatting

        private static readonly Func<Color, Color> _colorIdentity = c => c;
        /// <summary>
        /// Darkens a colour by a factor of 0.05.
        /// </summary>
        private static readonly Func<Color, Color> _colorDarker = c => CColors.Dark(c, .05f);
        /// <summary>
        /// Sets width and height on a cell from the client formatting stored under the field's
        /// title, for the given formatting type ("header", "values", "smembers" or "svalues").
        /// </summary>
        internal static void SetCellMeaures(PivotExt pivot, System.Web.UI.WebControls.TableCell cell, PivotGridField @field, obj fieldData, string formattingType, bool applyRowHeight, bool applyColumnWidth) {
            if (@field == null) {
                return;
            }

            bool valuesOnRow = false;

            // When data fields are laid out on rows, value cells do not take a column width;
            // header cells still do.
            if (@field.Area == PivotArea.DataArea && pivot.OptionsDataField.Area == DevExpress.XtraPivotGrid.PivotDataArea.RowArea && formattingType != "header") {
                valuesOnRow = true;
            }

            
            dynamic measureData = null;
            dynamic fieldFormatting = null;
            if (fieldData != null) {
                fieldFormatting = pivot.ClientFormatting.Get<obj>(fieldData.Get<string>("title"));
                if (fieldFormatting != null) {
                    measureData = fieldFormatting.Get<obj>(formattingType);
                }
            }
            // Without an entry for this formatting type, neither width nor height is set.
            if (measureData == null) {
                return;
            }
            if (applyColumnWidth) {
                if (!valuesOnRow) {
                    // Column width is read from the field-level formatting, while row height comes
                    // from the entry for the formatting type.
                    int? columnWidth = fieldFormatting.Get<int?>("columnWidth");
                    if (columnWidth != null) {
                        // For example a stored width of 10 becomes 9; a stored width of 3 or less
                        // gives 2 or less and hides the column with a CSS class.
                        int modifiedWidth = (int)columnWidth - 1; //Tweak to better match pixel sizes with other viz's
                        if (modifiedWidth < 3) { //Less than three will render this set incorrectly
                            cell.CssClass += " hiddenColumn";
                        } else {
                            cell.Attributes["width"] = ((int)modifiedWidth).ToString(Culture.PrismDefaultCulture);
                        }
                    }
                }
            }

            int? rowHeight = 0;
            if (applyRowHeight) {
                rowHeight = measureData.Get<int?>("rowHeight");
                if (rowHeight != null) {
                    // For example a stored height of 20 becomes 19; a stored height of 1 or less
                    // hides the row.
                    int modifiedHeight = (int)rowHeight - 1; //Tweak to better match pixel sizes with other viz's
                    if (modifiedHeight < 1) { //Less than one will render this set incorrectly
                        cell.CssClass += " hiddenRow";
                    } else {
                        cell.Attributes["height"] = modifiedHeight.ToString(Culture.PrismDefaultCulture);
                    }
                }
            }
            
        }

        /// <summary>
        /// Method for applying formatting to pivot headers
        /// </summary>
        internal static void ApplyFieldHeaderFormatting(this PivotGridHtmlRowHeaderContainer cell, PivotExt pivot, PivotGridField @field) {
            if (cell == null) {
                return;
            }
            // Clearing the ID and using static client ID mode stops ASP.NET from generating a
            // naming-container ID for every cell.
            cell.ID = null;
            cell.ClientIDMode = System.Web.UI.ClientIDMode.Static;


            dynamic clientAttributes = null;

            if (@field == null || (clientAttributes = PivotFactory.GetAttributes(@field)) == null) {
                return;
            }

            // The row-area "Data" header gets a fixed field key, so client formatting can target
            // it apart from any field whose caption is "Data".
            if (@field.Caption == "Data" && @field.Area == PivotArea.RowArea) {
                cell.Attributes["field"] = "measures_xgaziuaz_header";
            } else {
                cell.Attributes["field"] = @field.Caption;
            }

            SetCellMeaures(pivot, cell, @field, clientAttributes, "header", true, true);
        }

        /// <summary>
        /// Method for applying formatting to pivot field values
        /// </summary>
        internal static void ApplyFieldValueFormatting(this System.Web.UI.WebControls.TableCell cell, PivotExt pivot, PivotGridField @field, DataTableValue value, PivotGridValueType valueType) {

            cell.ID = null;
            cell.ClientIDMode = System.Web.UI.ClientIDMode.Static;

            dynamic clientAttributes = null;

            if (@field == null || (clientAttributes = PivotFactory.GetAttributes(@field)) == null) {
                return;
            }

            var formattingType = "values";
            // Column-area values use header formatting; measures below override this the same way.
            if (@field.Area == PivotArea.ColumnArea) {
                formattingType = "header";
            }

            cell.Attributes["field"] = @field.Caption;

            if (value != null) {
                cell.Attributes.Add("dataItem", value.ValueAsDataItem);
            }

            if (clientAttributes.Get<bool?>("isMeasure") == true) {
                formattingType = "header";
            } else if (valueType == DevExpress.XtraPivotGrid.PivotGridValueType.Total || valueType == DevExpress.XtraPivotGrid.PivotGridValueType.GrandTotal || valueType == DevExpress.XtraPivotGrid.PivotGridValueType.CustomTotal) {
                var fieldFormatting = pivot.ClientFormatting.Get<obj>(@field.Caption);
                if (fieldFormatting != null && fieldFormatting["smembers"] != null) {
                    formattingType = "smembers";
                }
            }

            SetCellMeaures(pivot, cell, @field, clientAttributes, formattingType, true, true);
            // Width and height are applied even when there is no value style; colours and client
            // formats need one.
            if (value == null || value.Style == null) {
                return;
            }
            ApplyServerSideCellAttributes(value.Style, cell);
            ApplyClientSideAttributes(value.Style, cell);
        }

        /// <summary>
        /// Method for applying formatting to measures
        /// </summary>
        internal static void ApplyCellFormatting(this System.Web.UI.WebControls.TableCell cell, PivotExt pivot, PivotGridField @field, DataTableValue value, PivotGridValueType valueType) {
            cell.ID = null;
            cell.ClientIDMode = System.Web.UI.ClientIDMode.Static;

            dynamic clientAttributes = null;

            if (@field == null || (clientAttributes = PivotFactory.GetAttributes(@field)) == null) {
                return;
            }

            string formattingType = "values";
            cell.Attributes["field"] = @field.Caption;

            // Total cells use "svalues" only when the field defines that entry.
            if (valueType == PivotGridValueType.Total || valueType == PivotGridValueType.GrandTotal || valueType == PivotGridValueType.CustomTotal) {
                var fieldFormatting = pivot.ClientFormatting.Get<obj>(@field.Caption);
                if (fieldFormatting != null && fieldFormatting["svalues"] != null) {
                    formattingType = "svalues";
                }
            }

            SetCellMeaures(pivot, cell, @field, clientAttributes, formattingType, true, true);
            if (value == null || value.Style == null) {
                return;
            }
            ApplyServerSideCellAttributes(value.Style, cell);
            ApplyClientSideAttributes(value.Style, cell);
        }

        internal static obj CreateDefaultStaticFormatting(bool isMeasure) {
            return null;
        }
    }
}
