using System.IO;
using System.Text;

namespace Prism.Web
{
	/// <summary>
	/// Shrinks JavaScript and CSS sources without knowing which of the two it reads: drops block
	/// comments, line comments ("//" not after ':', so "http://" in a CSS url stays), leading and
	/// trailing blanks and empty lines, and folds runs of blanks into one. Line breaks are kept
	/// (JavaScript may rely on them) and quoted strings are copied unchanged.
	/// </summary>
	public class Minifier
	{
		/// <summary>
		/// Minifies the whole source into a new stream (UTF-8, positioned at the start); the source
		/// stream is closed.
		/// </summary>
		public Stream StreamedMinify(Stream source)
		{
			var builder = new StringBuilder();
			using (source)
			using (var writer = new StringWriter(builder))
				Minify(source, writer);
			return new MemoryStream(new UTF8Encoding(false).GetBytes(builder.ToString()));
		}

		public void Minify(Stream source, TextWriter writer)
		{
			string text;
			using (var reader = new StreamReader(source, Encoding.UTF8, true, 4096, true))
				text = reader.ReadToEnd();

			var line = new StringBuilder();
			char quote = '\0';
			bool inComment = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				char next = i + 1 < text.Length ? text[i + 1] : '\0';
				if (inComment)
				{
					if (c == '*' && next == '/')
					{
						inComment = false;
						i++;
						AppendBlank(line);
					}
					else if (c == '\n')
						EndLine(line, writer);
					continue;
				}
				if (quote != '\0')
				{
					// An unclosed ' or " string ends at the line break; a template string goes on.
					if (c == '\n' && quote != '`')
					{
						quote = '\0';
						EndLine(line, writer);
						continue;
					}
					line.Append(c);
					if (c == '\\' && next != '\0')
						line.Append(text[++i]);
					else if (c == quote)
						quote = '\0';
					continue;
				}
				if (c == '/' && next == '*')
				{
					inComment = true;
					i++;
				}
				else if (c == '/' && next == '/' && (line.Length == 0 || line[line.Length - 1] != ':'))
				{
					while (i + 1 < text.Length && text[i + 1] != '\n')
						i++;
				}
				else if (c == '\n')
					EndLine(line, writer);
				else if (c == ' ' || c == '\t' || c == '\r' || c == '\f' || c == '\v')
					AppendBlank(line);
				else
				{
					if (c == '"' || c == '\'' || c == '`')
						quote = c;
					line.Append(c);
				}
			}
			EndLine(line, writer);
		}

		static void AppendBlank(StringBuilder line)
		{
			if (line.Length > 0 && line[line.Length - 1] != ' ')
				line.Append(' ');
		}

		/// <summary>
		/// Writes the line trimmed, followed by a line break, unless nothing is left of it.
		/// </summary>
		static void EndLine(StringBuilder line, TextWriter writer)
		{
			var value = line.ToString().Trim();
			line.Clear();
			if (value.Length > 0)
				writer.Write(value + "\n");
		}
	}
}
