/*
 * Base for an ordered parameter list whose backing List is created only when something is added.
 * Derived types decide through GenerateParameter which parameter type an XML element becomes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public abstract class ParametersBase
	{
		#region Fields

		private List<ParameterBase> _parameters;

		#endregion // Fields

		#region Constructors

		public ParametersBase()
		{
		}

		public ParametersBase(IEnumerable<ParameterBase> parameters)
		{
			Parameters = parameters == null ? null : parameters.ToList();
		}

		#endregion // Constructors

		#region Properties

		protected List<ParameterBase> Parameters
		{
			get
			{
				if (_parameters == null)
				{
					_parameters = new List<ParameterBase>();
				}

				return _parameters;
			}

			set { _parameters = value; }
		}

		/// <summary>
		/// Reads the field, so counting or indexing an untouched collection creates no list.
		/// </summary>
		public int Count { get { return _parameters != null ? _parameters.Count() : 0; } }

		public ParameterBase this[int index]
		{
			get
			{
				if (_parameters != null)
				{
					// An index outside the list throws ArgumentOutOfRangeException; null is
					// returned only while no list exists.
					return _parameters.ElementAt(index);
				}

				return null;
			}
		}

		#endregion // Properties

		#region Methods

		protected abstract ParameterBase GenerateParameter(XElement parameterXML);

		public void Add(ParameterBase parameter)
		{
			Parameters.Add(parameter);
		}

		public void Add(XElement parameterXML)
		{
			Parameters.Add(GenerateParameter(parameterXML));
		}

		#endregion // Methods
	}
}
