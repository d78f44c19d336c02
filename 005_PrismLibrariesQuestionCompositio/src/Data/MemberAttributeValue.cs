/*
 * Immutable record of one member attribute value as a provider reports it, created only inside
 * this assembly. Its dictionary key is UniqueName, so collections of these values look them up by
 * unique name.
 */
using System;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
	public sealed class MemberAttributeValue : IDictionaryElement
	{
		private string name;
		private string uniqueName;
		private string caption;
		private int oledbDataType;
		private object value;

		internal MemberAttributeValue(string name, string uniqueName, string caption, int oleDbDataType, object value)
		{
			this.name           = name;
			this.uniqueName     = uniqueName;
			this.caption        = caption;
			this.oledbDataType  = oleDbDataType;
			this.value          = value;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string UniqueName
		{
			get
			{
				return uniqueName;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
		}

		public DataTypes DataType
		{
			get
			{
				// The raw OLE DB type code is kept as is and converted again on every read.
				return OleDbDataTypeConverter.Convert(oledbDataType);
			}
		}

		public object Value
		{
			get
			{
				return value;
			}
		}

		object IDictionaryElement.Key
		{
			get
			{
				return UniqueName;
			}
		}
	}
}
