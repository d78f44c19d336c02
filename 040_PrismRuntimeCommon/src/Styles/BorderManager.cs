/*
 * Declares an instantiable class with no fields or methods beyond a public parameterless
 * constructor.
 */
using System.Reflection;

using Prism.Runtime.Base;
using Prism.Runtime.Common.Styles;
using System.Drawing;
using Pen = System.Drawing.Pen;

namespace Prism.Runtime.Common.Styles
{
	[Obfuscation(Exclude=true,ApplyToMembers=true)]
	public class BorderManager
	{
		public BorderManager()
		{ }
	}
}
