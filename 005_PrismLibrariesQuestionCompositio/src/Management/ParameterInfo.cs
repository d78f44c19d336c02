/*
 * Describes one parameter of a ParElementParameterConfiguration: its name, description, expected
 * ParTypeBase, owning configuration and an optional parameterized name. Ordinal stays -1 until
 * ParameterInfoDictionary.Add assigns the parameter's position. Name serves as its dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Management
{
	public class ParameterInfo : IDictionaryElement
	{
		internal ParameterInfo(ParElementParameterConfiguration owner, string name, ParTypeBase type, string description, string parameterizedParameterName)
		{
			this.parameterOwner = owner;
			this.parameterName = name;
			this.parameterType = type;
			this.parameterDescription = description;
            // -1 marks a parameter that has not yet been added to a dictionary.
            this.parameterOrdinal = -1;
            this.parameterizedParameterName = parameterizedParameterName;
		}

        internal void SetOrdinal(int ordinal)
        {
            this.parameterOrdinal = ordinal;
        }

		public ParElementParameterConfiguration Owner
		{
			get	{ return this.parameterOwner; }
		}

		public string Name
		{
			get	{ return this.parameterName; }
		}

		public string Description
		{
			get	{ return this.parameterDescription; }
		}

		public string ParameterizedParameterName
		{
			get
			{
				return this.parameterizedParameterName;
			}
		}

		/// <summary>
		/// The type's DoesMatch decides whether a given object is a valid value for this parameter.
		/// </summary>
		public ParTypeBase Type
		{
			get	{ return this.parameterType; }
		}

		public int Ordinal
		{
			get	{ return this.parameterOrdinal; }
		}


        # region Private Interface

        private string parameterName;
		private string parameterDescription;
		private ParTypeBase parameterType;
		private int parameterOrdinal;
		private ParElementParameterConfiguration parameterOwner;
        private string parameterizedParameterName;

        #endregion

        #region IDictionary Element
        /// <summary>
        /// Returning Name is what makes the parameter retrievable through ParameterInfoDictionary's
        /// string indexer.
        /// </summary>
        object IDictionaryElement.Key
        {
            get { return this.Name; }
        }
        #endregion
    }
}
