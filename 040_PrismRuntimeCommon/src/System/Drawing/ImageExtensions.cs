using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using BYTE = System.Byte;

namespace System.Drawing
{
	/// <summary>
	/// Methods missing from System.Drawing like saving in a .png format.
	/// </summary>
	public static class ImageExtensions
	{
		/// <summary>
		/// Persists the image in a format that's compatible with the 
		/// native graphics libraries.
		/// </summary>
		public static void Save(this Image image, Stream stream)
		{
			// Images IsOpaqueFormat reports true for, PNG and GIF sources, are saved as JPEG here,
			// and all others as PNG.
			if (image.IsOpaqueFormat())
				image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
			else
				image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
		}

		/// <summary>
		/// Returns true if the native graphics dll does not
		/// support alpha-blendded transparency.
		/// </summary>
		public static bool IsOpaqueFormat(this Image image)
		{
			if (image.RawFormat == System.Drawing.Imaging.ImageFormat.Png || image.RawFormat == System.Drawing.Imaging.ImageFormat.Gif)
				return true;
			return false;
		}

		/// <summary>
		/// Serialises an image to an <see cref="System.Xml.XmlWriter"/>
		/// </summary>
		public static void WriteTo(this Image image, System.Xml.XmlWriter writer)
		{
			if (image == null) return;
			using (var ms = new MemoryStream())
			{
				image.Save(ms);
				ms.Flush();
				// GetBuffer returns the whole backing array, which can be longer than the data, so
				// only ms.Length bytes are encoded.
				var bytes = ms.GetBuffer();
				writer.WriteValue(Convert.ToBase64String(bytes, 0, (int)ms.Length));
			}
		}

		/// <summary>
		/// Returns the normalised file extension for an image.
		/// </summary>
		public static string GetImageType(this Image image)
		{
			// Must match Save: true from IsOpaqueFormat means JPEG was written there, while this
			// returns "png".
			if (image.IsOpaqueFormat())
				return "png";
			else
				return "jpg";
		}

		/// <summary>
		/// One shared SHA1 instance is used for every call; ComputeHash on it is not safe to call
		/// concurrently.
		/// </summary>
		static Security.Cryptography.SHA1CryptoServiceProvider crypto = new Security.Cryptography.SHA1CryptoServiceProvider();
		/// <summary>
		/// Note: thread-safety is not guaranteed
		/// </summary>
		public static string GetHash(this byte[] bytes)
		{
			byte[] hashBytes = crypto.ComputeHash(bytes);

			StringBuilder builder = new StringBuilder(hashBytes.Length * 2);
			for (int index = 0; index < hashBytes.Length; index++)
				builder.Append(hashBytes[index].ToString("X2"));
			return builder.ToString();
		}


		public static string GetHash(this Bitmap image)
		{
			var data = default(Drawing.Imaging.BitmapData);
			byte[] bytes = null;
			try
			{
				// Pixels are read as 24bpp RGB, so alpha is ignored: images that differ only in
				// transparency hash the same.
				data = image.LockBits(new Rectangle(Point.Empty, image.Size), Drawing.Imaging.ImageLockMode.ReadOnly, Drawing.Imaging.PixelFormat.Format24bppRgb);
				// Stride includes row padding, so the padding bytes are hashed too.
				int byteCount = data.Stride * image.Height;

				bytes = new Byte[byteCount];
				Marshal.Copy(data.Scan0, bytes, 0, byteCount);

				return GetHash(bytes);
			}
			catch
			{
				// Any failure returns a fresh random GUID, so the result never matches any other
				// call.
				return Guid.NewGuid().ToString();
			}
			finally
			{
				// Unlock only after a successful LockBits. data stays null if LockBits throws.
				if (data != null)
					image.UnlockBits(data);
			}
		}


	}
}
