/*
 * Three serializable drag source kinds, named in lower case, members first (0).
 */
using System;
namespace Prism.Runtime.Common.DragAndDrop
{
	[Serializable]
	public enum DragSourceType
	{
		members,
		slicer,
		custom
	}
}
