using System;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Text;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
namespace Prism.Runtime.Common.Serialization
{
	/// <summary>
	/// AbstractWriter provides basic methods for object serialization and creates serialized
	///	output string or file
	///This class will be the base for all future serializations.
	/// </summary>
	#region AbstractWriter

	[global::System.Reflection.ObfuscationAttribute(ApplyToMembers=true, Exclude=true)]
	public abstract class AbstractWriter
	{		
		#region Members
		/// <summary>
		/// This should be set to the to starting element name - if this is not set by user then the default name is to be used.
		/// </summary>
		protected object objectToWrite;
		private string startElement;
	
        private string _ssid;
		#endregion //Members

		#region Constructors & Destructor
        /// <summary>
        /// Construct writer with sheet id so the writer can do link fixup using id hash table
        /// </summary>
        /// <param name="ssid"></param>
        protected AbstractWriter(string ssid)
        {
            // The start element begins empty and is meant to be set to a real name before
            // serializing, since it becomes the outer element's name.
            PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
            this.StartElement = String.Empty;
            _ssid = ssid;
        }

		public AbstractWriter(string ssid, object objectToWrite) : this(ssid)
		{
		
			this.ObjectToWrite = objectToWrite;
			this.StartElement = String.Empty;
		}

		#endregion //Constructors & Destructor

		#region Methods
		/// <summary>
		/// Concrete Writers must  implement this method.
		/// </summary>
		/// 
		protected abstract void serializeObject(XmlTextWriter xtw);
		
	
		/// <summary>
		/// Writes the xml unescaped and unchecked, so it must already be well formed for the output
		/// to be valid XML.
		/// </summary>
		protected  void AddSerializedXmlString(string xml, XmlTextWriter xtw)
		{
			if (xml == null)
			{
				throw new System.ArgumentNullException("XML String cant be null");
			}
			if (xtw == null)
			{
				throw new System.ArgumentNullException("XmlTextWriter cant be null");
			}
			xtw.WriteRaw(xml);
		}

		/// <summary>
		/// Wraps the derived class's output in the start element. serializeObject writes only the
		/// content, and the closing tag is always added here.
		/// </summary>
		private void Helper(XmlTextWriter xtw)
		{
			xtw.WriteStartElement(this.startElement);
			serializeObject(xtw);
			//add outside the inherited classes , final "closing"
			xtw.WriteEndElement();
		}
		#endregion//Methods

		#region Properties
        /// <summary>
        /// Gets sheet identifier.
        /// </summary>
        public string SSID
        {
            get { return _ssid; }
        }
		/// <summary>
		/// This sets or gets the starting element.
		/// </summary>
		public string StartElement
		{
			get
			{
				return this.startElement;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("StartElement cant be null");
				}
				this.startElement = value;
			}
		}

		/// <summary>
		/// This sets or gets the object to be written.
		/// </summary>
		protected  object ObjectToWrite
		{
			get
			{
				return this.objectToWrite;		
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("objectToWrite cant be null");
				}
				this.objectToWrite = value;		
			}
		}
		#endregion//Properties

		#region Serialization methods
		/// <summary>
		/// The so called root method for the serialization process. <br></br>
		/// It takes an OPEN stream writer - that is to let several classes to use the same stream writer.
		/// If the last one to serialize is set to true then the stream is closed , if false then its remain open.
		/// default is true.
		/// </summary>
		/// <param name="streamWriter"></param>
		public virtual void Serialize(StreamWriter streamWriter)
		{
			Serialize (streamWriter, true);
		}
		
		/// <summary>
		/// The so called root method for the serialization process. <br></br>
		/// It takes an OPEN stream writer - that is to let several classes to use the same stream writer.
		/// If the last one to serialize is set to true then the stream is closed , if false then its remain open.
		/// default is true.
		/// </summary>
		/// <param name="streamWriter"></param>
		/// <param name="closeStream"></param>
		public virtual void Serialize(StreamWriter streamWriter, bool closeStream)
		{
			if (streamWriter == null)
			{
				throw new SerializeStreamNullException("stremWriter cant be null");
			}
			// The flush below is needed so buffered XML reaches the stream even when the stream
			// stays open for other writers.
			XmlTextWriter xtw = new XmlTextWriter(streamWriter);
			xtw.Formatting=Formatting.Indented;
			Serialize(xtw);
			xtw.Flush();
			if (closeStream)
			{
				// Closing is optional so that several writers can share one stream; the last one
				// should pass true.
				streamWriter.Close();
			}
		}

		public virtual void Serialize(Stream stream, bool closeStream)
		{
			if (stream == null)
			{
				throw new SerializeStreamNullException("stream cant be null");
			}
			// This overload always writes UTF-16, while the StreamWriter overload uses that
			// writer's own encoding.
			XmlTextWriter xtw = new XmlTextWriter(stream ,System.Text.Encoding.Unicode);
			xtw.Formatting=Formatting.Indented;
			Serialize(xtw);
			xtw.Flush();
			if (closeStream)
			{
				stream.Close();
			}
		}

		/// <summary>
		/// This serialization method takes an OPEN xml writer so it can be a part of more wide xml chain for example , serializing dataset as an attribute.
		/// </summary>
		/// <param name="xtw"></param>
		public void Serialize(XmlTextWriter xtw)
		{
			// Writes into an already open writer without flushing or closing it, so the caller
			// controls its lifetime.
			if (xtw == null)
			{
				throw new SerializeStreamNullException("xtw cant be null");
			}
			Helper(xtw);
		}

		/// <summary>
		/// Thie serialization method creates a self contained serialization result string
		/// </summary>
		/// <returns></returns>
		public string Serialize()
		{
			// Only the element is written, with no XML declaration in front of it.
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			XmlTextWriter xtw = new XmlTextWriter(sw);
			xtw.Formatting = Formatting.Indented;
			Helper(xtw);
			return sb.ToString();
		}

		#endregion //Serialization methods
	}
	#endregion //AbstractWriter
}
