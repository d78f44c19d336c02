/*
 * Describes a field of a table as used by the table editor's syntax model: its name, type, table
 * and description. Fields are built either from explicit values or from a Column. A Column's name
 * is wrapped in square brackets, and its SQL type is mapped to AvailableTypes through Tools.
 * Several read-only views of the name strip, normalize or force brackets, and each of them returns
 * a fixed placeholder when the name is null. DisplayAs renders the field either as an HTML tooltip
 * fragment or as its plain description.
 */
using System.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using System.Text;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class AvailableField
    {
        #region Instance Construction

        #region Fields

        /// <summary>
        /// Description used when the three-argument constructor is called.
        /// </summary>
        private const string DefaultFieldDescription = "Available Field";

        /// <summary>
        /// Returned by the name views in place of a null field name.
        /// </summary>
        public const string UNRECOGNIZED_FIELD_NAME = "Unrecognized Field";
        
        private string _fieldName;
        private AvailableTypes _fieldType;
        private string _fieldDescription;
        private string _tableName;

        #endregion

        #region Construction

        public AvailableField(string fieldName,                              
                              AvailableTypes fieldType, string tableName) : this(fieldName, fieldType, DefaultFieldDescription, tableName)
        {
           
        }

        public AvailableField(string fieldName,                              
                              AvailableTypes fieldType,                              
                              string description,
                              string tableName)
        {
            _fieldName         = fieldName;
            _fieldType         = fieldType;
            _fieldDescription  = description;
            _tableName         = tableName;
        }

        public AvailableField(Column column)
        {
            // The name is always bracketed here; for example, a column "Order Date" becomes
            // "[Order Date]".
            _fieldName = '[' + column.Name + ']';
            _fieldType = Tools.GetAvailableType(column.DataType);
            // The description is the table name, the display text of the mapped type, and the word
            // "column", separated by spaces.
            _fieldDescription = column.Table.Name + " " + GetTypeDisplay(column.DataType) + " column";
            _tableName = column.Table.Name;
        }

        #endregion

        #endregion

        #region Properties

        public string FieldName
        {
            get
            {
                return _fieldName;
            }
            set
            {
                _fieldName = value;
            }
        }

        public string DisplayName
        {
            get
            {
                if (_fieldName == null)
                {
                    return UNRECOGNIZED_FIELD_NAME;
                }

                // Brackets are stripped only when both are present. TrimStart and TrimEnd remove
                // every repeat, so "[Price]" and "[[Price]]" both give "Price", while "[Price"
                // stays as it is.
                if (_fieldName.StartsWith("[") && _fieldName.EndsWith("]"))
                {
                    string result = _fieldName.TrimStart(new char[] { '[' });
                    return result.TrimEnd(new char[] { ']' });
                }

                return _fieldName;
            }
        }

        public string FieldNameBracketNormalized
        {
            get
            {
                if (_fieldName == null)
                {
                    return UNRECOGNIZED_FIELD_NAME;
                }
                
                // Bracketizer decides whether the name needs brackets; otherwise the name is
                // returned as stored.
                if (Bracketizer.NeedBrackets(_fieldName))
                {
                    return Bracketizer.InBrackets(_fieldName);
                }

                return _fieldName;
            }
        }

        public string FieldNameBracketForced
        {
            get
            {
                if (_fieldName == null)
                {
                    return UNRECOGNIZED_FIELD_NAME;
                }

                // Surrounding whitespace is trimmed before the name is bracketed.
                return Bracketizer.EnsureBracketized(_fieldName.Trim());
            }
        }

        public AvailableTypes FieldType
        {
            get
            {
                return _fieldType;
            }
            set
            {
                _fieldType = value;
            }
        }

        public string Description
        {
            get
            {
                return _fieldDescription;
            }
            set
            {
                _fieldDescription = value;
            }
        }

        public string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }        

        #endregion

        #region Methods

        /// <summary>
        /// Uses the four-argument constructor so the current description is kept rather than reset
        /// to the default.
        /// </summary>
        public AvailableField Clone()
        {
            return new AvailableField(_fieldName, _fieldType, _fieldDescription, _tableName);
        }

        /// <summary>
        /// ToolTip and ToolTipForm produce the same HTML: the field name, followed by bold "Type:"
        /// and "Table:" labels with their values. Any other display type returns the Description.
        /// </summary>
        public string DisplayAs(AvailableDisplay displayType)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            switch (displayType)
            {
                case AvailableDisplay.ToolTip:
                case AvailableDisplay.ToolTipForm:
                    result.Append("<span style=\"color: #2F4F4F\">");
                    result.Append(_fieldName);
                    result.Append("</span><br/>");
                    result.Append("<span style=\"font-weight: bold\">Type:</span>  ");                    
                    result.Append(_fieldType.ToString());
                    result.Append("<br/>");
                    result.Append("<span style=\"font-weight: bold\">Table:</span> ");
                    result.Append(_tableName.ToString());
                    break;
                default:
                    result.Append(Description);
                    break;
            }
            return result.ToString();
        }

        #endregion

        /// <summary>
        /// Maps the SqlDbType to AvailableTypes first, so the text shown matches the type stored in
        /// _fieldType.
        /// </summary>
        private string GetTypeDisplay(SqlDbType type)
        {
            return Tools.GetTypeDisplay(Tools.GetAvailableType(type));
        }
    }
}
