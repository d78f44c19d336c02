/*
 * Exercises bundle sources built from XML. A conditional group writes the first branch that
 * matches and minifies its file, the minifier drops comments and extra whitespace but keeps
 * strings and URLs, and unknown type names fail with specific exceptions while plain markup passes
 * through. The Write helper gives each source the same writer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Prism.Web.Tests
{
    /// <summary>
    /// Bundles as manifests declare them: sources built from XML elements, written (and minified) to the output.
    /// </summary>
    public class SourceTests
    {
        /// <summary>
        /// Sources are written in the order given, so the result is their outputs joined with
        /// nothing between them.
        /// </summary>
        static string Write(params Source[] sources)
        {
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
                foreach (var source in sources)
                    source.WriteTo(writer);
            return builder.ToString();
        }

        [Fact]
        public void ConditionalBundleWritesTheFirstMatchingSourceMinified()
        {
            File.WriteAllText("bundle-a.js", "/* header */\nvar  a = 1; // note\n\n   b();\n");
            // In the first group the Debug='true' branch is skipped and Culture='any' matches. No
            // missing.js is ever read, since reading a missing file throws FileNotFoundException,
            // as the last test shows.
            var bundle = (SourceGroupSource)Source.Create(XElement.Parse(
                "<SourceGroupSource>" +
                "<ConditionalSource><DebugCondition Debug='true'><FileSource Path='%prismweb%/missing.js' /></DebugCondition>" +
                "<CultureCondition Culture='any'><FileSource Path='%prismweb%/bundle-a.js' Minify='All' /></CultureCondition></ConditionalSource>" +
                "<ConditionalSource><CultureCondition Culture='xx-YY'><FileSource Path='%prismweb%/missing.js' /></CultureCondition>" +
                "<DebugCondition Debug='false' /><CultureCondition><FileSource Path='%prismweb%/missing.js' /></CultureCondition></ConditionalSource>" +
                "</SourceGroupSource>"));

            // release build: the debug branch is skipped; in the second group the first match has no source, so nothing is written
            Assert.Equal("var a = 1;\nb();\n", Write(bundle.Sources.ToArray()));
        }

        [Fact]
        public void MinifierKeepsStringsUrlsAndLineBreaks()
        {
            // The doubled spaces in the selector shrink to one, the tab and the block comment go,
            // and the // inside url(...) is kept rather than taken as a line comment.
            var css = "a  {\n\tbackground: url(http://host/i.png); /* drop */\n}\n";
            var js = "s = \"x  /* kept */ y\"; // drop\nt = 'it''s';\n";
            var minifier = new Minifier();
            using (var output = new StreamReader(minifier.StreamedMinify(new MemoryStream(Encoding.UTF8.GetBytes(css + js)))))
                Assert.Equal("a {\nbackground: url(http://host/i.png);\n}\ns = \"x  /* kept */ y\";\nt = 'it''s';\n", output.ReadToEnd());
        }

        [Fact]
        public void UnknownSourcesAndConditionsFail()
        {
            // An unrecognised condition element is wrapped: the outer
            // SourceCreationFailedException carries InvalidSourceTypeException as its inner
            // exception.
            var e = Assert.Throws<SourceCreationFailedException>(() => Source.Create(XElement.Parse("<ConditionalSource><NoSuchCondition /></ConditionalSource>")));
            Assert.IsType<InvalidSourceTypeException>(e.InnerException);
            Assert.Throws<SourceNotFoundException>(() => Source.Create(XElement.Parse("<x Assembly='Prism.Web' Type='Prism.Web.NoSuchSource' />")));
            Assert.Throws<FileNotFoundException>(() => Write(new FileSource("missing-bundle.js")));
            // an element named after no source type is written back as markup
            Assert.Equal("<div class=\"c\">hi</div>", Write(Source.Create(XElement.Parse("<div class='c'>hi</div>"))));
        }
    }
}
