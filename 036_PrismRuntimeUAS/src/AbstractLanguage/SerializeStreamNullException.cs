/*
 * Exception carrying an optional cause message, with nothing beyond its two constructors.
 */
using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
	public class SerializeStreamNullException : ApplicationException
	{
        /// <summary>
        /// Construct
        /// </summary>
        public SerializeStreamNullException() {}
		public SerializeStreamNullException(string cause) : base(cause) {}
	}
}
