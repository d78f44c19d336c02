/*
 * Represents one accepted set of parameters for a ParElementInfo, with its own description and a
 * name-keyed dictionary of providers marked unsupported. The owner is fixed at construction and
 * must not be null. Parameters and UnsupportedProviders start empty and are handed out as live,
 * mutable objects.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Management
{
	public class ParElementParameterConfiguration
	{
		#region Public Members

		internal ParElementParameterConfiguration(ParElementInfo owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			this.parameters = new ParameterInfoDictionary();
			this.owner = owner;
            // Values are typed object, so callers decide what each entry holds.
            this.unsupportedProviders = new Dictionary<string, object>();
		}

		public ParElementInfo Owner
		{
			get
			{
				return this.owner;
			}
		}

		public ParameterInfoDictionary Parameters
		{
			get
			{
				return this.parameters;
			}
		}

		public string Description
		{
			set
			{
				this.description = value;
			}

			get
			{
				return this.description;
			}
		}

		public Dictionary<string, object> UnsupportedProviders
		{
			get { return this.unsupportedProviders; }
		}
		#endregion

		#region Private Members
		private ParameterInfoDictionary parameters;
		private ParElementInfo owner;
        private Dictionary<string, object> unsupportedProviders;
		private string description;
		#endregion
	}
}
