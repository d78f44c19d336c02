/*
 * PeekMessage options. PM_NOREMOVE is 0, so it only means PM_REMOVE is absent.
 */
using System;
namespace Prism.Runtime.Common.Win32
{
	[Flags]
	public enum PeekMessageOptions
	{
		PM_NOREMOVE = 0,
		PM_REMOVE = 1,
		PM_NOYIELD = 2
	}
}
