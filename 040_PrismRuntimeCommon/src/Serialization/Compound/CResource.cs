using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Serialization.Compound
{
	using DateTime = System.DateTime;
  /// <summary>
  /// Represents a resource that can be stored in a <see cref="CResources"/> collection.
  /// </summary>
  /// <remarks>CResource intermediates with the compound storage's native file APIs and
  /// handle reading and write as Xml.</remarks>
  public class CResource
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CResource"/> class.
    /// </summary>
    public CResource()
        : this(Guid.NewGuid().ToString())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CResource"/> class and forcing a
    /// particular key for this resource.
    /// </summary>
    /// <remarks>Note that the key used is not necessary the key used as the final filename
    /// within a compound storage</remarks>
    public CResource(string key)
    {
      PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
      // The key identifies the resource in its collection; the stream name inside the storage is
      // produced separately.
      this.Key = key;
    }

    /// <summary>
    /// Last modified date
    /// </summary>
    public DateTime LastModified { get; internal set; }

    /// <summary>
    /// Gets the storage location of this resource, or <c>null</c> if this resource does not currently
    /// reside within a storage.
    /// </summary>
    public CResources Host { get; internal set; }

    /// <summary>
    /// Gets the key of this resource.
    /// </summary>
    /// <remarks>The key is an immutable unique identifier matching this resource only.</remarks>
    public string Key
    {
      get;
      private set;
    }

    /// <summary>
    /// filename that represents this resource into a CFile object.
    /// </summary>
    internal CFile File
    {
      get;
      set;
    }
    
    /// <summary>
    /// Gets a value indicating whether this resource is currently hosted in a resources instance.
    /// </summary>
    internal bool IsHosted
    {
      get
      {
        // Both are set only by CResources.Add.
        return this.Host != null && this.File != null;
      }
    }

    /// <summary>
    /// Write this resource data. Timestamp <see cref="LastModified"/> gets updated to the current time.
    /// </summary>
    /// <param name="data">The xml data to be stored within this resource.</param>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    /// <exception cref="ArgumentNullException">The <paramref name="data"/> is null</exception>
    public void WriteXml(XElement data)
    {
      PrismNullArgumentException.VerifyNotNull(data, "data");

      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      Stream stream = null;
      XmlTextWriter xwr = null;

      try
      {
        // Written uncompressed; read it back with ReadXml, not ReadCompressed.
        stream = File.OpenWriteNoZip();
        xwr = stream.CreateXmlWriter();

        XDocument xdoc = new XDocument();
        // Data is wrapped in a Data root element, which the Read methods unwrap.
        xdoc.Add(new XElement("Data", data));
        xdoc.Save(xwr);
        xwr.Flush();
        // Timestamp is set only after a successful flush, so a failed write leaves it unchanged.
        LastModified = DateTime.Now.ToUniversalTime();
      }
      finally
      {
        if (xwr != null)
          xwr.Close();
        // CFile.Close shuts both the wrapper and the underlying stream, so it is called rather
        // than closing the returned stream.
        if (stream != null)
          File.Close();
      }
    }

    /// <summary>
    /// Write this resource data in compressed mode.
    /// Timestamp <see cref="LastModified"/> gets updated to the current time.
    /// </summary>
    /// <param name="data">The xml data to be stored within this resource.</param>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    /// <exception cref="ArgumentNullException">The <paramref name="data"/> is null</exception>
    public void WriteCompressed(XElement data)
    {
      PrismNullArgumentException.VerifyNotNull(data, "data");

      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      Stream stream = null;
      XmlTextWriter xwr = null;

      try
      {
        // Compressed path; pair it with ReadCompressed or OpenReadCompressed.
        stream = File.OpenWrite();
        xwr = stream.CreateXmlWriter();

        XDocument xdoc = new XDocument();
        xdoc.Add(new XElement("Data", data));
        xdoc.Save(xwr);
        xwr.Flush();
        LastModified = DateTime.Now.ToUniversalTime();
      }
      finally
      {
        if (xwr != null)
          xwr.Close();
        if (stream != null)
          File.Close();
      }
    }

    /// <summary>
    /// Read the resource data.
    /// </summary>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    public XElement ReadXml()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      Stream stream = null;
      XmlTextReader xrd = null;
      XElement data = null;
      
      try
      {
        stream = File.OpenReadNoZip();
        xrd = stream.CreateXmlReader();
        // Returns null when the root element is not Data.
        data = XDocument.Load(xrd)
                .Elements("Data").Elements().FirstOrDefault();
      }
      finally 
      {
        if (xrd != null) 
          xrd.Close();
        if (stream != null) 
          File.Close();
      }

      return data;
    }

    /// <summary>
    /// Read the resource data in compressed mode.
    /// </summary>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    public XElement ReadCompressed()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      Stream stream = null;
      XmlTextReader xrd = null;
      XElement data = null;
      
      try
      {
        stream = File.OpenRead();
        xrd = stream.CreateXmlReader();
        data = XDocument.Load(xrd)
                .Elements("Data").Elements().FirstOrDefault();
      }
      finally 
      {
        if (xrd != null) 
          xrd.Close();
        if (stream != null) 
          File.Close();
      }

      return data;
    }

    /// <summary>
    /// Opens the resource's content for reading in compressed mode.
    /// Events logic should be implemented on the returned stream.
    /// </summary>
    /// <returns>Readable and compressed stream</returns>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    /// <remarks>Use <see cref="Close()"/> when done reading the resources file.</remarks>
    public Stream OpenReadCompressed()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      // Throws if a compressed stream is already open on this file; the caller must Close it.
      return File.OpenRead();
    }

    /// <summary>
    /// Opens the resource's content for reading in uncompressed mode.
    /// Events logic should be implemented on the returned stream.
    /// </summary>
    /// <returns>Readable and uncompressed stream</returns>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    /// <remarks>Use <see cref="Close()"/> when done reading the resources file.</remarks>
    public Stream OpenRead()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      return File.OpenReadNoZip();
    }

    /// <summary>
    /// Opens the resource for writing in uncompressed mode.
    /// </summary>
    /// <returns>Writable and uncompressed stream.</returns>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    /// <remarks>Use <see cref="Close()"/> when done writing the resources file.</remarks>
    public Stream OpenWrite()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      // Timestamp is set when the stream opens, before anything is written.
      LastModified = DateTime.Now.ToUniversalTime();
      return File.OpenWriteNoZip();
    }

    /// <summary>
    /// Opens the resource for writing in compressed mode.
    /// </summary>
    /// <returns>Writable and compressed stream.</returns>
    /// <exception cref="InvalidOperationException">This resource isn't per-se hosted</exception>
    /// <remarks>Use <see cref="Close()"/> when done writing the resources file.</remarks>
    public Stream OpenWriteCompressed()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      LastModified = DateTime.Now.ToUniversalTime();
      return File.OpenWrite();
    }

    /// <summary>
    /// Closes a resource file that has been opened by any of the <see cref="OpenRead()"/>, <see cref="OpenReadCompressed()"/>
    /// <see cref="OpenWrite()"/>/<see cref="OpenWriteCompressed()"/> methods.
    /// </summary>
    /// <remarks>
    /// Don't throw error is the resource file are being read / written from.
    /// </remarks>
    public void Close()
    {
      if (!this.IsHosted)
        throw new InvalidOperationException("resource must be hosted in a resources instance");

      // Closes whatever stream is open on the file, compressed or not.
      File.Close();
    }
  }
}
