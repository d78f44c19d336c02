/*
 * Builds a PivotExt from a DataTable and the widget's formatting attributes, with helpers that
 * keep those attributes in a field's Tag. GeneratePivot turns on totals only for a non-empty table
 * and places the measures on rows or columns. It adds a field for each column not marked high
 * level, then places the data header and sets the sorting rules and header visibility before
 * binding the table. All of these changes run between BeginUpdate and EndUpdate.
 */
namespace Maestro.Server {
    using System;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Dynamic;
    using System.Web.UI.WebControls;
    using DevExpress.Web.ASPxPivotGrid;
    using DevExpress.XtraPivotGrid;
    using Prism.Service;
    using Prism.Service.Widgets.Data;
    using LanveRel.InformationSourceManager.DataFormatting;
    using Prism.Service.Widgets;

    public static class PivotFactory {
        
        /// <summary>
        /// Treats a row field captioned "Data" that carries no attributes as the measures header.
        /// </summary>
        internal static bool IsRowsDataFieldHeader(this PivotGridFieldBase f) {
            return f.Area == PivotArea.RowArea && f.Caption == "Data" && f.GetAttributes() == null;
        }

        internal static obj GetAttributes(this PivotGridFieldBase f) {
            return f.Tag as obj;
        }

        internal static void SetAttributes(this PivotGridFieldBase f, obj d) {
            f.Tag = d;
        }

        internal static PivotDataArea GetPivotDataArea(string sourcePanelName) {
            // Only the exact, case-sensitive string "COLUMNS" selects the column area; any other
            // string selects rows.
            return (sourcePanelName.Equals("COLUMNS")) ? PivotDataArea.ColumnArea : PivotDataArea.RowArea;
        }         
        
        internal static int GetPivotDataAreaIndex(PivotExt pivot) {
            if (pivot.OptionsDataField.Area == PivotDataArea.None) {
                return -1;
            }

            var partnerArea = PivotArea.RowArea;
            if (pivot.OptionsDataField.Area == PivotDataArea.ColumnArea) {
                partnerArea = PivotArea.ColumnArea;
            }

            // Counts the partner-area fields that come before the first data field, in field
            // order. Example: fields Row A, Data X, Row B stay A, X, B after the filter, and
            // TakeWhile stops at X, so the index is 1.
            return pivot.Fields.OfType<PivotGridField>()
                .Where(f => f.Area == PivotArea.DataArea || f.Area == partnerArea)
                .TakeWhile(f => f.Area == partnerArea)
                .Count();
        }                        

        private static ASPxPivotGrid InitPivot(PivotExt pivot, DataTable dtable) {            
            // Totals are hidden when the table has no rows.
            bool isModelEmpty = dtable == null || dtable.Rows.Count == 0;
            pivot.Metadata = dtable.GetMetadata();

            pivot.OptionsView.ShowRowTotals =  !isModelEmpty;
            pivot.OptionsView.ShowColumnTotals = !isModelEmpty;
            pivot.OptionsView.ShowTotalsForSingleValues = !isModelEmpty;
            return pivot;
        }

        internal static PivotExt GeneratePivot(DataTable dtable, obj formattingAttributes){
            var pivot = new PivotExt(formattingAttributes);
            
            // A null table yields a pivot that has only the formatting attributes and no fields.
            if (dtable == null) {
                return pivot;
            }
                        
            pivot.ID = dtable.TableName;
            pivot.BeginUpdate();
            InitPivot(pivot, dtable);
            pivot.OptionsDataField.Area = GetPivotDataArea(formattingAttributes.Get<string>("measuresLocation"));
            
            foreach (DataColumn col in dtable.Columns.OfType<DataColumn>()) {
                var columnMetadata = col.GetFieldMetadata(true);
                if (columnMetadata.Get<bool?>("isHighLevel") == true) {
                    continue;
                }

                bool hasDescendantGroup;
                PivotArea pivotArea;
                PivotGridField field = pivot.CreatePivotField(pivot, dtable, col, columnMetadata, formattingAttributes, out hasDescendantGroup, out pivotArea);
                pivot.Fields.AddField(field);
            }
            
            // Computed after all fields are added, because it depends on their order.
            pivot.OptionsDataField.AreaIndex = GetPivotDataAreaIndex(pivot);
            pivot.SetupSortingRules();

            //If pivot does not have fields on rows, text row headers will be hidden
            pivot.OptionsView.ShowRowHeaders = pivot.Fields.OfType<PivotGridField>()
                                                .Where(f => f.Area == PivotArea.RowArea)
                                                .FirstOrDefault() != null;    

            pivot.OptionsView.ShowColumnHeaders = false;
            pivot.DataSource = dtable;
            pivot.EndUpdate();
            return pivot;
        }  
    }
}
