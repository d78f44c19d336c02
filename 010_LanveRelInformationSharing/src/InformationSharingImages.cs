/*
 * Loads the information sharing images once, in the static constructor, into a shared list.
 * GetImage uses the enum value as the list index, so the order of the Add calls fixes which enum
 * value maps to which image.
 */
using System;
using System.Collections;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing
{
	/// <summary>
	/// All images used in information sharing are stored here.
	/// </summary>
	public class InformationSharingImages
	{
		internal const string cImageResource = "Prism.Runtime.Common.Resources.Images.InformationSharingGeneral";

		public static System.Drawing.Size cLargeImageSize = new System.Drawing.Size(32, 32);
		public static System.Drawing.Size cSmallImageSize = new System.Drawing.Size(16, 16);

		private static ArrayList oList = new ArrayList();

		#region Constructors
		
		protected InformationSharingImages()
		{ }

		static InformationSharingImages()
		{
			System.Drawing.Image tImage;

			// Parameter
			tImage = ResourceExtractor.GetImage(cImageResource, "ParameterLarge");
			oList.Add(tImage);
			// Index 1 holds a 16x16 scaled copy of the large image at index 0.
			oList.Add(new System.Drawing.Bitmap(tImage, cSmallImageSize));
			
			tImage = ResourceExtractor.GetImage(cImageResource, "Action");
			oList.Add(tImage);
			oList.Add(new System.Drawing.Bitmap(tImage, InformationSharingImages.cSmallImageSize));
			// The same Action image object sits at both index 2 and index 4.
			oList.Add(tImage);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Provides an image for the requested <see cref="InformationSharingImageTypes"/>
		/// </summary>
		/// <param name="type">Defines image type.</param>
		/// <returns></returns>
		public static System.Drawing.Image GetImage(InformationSharingImageTypes type)
		{
			// The byte cast makes the enum value the index; any value of 5 or more throws
			// ArgumentOutOfRangeException.
			return oList[(byte)type] as System.Drawing.Image;
		}

		#endregion		
	}
}
