using System;
using System.Reflection;
using System.IO;
using System.Threading;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005.Translation {
	/// <summary>
	/// This is a Singleton class.
	/// This class's static method getSqlServerElementFactory() return the object of 
	/// this class.
	/// </summary>
	public class SqlServer2005ElementFactory : ISqlElementFactory
	{
		public ElementsFileCaching cache;
		/// <summary>
		/// The flag rather than a null check decides creation; both change only while the mutex is
		/// held.
		/// </summary>
		private static bool flag = false;
		private static SqlServer2005ElementFactory  sqlServerElementFactory = null;
		private static Mutex factoryLock = new Mutex();
        
		private SqlServer2005ElementFactory()
		{
            cache = new ElementsFileCaching();
		}

		/// <summary>
		/// Thread Safe Factory using Singleton Pattern 
		/// </summary>
		/// <returns></returns>
		public static SqlServer2005ElementFactory getSqlServerElementFactory()
		{		
			// Every call takes the mutex, so creation happens once even under concurrent first
			// calls; finally guarantees release if the constructor throws.
			factoryLock.WaitOne();
			try
			{
				if (!flag)
				{
					flag = true;
					sqlServerElementFactory = new SqlServer2005ElementFactory();
				}
			}
			finally
			{
				factoryLock.ReleaseMutex();
			}
			
			return sqlServerElementFactory; 			
		}

		#region ISqlElementFactory Members

		public IElement CreateElement(string name) 
		{
			// Locking the instance serialises template loading and cache access across threads
			// sharing the singleton.
			lock(this) //This put a lock on current object.
			{
				// These four element types are built directly and never go through the resource
				// cache.
				switch(name.ToLower())
				{
					case "select":
                        return new Select("Select");
                    case "staticstringelement":
                        return new StaticStringElement("", "StaticStringElement");
                    case "staticnumericelement":
                        return new StaticNumericElement((object)0, "StaticNumericElement");
                    case "calculatedcolumn":
                        return new CalculatedColumn(null, "CalculatedColumn");
				}

				// At this point we need to try and load default elements
				// handling and return IElement of the object.
				// Those XML templates are under the namespace - Xml
				string xmlFileName		= name + ".xml";

                IElement tempElement = cache[name];
                if (tempElement == null)
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();

                    // A missing resource gives a null stream, which ElementReader receives
                    // unchecked.
                    Stream templateStream = executingAssembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.SqlSever2005.Translation.Resources." + xmlFileName);

                    ElementReader elementReader = new ElementReader(templateStream);
                    tempElement = elementReader.creatElement();
                    // The cache stores a clone, so the caller's returned element can be changed
                    // without altering the cached template.
                    cache.Store((IElement)((ICloneable)tempElement).Clone());
                    templateStream.Close();
                }
                return (IElement)tempElement;
            }
		}
		#endregion  
	}	
}
