using System.Collections;
using System.Drawing;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.DateTime;
using Prism.Runtime.Common.Lexing;
using Xunit;

namespace Prism.Runtime.Common.Tests
{
    public class KeyedCollectionTests
    {
        // Exposes the index setter the way the program's keyed collections do.
        private class TokenDefList : Prism.Runtime.Common.Collections.DictionaryBase
        {
            public TokenDefList()
            {
                list = new ArrayList();
                hashtable = new Hashtable();
            }

            public void Add(TokenDef def) { BAdd(def); }
            public bool Contains(string key) { return BContainsKey(key); }
            public int IndexOf(string key) { return BIndexOfKey(key); }
            public TokenDef this[int index]
            {
                get { return (TokenDef)BGetElementAt(index); }
                set { BSetElementAt(index, value); }
            }
        }

        [Fact]
        public void SetElementAt_NewKeyReplacesTheOldEntry()
        {
            TokenDefList defs = new TokenDefList();
            defs.Add(new TokenDef("Plus", "+", false));
            defs.Add(new TokenDef("Minus", "-", false));

            defs[0] = new TokenDef("Times", "*", false);

            Assert.Equal(0, defs.IndexOf("*"));
            Assert.False(defs.Contains("+"));
            Assert.Equal(1, defs.IndexOf("-"));
        }

        [Fact]
        public void ColorReplace_ChangesTheNamedSlot()
        {
            ColorCollection colors = new ColorCollection();
            colors.Add("first", Color.Red);
            colors.Add("second", Color.Red);

            colors.Replace("second", Color.Blue);

            Assert.Equal(Color.Red, colors["first"]);
            Assert.Equal(Color.Blue, colors["second"]);
        }
    }

    public class DateFormatInfoTests
    {
        [Fact]
        public void Clone_KeepsTheCaption()
        {
            DateFormatInfo info = new DateFormatInfo(DateInterval.Year | DateInterval.Month,
                new string[] { "yyyy", "MM" }, new System.DateTime(2024, 5, 17));

            Assert.Equal("2024 05 ", ((DateFormatInfo)info.Clone()).FormatCaption);
        }
    }
}
