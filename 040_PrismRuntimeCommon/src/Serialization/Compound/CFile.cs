using System;
using System.IO.Compression;
using System.IO;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Edanmo.OleStorage;
using Stream = System.IO.Stream;

namespace Prism.Runtime.Common.Serialization.Compound
{
	using DateTime = System.DateTime;
  /// <summary>
  /// Représente l'equivalent d'un fichier pour un compound storage.
  /// Avec CFile, vous pouvez récupérer la taille du fichier comprimé, mais aussi
  /// l'heure à laquelle ce fichier a été modifié pour la dernière fois.
  /// </summary>
  /// 
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class CFile : CBase
  {
    #region Variabled Membres
    /// <summary>
    /// fournit un accès à la base du fichier du compound file.
    /// </summary>
    protected Edanmo.OleStorage.Stream _fileStream;

    /// <summary>
    /// variable interne qui contient les valeurs du fichier.
    /// </summary>
    private StatStg _Stat;

    /// <summary>
    /// fournit un accès du fichier en lecture/écriteure en openant le fichier au
    /// format compressé.
    /// </summary>
    private GZipStream _ZipStreamOld;

    /// <summary>
    /// Set by OpenWrite and OpenRead through ZipProvider; the GZip field beside it is only ever
    /// closed and read here.
    /// </summary>
    private Stream _ZipStreamNew;
    #endregion

    #region Constructeurs et méthodes

    /// <summary>
    /// Constructeur interne: seul le dossier parent peut instancier des objets CFile
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="parent"></param>
    /// <param name="root"></param>
    internal CFile(StatStg stat, CFolder parent, CompoundStorage root)
      : base(parent, root)
    {
      _Stat = stat;
    }

    #endregion

    #region Properties
    /// <summary>
    /// fournit l'accès à la base du fichier sous forme de IStream.
    /// </summary>
    public Edanmo.OleStorage.Stream fileStream
    {
      get { return _fileStream; }
    }

    /// <summary>
    /// fournit l'accès à toutes les informations stockées sur le fichier.
    /// </summary>
    public StatStg Stat
    {
      get { return _Stat; }
    }

    /// <summary>
    /// fournit le nom du fichier.
    /// </summary>
    public string Name
    {
      get { return _Stat.Name; }
    }

    /// <summary>
    /// l'heure à laquelle le fichier a été modifié pour la dernière fois.
    /// </summary>
    public virtual DateTime LastModified
    {
      get { return _Stat.LastModifiedTime; }
    }

    /// <summary>
    /// donne la taille du fichier dans le compound storage mais aussi sur
    /// le disque dur.
    /// </summary>
    public virtual long Size
    {
      get
      {
        long lSize;
        // j'ai pas trouvé de moyen plus rapide.. !!!
        if (_fileStream == null || _fileStream.Parent == null)
        {
          // With no live stream, one is opened only to read its length and closed again, so a
          // later Open call does not see a stream left open.
          _fileStream = Folder.folderStorage.OpenStream(Name);
          lSize = _fileStream.Length;
          _fileStream.Close();
          _fileStream = null;
        }
        else
        {
          lSize = _fileStream.Length;
        }
        return lSize;
      }
        }

    public bool IsOpened
    {
        get
        {
            // True only for the compressed paths; a stream opened by OpenWriteNoZip or
            // OpenReadNoZip is not counted.
            return (_ZipStreamNew != null || _ZipStreamOld != null);
        }
    }

    public GZipStream ZipStreamOld
    {
        get
        {
            return _ZipStreamOld;
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// méthode privée pour vérifier que un fichier n'a pas déjà été ouvert
    /// </summary>
    /// <param name="stream"></param>
    private void VerifyStreamNotOpenOld(GZipStream stream)
    {
      // A GZip stream whose base stream is already gone counts as closed.
      if (stream != null && stream.BaseStream != null)
      {
        Exception e = new Exception("Attempt to open an open Stream.");
        throw (e);
      }
    }

    private void VerifyStreamNotOpen(Stream stream)
    {
        if (stream != null)
        {
            Exception e = new Exception("Attempt to open an open Stream.");
            throw (e);
        }
    }


    private void VerifyStreamNotOpen(Edanmo.OleStorage.Stream stream)
    {
      if ((stream != null))
      {
        Exception e = new Exception("Attempt to open an open Stream.");
        throw (e);
      }
    }

    #endregion

    protected virtual Edanmo.OleStorage.Stream getStream()
    {
      return Folder.folderStorage.OpenStream(Name);
    }

    protected virtual Edanmo.OleStorage.Storage getStorage()
    {
      return Folder.folderStorage;
    }

    public Stream OpenWrite()
    {
      // Only the compressed stream is checked, so a raw stream left by a NoZip call is overwritten
      // here without being closed.
      VerifyStreamNotOpen(_ZipStreamNew);
      try
      {
        // Deleting first makes the write start from an empty stream; a failure, such as the
        // element not existing yet, is reported and ignored.
        getStorage().DestroyElement(Name);
      }
      catch (Exception e)
      {
        ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "CFile.OpenWrite.Destroy"));
      }
      // The newly created stream is closed at once and reopened through getStream, so the subclass
      // decides which storage it comes from.
      getStorage().CreateStream(Name).Close();
      //bugfix: car il faut obtenir le flux après que le fichier ait été créé avec CreateStream... et non juste avant !
      _fileStream = getStream();

      _ZipStreamNew = Prism.Runtime.Base.Tools.ZipProvider.GenerateStreamForWrite(_fileStream);
      return _ZipStreamNew;
    }

    public Stream OpenWriteNoZip()
    {
        // Unlike OpenWrite, this checks the raw stream, so calling it twice without Close throws.
        VerifyStreamNotOpen(_fileStream);
        try
        {
            getStorage().DestroyElement(Name);
        }
        catch (Exception e)
        {
            ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "CFile.OpenWriteNoZip.Destroy"));
        }
        getStorage().CreateStream(Name).Close();
        //bugfix: car il faut obtenir le flux après que le fichier ait été créé avec CreateStream... et non juste avant !
        _fileStream = getStream();

        return _fileStream;
    }

    /// <summary>
    /// creer un zipStream sur fileStream (qu'on va open...) et 
    /// retourne ce zipStream.
    /// </summary>
    /// <returns> ZipStream crée sur fileStream</returns>
    public Stream OpenRead()
    {
      // Opens from whatever is stored; nothing checks that it was written compressed.
      VerifyStreamNotOpen(_ZipStreamNew);

      _fileStream = getStream();
      _ZipStreamNew = Prism.Runtime.Base.Tools.ZipProvider.GenerateStreamForRead(_fileStream);
      return _ZipStreamNew;
    }

    public Stream OpenReadNoZip()
    {
      // No open check here: a stream already held is replaced without being closed.
      _fileStream = getStream();
      return _fileStream;         
    }

    /// <summary>
    /// ferme le ZipStream et le FileStream ouvert par OpenWrite ou OpenReadd
    /// </summary>
    public void Close()
    {
      // Compressed wrapper is closed before the raw stream under it, so buffered data is flushed
      // into the stream before that stream goes away.
      if (_ZipStreamNew != null)
      {
        _ZipStreamNew.Close();
        _ZipStreamNew = null;
      }

      if (_ZipStreamOld != null)
      {
        _ZipStreamOld.Close();
        _ZipStreamOld = null;
      }

      if (_fileStream != null)
      {
        _fileStream.Close();
        _fileStream = null;
      }
    }

    public static bool isEqualFile(CFile cf1, CFile cf2)
    {
      // Two files match when they share a name and the same parent folder object.
      if (cf1.Name == cf2.Name && cf1.Folder == cf2.Folder)
          return true;
      else
          return false;
    }
  }

  /// <summary>
  /// similaire à CFile, sauf que CFilePlus contient un storage supplémentaire
  /// pour stocker les custom property.
  /// </summary>
  /// 
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class CFilePlus : CFile
  {
    #region Variables Membres
    /// <summary>
    /// stocke le storage ou sont stockées les custom properties.
    /// </summary>
    private Edanmo.OleStorage.Storage _hiddenStorage;
    #endregion

    #region Constructors et méthodes

    /// <summary>
    /// Constructeur interne: seul le dossier parent peut instancier des objets CFilePlus
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="parent"></param>
    /// <param name="root"></param>
    /// <param name="storage"></param>
    internal CFilePlus(StatStg stat, CFolder parent, CompoundStorage root, Edanmo.OleStorage.Storage storage)
      : base(stat, parent, root)
    {
      // The hidden storage holds both the data stream, under the file's own name, and any extra
      // metadata beside it.
      _hiddenStorage = storage;
    }

    #endregion

    #region Properties

    /// <summary>
    /// micro méthode pour accéder au storage hidden.
    /// </summary>
    public Edanmo.OleStorage.Storage hiddenStorage
    {
      get
      {

        return _hiddenStorage;

      }
    }

    public override DateTime LastModified
    {
        get
        {
            // The date comes from the hidden storage, not from the data stream inside it.
            return _hiddenStorage.Stat.LastModifiedTime;
        }
    }

    /// <summary>
    /// donne la taille du fichier dans le compound storage mais aussi sur
    /// le disque dur.
    /// </summary>
    public override long Size
    {
      get
      {
        long lSize;
        if (_fileStream == null || _fileStream.Parent == null)
        {
          // Same as the base class, but the data stream lives inside the hidden storage rather
          // than the folder.
          _fileStream = _hiddenStorage.OpenStream(Name);
          lSize = _fileStream.Length;
          _fileStream.Close();
          _fileStream = null;
        }
        else
        {
          lSize = _fileStream.Length;
        }
        return lSize;
      }
    }

    #endregion
    #region abstract methodes
    protected override Edanmo.OleStorage.Stream getStream()
    {
      return hiddenStorage.OpenStream(Name);
    }

    protected override Edanmo.OleStorage.Storage getStorage()
    {
      return hiddenStorage;
    }

    #endregion

  }
}
