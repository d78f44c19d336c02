using System;
using System.IO;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Serialization.Compound
{
  /// <summary>
  /// Thrown when a file isn't a valid compound storage.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
  public class InvalidCompoundStorageException : System.IO.IOException
  {
    public static InvalidCompoundStorageException Generate(string fullname)
    {
      return new InvalidCompoundStorageException(fullname + " isn't valid Compound Storage");
    }

    public static void Verify(string fullname, bool allowEmptyFileName, bool allowNonExistingFiles)
    {
      if ( ! allowEmptyFileName )
        PrismNullArgumentException.VerifyNotNullOrEmpty(fullname, "fullname");

      // Checked in order: empty name, then missing file; otherwise it always ends by throwing the
      // invalid storage exception.
      if (!allowNonExistingFiles && !File.Exists(fullname))
        throw new FileNotFoundException(fullname);

      throw Generate(fullname);
    }

    public InvalidCompoundStorageException() { }
    public InvalidCompoundStorageException(string msg)
      : base(msg)
    {
    }
  }

  /// <summary>
  /// exception est levée quand un dossier n'est pas trouvé ds le compound storage
  /// (typiquement dans la méthode GetFolder de CFolder).
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class CFolderNotFoundException : DirectoryNotFoundException
  {
    public static CFolderNotFoundException Generate(string parentFolder, string folder)
    {
      return new CFolderNotFoundException(folder + " Does not exist @" + parentFolder);
    }

    public static void Verify(CFolder parentFolder, string folder)
    {
      // When the parent's storage is closed, CFolders is empty, so this always throws.
      if (!parentFolder.CFolders.Contains(folder))
        throw Generate(parentFolder.Name, folder);
    }

    public CFolderNotFoundException() { }
    public CFolderNotFoundException(string msg)
      : base(msg)
    {
    }
  }

  /// <summary>
  /// exception est levée quand un fichier n'est pas trouvé ds le compound storage
  /// (typiquement dans la méthode GetFile ou GetFilePlus de CFolder).
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class CFileNotFoundException : DirectoryNotFoundException
  {
    public static CFileNotFoundException Generate(string parentFolder, string folder)
    {
      return new CFileNotFoundException(folder + " Does not exist @" + parentFolder);
    }

    public static void Verify(CFolder parentFolder, string file)
    {
      if (!parentFolder.CFiles.Contains(file))
        throw Generate(parentFolder.Name, file);
    }

    public CFileNotFoundException() { }
    public CFileNotFoundException(string msg)
      : base(msg)
    {
    }
  }
}
