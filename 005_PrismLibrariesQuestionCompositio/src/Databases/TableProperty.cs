using System;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// TableProperty es una propiedad de tabla que permite almacenar cierta información asociada a una tabla.
	/// </summary>
	public class TableProperty : ITableProperty, IDictionaryElement
	{
		#region private members
		private string name;
		private object value;

		#endregion

		#region constructors
		/// <summary>
		/// Crea una instancia de la clase, especificando un nombre y un valor
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public TableProperty(string name, object value)
		{
			if ( name == null )
			{
				throw new ArgumentNullException("name");
			}

			this.name = name;
			this.value = value;
		}
		#endregion

    #region ICloneable Members

    /// <summary>
    /// Shallow copy: the value object is shared with the original, not duplicated.
    /// </summary>
    public TableProperty Clone()
    {
      TableProperty rp = new TableProperty(name, value);
      return rp;
    }

    #endregion

    #region ITableProperty Members
    /// <summary>
	/// Gets the name of the property.
	/// </summary>
	public string Name
	{
		get
		{
			return  name;
		}
	}

	/// <summary>
	/// Gets the value of the property.
	/// </summary>
	public object Value
	{
		get
		{
			return value;
		}
	}
	#endregion
        #region IDictionaryElement Members

        /// <summary>
        /// Explicit implementation, so the dictionary keys properties by name without exposing a
        /// separate Key member.
        /// </summary>
        object IDictionaryElement.Key
        {
            get
            {
                return this.name;
            }
        }

        #endregion
    }
}
