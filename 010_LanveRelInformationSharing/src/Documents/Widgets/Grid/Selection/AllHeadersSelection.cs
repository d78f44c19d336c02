using System;
using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.Visualization.SIGrid;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    /// <summary>
    /// Represents the selection of all headers for the report.
    /// </summary>
    public class AllHeadersSelection : SelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AllHeadersSelection class.
        /// </summary>
         public AllHeadersSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.AllHeaders)
        {
            // Covers all headers as one block; IsSupported always returns false, so no single
            // range can be added or extended.
            SelectionMode = RangeSelectionMode.None;
        }

        #endregion

        #region Methods

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Always refusing keeps header ranges from being added one at a time to this fixed
            // selection.
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Represents the selection of all headers (including nested) of a report.
    /// </summary>
    public class AllTopHeadersSelection : SelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AllTopHeadersSelection class.
        /// </summary>
         public AllTopHeadersSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.AllTopHeaders)
        {
            // Like AllHeadersSelection, this is a fixed selection that accepts no further ranges.
            SelectionMode = RangeSelectionMode.None;
        }

        #endregion

        #region Methods


        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            return false;
        }

        #endregion
    }
}
