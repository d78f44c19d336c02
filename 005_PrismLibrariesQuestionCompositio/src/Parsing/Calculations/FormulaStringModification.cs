/*
 * Records one edit of a formula string, built by FormulaString.Remove: either a removal, with an
 * offset, a count and an empty inserted string, or an insertion, with an offset, the inserted text
 * and a count of 0.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    public sealed class FormulaStringModification
    {
        private FormulaStringModificationTypes type;
        private int offset;
        private int removeCount;
        private string insertedString;

        /// <summary>
        /// A removal sets removeCount and leaves insertedString empty rather than null.
        /// </summary>
        internal FormulaStringModification(int offset, int removeCount)
        {
            type = FormulaStringModificationTypes.RemoveString;
            this.offset = offset;
            this.removeCount = removeCount;
            insertedString = string.Empty;
        }

        /// <summary>
        /// An insertion keeps the text and sets removeCount to 0, so the type alone tells which
        /// fields carry data.
        /// </summary>
        internal FormulaStringModification(int offset, string insertedString)
        {
            type = FormulaStringModificationTypes.InsertString;
            this.offset = offset;
            this.insertedString = insertedString;
            this.removeCount = 0;
        }

        public FormulaStringModificationTypes ModificationType
        {
            get
            {
                return type;
            }
        }

        public int Offset
        {
            get
            {
                return offset;
            }
        }

        public int RemoveCount
        {
            get
            {
                return removeCount;
            }
        }

        public string InsertedString
        {
            get
            {
                return insertedString;
            }
        }
    }
}
