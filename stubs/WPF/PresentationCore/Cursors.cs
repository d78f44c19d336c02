// Stand-in for WPF's cursors and mouse (PresentationCore, System.Windows.Input): named cursors and
// the application-wide override cursor, kept as values; nothing is shown headless.
namespace System.Windows.Input
{
    public sealed class Cursor
    {
        readonly string _name;

        internal Cursor(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public static class Cursors
    {
        static readonly Cursor _arrow = new Cursor("Arrow");
        static readonly Cursor _wait = new Cursor("Wait");

        public static Cursor Arrow { get { return _arrow; } }
        public static Cursor Wait { get { return _wait; } }
    }

    public static class Mouse
    {
        public static Cursor OverrideCursor { get; set; }
    }
}
