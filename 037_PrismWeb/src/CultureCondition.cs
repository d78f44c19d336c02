/*
 * Condition that holds when Culture is empty, exactly "any", or equal to the current thread's
 * culture name.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Prism.Web
{
	/// <summary>
	/// Provides a conditional aspect based upon the user's current culture.
	/// </summary>
	public class CultureCondition : Condition
	{
		public const string Any = "any";

		public CultureCondition() { }

		public CultureCondition(XElement root)
		{
			LoadXml(root);
		}

		[XmlAttribute]
		public string Culture { get; set; }

		public override bool Evaluate()
		{
			// The "any" check is case-sensitive, while the culture match below ignores case, so
			// "en-us" matches en-US.
			if (string.IsNullOrEmpty(Culture) || Culture.Equals(Any))
				return true;

			return System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals(Culture, StringComparison.OrdinalIgnoreCase);
		}

	}
}
