namespace Prism.Runtime.AES.Documents {
	using System;
	using Prism.Runtime.Base.Exceptions;


	/// <summary>
	/// Attributes class for specifying what package files should be loaded priot to
	/// handle current document.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class LoadPackageAttribute : Attribute {
		/// <summary>
		/// Stored as given; null or empty names are not checked. The attribute may be repeated to
		/// name several packages.
		/// </summary>
		protected string _packageFileName;

		public LoadPackageAttribute(string fileName) {
			_packageFileName = fileName;
		}

		public string PackageFileName {
			get { return _packageFileName; }
		}
	}
}
