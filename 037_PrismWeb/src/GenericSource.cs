/*
 * Source whose content comes from a caller-supplied delegate. Each OpenRead or WriteTo invokes the
 * delegate with this source and uses the returned stream, so a null return makes those calls
 * throw.
 */
using System;
using System.IO;

namespace Prism.Web
{
	public class GenericSource : Source
	{
		Func<GenericSource, Stream> _streamHandler;
		Func<GenericSource, DateTime> _lastupdateHandler;

		public GenericSource(Func<GenericSource, Stream> streamHandler)
		{
			_streamHandler = streamHandler;
		}

		public GenericSource(Func<GenericSource, Stream> streamHandler, Func<GenericSource, DateTime> lastupdateHandler) : this(streamHandler)
		{
			_lastupdateHandler = lastupdateHandler;
		}

		protected override Stream OpenReadCore()
		{
			return _streamHandler(this);
		}
	}
}
