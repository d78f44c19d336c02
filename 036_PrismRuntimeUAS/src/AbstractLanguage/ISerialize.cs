/*
 * Two forms of serialization: writing into a supplied StreamWriter, or returning the result as a
 * String.
 */
using System;
using System.IO;

namespace Prism.Runtime.UAS.AbstractLanguage
{
	#region ISerialize
	public interface ISerialize
	{
		void Serialize(System.IO.StreamWriter writer);
        String Serialize();
	}
	#endregion ISerialize
}
