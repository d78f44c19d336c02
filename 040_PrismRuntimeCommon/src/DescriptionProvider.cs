/*
 * Looks up description text by key and reads description data from the assembly. GetParameter
 * creates one shared UALIntelliSenseDescriptions instance on first use and searches its Parameters
 * hashtable, returning the NoParamFound marker when the key is absent. UALIntelliSenseReader.Read
 * loads an XML resource embedded in the assembly that defines UALIntelliSenseDescriptions and
 * selects NumericFunction elements from it. Callers reach the reader's results only through the
 * FunctionDescriptions and ParameterDescriptions hashtables.
 */
using System.Collections;
using System.Xml;
using System.IO;
using System.Reflection;

namespace Prism.Runtime.Common
{
	public class UALIntelliSenseDescriptions
	{
		/// <summary>
		/// The property returns a static string used to notify that 
		/// no parameter description was found for the requested key.
		/// </summary>
		public const string NoParamFound = "NO PARAM";

		#region Singleton
			
		/// <summary>
		/// Created by the first GetParameter call and shared by every later lookup.
		/// </summary>
		private static UALIntelliSenseDescriptions instance;

		/// <summary>
		/// Protected, so outside code reaches the instance only through GetParameter, while
		/// subclasses can still construct one.
		/// </summary>
		protected UALIntelliSenseDescriptions (){}

		#endregion

		#region Parameters

        internal void GenerateXMLDocument()
        {
        }

		/// <summary>
		/// Parameters are used by default as hashKeys
		/// </summary>
		private Hashtable parameters = new Hashtable();

        public static string SUM
        {
            get
            {
                //SUM({Value1},{Value2}) Returns the sum of a numeric expression evaluated over a set.
                return "SUM({0},{1})brReturns the sum of a numeric expression evaluated over a set.";
            }
        }



		/// <summary>
		/// A null key makes Hashtable.ContainsKey throw ArgumentNullException.
		/// </summary>
		public static string GetParameter( string key )
		{
			if ( instance == null )
			{
				instance = new UALIntelliSenseDescriptions();
			}

			if ( instance.Parameters.ContainsKey(key) )
			{
				return (string)instance.Parameters[key];
			}
			return NoParamFound;
		}

		public Hashtable Parameters
		{
			get { return this.parameters; }
		}

		#endregion
	}

    public class UALIntelliSenseReader
    {
        protected Hashtable functions;

        protected Hashtable parmeters;

        public UALIntelliSenseReader()
        {
        }
        public void Read()
        {
            System.Xml.XmlDocument doc = new XmlDocument();
            Assembly assembly = Assembly.GetAssembly(typeof(UALIntelliSenseDescriptions));
            // If no resource has exactly this name, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException.
            Stream stream1 = assembly.GetManifestResourceStream("Prism.Runtime.Common.UALIntelliSense.UALIntelliSenseDescriptions.xml");
            StreamReader r1 = new StreamReader(stream1);
            doc.Load(r1);
            // The leading // matches NumericFunction elements at any depth, not only children of
            // the root element.
            System.Xml.XmlNodeList nodes = doc.SelectNodes("//NumericFunction");
            int k = nodes.Count;
            for (int i = 0; i < k; i++)
            {
            }
        }

        public Hashtable FunctionDescriptions
        {
            get { return functions;}
        }

        public Hashtable ParameterDescriptions
        {
            get { return this.parmeters; }
        }
    }
}
