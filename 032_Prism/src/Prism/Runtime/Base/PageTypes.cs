/*
 * Page kind flags; Sheet | Question combines to 3.
 */
using System;

namespace Prism.Runtime.Base
{
	[Flags]
	public enum PageTypes
	{
		None = 0,
		Sheet = 1,
		Question = 2
	}
}
