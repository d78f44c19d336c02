/*
 * Applies a set of named property values to a chart document as an undoable step.
 * Execute(HybridDictionary) stores the new values, and the body snapshots the current values of
 * the same properties as strings before calling SetProperties with the new ones. Undo and Redo
 * each run a fresh clone with undo support off, passing the snapshot or the new values. The
 * parameterless Execute leaves the dictionary null on a fresh instance, so the enumeration in
 * GetPropertiesFromDoc fails.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Reflection;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Commands
{
	#region PropertiesChangedCommand

	[CommandSettings("PropertiesChanged", true, true)]
	public class PropertiesChangedCommand : DocCommand
	{
		public PropertiesChangedCommand(IContext document) : base(document)
		{
			SupportUndo = true;
		}

		public PropertiesChangedCommand(IContext document, Object[] args) : base(document, args)
		{
			SupportUndo = true;
		}
		/// <summary>
		/// Uses reflection to read the document's current value for each key in properties and
		/// returns those values as strings keyed by property name; the values stored in properties
		/// are not read. Each key must name a public property of the document's type, or
		/// GetProperty returns null and the next step throws. A property of any type not handled
		/// below, or a null value of a non-enum property, is left out.
		/// </summary>
		private HybridDictionary GetPropertiesFromDoc(ChartDocument doc, HybridDictionary properties)
		{
			HybridDictionary properies = new HybridDictionary();
            Object result;
            System.Collections.IDictionaryEnumerator iterator = properties.GetEnumerator();
            while (iterator.MoveNext())
            {
                PropertyInfo p = doc.GetType().GetProperty(iterator.Key.ToString());
                result = p.GetValue(doc, null);
                // Example: a bool property holding true is stored as "True", and a double holding
                // 2.5 is stored as "2.5".
                if (result is string || result is int || result is Double || result is bool)
                {
                    properies.Add(p.Name, result.ToString());
                }
                else if (result is Font)
                {
                    properies.Add(p.Name, CommonFunctions.AssignFont("Font", result as Font));
                }
                else if (result is Color)
                {
                    properies.Add(p.Name, CommonFunctions.AssignColor("Color", (Color)result));
                }
                else if (p.PropertyType.IsEnum)
                {
                    // The cast unboxes to int, so the enum's underlying type must be int. Example:
                    // an enum member whose value is 2 is stored as "2".
                    properies.Add(p.Name, ((int)result).ToString());
                }
            }
			return properies;
		}

		HybridDictionary oPrevProperties;
        HybridDictionary oNewProperties;

        public void Execute(HybridDictionary changedProperties)
		{
			oNewProperties = changedProperties;
			Execute();
		}

		public override void ExecutionBody()
		{
			// The snapshot must be taken before SetProperties; otherwise it would already hold the
			// new values and Undo would reapply them.
			oPrevProperties = GetPropertiesFromDoc((_document as ChartDocument), oNewProperties);
			(_document as ChartDocument).SetProperties(oNewProperties);
		}

		public override void Undo()
		{
			// The clone starts with no stored dictionaries. Execute(oPrevProperties) supplies the
			// earlier values, and the clone takes its own snapshot before applying them.
			PropertiesChangedCommand cmd = this.Clone() as PropertiesChangedCommand;
			cmd.SupportUndo = false;
			cmd.Execute(oPrevProperties);
        }

		public override void Redo()
		{
			// Reapplies the same dictionary that the original Execute received.
			PropertiesChangedCommand cmd = this.Clone() as PropertiesChangedCommand;
			cmd.SupportUndo = false;
			cmd.Execute(oNewProperties);
        }

        public HybridDictionary NewProperties
        {
            get { return oNewProperties; }
        }

        public override Object Clone()
		{
			return new PropertiesChangedCommand(_document);
		}
	}

	#endregion
}
