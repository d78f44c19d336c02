/*
 * Represents one field that a transformation can use, holding its name, type, description and
 * source table. It is built either from explicit values or from a Column model. In the Column case
 * the name is wrapped in square brackets, and the description joins the table name with the
 * display text of the column's type. DisplayAs renders the field either as an HTML-styled tooltip
 * or as its plain description. Clone copies the four values into a new, independent instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using System.Windows.Controls;
using System.ComponentModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Common;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
	public class AvailableField
	{
		//Members
		private string _fieldName;
		private AvailableTypes _fieldType;
		private string _fieldDescription;
		private string _tableName;
		/// <summary>
		/// Used by the three-argument constructor, which forwards here when the caller gives no
		/// description.
		/// </summary>
		private const string DefaultFieldDescription = "Available Field";

		//------------------------------------------------------------------

		//Constructors
		public AvailableField(string fieldName, AvailableTypes fieldType, string tableName)
			: this(fieldName, fieldType, DefaultFieldDescription, tableName) { }

		public AvailableField(string fieldName, AvailableTypes fieldType, string description, string tableName)
		{
			_fieldName = fieldName;
			_fieldType = fieldType;
			_fieldDescription = description;
			_tableName = tableName;
		}

		public AvailableField(Column column)
		{
			// The column name is bracketed, so a column "Order Id" becomes the field name "[Order
			// Id]".
			_fieldName = "[" + column.Name + "]";
			_fieldType = Tools.GetAvailableType(column.DataType);
			// For a table "Sales" the description reads "Sales <type display> column", where the
			// middle part comes from GetTypeDisplay.
			_fieldDescription = column.Table.Name + " " + GetTypeDisplay(column.DataType) + " column";
			_tableName = column.Table.Name;
		}

		//--------------------------------------------------------------

		//Properties
		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		public AvailableTypes FieldType
		{
			get { return _fieldType; }
			set { _fieldType = value; }
		}

		public string Description
		{
			get { return _fieldDescription; }
			set { _fieldDescription = value; }
		}
		
		public string TableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}

		//--------------------------------------------------------------

		//Methods
		public AvailableField Clone()
		{
			return new AvailableField(_fieldName, _fieldType, _fieldDescription, _tableName);
		}

		public string DisplayAs(AvailableDisplay displayType)
		{
			StringBuilder sb = new StringBuilder();
			switch (displayType)
			{
				case AvailableDisplay.ToolTip:
				case AvailableDisplay.ToolTipForm:
					// Both tooltip kinds give the same markup: the name in a dark span, then bold
					// "Type:" and "Table:" labels separated by <br/>.
					sb.Append(@"<span style=""color: #2F4F4F"">");
					sb.Append(_fieldName);
					sb.Append(@"</span><br/>");

					sb.Append(@"<span style=""font-weight: bold"">Type:</span>  ");
					sb.Append(_fieldType.ToString());
					sb.Append(@"<br/>");
					sb.Append(@"<span style=""font-weight: bold"">Table:</span> ");
					// A null table name makes this call throw.
					sb.Append(_tableName.ToString());

					break;
				// Every other display kind returns the description unchanged.
				default:
					sb.Append(this.Description);
					break;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Converts the SQL type to an AvailableTypes value first, so the display text matches the
		/// text shown for that type elsewhere.
		/// </summary>
		private string GetTypeDisplay(System.Data.SqlDbType type)
		{
			return Tools.GetTypeDisplay(Tools.GetAvailableType(type));
		}

	}
}
