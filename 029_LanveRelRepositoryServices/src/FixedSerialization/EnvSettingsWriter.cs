using System;
using System.Xml;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Managers.EnvSettings;

namespace LanveRel.RepositoryServices.FixedSerialization
{
	/// <summary>
	/// Default (fixed format) writer for repository data (<see cref="EnvSettingsManager"/>)
	/// </summary>
	public class EnvSettingsWriter : IRepositoryWriter
	{
		/// <summary>
		/// <see cref="IWriter.Write"/> description.
		/// </summary>
		public void Write(object o, XmlTextWriter writer)
		{
			// Throws for anything not an EnvSettingsManager, so the cast below never yields null.
			TypeErrorException.CheckType<EnvSettingsManager>(o);
			EnvSettingsManager settings = o as EnvSettingsManager;
			// Writes straight into the caller's writer; the document framing is left to the
			// caller.
			settings.Serialize(writer);
		}
		/// <summary>
		/// This method must return object properties
		/// </summary>
		/// <param name="o">Object being serialized</param>
		/// <param name="props">Object's properties</param>
		public void CreateObjectProperties(object o, IPropertyDictionary props)
		{
		}
	}
}
