namespace LanveRel.UALFormulaEditor.Properties
{
    /// <summary>
    /// Strongly-typed access to the formula editor's images (Properties/Resources.resx).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("LanveRel.UALFormulaEditor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap OkShadow_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("OkShadow_16"); }
        }

        internal static global::System.Drawing.Bitmap x_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("x_16"); }
        }

        internal static global::System.Drawing.Bitmap add
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("add"); }
        }
    }
}
