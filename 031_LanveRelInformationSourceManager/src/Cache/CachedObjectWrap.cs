/*
 * Wraps a repository file, keeping its modification time, key, caption and type, and turns its
 * content into an object on demand. Object reads the content once with no parameters and keeps the
 * result, while GetCloneCachedObject reads again on every call with the caller's parameters. A
 * failed read reports the exception, marks the wrapper invalid and removes the file from the
 * repository; from then on both accessors return null. The remaining properties read tag and data
 * source details straight from the file's property bag and resolve them through the information
 * source manager.
 */
using System;

using Prism.Runtime.Common.Interfaces;
using LanveRel.Repository.Interfaces;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.RepositoryServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSourceManager.Cache
{
	public class CachedObjectWrap
	{
		// flag indicates information in instance is invalid
		private bool _isInvalid;
		private IFile _file;
		private object _object;
		private string _key;
		private string _caption;
		private long _lastModified;
		private string _type;

		RepositoryDocument _repository;

		public CachedObjectWrap(IFile file)
		{
			PrismNullArgumentException.VerifyNotNull(file, "file");

			// May be null; then every read fails quietly and Object and GetCloneCachedObject
			// return null without marking the wrapper invalid.
			_repository = RepositoryDocument.TryGetInstance();

			SetFile(file);
		}
		
		/// <summary>
		/// Only a file with the same caption can replace the current one. All metadata is read
		/// again from the new file, and the kept object is dropped so the next Object access reads
		/// the new content.
		/// </summary>
		internal void SetFile(IFile file)
		{
			// The check is skipped when there is no current file, which is the case for the call
			// from the constructor.
			if (_file != null && file != null && _file.Caption != file.Caption)
			{
				throw new ArgumentException("Cannot assign file with different key to the existing cache wrap");
			}

			_file = file;
			_lastModified = RepositoryDocument.GetObjectModificationTime(_file);
			_key = RepositoryDocument.GetObjectKey(_file);
			_caption = RepositoryDocument.GetObjectCaption(_file);
			_type = RepositoryDocument.GetObjectType(_file);
			_object = null;
		}

		/// <summary>
		/// Returns false with a null result when there is no repository or the read throws; a
		/// successful read may still give a null result.
		/// </summary>
		private bool TryDeserializeObject(object[] parameters, out object result)
		{
			result = null;
			if (_repository == null)
				return false;
			
			// Get cached object
			bool _success = true;
			ExceptionHandler e = new ExceptionHandler(string.Intern("REP.DES." + _type), true, true);

			try
			{
				result = _repository.ReadFileContent(_file, parameters);
				// Stamps the wrapper's modification time onto modifiable results, so the object
				// and LastModified agree.
				if (result is IModifiable)
				{
					(result as IModifiable).LastModified = _lastModified;
				}
			}
			catch (Exception exc)
			{								
				Prism.Runtime.Base.Online.ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "CachedObjectWrap.TryDeserializeObject"){AdditionalInfo = ObjectType});

				// Nothing in this class clears this flag, and SetFile leaves it as it is.
				_isInvalid = true;
				_success = false;

				// remove object from repository
				_repository.RemoveWithoutPrompt(_file);
			}
			return _success;
		}

		/// <summary>
		/// Returns an empty string when the file or the property is missing, whereas the other
		/// property accessors return null.
		/// </summary>
		public string Tag
		{
			get
			{
				if (_file == null)
				{
					return string.Empty;
				}
				if (!_file.Properties.Contains("Tag"))
				{
					return string.Empty;
				}
				return _file.Properties["Tag"].Value;
			}
		}

		public string DatasourceDid
		{
			get
			{
				if (_file == null)
				{
					return null;
				}
				if (!_file.Properties.Contains("DataSourceDID"))
				{
					return null;
				}
				return _file.Properties["DataSourceDID"].Value;
			}
		}

		public string DatasourceCaption
		{
			get
			{
				if (_file == null)
				{
					return null;
				}
				if (!_file.Properties.Contains("DataSourceName"))
				{
					return null;
				}
				return _file.Properties["DataSourceName"].Value;
			}
		}

		public string DimensionKey
		{
			get
			{
				if (_file == null)
				{
					return null;
				}
				if (!_file.Properties.Contains("Dimensionality"))
				{
					return null;
				}
				return _file.Properties["Dimensionality"].Value;
			}
		}

        /// <summary>
        /// Null when the file has no DataSourceDID property; otherwise the manager's lookup result
        /// for that id.
        /// </summary>
        public DataSourceDocument DatasourceDocument
        {
            get
            {
                string dsid = this.DatasourceDid;
                return (dsid == null) ? null :
                    InformationSourceManagerDocument.GetManager().GetDataSource(dsid);
            }
        }

		/// <summary>
		/// Searches the regular dimensions before the measure dimensions, so a key found in both
		/// gives the regular one. Null if the data source, the key or a match is missing.
		/// </summary>
		public IDimension Dimensionality
		{
			get
			{
				DataSourceDocument dsdoc = this.DatasourceDocument;
				string dimkey = this.DimensionKey;

				if (dsdoc == null || dimkey == null)
				{
					return null;
				}

				IDimension dim = null;

				if (dsdoc.DataSource.Dimensions.Contains(dimkey))
				{
					dim = dsdoc.DataSource.Dimensions[dimkey];
				}
				else if (dsdoc.DataSource.MeasureDimensions.Contains(dimkey))
				{
					dim = dsdoc.DataSource.MeasureDimensions[dimkey];
				}
				return dim;
			}
		}

		/// <summary>
		/// The result is not kept, so each call gives a separate object read from the file.
		/// </summary>
		public object GetCloneCachedObject(params object[] parameters)
        {
            if (_isInvalid)
            {
                return null;
            }
            object result = null;
            TryDeserializeObject(parameters, out result);
            return result;
        }

		public string ObjectType
		{
			get
			{
				return _type;
			}
		}

        public bool IsSet
        {
            get
            {
                // Compares full type-name strings, so the stored type must exactly equal the full
                // name of Set.
                return _type.Equals(typeof(Set).ToString());
            }
        }

        public bool IsCalculatedMember
        {
            get
            {
                return _type.Equals(typeof(CalculatedMember).ToString());
            }
        }

		public string Key
		{
			get
			{
				return _key;
			}
		}

		public long LastModified
		{
			get
			{
				return _lastModified;
			}
		}

		public string Caption
		{
			get
			{
				return _caption;
			}
		}

		public IFile File
		{
			get
			{
				return _file;
			}
		}

		public bool IsInvalid
		{
			get
			{
				return _isInvalid;
			}
		}

		public object Object
		{
			get
			{
				if (_isInvalid)
				{
					return null;
				}
				// A null result leaves this null, so the next access tries the read again.
				if (_object == null)
				{
					TryDeserializeObject(new object[] { }, out _object);
				}
				return _object;
			}
		}
	}
}
