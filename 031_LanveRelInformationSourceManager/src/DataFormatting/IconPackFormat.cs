/*
 * Conditional format that gives each condition an icon from a pack registered in IconPacks.
 * Assigning IconPackName resizes Conditions to match the pack's icon count and writes each icon
 * into that condition's ExplicitFormat; an unknown name only strips the existing icons. The name
 * is stored as an XML attribute alongside the base format's data.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.DataFormatting.resources;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class IconPackFormat : ConditionalFormat
	{
		private string _iconPackName;

		public override string DefaultName
		{
			get
			{
				return FormatResources.IconPackFormatName;
			}
		}

		public string IconPackName
		{
			get
			{
				return _iconPackName;
			}
			set
			{
				// Null becomes empty, so the later dictionary lookup in IconPacks never receives a
				// null key.
				if (value == null)
				{
					value = string.Empty;
				}

				if (UpdateOnChangeAndRaise(ref _iconPackName, value))
				{
					OnIconPackNameChanged();
				}
			}
		}

		private void ResetNestedFormats()
		{
			foreach (var ef in Conditions
				.Select(c => c.Format)
				.OfType<ExplicitFormat>())
			{
				ef.Properties.RemoveProperty(StyleProperties.ImageUriProperty);
			}
		}

		/// <summary>
		/// Example: with five conditions and a three-icon pack, indexes 4 and then 3 are removed.
		/// With one condition, two are appended, each cloning the previous condition's expression
		/// and sharing its context members.
		/// </summary>
		private void UpdateNestedFormats(IconPack pack)
		{
			if (pack == null)
			{
				ResetNestedFormats();
				return;
			}

			//  adapt the counts
			if (Conditions.Count > pack.Icons.Length)
			{
				var i = Conditions.Count - 1;
				while (i >= pack.Icons.Length)
				{
					Conditions.RemoveAt(i--);
				}
			}
			else if (Conditions.Count < pack.Icons.Length)
			{
				for (var j = Conditions.Count; j < pack.Icons.Length; j++)
				{
					var c = new Condition();
					if (j > 0 && Conditions[j - 1].Expression != null)
					{
						c.Expression =
							(LanveRel.InformationSourceManager.Expressions.UalExpression)
								Conditions[j - 1].Expression.Clone();
						c.Expression.Context.Members = Conditions[j - 1].Expression.Context.Members;
					}
					Conditions.Add(c);
				}
			}

			//  apply icons
			ExplicitFormat ef;
			for (var i = 0; i < pack.Icons.Length; i++)
			{
				// A format that is not an ExplicitFormat is replaced, dropping its settings, so
				// that the icon has somewhere to go.
				ef = Conditions[i].Format as ExplicitFormat;
				if (ef == null)
				{
					Conditions[i].Format = ef = new ExplicitFormat();
				}
				ef.Properties.SetValue(StyleProperties.ImageUriProperty, pack.Icons[i]);
			}
		}

		protected virtual void OnIconPackNameChanged()
		{
			IconPack pack = null;
			IconPacks.TryGetPack(_iconPackName, out pack);
			UpdateNestedFormats(pack);
		}

		#region Serialization

		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);
			// Assigns the field directly, so loading does not rebuild the conditions that
			// base.LoadXml has just read.
			_iconPackName = root.GetAttString("IconPackName");
		}

		public override XElement GetXml()
		{
			var res = base.GetXml();
			res.SetAtt("IconPackName", IconPackName);
			return res;
		}

		#endregion Serialization
	}
}
