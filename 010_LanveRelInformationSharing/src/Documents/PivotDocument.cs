/*
 * Represents a pivot-grid element. Every constructor creates a PivotGrid whose format provider and
 * placeholder resolver are this document, plus a MemberRangesDocument named "SelectedMembers".
 * SwitchAxes and CreateGridChart are enabled according to whether the report matrix is empty,
 * checked on activation and again after each finished command. Deactivation drops any selected
 * ranges and repaints. When a widget-data update finishes, the new data item's set is placed
 * either on its panel or after an existing slicer. Panels rebuilds four panels from the report
 * data on every read.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;

using LanveRel.GridServices;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Widgets.DataFormatting;

#endregion

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Represents a pivot grid document. A tagged type for PivotGrid.
    /// </summary>
    [FormatProvider( typeof( GridFormatProvider ) )]
    [DefaultScopeBinding( ScopeBindings.Question )]
    [AttachContextCommand( "LanveRel.InformationSharing.Commands.AttachGridDataCommand" )]
    [AttachContextCommand( "LanveRel.InformationSharing.Commands.SwitchAxesCommand" )]
    [AttachContextCommand( "LanveRel.InformationSharing.Commands.CreateGridChartCommand" )]
    public class PivotDocument : GridDocument
    {
        public const string _RootNode = "Pivot";

        public PivotDocument( IDocument parent )
            : this( String.Empty, parent )
        {
        }

        public PivotDocument( string title, IDocument parent )
            : base( title, parent )
        {
            report = new PivotGrid();
            report.FormatProvider = this;
            report.PlaceholderResolver = this;
            memberRangesDocument = new MemberRangesDocument( "SelectedMembers", this );
        }

        public PivotDocument( string title, IDocument parent, string DID, ReportLayoutStyle layout )
            : base( title, parent, DID )
        {
            report = new PivotGrid();
            report.FormatProvider = this;
            report.PlaceholderResolver = this;
            memberRangesDocument = new MemberRangesDocument( "SelectedMembers", this );
        }
        
        public PivotDocument( string title, IDocument parent, string DID )
            : base( title, parent, DID )
        {
            report = new PivotGrid();
            report.FormatProvider = this;
            report.PlaceholderResolver = this;
            memberRangesDocument = new MemberRangesDocument( "SelectedMembers", this );
        }

        public PivotDocument( string title, IDocument parent, string DID, int formulaCounter )
            : base( title, parent, DID, formulaCounter )
        {
            report = new PivotGrid();
            report.FormatProvider = this;
            report.PlaceholderResolver = this;
            memberRangesDocument = new MemberRangesDocument( "SelectedMembers", this );
        }

        /// <summary>
        /// The base environment constructor takes neither title nor formula counter, so both are
        /// assigned here before the report is built.
        /// </summary>
        public PivotDocument( Prism.Runtime.AES.Host.Environment env, string did, string title, int formulaCounter )
            : base( env, did )
        {
            Title = title;
            newFormulaCounter = formulaCounter;
            report = new PivotGrid();
            report.FormatProvider = this;
            report.PlaceholderResolver = this;
            memberRangesDocument = new MemberRangesDocument( "SelectedMembers", this );
        }

        /// <summary>
        /// SwitchAxes only needs a non-empty matrix. CreateGridChart additionally requires that the
        /// matrix is not partially empty.
        /// </summary>
        public override void ActivateContext()
        {
            base.ActivateContext();
            if( Report != null )
            {
                ContextCommands["SwitchAxes"].Enabled = !Report.Matrix.IsEmpty;
                ContextCommands["CreateGridChart"].Enabled = !Report.Matrix.IsEmpty &&
                                                             !Report.Matrix.IsPartiallyEmpty;
            }
        }

        /// <summary>
        /// Selections are cleared before the base deactivation. The refresh only invalidates and
        /// records no undo step, so the highlight disappears without adding to the undo history.
        /// When nothing is selected, no refresh runs.
        /// </summary>
        public override void DeactivateContext()
        {
            if( report.Matrix.SelectedRanges.Count > 0 )
            {
                MembersDocument.ClearSelectedRanges();
                report.Matrix.DeselectRanges();

                RefreshElementCommand cmd = CreateContextCommand( "Element_Refresh" ) as RefreshElementCommand;
                cmd.InvalidateOnly = true;
                cmd.SupportUndo = false;
                cmd.Execute();
            }
            base.DeactivateContext();
        }

        /// <summary>
        /// The base handler runs first. The rest reacts only to UpdateWidgetDataCommand and then
        /// resynchronises the command states.
        /// </summary>
        public override void OnCommandExecutionFinished( ICommand source, CommandEventArgs e )
        {
            base.OnCommandExecutionFinished( source, e );

            if( source is UpdateWidgetDataCommand )
            {
                UpdateWidgetDataCommand cmd = source as UpdateWidgetDataCommand;

                Views.WidgetDataEditor.WidgetEditorDataItem wdi = cmd.DataItem;
                // For the first item on a panel, its set is added to that panel, except on the
                // background panel, where nothing is added.
                if( cmd.IsFirstOnPanel )
                {
                    if( wdi.Type != PanelType.Background )
                    {
                        // We should insert a new set that was just automatically created
                        // by setting the slicer source to the data item:
                        AddSetCommand addCommand = CreateContextCommand( "AddSet" ) as AddSetCommand;
                        ReportPanel panel = GetPanelByDataItem( wdi );
                        addCommand.Execute( wdi.SetItem, panel );
                    }
                }
                else // side or interlocking slicer
                {
                    // Otherwise the new set is placed directly after the slicer of the data item
                    // that already exists.
                    InsertSetCommand insertAfterCommand = CreateContextCommand( "InsertSet" ) as InsertSetCommand;
                    insertAfterCommand.Execute( wdi.SetItem, cmd.ExistDataItem.SetItem.Slicer, SlicerInsertMode.After );
                }
            }

            if( report != null )
            {
                // Enabled is written only when it differs from the matrix state. For both commands
                // the test here is emptiness alone.
                if( (ContextCommands["SwitchAxes"] as SwitchAxesCommand).Enabled != !report.Matrix.IsEmpty )
                {
                    (ContextCommands["SwitchAxes"] as SwitchAxesCommand).Enabled = !report.Matrix.IsEmpty;
                }
                if( (ContextCommands["CreateGridChart"] as CreateGridChartCommand).Enabled != !report.Matrix.IsEmpty )
                {
                    (ContextCommands["CreateGridChart"] as CreateGridChartCommand).Enabled = !report.Matrix.IsEmpty;
                }
            }
        }

        public override IntelliAppServices.WidgetPanel[] Panels
        {
            // A new array is built on every read from the sets that Data_ExtractPanelsData returns
            // for rows, columns and background. Rows and columns may not be empty, background may.
            // The measures panel gets no sets here.
            get
            {
                WidgetPanel[] panels = new WidgetPanel[4];
                List<Prism.Libraries.QuestionComposition.Data.Sets.Set> sets_r, sets_c, sets_b;
                Data_ExtractPanelsData( out sets_r, out sets_c, out sets_b );

                panels[0] = new WidgetPanel( PanelType.Rows );
                panels[0].HeaderCaption = "Rows";
                panels[0].CanBeEmpty = false;
                panels[0].Sets = new System.Collections.ArrayList();
                panels[0].Sets.AddRange( sets_r );

                panels[1] = new WidgetPanel( PanelType.Columns );
                panels[1].HeaderCaption = "Columns";
                panels[1].CanBeEmpty = false;
                panels[1].Sets = new System.Collections.ArrayList();
                panels[1].Sets.AddRange( sets_c );

                panels[2] = new WidgetPanel( PanelType.Background );
                panels[2].Sets.AddRange( sets_b );
                panels[2].HeaderCaption = "Background";
                panels[2].CanBeEmpty = true;

                panels[3] = new WidgetPanel( PanelType.Measures );
                panels[3].HeaderCaption = "Measures";

                return panels;
            }
            set
            {
                // Writes go to the base, but the getter above never reads them back, because it
                // always rebuilds the panels.
                base.Panels = value;
            }
        }
    }
}
