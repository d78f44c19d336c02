/*
 * Maps each RangeFormatModification value to a string held in an instance field, and each field's
 * text equals the value's name. ConvertToString compares the value against each known modification
 * in turn. It reads the matching field from the shared object GetInstance creates on first use, so
 * the fields of that object, not of the receiver, decide the result. A value outside the twelve
 * checked gives null.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using LanveRel.GridServices.Appearance;
namespace LanveRel.GridServices
{
	public class RangeFormatModificationCache
	{
		/// <summary>
		/// This object is separate from the one GetInstance creates, so editing its fields does not
		/// change what ConvertToString returns.
		/// </summary>
		public static RangeFormatModificationCache Instance = new RangeFormatModificationCache();

		public readonly String None;
		/// <summary>
		/// These fields are public and writable, unlike None, so changing one on the GetInstance
		/// object changes the string later returned for that value.
		/// </summary>
		public String FontName;
		public String FontSize;
		public String FontStyle;
		public String ForeColor;
		public String BackColor;
		public String Alignment;
		public String Borders;
		public String Mask;
		public String Grouping;
		public String BorderColor;
		public String Any;

		private static Hashtable table = new Hashtable(12);

		public RangeFormatModificationCache()
		{
			None = "None";
			FontName = "FontName";
			FontSize = "FontSize";
			FontStyle = "FontStyle";
			ForeColor = "ForeColor";
			BackColor = "BackColor";
			Alignment = "Alignment";
			Borders = "Borders";
			Mask = "Mask";
			Grouping = "Grouping";
			BorderColor = "BorderColor";
			Any = "Any";
		}

		private static RangeFormatModificationCache instance = null;

		public static RangeFormatModificationCache GetInstance()
		{
			// Created on the first call; every later call returns the same object, so edits to its
			// fields persist.
			if (instance == null)
			{
				instance = new RangeFormatModificationCache();
			}
			return instance;
		}

		public string ConvertToString(RangeFormatModification modification)
		{
			if (modification == RangeFormatModification.None)
				return GetInstance().None;
			if (modification == RangeFormatModification.FontName)
				return GetInstance().FontName;
			if (modification == RangeFormatModification.FontSize)
				return GetInstance().FontSize;
			if (modification == RangeFormatModification.FontStyle)
				return GetInstance().FontStyle;
			if (modification == RangeFormatModification.ForeColor)
				return GetInstance().ForeColor;
			if (modification == RangeFormatModification.BackColor)
				return GetInstance().BackColor;
			if (modification == RangeFormatModification.Alignment)
				return GetInstance().Alignment;
			if (modification == RangeFormatModification.Borders)
				return GetInstance().Borders;
			if (modification == RangeFormatModification.Mask)
				return GetInstance().Mask;
			if (modification == RangeFormatModification.Grouping)
				return GetInstance().Grouping;
			if (modification == RangeFormatModification.BorderColor)
				return GetInstance().BorderColor;
			if (modification == RangeFormatModification.Any)
				return GetInstance().Any;
			// For example, Mask returns "Mask", and a value matching none of the checks above
			// returns null.
			return null;
		}

	}

}
