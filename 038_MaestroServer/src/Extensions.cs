/*
 * Writes HTML-style opening and closing tags to a TextWriter, emitting only attributes whose
 * values are set.
 */
using System.Linq;
using System.Web;
using System.IO;
using System.Web.UI;

namespace Maestro.Server
{
	/// <summary>
	/// Holds misc extensions
	/// </summary>
	public static class extensions
	{
		public static void WriteOpenTag(this TextWriter w, string str, Pair[] attributes = null)
		{
			if (attributes == null) { w.Write("<" + str + ">"); return; }
			w.Write("<" + str);
			{
				foreach(var p in attributes)
				{
					Pair pair = p as Pair;
					// An attribute with a null or empty value is left out entirely, name included.
					if (pair.Second != null && (string)pair.Second != "")
					{
						w.Write(" ");
						w.Write(pair.First);
						w.Write("=\"");
						w.Write(pair.Second);
						w.Write("\"");
					}
				}
			}
			w.Write(">");


		}
		public static void WriteCloseTag(this TextWriter w, string str)
		{
			// A space follows every close tag.
			w.Write("</" + str + "> ");
		}
	}
}
