/*
 * Wraps a matrix range in a history document that registers itself with the environment's RDT
 * during construction. A subclass also carries a calculation range. Only the constructors that
 * receive a range set it, so documents built from a title and DID alone expose a null Range.
 */
using System;
using LanveRel.GridServices;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Documents
{
    [Serializable]
    public class RangeDocument : HistoryDocument
    {
        protected IMatrixRange range;

        #region constructors

        /// <summary>
        /// Sets the title through the Title property, whereas the DID constructor below writes
        /// _title directly.
        /// </summary>
        public RangeDocument(IMatrixRange range, string title, IDocument parent)
            : base(parent)
        {
            Title = title;
            this.range = range;
            // Registration happens in every constructor, after the fields it sets are assigned.
            _env.RDT.AddDocument(this);
        }

        public RangeDocument(string title, IDocument parent, string DID)
            : base(parent, DID)
        {
            _title = title;
            _env.RDT.AddDocument(this);
        }

        public RangeDocument(IDocument parent, string did) : base(parent, did)
        {
            _env.RDT.AddDocument(this);
        }
        #endregion

        public IMatrixRange Range
        {
            get
            {
                return range;
            }
        }
    }

    /// <summary>
    /// The context command is attached by its type name given as a string.
    /// </summary>
    [AttachContextCommand("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
    [Serializable]
    public class CalculationRangeDocument : RangeDocument
    {
        private CalculationRange calcRange;

        #region constructors

        /// <summary>
        /// Passing calcRange to the base makes Range and Calculation return the same object. The
        /// other two constructors leave Range null and set only Calculation.
        /// </summary>
        public CalculationRangeDocument(CalculationRange calcRange, string title, IDocument parent)
            : base(calcRange, title, parent)
        {
            _title = title;
            this.calcRange = calcRange;
        }

        public CalculationRangeDocument(CalculationRange calcRange, string title, IDocument parent, string DID)
            : base(title, parent, DID)
        {
            this.calcRange = calcRange;
        }

        public CalculationRangeDocument(CalculationRange calcRange, IDocument parent, string did)
            : base(parent, did)
        {
            this.calcRange = calcRange;
        }
        #endregion

        public CalculationRange Calculation
        {
            get
            {
                return calcRange;
            }
        }
    }
}
