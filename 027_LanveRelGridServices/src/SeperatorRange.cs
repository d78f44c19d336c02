/*
 * Marks a separator in the matrix. Its Value always reads as the fixed text "Seperator".
 */
namespace LanveRel.GridServices
{
    #region using
    #endregion

   public class SeperatorRange : MatrixRangeBase
    {
        #region constructors
        /// <summary>
        /// constructor
        /// </summary>
        public SeperatorRange() : base()
        {
        }

        public override string Value
        {
            get
            {
                return "Seperator";
            }
            set
            {
                // The assigned value reaches the base but is never returned by this getter.
                base.Value = value;
            }
        }
        #endregion

    }
}
