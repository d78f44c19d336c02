namespace Prism.Applications.Desktop.Common.Execution
{
    /// <summary>
    /// Entry point of the Prism desktop program; AppRoot.RunPrism runs the launch phases
    /// (splash, arguments, licence, single instance, run loop).
    /// </summary>
    static class Program
    {
        [System.STAThread]
        static void Main(string[] args)
        {
            AppRoot.RunPrism(args);
        }
    }
}
