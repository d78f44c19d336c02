using System;

namespace Prism.Runtime.Common
{
	public delegate void CancelableEventHandler(object sender, CancelableEventArgs e);

	public delegate void StringArrayEventHandler(object sender, StringArrayEventArgs e);

	public delegate void CancelableStringArrayEventHandler(object sender, CancelableStringArrayEventArgs e);

	/// <summary>Event data carrying an array of strings (file names, old/new text pairs).</summary>
	public class StringArrayEventArgs : EventArgs
	{
		public StringArrayEventArgs(string[] array)
		{
			Array = array;
		}

		public string[] Array { get; private set; }
	}

	/// <summary>Event data carrying an array of strings whose handlers may cancel the action.</summary>
	public class CancelableStringArrayEventArgs : CancelableEventArgs
	{
		public CancelableStringArrayEventArgs(string[] array)
		{
			Array = array;
		}

		public CancelableStringArrayEventArgs(string[] array, bool cancel)
			: base(cancel)
		{
			Array = array;
		}

		public string[] Array { get; private set; }
	}
}
