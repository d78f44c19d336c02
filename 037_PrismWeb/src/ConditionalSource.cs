/*
 * Picks one of several sources at read time. The first condition whose Evaluate returns true
 * supplies the Source used by ReadToEnd, OpenRead and WriteTo. The conditions are built from the
 * child elements when the XML is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base;

namespace Prism.Web
{
	/// <summary>
	/// Provides the ability to specify different sources based up on certain client eventualities, such as current culture.
	/// </summary>
	public class ConditionalSource : Source
	{
        public List<Condition> _conditions = new List<Condition>();

		public IEnumerable<Condition> Conditions { get { return _conditions; } }

		/// <summary>
		/// Only the first true condition is considered, and if it has no Source, later conditions
		/// are not tried and resolution fails.
		/// </summary>
		bool TryResolve(out Condition c)
		{
			c = _conditions.FirstOrDefault(cc => cc.Evaluate());
			return c != null && c.Source != null;
		}

		public override string ReadToEnd()
		{
			Condition c;
			// When nothing resolves, reading yields an empty string, OpenRead returns null and
			// WriteTo writes nothing, instead of the base class's exception.
			if (!TryResolve(out c))
				return string.Empty;
			return c.Source.ReadToEnd();
		}

		public override System.IO.Stream OpenRead()
		{
			Condition c;
			if (!TryResolve(out c))
				return null;
			return c.Source.OpenRead();
		}

		public override void WriteTo(System.IO.TextWriter writer)
		{
			Condition c;
			if (!TryResolve(out c))
				return;
			c.Source.WriteTo(writer);
		}

		protected override System.IO.Stream OpenReadCore()
		{
			return null;
		}

		Condition GetCondition(XElement lmnt)
		{
			// The element name picks the class. For example, a CultureCondition element is looked
			// up as the Source assembly's short name plus ".CultureCondition" in that assembly.
			var condition = string.Concat(
				Assemblies.GetShortName(typeof(Source).Assembly), 
				'.', 
				lmnt.Name.LocalName);
			
			var type = typeof(Source).Assembly.GetType(condition);
			if (type == null)
				throw new InvalidSourceTypeException(string.Format("The condition type, '{0}', could not be resolved.", type));

			Condition value;
			try
			{
				// The type needs a parameterless constructor, and failures in either construction
				// or LoadXml are wrapped in SourceCreationFailedException.
				value = (Condition)Activator.CreateInstance(type);
				value.LoadXml(lmnt);
			}
			catch(Exception e)
			{
				throw new SourceCreationFailedException(string.Format("The creation of the condition,'{0}', was failed.", condition), e);
			}

			return value;
		}

		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);

			// Reloading replaces the list, so conditions from an earlier load are not kept.
			if (_conditions.Count > 0)
				_conditions = new List<Condition>();

			foreach (var lmnt in root.Elements())
				_conditions.Add(GetCondition(lmnt));
		}

	}
}
