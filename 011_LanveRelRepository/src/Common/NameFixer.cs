using System;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// Use this class to parse invalid filename characters, before inserting the filename
	/// in the repository.
	/// </summary>
	public class NameFixer {
		#region Constructor for private static class use.
		/// <summary>
		/// <i>Constructor</i> for <see cref="NameFixer"/>
		/// </summary>
		public NameFixer() {}
		#endregion

		#region Public static methods
		/// <summary>
		/// Replaces characters, which are invalid in file names, by escape sequences.
		/// </summary>
		/// <param name="name">The name to escape.</param>
		/// <returns>The escaped name.</returns>
		public static string Fix(string name) {
			string n = name;
			n=n.Replace(">","@GT@");
			n=n.Replace("<","@LT@");
			n=n.Replace("?","@QM@");
			n=n.Replace("/","@DV@");
			// "\n" is replaced twice; the second pass finds nothing left to replace.
			n=n.Replace("\n","@NL@");
			// Backslash becomes "@BS@", so a caption cannot create subdirectories.
			n=n.Replace("\\","@BS@");
			n=n.Replace("*","@AS@");
			n=n.Replace("|","@LL@");
			n=n.Replace("\"","@QQ@");
			n=n.Replace(":","@LO@");
			n=n.Replace("\n","@NL@");
			return n;
		}
		/// <summary>
		/// Replaces the escape sequences created by <see cref="Fix"/> by the original characters.
		/// </summary>
		/// <param name="name">The escaped name.</param>
		/// <returns>The unescaped name.</returns>
		public static string Unfix(string name) {
			string n = name;
			// Escaping does not mark a literal "@GT@" that was already in the name, so Unfix turns
			// it into ">".
			n=n.Replace("@GT@",">");
			n=n.Replace("@LT@","<");
			n=n.Replace("@QM@","?");
			n=n.Replace("@DV@","/");
			n=n.Replace("@BS@","\\");
			n=n.Replace("@AS@","*");
			n=n.Replace("@LL@","|");
			n=n.Replace("@NL@","\n");
			n=n.Replace("@QQ@","\"");
			n=n.Replace("@LO@",":");
			n=n.Replace("@NL@","\n");
			return n;
		}
		#endregion
	}
}
