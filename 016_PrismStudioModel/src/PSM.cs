/*
 * Opens Prism documents by file name after checking the path. The static constructor runs
 * ModelRoot.Init before the first Open, so the model application exists before any document is
 * opened.
 */
using System;
using System.IO;

namespace Prism.StudioModel
{
    public static class PSM
    {
        static PSM()
        {
            ModelRoot.Init();
        }

        public static PrismDocument Open(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                // An empty string also raises ArgumentNullException here, not ArgumentException.
                throw new ArgumentNullException("filename");
            }

            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(string.Format("The file, '{0}', was not found", filename));
            }

            return PrismDocument.Open(filename);
        }
    }
}
