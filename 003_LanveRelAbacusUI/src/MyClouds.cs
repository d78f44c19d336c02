/*
 * Prepares file dialogs for cloud files. It makes sure the branded folder under the user's
 * Documents folder exists, recording success in a flag so creation is tried only until it
 * succeeds. It then applies the last-used directory, a branded filter and validation options.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI
{
	public static class MyClouds
	{
		#region Public Properties

		/// <summary>
		/// Built on first read and cached, so later reads return the same string.
		/// </summary>
		public static string MyCloudsPath
		{
			get
			{
				if (_myCloudsPath == null)
					_myCloudsPath = Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.Personal),
						_myCloudsDirectoryName);

				return _myCloudsPath;
			}
		}

		#endregion Public Properties

		#region Public Methods

		public static void SetDialogAttributes(FileDialog dialog)
		{
			if (dialog == null)
				return;

			// make sure "MyRenneTias" folder exists
			if (!FlagsService.Get("AbacusUI_myCloudsCreated", false))
			{
				if (MakeSureMyCloudsFolderExists())
					FlagsService.Set("AbacusUI_myCloudsCreated", true);
			}

			// The saved path is applied only if it still exists; otherwise the dialog keeps its
			// own default directory.
			if (Directory.Exists(AbacusSettings.Instance.LastCloudDialogPath))
				dialog.InitialDirectory = AbacusSettings.Instance.LastCloudDialogPath;

			dialog.Filter = BrandStringFormatter.Convert(Resources.Localized.Diagram.FileDialogFilter, Brand.Brand_rennetia);
			dialog.CheckPathExists = true;
			dialog.RestoreDirectory = true;
			dialog.ValidateNames = true;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Returns true if the folder already exists or is created now; any exception from creation
		/// is swallowed and yields false.
		/// </summary>
		static bool MakeSureMyCloudsFolderExists()
		{
			if (Directory.Exists(MyCloudsPath))
				return true;

			bool success = false;
			try
			{
				Directory.CreateDirectory(MyCloudsPath);
				success = true;
			}
			catch (Exception)
			{
			}

			return success;
		}

		#endregion Private Methods

		#region Private Fields

		static string _myCloudsPath;
		static readonly string _myCloudsDirectoryName = Brand.Folder_myRenneTias;

		#endregion Private Fields
	}
}
