/*
 * Defines a grid document that presents a list box. Each constructor pairs a new ListboxGrid, used
 * as the report, with a MemberRangesDocument child whose parent is this document. When the
 * document is activated, the refresh command is enabled only if the grid's matrix holds data. The
 * Panels getter builds Items, Background and Measures panels from the grid's row and background
 * sets. GetDimensions collects the dimensionalities of those same row ranges and background sets
 * for whichever axes are requested.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Resources;
using System.Windows.Media;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Security.Permissions;
using System.Xml.Schema;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.GridServices;
using LanveRel.IntelliAppServices;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Documents
{
    [Serializable]
    public class ListBoxDocument : GridDocument
    {
        public const string _RootNode = "ListBox";

        bool oCausesRefresh = true;

        /// <summary>
        /// Every constructor creates the report grid and the member-ranges child in the same way.
        /// This one titles the child "SelectedMembers", while the other constructors use "selected
        /// member ranges".
        /// </summary>
        public ListBoxDocument(string title, IDocument parent)
            : base(title, parent)
        {
            report = new ListboxGrid();
            memberRangesDocument = new MemberRangesDocument("SelectedMembers", this);
        }

        public ListBoxDocument(string title, IDocument parent, string DID, ReportLayoutStyle layout)
            : base(title, parent, DID)
        {
            report = new ListboxGrid();
            memberRangesDocument = new MemberRangesDocument("selected member ranges", this);
        }
        public ListBoxDocument(string title, IDocument parent, string DID)
            : base(title, parent, DID)
        {
            report = new ListboxGrid();
            memberRangesDocument = new MemberRangesDocument("selected member ranges", this);
        }
        public ListBoxDocument(string title, IDocument parent, string DID, int formulaCounter)
            : base(title, parent, DID, formulaCounter)
        {
            report = new ListboxGrid();
            memberRangesDocument = new MemberRangesDocument("selected member ranges", this);
        }

        public ListBoxDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
            report = new ListboxGrid();
            memberRangesDocument = new MemberRangesDocument("selected member ranges", this);
        }
        /// <summary>
        /// The base constructor used here takes no title or formula counter, so both are assigned
        /// afterwards, before the report and child are created.
        /// </summary>
        public ListBoxDocument(Prism.Runtime.AES.Host.Environment env, string did, string title, int formulaCounter)
            : base(env, did)
        {
            Title = title;
            newFormulaCounter = formulaCounter;
            report = new ListboxGrid();
            memberRangesDocument = new MemberRangesDocument("selected member ranges", this);
        }

        /// <summary>
        /// Base activation runs first, then the refresh command is set from the matrix state. If
        /// Report is null, this method leaves the command's state untouched.
        /// </summary>
        public override void ActivateContext()
        {
            base.ActivateContext();
            if (Report != null)
                ContextCommands["IntelliApp_RefreshElement"].Enabled =
                    !Report.Matrix.IsEmpty;
        }


        public override LanveRel.IntelliAppServices.WidgetPanel[] Panels
        {
            // Builds new panel objects on every read, so changes made to a returned panel are not
            // kept for the next call.
            get
            {
                ListboxGrid listbox = report as ListboxGrid;

                LanveRel.IntelliAppServices.WidgetPanel [] panels = new 
                    LanveRel.IntelliAppServices.WidgetPanel[3];
                panels[0] = new WidgetPanel(
                    LanveRel.IntelliAppServices.PanelType.Rows);
                panels[0].HeaderCaption = "Items";
                panels[0].Sets = listbox.RowSets;
                panels[0].AcceptMultiElements = false;
                panels[1] = new WidgetPanel(LanveRel.IntelliAppServices.PanelType.Background);
                panels[1].HeaderCaption = "Background";
                panels[1].Sets = listbox.BackgroundSets;
                // The Measures panel is given a caption but no sets, unlike the Items and
                // Background panels.
                panels[2] = new WidgetPanel(LanveRel.IntelliAppServices.PanelType.Measures);
                panels[2].HeaderCaption = "Measures";

                return panels;
            }
            set
            {
                base.Panels = value;
            }
        }

        public override DimensionDictionary GetDimensions(
            LanveRel.IntelliAppServices.PanelType axis)
        {
            Prism.Libraries.QuestionComposition.Tools.Collections.DimensionDictionary
                dictionary = new Prism.Libraries.QuestionComposition.Tools.Collections.DimensionDictionary();
            // The axis is tested as a set of flags, so one call can gather both groups. For
            // example, Rows | Background adds row range dimensionalities and background set
            // dimensionalities. An axis carrying neither flag returns an empty dictionary.
            if ((LanveRel.IntelliAppServices.PanelType.Rows & axis) > 0)
            {
                // Row dimensions come from the report matrix's dimension ranges rather than from
                // the RowSets that feed the Items panel.
                for (int i = 0; i < report.Matrix.DimensionRanges.Count; i++)
                {
                    dictionary.Add(((report.Matrix.DimensionRanges[i] as DimensionRange)).Dimensionality);
                }
            }
            if ((LanveRel.IntelliAppServices.PanelType.Background & axis) > 0)
            {
                ArrayList sets = report.BackgroundSets;
                for (int i = 0; i < sets.Count; i++)
                {
                    dictionary.Add((sets[i] as Set).Dimensionality);
                }
            }
            return dictionary;
        }
    }
}
