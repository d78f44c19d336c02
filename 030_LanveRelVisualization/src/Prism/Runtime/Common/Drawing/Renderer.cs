using System.Drawing;
using Prodige.Drawing;

namespace Prism.Runtime.Common.Drawing {
    /// <summary>
    /// Summary description for Renderer.
    /// </summary>
    internal class Renderer {

        /// <summary>
        /// Holds no state, and the constructor does no work.
        /// </summary>
        public Renderer() {
        }
    }
}
