using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    #region FieldQuotation
    /// <summary>
    /// Houses the data for quoting a fields  
    /// </summary>
    public class FieldQuotation
    {
        //# Private fields
        private bool fieldQuoted;
        /// <summary>
        /// Holds the quote character; it is written to and read from XML under the attribute name
        /// "fieldQuoateChar", so renaming that attribute breaks existing files.
        /// </summary>
        private char fieldQuoateChar;
        private QuoteMode quoteMode;
        //# Properties 

        /// <summary>
        /// Initializes an instance of the FieldQuotation class.
        /// </summary>
        public FieldQuotation(bool fieldQuoted, char fieldQuoateChar, QuoteMode quoteMode)
        {
            // The arguments are stored as given; nothing here checks that a quote character is set
            // when fieldQuoted is true.
            this.fieldQuoted = fieldQuoted;
            this.fieldQuoateChar = fieldQuoateChar;
            this.quoteMode = quoteMode;
        }

        /// <summary>
        /// Initializes an instance of the FieldQuotation class.
        /// </summary>
        public FieldQuotation()
            : this(false, '\x0000', QuoteMode.OptionalForBoth)
        { }

        /// <summary>
        /// gets or sets a value indicating whether the field is quoted or not
        /// </summary>
        public bool FieldQuoted
        {
            get
            {
                return fieldQuoted;
            }
            set
            {
                fieldQuoted = value;
            }
        }

        /// <summary>
        /// gets or sets the char used to quote the field  
        /// </summary>
        public char FieldQuoteChar
        {
            get
            {
                return fieldQuoateChar;
            }
            set
            {
                fieldQuoateChar = value;
            }
        }

        /// <summary>
        /// gets or sets the QuoteMode indicating in what ways the field is quoted
        /// </summary>
        public QuoteMode QuoteMode
        {
            get
            {
                return quoteMode;
            }
            set
            {
                quoteMode = value;
            }
        }


        /// <summary>
        /// cloning of the field Quotation
        /// </summary>
        /// <returns></returns>
        public FieldQuotation Clone()
        {
            // Sets the private fields directly instead of going through the properties; all three
            // are value types, so the copy shares no state with the original.
            FieldQuotation toReturn = new FieldQuotation()
                                        {
                                         fieldQuoted = this.fieldQuoted,
                                         fieldQuoateChar = this.fieldQuoateChar,
                                         quoteMode = this.quoteMode
                                        };
            return toReturn;
        }

        #endregion
    }

}
