/*
 * Static helpers that build small MDX object-model trees through MDXElementFactory and tidy names.
 * Members become one-member tuples and sets, two sets become a Union, and names are stripped of
 * brackets; the shared constants cover prefixes, a marker string and solve order values.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.AbstractLanguage.Tools;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel;
using Tuple = Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel.Tuple;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	internal sealed class TranslationHelper
	{
		#region CONSTRUCTOR
		public TranslationHelper() 
		{
		}
		#endregion // CONSTRUCTOR

		
		#region CONSTANTS
		private const string DIMENSION_HIERARCHY_SEPARATOR = "^^^";
		#endregion // CONSTANTS



		#region CONSTANTS
		internal const string CALCULATION_ABOVE_PREFIX = "CalcAbove";
		internal const string CALCULATION_BELOW_PREFIX = "CalcBelow";
		#endregion // CONSTANTS

		#region CONSTANTS
		internal const string CALCULATION_SEARCH_STRING = "%%%";
		#endregion // CONSTANTS


		#region CONSTANTS
		internal const int VERY_LARGE_SOLVEORDER = 99999999;
		internal const int VERY_SMALL_SOLVEORDER = -8191;
		#endregion // CONSTANTS



		#region METHODS
		public static Set CreateSetFromMember (string memberName)
		{
			// The factory's Member element must carry at least one tag; the first tag holds the
			// member name.
			IElement memberElement = MDXElementFactory.CreateElement("Member");
			memberElement.Tags[0].Value = memberName;
			// Builds a Set containing one Tuple containing the member, so a single name becomes a
			// set of one one-member tuple. The casts throw if the factory returns other types.
			Set set = (Set)MDXElementFactory.CreateElement("Set");
			Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
			tuple.Elements.Add(memberElement);
			set.Elements.Add(tuple);

			return set;
		}

		public static Set CreateSetFromMember (IElement memberElement)
		{
			Set set = (Set)MDXElementFactory.CreateElement("Set");
			Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
			tuple.Elements.Add(memberElement);
			set.Elements.Add(tuple);

			return set;
		}

		public static Tuple CreateTupleFromMember (IElement memberElement)
		{
			Tuple tuple = (Tuple)MDXElementFactory.CreateElement("Tuple");
			tuple.Elements.Add(memberElement);
			return tuple;
		}

		public static IElement CreateUnion (IElement set1, IElement set2)
		{
			IElement union = MDXElementFactory.CreateElement("Union");
			// The factory's Union element must expose parameters 0 to 2; the first two take the
			// sets as given.
			union.Parameters[0].Value = set1;
			union.Parameters[1].Value = set2;
			StaticStringElement all = (StaticStringElement)MDXElementFactory.CreateElement("StaticStringElement");
			// The third argument is the literal All; in MDX, Union with ALL keeps duplicate tuples
			// instead of removing them.
			all.Value = "All";
			union.Parameters[2].Value = all;
			return union;
		}

		public static IElement CreateMember (string memberName)
		{
			IElement memberElement = MDXElementFactory.CreateElement("Member");
			memberElement.Tags[0].Value = memberName;
			return memberElement;
		}

		public static IElement CreateLevel (string levelName)
		{
			IElement levelElement = MDXElementFactory.CreateElement("Level");
			levelElement.Tags[0].Value = levelName;
			return levelElement;
		}

		public static string StripRectangularBrackets (string str)
		{
			// Drops every bracket anywhere in the string, not only at the ends: "[Time].[2004]"
			// becomes "Time.2004". An empty string returns empty; null throws on str.Length.
			string res = "";

			for (int i = 0; i < str.Length; i++)
				if (str[i] != '[' && str[i] != ']')
					res += str[i];

			return res;
		}

		public static string GetDimensionUniqueNameToUse (IDimension dimension)
		{
			return dimension.Name;
		}
		#endregion // METHODS

	}
}
