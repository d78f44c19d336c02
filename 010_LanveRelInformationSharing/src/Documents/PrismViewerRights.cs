/*
 * Describes what a viewer of a shared document may change. It combines fixed compile-time
 * restrictions on pages, environment, widgets and widget menus with fourteen per-document Allow
 * flags that start false. The flags can be set only from inside the assembly. They are stored as
 * attributes of a PrismViewerRights element that Serialize writes and Deserialize reads, and Clone
 * copies them into a new instance.
 */
using System;
using System.Xml;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Documents
{
    public class PrismViewerRights
    {
        #region --- CONSTS ---

        /// <summary>
        /// Fixed restrictions that are the same for every document. Being const, their values are
        /// compiled into the code that uses them, and none of them is read from or written to XML.
        /// </summary>
        public const bool Pages_DisableRename = true;
        public const bool Pages_DisableAddition = true;
        public const bool Pages_DisableDuplicate = true;
        public const bool Pages_DisableRemoval = true;
        public const bool Pages_DisableSizeModification = true;
        public const bool Pages_DisableContextMenu = true;
        public const bool Pages_Tabs_DisableContextMenus = true;

        /// <summary>
        /// Environment-level restrictions: side panes, questions and new document creation.
        /// </summary>
        public const bool Env_DisableWidgetsPane = true;
        public const bool Env_DisableDataPane = true;
        public const bool Env_DisableQuestions = true;
        public const bool Env_DisableNewDocumentCreation = true;

        /// <summary>
        /// Restrictions on editing widgets on a page: adding, removing, arranging, sizing, copying
        /// and data drag-and-drop.
        /// </summary>
        public const bool Widgets_DisableRemoval = true;
        public const bool Widgets_DisableAddition = true;
        public const bool Widgets_DisableScopeAssignment = true;
        public const bool Widgets_DisableCopyPaste = true;
        public const bool Widgets_DisableAlignment = true;
        public const bool Widgets_DisableSpacing = true;
        public const bool Widgets_DisableSizing = true;
        public const bool Widgets_DisableOrdering = true;
        public const bool Widgets_DisableMultiSelection = true;
        public const bool Widgets_DisableDataDragDrop = true;

        /// <summary>
        /// Per-widget-type context menu switches.
        /// </summary>
        public const bool Widgets_MENUS_DisableChartMenu = true;
        public const bool Widgets_MENUS_DisableRTBMenu = true;
        /// <summary>
        /// The only const in this class set to false, so the combo widget menu is not among the
        /// disabled menus.
        /// </summary>
        public const bool Widgets_MENUS_DisableComboMenu = false;
        public const bool Widgets_MENUS_DisableTextSearchMenu = true;
        public const bool Widgets_MENUS_DisableCalendarMenu = true;
        public const bool Widgets_MENUS_DisablePivotMenu = true;
        public const bool Widgets_MENUS_DisableImageMenu = true;
        public const bool Widgets_MENUS_DisableIndicatorMenu = true;
        public const bool Widgets_MENUS_DisableButtonMenu = true;
        public const bool Widgets_MENUS_DisablePanelMenu = true;

        /// <summary>
        /// Per-widget-type feature restrictions, such as formatting, preference windows and text
        /// editing.
        /// </summary>
        public const bool Widgets_Chart_DisableFormatting = true;
        public const bool Widgets_Chart_DisableDataSelectionWhenNotAttached = true;
        public const bool Widgets_Chart_DisablePreferencesWindows = true;
        public const bool Widgets_Indicator_DisableFormatting = true;
        public const bool Widgets_Calendar_DisablePreferencesWindow = true;
        public const bool Widgets_Image_DisableImageLoading = true;
        public const bool Widgets_RTB_DisableTextEdit = true;
        public const bool Widgets_RTB_DisableTextFormatting = true;
        public const bool Widgets_Panel_DisableSelection = true;

        #endregion --- CONSTS ---

        /// <summary>
        /// Each Allow flag starts false, so a new instance grants none of these permissions until
        /// Deserialize or an internal caller sets them.
        /// </summary>
        bool _allowWidgetsResizeDrag = false;
        bool _allowWidgetFormatting = false;
        bool _allowPivotCellFormatting = false;
        bool _allowPageFormatting = false;
        bool _allowThemeChange = false;
        bool _allowFieldFiltering = false;
        bool _allowSubTotalsAddition = false;
        bool _allowNewFormulaAddition = false;
        bool _allowEditingFormulas = false;
        bool _allowQuickFormulasAddition = false;
        bool _allowMembersRemoval = false;
        bool _allowDateTimeFormatting = false;
        bool _allowRenameOfMembers = false;
        bool _allowRenameOfFields = false;

        #region --- PROPERTIES ---

        /// <summary>
        /// A static property rather than a const, and it returns false on every call.
        /// </summary>
        public static bool Widgets_DisableFieldChange
        {
            get { return false; }
        }

        /// <summary>
        /// Each Allow property pairs a public getter with an internal setter: code outside the
        /// assembly can read the flag but cannot change it.
        /// </summary>
        public bool AllowWidgetsResizeDrag
        {
            get { return _allowWidgetsResizeDrag; }
            internal set { _allowWidgetsResizeDrag = value; }
        }

        public bool AllowWidgetFormatting
        {
            get { return _allowWidgetFormatting; }
            internal set { _allowWidgetFormatting = value; }
        }

        public bool AllowPivotCellFormatting
        {
            get { return _allowPivotCellFormatting; }
            internal set { _allowPivotCellFormatting = value; }
        }

        public bool AllowPageFormatting
        {
            get { return _allowPageFormatting; }
            internal set { _allowPageFormatting = value; }
        }

        public bool AllowThemeChange
        {
            get { return _allowThemeChange; }
            internal set { _allowThemeChange = value; }
        }

        public bool AllowFieldFiltering
        {
            get { return _allowFieldFiltering; }
            internal set { _allowFieldFiltering = value; }
        }

        public bool AllowSubTotalsAddition
        {
            get { return _allowSubTotalsAddition; }
            internal set { _allowSubTotalsAddition = value; }
        }

        public bool AllowNewFormulaAddition
        {
            get { return _allowNewFormulaAddition; }
            internal set { _allowNewFormulaAddition = value; }
        }

        public bool AllowEditingFormulas
        {
            get { return _allowEditingFormulas; }
            internal set { _allowEditingFormulas = value; }
        }

        public bool AllowQuickFormulasAddition
        {
            get { return _allowQuickFormulasAddition; }
            internal set { _allowQuickFormulasAddition = value; }
        }

        public bool AllowMembersRemoval
        {
            get { return _allowMembersRemoval; }
            internal set { _allowMembersRemoval = value; }
        }

        public bool AllowDateTimeFormatting
        {
            get { return _allowDateTimeFormatting; }
            internal set { _allowDateTimeFormatting = value; }
        }

        public bool AllowRenameOfMembers
        {
            get { return _allowRenameOfMembers; }
            internal set { _allowRenameOfMembers = value; }
        }

        public bool AllowRenameOfFields
        {
            get { return _allowRenameOfFields; }
            internal set { _allowRenameOfFields = value; }
        }

        #endregion --- PROPERTIES ---

        #region --- METHODS ---

        /// <summary>
        /// Copies all fourteen flags into a new instance through the internal setters; the
        /// constants need no copying.
        /// </summary>
        public PrismViewerRights Clone()
        {
            return new PrismViewerRights
            {
                AllowWidgetsResizeDrag = this._allowWidgetsResizeDrag,
                AllowWidgetFormatting = this.AllowWidgetFormatting,
                AllowPivotCellFormatting = this.AllowPivotCellFormatting,
                AllowPageFormatting = this.AllowPageFormatting,
                AllowThemeChange = this.AllowThemeChange,
                AllowFieldFiltering = this.AllowFieldFiltering,
                AllowSubTotalsAddition = this.AllowSubTotalsAddition,
                AllowNewFormulaAddition = this.AllowNewFormulaAddition,
                AllowEditingFormulas = this.AllowEditingFormulas,
                AllowQuickFormulasAddition = this.AllowQuickFormulasAddition,
                AllowMembersRemoval = this.AllowMembersRemoval,
                AllowDateTimeFormatting = this.AllowDateTimeFormatting,
                AllowRenameOfMembers = this.AllowRenameOfMembers,
                AllowRenameOfFields = this.AllowRenameOfFields
            };
        }

        /// <summary>
        /// Unlike PrismDocumentSettings.Deserialize, this method calls Read itself first, so the
        /// caller must leave the reader on the node before the PrismViewerRights element. A node
        /// with any other name throws a DeserializationException.
        /// </summary>
        public void Deserialize(XmlTextReader reader)
        {
            reader.Read();
            if (!reader.Name.Equals("PrismViewerRights"))
            {
                throw DeserializationException.Generate(reader.Name, "PrismViewerRights");
            }

            // A missing attribute keeps the current value, which is false on a new instance, so an
            // element written without a flag loads with that flag off. A present value goes
            // through bool.Parse, which accepts True or False in any letter case and throws
            // FormatException otherwise.
            if (reader.MoveToAttribute("AllowWidgetsResizeDrag"))
            {
                _allowWidgetsResizeDrag = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowWidgetFormatting"))
            {
                _allowWidgetFormatting = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowPivotCellFormatting"))
            {
                _allowPivotCellFormatting = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowPageFormatting"))
            {
                _allowPageFormatting = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowThemeChange"))
            {
                _allowThemeChange = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowFieldFiltering"))
            {
                _allowFieldFiltering = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowSubTotalsAddition"))
            {
                _allowSubTotalsAddition = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowNewFormulaAddition"))
            {
                _allowNewFormulaAddition = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowEditingFormulas"))
            {
                _allowEditingFormulas = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowQuickFormulasAddition"))
            {
                _allowQuickFormulasAddition = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowMembersRemoval"))
            {
                _allowMembersRemoval = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowDateTimeFormatting"))
            {
                _allowDateTimeFormatting = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("AllowRenameOfMembers"))
            {
                _allowRenameOfMembers = bool.Parse(reader.Value);
            }

            // The reader is left on the last attribute it moved to; the caller's next Read
            // continues with the node that follows this element.
            if (reader.MoveToAttribute("AllowRenameOfFields"))
            {
                _allowRenameOfFields = bool.Parse(reader.Value);
            }
        }

        /// <summary>
        /// Writes all fourteen flags as True/False attributes under the names Deserialize looks
        /// for. The element has no content, so WriteEndElement closes it as an empty element.
        /// </summary>
        public void Serialize(XmlTextWriter writer)
        {
            writer.WriteStartElement("PrismViewerRights");

            writer.WriteAttributeString("AllowWidgetsResizeDrag", this._allowWidgetsResizeDrag.ToString());
            writer.WriteAttributeString("AllowWidgetFormatting", this._allowWidgetFormatting.ToString());
            writer.WriteAttributeString("AllowPivotCellFormatting", this._allowPivotCellFormatting.ToString());
            writer.WriteAttributeString("AllowPageFormatting", this._allowPageFormatting.ToString());
            writer.WriteAttributeString("AllowThemeChange", this._allowThemeChange.ToString());
            writer.WriteAttributeString("AllowFieldFiltering", this.AllowFieldFiltering.ToString());
            writer.WriteAttributeString("AllowSubTotalsAddition", this.AllowSubTotalsAddition.ToString());
            writer.WriteAttributeString("AllowNewFormulaAddition", this.AllowNewFormulaAddition.ToString());
            writer.WriteAttributeString("AllowEditingFormulas", this.AllowEditingFormulas.ToString());
            writer.WriteAttributeString("AllowQuickFormulasAddition", this.AllowQuickFormulasAddition.ToString());
            writer.WriteAttributeString("AllowMembersRemoval", this.AllowMembersRemoval.ToString());
            writer.WriteAttributeString("AllowDateTimeFormatting", this.AllowDateTimeFormatting.ToString());
            writer.WriteAttributeString("AllowRenameOfMembers", this.AllowRenameOfMembers.ToString());
            writer.WriteAttributeString("AllowRenameOfFields", this.AllowRenameOfFields.ToString());

            writer.WriteEndElement();
        }
        #endregion --- METHODS ---
    }
}
