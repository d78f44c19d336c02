/*
 * Describes one manifest entry: its text, grouping, type, icons and help links.
 */
using System;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IApplicationManifestItem
	{
		/// <summary>
		/// This is the only member that is read-only; every other member here can also be set.
		/// </summary>
		bool IsSuportedByLicense
		{
			get;
		}

		string Description
		{
			get;
			set;
		}

		string Title
		{
			get;
			set;
		}

		string Group
		{
			get;
			set;
		}

		Type Type
		{
			get;
			set;
		}

		bool IsInternal
		{
			get;
			set;
		}

		Uri IconUri
		{
			get;
			set;
		}

		Uri ImageUri
		{
			get;
			set;
		}

		string HelpUrl
		{
			get;
			set;
		}

		string HelpVideoUrl
		{
			get;
			set;
		}
	}
}
