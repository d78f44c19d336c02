/*
 * Tests the compound storage file and the state-machine parser. The storage test writes a file
 * into a sub-folder, disposes the storage, reopens the same path with Activate(true) instead of
 * Activate(false), and reads the text back; the temp file is deleted whether the test passes or
 * fails. The parser tests build a small grammar of states, Sum then Plus then a digit, and feed it
 * tokens from a Tokenizer set up like the lexing tests.
 */
using System;
using System.IO;
using Prism.Runtime.Common.Lexing;
using Prism.Runtime.Common.Parsing;
using Prism.Runtime.Common.Serialization.Compound;
using Xunit;

namespace Prism.Runtime.Common.Tests
{
    public class CompoundStorageTests
    {
        [Fact]
        public void CFile_WrittenInSubFolder_ReadsBackAfterReopen()
        {
            // A GUID in the name keeps each run's file apart from others in the temp folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csi");
            try
            {
                using (CompoundStorage storage = new CompoundStorage(path))
                {
                    storage.Activate(false);
                    // A new storage has no Docs folder or report file yet, so both are fetched
                    // with true; on reopen they are fetched with false.
                    CFile file = storage.GetFolder("Docs", true).GetFile("report", true);
                    using (StreamWriter w = new StreamWriter(file.OpenWrite()))
                        w.Write("quarterly figures");
                    // Close comes after the writer's using block and before the storage's, the
                    // same order the read side keeps.
                    file.Close();
                }

                // IsCompound is checked on the path alone, between the two storage sessions.
                Assert.True(CompoundStorage.IsCompound(path));
                using (CompoundStorage storage = new CompoundStorage(path))
                {
                    storage.Activate(true);
                    CFolder docs = storage.GetFolder("Docs", false);
                    Assert.NotNull(storage.Resources);
                    Assert.True(docs.CFiles.Contains("report"));
                    CFile file = docs.GetFile("report", false);
                    using (StreamReader r = new StreamReader(file.OpenRead()))
                        Assert.Equal("quarterly figures", r.ReadToEnd());
                    file.Close();
                }
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(path);
            }
        }
    }

    public class SemanticParserTests
    {
        /// <summary>
        /// Wraps Parse in a public Run so the tests can run the parser on a token collection.
        /// </summary>
        private class TestTree : ParseTree
        {
            public TestTree(SemanticParser parser) : base(parser) { }
            public bool Run(TokenCollection tokens) { return Parse(tokens); }
        }

        /// <summary>
        /// Chains start to Sum to Plus to Number, each step taken on a token key; Number is the
        /// only state in SuccessfulStates.
        /// </summary>
        private static TestTree Grammar()
        {
            SemanticParserState start = new SemanticParserState("start");
            SemanticParserState sum = new SemanticParserState("Sum", true);
            SemanticParserState plus = new SemanticParserState("Plus", true);
            SemanticParserState number = new SemanticParserState("Number", true);
            start.StateChangers.Add(new SemanticParserStateChanger("Sum", sum));
            sum.StateChangers.Add(new SemanticParserStateChanger("Plus", plus));
            plus.StateChangers.Add(new SemanticParserStateChanger(Tokenizer.DEFAULT_DIGIT_KEY, number));
            SemanticParser parser = new SemanticParser("Expression", start);
            parser.SuccessfulStates.Add(number);
            return new TestTree(parser);
        }

        /// <summary>
        /// Uses the same definitions as the lexing tests: the word sum, a + operator and a space
        /// marked as whitespace.
        /// </summary>
        private static TokenCollection Tokens(string text)
        {
            Tokenizer t = new Tokenizer();
            t.WordTokenDefinitions.Add(new TokenDef("Sum", "sum", false));
            t.NonWordTokenDefinitions.Add(new TokenDef("Plus", "+", false));
            t.NonWordTokenDefinitions.Add(new TokenDef("Space", " ", true));
            t.Insert(0, text);
            return t.Tokens;
        }

        [Fact]
        public void Parse_FollowsStateChangersIntoNodes()
        {
            TestTree tree = Grammar();
            Assert.True(tree.Run(Tokens("sum + 7")));
            // The spaces add no nodes: sum, + and 7 give three, and the last is named after its
            // state, Number, with text 7.
            Assert.Equal(3, tree.Nodes.Count);
            Assert.Equal("Sum", tree.Nodes[0].Name);
            Assert.Equal("Number", tree.Nodes[2].Name);
            Assert.Equal("7", tree.Nodes[2].Text);
            Assert.Equal(ParseTreeNodeTypes.ValidNode, tree.Nodes[2].NodeType);
        }

        [Fact]
        public void Parse_UnexpectedTokenFailsWithErrorNode()
        {
            TestTree tree = Grammar();
            // Sum has no changer for a digit, so parsing fails, the last node is an error node and
            // a parse message is recorded.
            Assert.False(tree.Run(Tokens("sum 7")));
            Assert.Equal(ParseTreeNodeTypes.ErrorNode, tree.Nodes[tree.Nodes.Count - 1].NodeType);
            Assert.NotEqual(0, tree.ParseMessages.Count);
        }
    }
}
