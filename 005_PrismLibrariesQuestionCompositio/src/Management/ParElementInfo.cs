/*
 * Describes one parameterizable element by name, description and the full name of the class that
 * implements it, plus the parameter configurations it accepts. The Get*Object methods create a
 * fresh instance of that class by reflection on every call. The Name also serves as the key when
 * the element is stored in a ParElementInfoDictionary.
 */
using System.Reflection;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Management
{
	#region ParElementInfo

	public class ParElementInfo : IDictionaryElement
	{
		internal ParElementInfo(string name, string description, string classType)
		{
			this.name = name;
			this.description = description;
            this.classType = classType;

            this.configurations = new ParElementParameterConfigurationCollection();
        }

		private object GetObject()
		{
			// The class must live in the executing assembly. Assembly.CreateInstance returns null
			// when the type name is not found there, and it needs a public parameterless
			// constructor.
			Assembly a = Assembly.GetExecutingAssembly();
			return a.CreateInstance(this.classType);
		}

		public IFunction GetFunctionObject()
		{
			object o = this.GetObject();
			// Null both when creation failed and when the instance is not an IFunction;
			// GetSlicerObject behaves the same way for ISlicer.
			return o as IFunction;
		}

		public ISlicer GetSlicerObject()
		{
			object o = this.GetObject();
			return o as ISlicer;
		}

        public string Name
        {
            get { return this.name; }
        }

        public string Description
        {
            get { return this.description; }
        }

		public ParElementParameterConfigurationCollection ParameterConfigurations
		{
			get {return this.configurations;}
		}
		
		#region Private Interface

		string name;
		string description;
		string classType;
        ParElementParameterConfigurationCollection configurations;

        #endregion

        #region IDictionary Element
        object IDictionaryElement.Key
        {
            get { return this.Name; }
        }
        #endregion
    }
	#endregion

}
