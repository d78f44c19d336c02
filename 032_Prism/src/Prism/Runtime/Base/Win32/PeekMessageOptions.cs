/*
 * PeekMessage flags; PM_NOREMOVE is 0, the default, which leaves the message queued.
 */
using System;

namespace Prism.Runtime.Base.Win32
{
	[Flags]
	public enum PeekMessageOptions
	{
		PM_NOREMOVE = 0,
		PM_REMOVE = 1,
		PM_NOYIELD = 2
	}
}
