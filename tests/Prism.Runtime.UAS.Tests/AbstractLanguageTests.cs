/*
 * Tests the abstract-language element model. It covers rendering an element's expression from its
 * parameters and tags, and serializing it and reading it back. It also covers loading an element
 * and its types hierarchy from a folder, caching elements by name, and the rules for adding
 * parameters. The helper Sum builds one fully populated element, and three of the four tests start
 * from it.
 */
using System;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using Xunit;

namespace Prism.Runtime.UAS.Tests
{
    public class AbstractLanguageTests
    {
        private static Element Sum()
        {
            Element e = new Element();
            e.Name = "Sum";
            e.Type = "Numeric";
            e.Expression = "SUM(@Set, @Measure) /* @Tag1 */";
            e.Ordinal = 2;
            e.Parameters.Add(new Parameter("Set", "Set", "False", "{@Value}"));
            e.Parameters.Add(new Parameter("Measure", "Member", "True", "@Value"));
            e.NumberOfParameters = 2;
            e.Tags.Add(new Tag("Tag1", "total"));
            e.NumberOfTags = 1;
            return e;
        }

        [Fact]
        public void ElementIsWrittenAndReadBack()
        {
            Element e = Sum();
            // A required parameter without value renders its name, an optional one nothing.
            Assert.Equal("SUM({Set}, ) /* total */", e.StringValue());
            // Giving Set a value makes its structure wrap that value's expression, so the text
            // becomes "{[Time].[2004]}". Measure still has no value and stays empty.
            e.Parameters["Set"].Value = new Element { Name = "Lit", Type = "Set", Expression = "[Time].[2004]" };
            Assert.Equal("SUM({[Time].[2004]}, ) /* total */", e.StringValue());

            // Nested values are read by the reader the factory picks from their ActualType.
            ElementReader reader = new ElementReader(e.Serialize()) { ReaderFactory = new ReaderFactory() };
            IElement back = reader.creatElement();
            Assert.Equal("Sum", back.Name);
            Assert.Equal("Numeric", back.Type);
            Assert.Equal(e.UniqueName, back.UniqueName);
            Assert.Equal(2, back.Ordinal);
            // The lookup uses "measure" against a parameter named "Measure", so parameter names
            // are matched ignoring case.
            Assert.True(back.Parameters["measure"].Optional);
            Assert.Equal("[Time].[2004]", back.Parameters["Set"].Value.Expression);
            Assert.Equal("total", back.Tags[0].Value);
            // Equal rendered text shows that the read-back element keeps every part that rendering
            // uses.
            Assert.Equal(e.StringValue(), back.StringValue());
        }

        [Fact]
        public void FactoryCreatesElementFromFolderAndChecksTypes()
        {
            // The unique folder ends with a separator because the factory's file names are built
            // by plain concatenation, as in dir + "Sum.xml".
            string dir = Path.Combine(Path.GetTempPath(), "ual_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                // The expression in the XML escapes "<>" as entities, and the rendered text below
                // shows them unescaped.
                File.WriteAllText(dir + "Sum.xml", "<Element Name=\"Sum\" Type=\"Numeric\" NumberOfParameters=\"1\" NumberOfTags=\"0\">"
                    + "<UniqueName>u1</UniqueName><Expression>SUM(@Set) &lt;&gt; 0</Expression><Ordinal>0</Ordinal><Parameters>"
                    + "<Parameter Name=\"Set\" Type=\"Set\" Optional=\"False\" Structure=\"{@Value}\"></Parameter></Parameters><Tags /></Element>");
                // The hierarchy file is named after the element file with "TypesHierarchy.xml"
                // appended. Nesting defines subtypes: Tuple under Set under Object, and Numeric
                // under Object.
                File.WriteAllText(dir + "Sum.xmlTypesHierarchy.xml", "<Types><Object><Set><Tuple/></Set><Numeric/></Object></Types>");

                IElement e = new ElementFactory(dir).CreateElement("Sum");
                Assert.Equal("SUM({Set}) <> 0", e.StringValue());
                // CheckTypes(a, b) is true when a equals b or lies below b. Numeric is not below
                // Set, so that check is false. "Member" is absent from the hierarchy, so that
                // check throws instead of returning false.
                Assert.True(e.TypesExplorer.CheckTypes("Tuple", "Object"));
                Assert.True(e.TypesExplorer.CheckTypes("Numeric", "Numeric"));
                Assert.False(e.TypesExplorer.CheckTypes("Numeric", "Set"));
                Assert.Throws<TypesExplorerException>(() => e.TypesExplorer.CheckTypes("Set", "Member"));
                Assert.Throws<ArgumentNullException>(() => new ElementFactory(null));
            }
            finally
            {
                // The folder is deleted recursively even when an assertion above failed.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CacheReturnsClonesAndReplacesByName()
        {
            ElementsFileCaching cache = new ElementsFileCaching();
            Element first = Sum();
            cache.Store(first);
            // The indexer hands out a copy rather than the stored instance, so changing it cannot
            // alter the cache.
            IElement copy = cache["Sum"];
            Assert.NotSame(first, copy);
            Assert.Equal(first.StringValue(), copy.StringValue());

            Element second = Sum();
            second.Expression = "AVG(@Set)";
            // Storing a second element under the same name replaces the first.
            cache.Store(second);
            Assert.Equal("AVG({Set})", cache["Sum"].StringValue());
            cache.Remove("Sum");
            // After Remove the indexer returns null instead of throwing.
            Assert.Null(cache["Sum"]);
        }

        [Fact]
        public void ParameterRulesAndCircularReference()
        {
            Element e = Sum();
            // "SET" clashes with "Set" because names are compared ignoring case. An empty name is
            // rejected at construction.
            Assert.Throws<ArgumentException>(() => e.Parameters.Add(new Parameter("SET", "Set")));
            Assert.Throws<ArgumentException>(() => new Parameter("", "Set"));
            // A writer with no target stream throws its own exception type when asked to serialize
            // to a stream.
            Assert.Throws<SerializeStreamNullException>(() => new ElementWriter(e).SerializeToStream());

            Element a = new Element { Name = "A", Type = "Set" };
            Element b = new Element { Name = "B", Type = "Set" };
            a.Parameters.Add(new Parameter("p", "Set") { Value = b });
            Parameter back = new Parameter("q", "Set");
            back.Value = a;
            // a already holds b through p. Adding q, whose value is a, to b would close the loop b
            // → a → b, so Add throws.
            Assert.Throws<CircularReferenceException>(() => b.Parameters.Add(back));
        }
    }
}
