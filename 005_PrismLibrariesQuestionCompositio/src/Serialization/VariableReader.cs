/*
 * Serves as the base for variable readers: the constructor keeps the session and serialization
 * context, and protected fields hold values that derived readers share. The static ReadVariable
 * overloads take a variable either as XML text or from a positioned reader. The text overload sets
 * up a parser with a Parameters namespace prefix and hands the reader, moved to the first element,
 * to the reader overload. That overload checks the element name and requires a data source name
 * for MeasureVariable and SlicerVariable.
 */
using System.Xml;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public abstract class VariableReader : AbstractReader
	{
		protected   bool                oFoundInContext;
		protected   SerializationContext oContext;
		protected   UalSession          session;
		protected	string				oCaption;
		protected	string				oDesc;
		protected	string				oID;
		protected	string				oWidgetKey;

        public VariableReader(string ssid, UalSession session, SerializationContext context)
            : base(ssid)
        {
			// Only the session is checked; a null context is stored as given.
			if(session == null)
			{
				throw(new System.ArgumentNullException("Session cant be null"));
			}

			this.oContext = context;
			this.session = session;
		}

		#region static/utility methods

		static public IVariable ReadVariable(string xml,UalSession session,string dsName, SerializationContext cntxt)
		{
			System.Xml.NameTable                nt  = new NameTable();
			System.Xml.XmlNamespaceManager      nsm =  new XmlNamespaceManager(nt);
			nsm.AddNamespace("Parameters","prm:sample");
			System.Xml.XmlParserContext         context = new XmlParserContext(null,nsm,null,System.Xml.XmlSpace.None);
			System.Xml.XmlTextReader            reader  = new XmlTextReader(xml,System.Xml.XmlNodeType.Element,context);
			// With no resolver set, the parser resolves no external resources such as DTDs.
			reader.XmlResolver = null;
			// Moves to the first node of the fragment so the reader overload can test its Name.
			reader.Read();

			return(ReadVariable(reader,session,dsName, cntxt));
		}

		static public IVariable ReadVariable(System.Xml.XmlTextReader reader,UalSession session,string dsName, SerializationContext cntxt)
		{
			if(reader.Name.Equals("MeasureVariable"))
			{
				if(dsName == null)
				{
					throw(new System.NullReferenceException("Cannot extract measure variable without supplying a datasource name"));
				}
			}
			else if(reader.Name.Equals("SlicerVariable"))
			{
				if(dsName == null)
				{
					throw(new System.NullReferenceException("Cannot extract slicers variable without supplying a datasource name"));
				}
			}
			throw(new System.ApplicationException("Cannot extract variable, or unsupported type!"));
		}
		#endregion
	}
}
