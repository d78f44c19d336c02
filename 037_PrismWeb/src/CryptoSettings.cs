/*
 * Writes script that defines prism if it is absent, then sets prism.crypto.slt to an MD5 hash of a
 * new GUID on every write.
 */
using System;
using System.IO;

namespace Prism.Web
{
	public class CryptoSettings : Source
	{
		const string Def = @"if (typeof prism === 'undefined') { prism = {}; };";
		const string Template = @"prism.crypto = {{ slt: ""{0}"" }};";
		
		public override void WriteTo(TextWriter writer)
		{
			writer.Write(Def);
			writer.Write(string.Format(Template, MD5.Hash(Guid.NewGuid().ToString())));
		}
	}
}
