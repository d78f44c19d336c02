/*
 * Measures a directory tree's size recursively, and deletes files or whole directory trees with up
 * to five attempts. GetSize counts any I/O failure as zero bytes, so its result covers only what
 * could be read. Both delete helpers return without saying whether the delete happened.
 */
using System;
using System.IO;

namespace Prism.Runtime.Base.Tools
{
    /// <summary>
    /// A set of helper routines for directories.
    /// </summary>
    public static class DirectoryTools
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long GetSize(this DirectoryInfo d)
        {
            // A null or missing directory counts as 0 bytes rather than throwing.
            if (d == null || !d.Exists)
                return 0;

            long size = 0;
            // If listing the files fails, the subdirectories below are still counted, because each
            // listing has its own try.
            try
            {
                FileInfo[] files = d.GetFiles();
                foreach (FileInfo fi in files)
                {
                    // Files flagged System are left out of the total. A file whose length can't be
                    // read is skipped on its own without stopping the loop.
                    if ((fi.Attributes & FileAttributes.System) == 0)
                    {
                        try
                        {
                            size += fi.Length;
                        }
                        catch { }
                    }
                }
            }
            catch { }

            try
            {
                DirectoryInfo[] directories = d.GetDirectories();
                foreach (DirectoryInfo directory in directories)
                {
                    // System-flagged subdirectories and everything under them are skipped. Each
                    // other subdirectory is summed by calling this same method recursively.
                    if ((directory.Attributes & FileAttributes.System) == 0)
                    {
                        try
                        {
                            size += directory.GetSize();
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return size;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DeleteFile(String filePath)
        {
            if (File.Exists(filePath))
            {
                // At most five immediate retries with no pause between them. After the fifth
                // failure the method returns silently and the file may still exist.
                for (int indTryout = 0; indTryout < 5; indTryout++)
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    break;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DeleteDirectory(String dirPath)
        {
            // A missing directory is a no-op; passing true to Directory.Delete removes its
            // contents recursively, with the same five-try, silent-failure pattern as DeleteFile.
            if (Directory.Exists(dirPath))
            {
                for (int indTryout = 0; indTryout < 5; indTryout++)
                {
                    try
                    {
                        Directory.Delete(dirPath, true);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    break;
                }
            }
        }
    }
}
