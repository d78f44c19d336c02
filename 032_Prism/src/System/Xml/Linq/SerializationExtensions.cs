/*
 * Converts values to and from XML attribute text on XElement, and moves whole objects in and out
 * of XAML, through static extension methods. Writing goes through the SetAtt overloads, which turn
 * each supported type into one text form. Reading goes through the GetAtt* overloads, which parse
 * that form back and return a caller-given or per-type default when the attribute is absent. The
 * untyped SetAtt(root, name, Type, object) and GetAtt(root, name, Type) pick a typed overload by
 * testing the declared type in a fixed order, so the two chains must stay in step for values to
 * round-trip. Two converters held in static fields are shared by the GridLength and TimeSpan
 * paths. The other helpers create XmlTextReader/XmlTextWriter instances, look up children with
 * DeserializationException on absence, and run XamlReader/XamlWriter over elements.
 */
using System;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using System.Xml;
using System.Windows.Markup;
using System.Xml.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace System.Xml.Linq
{
	/// <summary>
	/// Every member is static. The only state is the two converter fields, which the static
	/// constructor assigns once and the GridLength and TimeSpan overloads then read.
	/// </summary>
	public static class SerializationExtensions
	{
		#region fields (2)

		/// <summary>
		/// Formats and parses GridLength text such as Auto, * or 2*, and pixel numbers, for SetAtt
		/// and GetAttGridLength.
		/// </summary>
		private static readonly GridLengthConverter _gridLengthConverter;
		/// <summary>
		/// The TimeSpan SetAtt overload formats through it with the serialization culture, and
		/// GetAttTimeSpan parses through it.
		/// </summary>
		private static readonly TimeSpanConverter _timeSpanConverter;

		#endregion fields

		#region Constructors (1)

		/// <summary>
		/// The runtime runs this once, before the class is first used, so both converters exist
		/// before any overload reads them.
		/// </summary>
		static SerializationExtensions()
		{
			_gridLengthConverter = new GridLengthConverter();
			_timeSpanConverter = new TimeSpanConverter();
		}

		#endregion Constructors

		#region Methods (175)

		#region Extension Methods (172)

		#region XElement Extensions (166)

		#region SetMicrosoftNamespaces (1) 

		/// <summary>
		/// Adds an unprefixed xmlns declaration naming the WPF presentation XAML namespace.
		/// XElement rejects a second attribute with the same name, so calling this twice on one
		/// element throws InvalidOperationException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetMicrosoftNamespaces(this XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");
			root.Add(new XAttribute("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation"));
		}
		#endregion SetMicrosoftNamespaces

		#region SetAtt (45) 

		/// <summary>
		/// Writes a Type as the assembly short name from Assemblies.GetShortName, then ';', then
		/// Type.ToString(). GetAttType splits this text on ';' to find the assembly first and then
		/// the type inside it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Type attValue)
		{
			// A null type writes nothing and leaves any existing attribute as it is.
			if (attValue == null)
				return;
			root.SetAttributeValue(attName, Assemblies.GetShortName(attValue.Assembly) + ';' + attValue.ToString());
		}

		/// <summary>
		/// SetAttributeValue removes the attribute when attValue is null, so a later GetAttString
		/// returns its default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, string attValue)
		{
			root.SetAttributeValue(attName, attValue);
		}

		/// <summary>
		/// Version.ToString() holds only the components the Version was built with, e.g. 1.2 or
		/// 1.2.3.4. GetAttVersion parses it back with the Version string constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Version version)
		{
			root.SetAttributeValue(attName, version.ToString());
		}

		/// <summary>
		/// Picks the typed overload from the declared type, not from o, and then unboxes or casts o
		/// to that type. So o must really be that type, or null for the nullable and reference
		/// cases, or the cast throws InvalidCastException. Types outside the list throw
		/// NotImplementedException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Type type, object o)
		{
			// The order of tests matters. bool is tested before bool?, and
			// typeof(Enum).IsAssignableFrom is true for any enum type, so every enum lands in the
			// Enum branch and is written by name.
			if (typeof(bool).IsAssignableFrom(type))
				root.SetAtt(attName, (bool)o);
			else if (typeof(bool?).IsAssignableFrom(type))
				root.SetAtt(attName, (bool?)o);
			else if (typeof(int?).IsAssignableFrom(type))
				root.SetAtt(attName, (int?)o);
			else if (typeof(Color).IsAssignableFrom(type))
				root.SetAtt(attName, (Color)o);
			else if (typeof(DateTime).IsAssignableFrom(type))
				root.SetAtt(attName, (DateTime)o);
			else if (typeof(Enum).IsAssignableFrom(type))
				root.SetAtt(attName, (Enum)o);
			else if (typeof(float).IsAssignableFrom(type))
				root.SetAtt(attName, (float)o);
			else if (typeof(double).IsAssignableFrom(type))
				root.SetAtt(attName, (double)o);
			else if (typeof(int).IsAssignableFrom(type))
				root.SetAtt(attName, (int)o);
			else if (typeof(long).IsAssignableFrom(type))
				root.SetAtt(attName, (long)o);
			else if (typeof(uint).IsAssignableFrom(type))
				root.SetAtt(attName, (uint)o);
			else if (typeof(ulong).IsAssignableFrom(type))
				root.SetAtt(attName, (ulong)o);
			else if (typeof(ushort).IsAssignableFrom(type))
				root.SetAtt(attName, (ushort)o);
			else if (typeof(short).IsAssignableFrom(type))
				root.SetAtt(attName, (short)o);
			else if (typeof(byte).IsAssignableFrom(type))
				root.SetAtt(attName, (byte)o);
			else if (typeof(string).IsAssignableFrom(type))
				root.SetAtt(attName, (string)o);
			else if (typeof(Version).IsAssignableFrom(type))
				root.SetAtt(attName, (Version)o);
			else if (typeof(Size).IsAssignableFrom(type))
				root.SetAtt(attName, (Size)o);
			else if (typeof(Point).IsAssignableFrom(type))
				root.SetAtt(attName, (Point)o);
			else if (typeof(System.Windows.Point).IsAssignableFrom(type))
				root.SetAtt(attName, (System.Windows.Point)o);
			else if (typeof(System.Windows.Size).IsAssignableFrom(type))
				root.SetAtt(attName, (System.Windows.Size)o);
			else if (typeof(GridLength).IsAssignableFrom(type))
				root.SetAtt(attName, (GridLength)o);
			else if (typeof(CultureInfo).IsAssignableFrom(type))
				root.SetAtt(attName, (CultureInfo)o);
			else if (typeof(TimeSpan).IsAssignableFrom(type))
				root.SetAtt(attName, (TimeSpan)o);
			else if (typeof(Uri).IsAssignableFrom(type))
				root.SetAtt(attName, (Uri)o);
			else if (typeof(Type).IsAssignableFrom(type))
				root.SetAtt(attName, (Type)o);
			else
				throw new NotImplementedException("unsupported propertyType: " + o.GetType().ToString());
		}

		/// <summary>
		/// Uri.ToString() writes the unescaped display form. GetAttUri rebuilds it with
		/// UriKind.RelativeOrAbsolute, so relative URIs read back as well.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Uri attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString());
		}

		/// <summary>
		/// Formatted through the shared converter with the serialization culture. GetAttGridLength
		/// parses with the same culture, so decimal separators in star or pixel values agree.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, GridLength attValue)
		{
			root.SetAttributeValue(attName, _gridLengthConverter.ConvertToString(null, CommonConstants.Serialization_Culture, attValue));
		}

		/// <summary>
		/// Formatted by the shared TimeSpanConverter with the serialization culture. GetAttTimeSpan
		/// reads it back with ConvertFromString, which passes no culture.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, TimeSpan attValue)
		{
			root.SetAttributeValue(attName, _timeSpanConverter.ConvertToString(null, CommonConstants.Serialization_Culture, attValue));
		}

		/// <summary>
		/// Stores X and Y joined by ';', so Point(3, 4) becomes 3;4. GetAttGdiPoint splits on the
		/// same character and needs exactly two parts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, System.Drawing.Point attValue)
		{
			root.SetAttributeValue(attName, attValue.X.ToString(CommonConstants.Serialization_Culture) + ';' + attValue.Y.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// X and Y are doubles formatted with the serialization culture. If that culture uses a
		/// point as decimal separator, (1.5, 2) becomes 1.5;2. The ';' keeps the pair splittable
		/// even where a comma is the decimal separator.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, System.Windows.Point attValue)
		{
			root.SetAttributeValue(attName, attValue.X.ToString(CommonConstants.Serialization_Culture) + ';' + attValue.Y.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Width;Height as integers, read back by GetAttGdiSize with the same two-part rule as
		/// points.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Size attValue)
		{
			root.SetAttributeValue(attName, attValue.Width.ToString(CommonConstants.Serialization_Culture) + ';' + attValue.Height.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Width;Height as doubles, read back by GetAttSize.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, System.Windows.Size attValue)
		{
			root.SetAttributeValue(attName, attValue.Width.ToString(CommonConstants.Serialization_Culture) + ';' + attValue.Height.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Uses the serialization culture so that GetAttFloat, which parses with that same culture,
		/// sees the same decimal separator.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, float attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, byte attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// For a WPF Color, ToString gives hex text in #AARRGGBB order, e.g. opaque red is
		/// #FFFF0000. No culture is involved, and GetAttColor parses the text with ColorConverter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Color attValue)
		{
			root.SetAttributeValue(attName,
				attValue.ToString()
				);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, short attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Integer overloads like this one format with the serialization culture, and the matching
		/// GetAtt readers parse with that same culture.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, long attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// A null value writes nothing and leaves any attribute already on the element as it is.
		/// GetAttNullableInt treats an absent or empty attribute as null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, int? attValue)
		{
			if (!attValue.HasValue)
				return;
			root.SetAttributeValue(attName, attValue.Value.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Also reached from the CultureInfo overload, which stores a culture as its LCID through
		/// this method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, int attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, uint attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, ulong attValue)
		{
			// Written as unsigned text. GetAttULong rejects a minus sign on a nonzero value.
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, ushort attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, double attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Stores the culture as its LCID integer, and GetAttCultureInfo rebuilds a culture from
		/// that number. A null culture writes nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, CultureInfo attValue)
		{
			if (attValue == null)
				return;
			root.SetAtt(attName, attValue.LCID);
		}

		/// <summary>
		/// bool.ToString ignores the provider and writes True or False, which bool.Parse in
		/// GetAttBool accepts without regard to case.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, bool attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Null writes nothing, so GetAttNullableBool later finds no attribute and returns its
		/// default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, bool? attValue)
		{
			if (!attValue.HasValue)
				return;
			root.SetAttributeValue(attName, attValue.Value.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Stores only the raw Ticks count, e.g. one day after DateTime.MinValue is 864000000000.
		/// DateTimeKind is not kept: GetAttDateTime rebuilds the value with new DateTime(ticks),
		/// whose Kind is Unspecified.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, DateTime attValue)
		{
			root.SetAttributeValue(attName, attValue.Ticks.ToString(CommonConstants.Serialization_Culture));
		}

		/// <summary>
		/// Enum.ToString writes the member name, or a comma-separated list for combined flags, or
		/// the number when no name matches. Enum.Parse in the GetAttEnum readers accepts all three
		/// forms.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAtt(this XElement root, string attName, Enum attValue)
		{
			root.SetAttributeValue(attName, attValue.ToString());
		}
		#endregion SetAtt

		#region Verify (2) 

		#region VerifyElement (1) 

		/// <summary>
		/// Searches only direct children, as XElement.Element does. It returns the child or throws
		/// DeserializationException naming both the missing child and root's local name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XElement VerifyElement(this XElement root, XName name)
		{
			var e = root.Element(name);
			if (e == null)
			{
				throw new DeserializationException(string.Format("the element, '{0}', was expected as child of '{1}' but not found",
					 name,
					 root.Name.LocalName));
			}
			return e;
		}
		#endregion VerifyElement

		#region VerifyAttribute (1) 

		/// <summary>
		/// Returns the attribute or throws DeserializationException naming both the attribute and
		/// root's local name. Use this when absence is an error rather than a cue to use a default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XAttribute VerifyAttribute(this XElement root, XName name)
		{
			var a = root.Attribute(name);
			if (a == null)
			{
				throw new DeserializationException(string.Format("the attribute, '{0}', was expected under '{1}' but not found",
					 name,
					 root.Name.LocalName));
			}
			return a;
		}
		#endregion VerifyAttribute
		#endregion Verify

		#region GetAtt (30) 

		#region DateTime (3) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime GetAttDateTime(this XElement root, string attName, DateTime defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;

			}
			long ticks;
			// A missing attribute and text that is not a long both give defaultValue instead of an
			// exception. NumberStyles.Any also accepts a sign, group separators and surrounding
			// whitespace.
			if (!long.TryParse(att.Value, NumberStyles.Any, CommonConstants.Serialization_Culture, out ticks))
			{
				return defaultValue;
			}
			// A tick count that parses as a long but lies outside DateTime's range makes this
			// constructor throw ArgumentOutOfRangeException.
			return new DateTime(ticks);
		}

		/// <summary>
		/// The default is the current culture. A missing or empty attribute therefore yields a
		/// culture rebuilt from CultureInfo.CurrentCulture's LCID, not the same instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CultureInfo GetAttCultureInfo(this XElement root, string attName)
		{
			return root.GetAttCultureInfo(attName, CultureInfo.CurrentCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CultureInfo GetAttCultureInfo(this XElement root, string attName, CultureInfo defaultValue)
		{
			CultureInfo c = null;
			try
			{
				// GetAttInt falls back to defaultValue.LCID. Passing false for useUserOverride
				// builds the culture with its stock settings and ignores user customizations. An
				// unknown LCID, or attribute text that int.Parse rejects, both land in the catch
				// block.
				c = new CultureInfo(root.GetAttInt(attName, defaultValue.LCID), false);
			}
			catch (Exception e)
			{
				// The failure is logged, and the thread's current culture is returned instead of
				// defaultValue.
				Logger.Instance.AppendException(e, "Serialization.Tools.GetAttCultureInfo");
				c = System.Threading.Thread.CurrentThread.CurrentCulture;
			}
			return c;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime GetAttDateTime(this XElement root, string attName)
		{
			// Without a caller default, a missing or unreadable attribute yields the earliest date
			// the current culture's calendar supports, with the time cut to midnight. For the
			// Gregorian calendar that is DateTime.MinValue.
			return GetAttDateTime(root, attName, CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date);
		}
		#endregion DateTime

		#region Enum (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T GetAttEnum<T>(this XElement root, string attName)
		{
			// The default is the first entry from Enum.GetValues, which orders members by
			// underlying value read as unsigned. For members 0, 1 and 2 that is the 0 member. An
			// enum with no members makes GetValue(0) throw IndexOutOfRangeException.
			return GetAttEnum<T>(root, attName, (T)Enum.GetValues(typeof(T)).GetValue(0));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T GetAttEnum<T>(this XElement root, string attName, T defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Parsing ignores case and accepts names, comma lists of flags and numeric strings. An
			// unknown name throws ArgumentException rather than returning defaultValue, and so
			// does a T that is not an enum type.
			return (T)Enum.Parse(typeof(T), att.Value, true);
		}

		/// <summary>
		/// A non-generic form for callers that know the enum type only at run time, such as the
		/// GetAtt dispatcher. It returns a boxed enum value, and on a missing attribute the first
		/// GetValues entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object GetAttEnum(this XElement root, Type enumType, string attName)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return Enum.GetValues(enumType).GetValue(0);
			}
			return Enum.Parse(enumType, att.Value, true);
		}
		#endregion Enum

		#region Color (1) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Color GetAttColor(this XElement root, string attName)
		{
			// A missing attribute yields Colors.Transparent, which has all four channels at zero.
			return root.GetAttColor(attName, Colors.Transparent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Color GetAttColor(this XElement root, string attName, Color defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}

			// ColorConverter accepts hex forms such as #RGB, #ARGB, #RRGGBB and #AARRGGBB, named
			// colors such as Red, and sc# forms. Unparsable text throws instead of returning
			// defaultValue.
			return (Color)ColorConverter.ConvertFromString(att.Value);
		}
		#endregion Color

		#region Generic (2) 

		#region string defaultValue (1) 

		/// <summary>
		/// Reads an attribute as the declared type and returns it boxed, using each typed reader's
		/// parameterless default. The tests mirror the SetAtt dispatcher, except that int? is
		/// matched with == instead of IsAssignableFrom. An unsupported type throws
		/// NotImplementedException naming expectedType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object GetAtt(this XElement root, string attName, Type expectedType)
		{
			object att = null;
			// As in SetAtt, every enum type reaches the Enum branch, and bool is tried before
			// bool?, so branch order decides which reader runs.
			if (typeof(bool).IsAssignableFrom(expectedType))
				att = root.GetAttBool(attName);
			else if (typeof(bool?).IsAssignableFrom(expectedType))
				att = root.GetAttNullableBool(attName);
			else if (typeof(int?) == expectedType)
				att = root.GetAttNullableInt(attName);
			else if (typeof(Color).IsAssignableFrom(expectedType))
				att = root.GetAttColor(attName);
			else if (typeof(DateTime).IsAssignableFrom(expectedType))
				att = root.GetAttDateTime(attName);
			else if (typeof(Enum).IsAssignableFrom(expectedType))
				att = root.GetAttEnum(expectedType, attName);
			else if (typeof(float).IsAssignableFrom(expectedType))
				att = root.GetAttFloat(attName);
			else if (typeof(double).IsAssignableFrom(expectedType))
				att = root.GetAttDouble(attName);
			else if (typeof(int).IsAssignableFrom(expectedType))
				att = root.GetAttInt(attName);
			else if (typeof(long).IsAssignableFrom(expectedType))
				att = root.GetAttLong(attName);
			else if (typeof(uint).IsAssignableFrom(expectedType))
				att = root.GetAttUInt(attName);
			else if (typeof(ulong).IsAssignableFrom(expectedType))
				att = root.GetAttULong(attName);
			else if (typeof(ushort).IsAssignableFrom(expectedType))
				att = root.GetAttUShort(attName);
			else if (typeof(short).IsAssignableFrom(expectedType))
				att = root.GetAttShort(attName);
			else if (typeof(byte).IsAssignableFrom(expectedType))
				att = root.GetAttByte(attName);
			else if (typeof(string).IsAssignableFrom(expectedType))
				att = root.GetAttString(attName);
			else if (typeof(Version).IsAssignableFrom(expectedType))
				att = root.GetAttVersion(attName);
			else if (typeof(Size).IsAssignableFrom(expectedType))
				att = root.GetAttGdiSize(attName);
			else if (typeof(Point).IsAssignableFrom(expectedType))
				att = root.GetAttGdiPoint(attName);
			else if (typeof(System.Windows.Point).IsAssignableFrom(expectedType))
				att = root.GetAttPoint(attName);
			else if (typeof(System.Windows.Size).IsAssignableFrom(expectedType))
				att = root.GetAttSize(attName);
			else if (typeof(GridLength).IsAssignableFrom(expectedType))
				att = root.GetAttGridLength(attName);
			else if (typeof(CultureInfo).IsAssignableFrom(expectedType))
				att = root.GetAttCultureInfo(attName);
			else if (typeof(TimeSpan).IsAssignableFrom(expectedType))
				att = root.GetAttTimeSpan(attName);
			else if (typeof(Uri).IsAssignableFrom(expectedType))
				att = root.GetAttUri(attName);
			else if (typeof(Type).IsAssignableFrom(expectedType))
				att = root.GetAttType(attName);
			else
				throw new NotImplementedException("unsupported propertyType: " + expectedType.ToString());
			// For a missing attribute, att holds the chosen reader's default. That is 0 for
			// numbers, null for string, Uri, Type and the nullable types, Auto for GridLength, and
			// Zero for TimeSpan.
			return att;
		}
		#endregion string defaultValue
		#endregion Generic

		#region Type (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type GetAttType(this XElement root, string attName)
		{
			// A missing attribute yields null.
			return root.GetAttType(attName, null);
		}

		/// <summary>
		/// Expects the assembly;TypeName text written by SetAtt(Type).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type GetAttType(this XElement root, string attName, Type defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
				return defaultValue;
			// Text without a ';' gives a one-element array, so reading l[1] throws
			// IndexOutOfRangeException.
			var l = att.Value.Split(';');
			var a = Assemblies.Get(l[0]);
			// An assembly that Assemblies.Get cannot resolve throws here through VerifyNotNull.
			PrismNullArgumentException.VerifyNotNull(a, "assembly");
			// Assembly.GetType(string) returns null when the assembly has no such type, so the
			// result can be null even when the attribute exists.
			return a.GetType(l[1]);
		}
		#endregion Type

		#region TimeSpan (1) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TimeSpan GetAttTimeSpan(this XElement root, string attName, TimeSpan defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Malformed text throws from the converter rather than returning defaultValue. No
			// culture is passed on this side.
			return (TimeSpan)_timeSpanConverter.ConvertFromString(att.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TimeSpan GetAttTimeSpan(this XElement root, string attName)
		{
			// A missing attribute yields TimeSpan.Zero.
			return root.GetAttTimeSpan(attName, TimeSpan.Zero);
		}
		#endregion TimeSpan

		#region Version (1) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Version GetAttVersion(this XElement root, string attName, Version defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// The Version string constructor needs two to four dot-separated non-negative
			// integers. 1.2 is accepted, while 1 or empty text throws ArgumentException.
			return new Version(att.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Version GetAttVersion(this XElement root, string attName)
		{
			// A missing attribute yields new Version(), which is 0.0.
			return root.GetAttVersion(attName, new Version());
		}
		#endregion Version

		#region bool (3) 

		#region bool defaultValue (5) 

		#region int? (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int? GetAttNullableInt(this XElement root, string attName)
		{
			// A missing or empty attribute yields null.
			return root.GetAttNullableInt(attName, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int? GetAttNullableInt(this XElement root, string attName, int? defaultValue)
		{
			var att = root.Attribute(attName);
			// Absent and empty text both mean no value, which matches SetAtt(int?) writing nothing
			// for null.
			if (att == null || string.IsNullOrEmpty(att.Value))
			{
				return defaultValue;
			}
			// Parsing allows a sign and surrounding whitespace but not group separators. 1,000
			// throws FormatException and 3000000000 throws OverflowException.
			return int.Parse(att.Value, CommonConstants.Serialization_Culture);
		}
		#endregion int?

		#region bool? (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool? GetAttNullableBool(this XElement root, string attName)
		{
			return root.GetAttNullableBool(attName, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool? GetAttNullableBool(this XElement root, string attName, bool? defaultValue)
		{
			var att = root.Attribute(attName);
			// An empty attribute counts as no value, the same as a missing one.
			if (att == null || string.IsNullOrEmpty(att.Value))
			{
				return defaultValue;
			}
			// bool.Parse accepts True or False in any case, with surrounding whitespace. Any other
			// text throws FormatException.
			return bool.Parse(att.Value);
		}
		#endregion bool?

		#region Point (4) 

		/// <summary>
		/// Expects the X;Y text written by the GDI Point SetAtt overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point GetAttGdiPoint(this XElement root, string attName, Point defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			var l = att.Value.Split(';');
			// Exactly two parts are required. 3;4 gives (3, 4), while 3 alone or 1;2;3 returns
			// defaultValue.
			if (l.Length != 2)
			{
				return defaultValue;
			}
			int x, y;
			// The TryParse results are not checked, and a failed TryParse sets its out value to 0.
			// So 3;abc gives (3, 0) instead of defaultValue.
			int.TryParse(l[0], NumberStyles.Any, CommonConstants.Serialization_Culture, out x);
			int.TryParse(l[1], NumberStyles.Any, CommonConstants.Serialization_Culture, out y);
			return new Point(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point GetAttGdiPoint(this XElement root, string attName)
		{
			// A missing or malformed attribute yields the origin (0, 0).
			return GetAttGdiPoint(root, attName, new Point(0, 0));
		}

		/// <summary>
		/// Same two-part rule as GetAttGdiPoint, with doubles parsed in the serialization culture.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Windows.Point GetAttPoint(this XElement root, string attName, System.Windows.Point defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			var l = att.Value.Split(';');
			if (l.Length != 2)
			{
				return defaultValue;
			}
			double x, y;
			// NumberStyles.Any lets each part carry a sign, an exponent, or the culture's group
			// and currency symbols. A part that fails to parse becomes 0.
			double.TryParse(l[0], NumberStyles.Any, CommonConstants.Serialization_Culture, out x);
			double.TryParse(l[1], NumberStyles.Any, CommonConstants.Serialization_Culture, out y);
			return new System.Windows.Point(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Windows.Point GetAttPoint(this XElement root, string attName)
		{
			return GetAttPoint(root, attName, new System.Windows.Point(0, 0));
		}
		#endregion Point

		#region Size (4) 

		/// <summary>
		/// Same rules as GetAttGdiPoint: exactly two ';'-separated parts, and an unparsable part
		/// becomes 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Size GetAttGdiSize(this XElement root, string attName, Size defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			var l = att.Value.Split(';');
			if (l.Length != 2)
			{
				return defaultValue;
			}
			int x, y;
			int.TryParse(l[0], NumberStyles.Any, CommonConstants.Serialization_Culture, out x);
			int.TryParse(l[1], NumberStyles.Any, CommonConstants.Serialization_Culture, out y);
			return new Size(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Size GetAttGdiSize(this XElement root, string attName)
		{
			// A missing or malformed attribute yields an empty 0 by 0 size.
			return GetAttGdiSize(root, attName, new Size(0, 0));
		}

		/// <summary>
		/// Reads Width;Height as doubles, with the same two-part rule.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Windows.Size GetAttSize(this XElement root, string attName, System.Windows.Size defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			var l = att.Value.Split(';');
			if (l.Length != 2)
			{
				return defaultValue;
			}
			double x, y;
			double.TryParse(l[0], NumberStyles.Any, CommonConstants.Serialization_Culture, out x);
			double.TryParse(l[1], NumberStyles.Any, CommonConstants.Serialization_Culture, out y);
			// The WPF Size constructor throws ArgumentException for a negative width or height. So
			// -1;5 throws here rather than returning defaultValue.
			return new System.Windows.Size(x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.Windows.Size GetAttSize(this XElement root, string attName)
		{
			return GetAttSize(root, attName, new System.Windows.Size(0, 0));
		}
		#endregion Size

		#region String (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAttString(this XElement root, string attName, string defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// An empty attribute returns an empty string, not defaultValue. Only a missing
			// attribute gives the default.
			return att.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAttString(this XElement root, string attName)
		{
			// A missing attribute yields null.
			return GetAttString(root, attName, null);
		}
		#endregion String

		#region int defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetAttInt(this XElement root, string attName)
		{
			return GetAttInt(root, attName, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetAttInt(this XElement root, string attName, int defaultValue)
		{
			var att = root.Attribute(attName);
			// Empty text returns defaultValue here. Several other integer readers pass empty text
			// straight to Parse.
			if (att == null || string.IsNullOrEmpty(att.Value))
			{
				return defaultValue;
			}
			// Malformed text throws FormatException, and an out-of-range value throws
			// OverflowException.
			return int.Parse(att.Value, CommonConstants.Serialization_Culture);
		}
		#endregion int

		#region GridLength (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GridLength GetAttGridLength(this XElement root, string attName, GridLength defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Parses with the same culture SetAtt(GridLength) uses. Text the converter does not
			// recognise throws.
			return (GridLength)_gridLengthConverter.ConvertFromString(null, CommonConstants.Serialization_Culture, att.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GridLength GetAttGridLength(this XElement root, string attName)
		{
			// A missing attribute yields GridLength.Auto.
			return root.GetAttGridLength(attName, GridLength.Auto);
		}
		#endregion GridLength

		#region short defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static short GetAttShort(this XElement root, string attName, short defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Nothing checks for empty text: an empty attribute throws FormatException, and a
			// value outside -32768..32767 throws OverflowException.
			return short.Parse(att.Value, CommonConstants.Serialization_Culture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static short GetAttShort(this XElement root, string attName)
		{
			return GetAttShort(root, attName, 0);
		}
		#endregion short

		#region byte defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte GetAttByte(this XElement root, string attName, byte defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Only 0..255 parses. 256 throws OverflowException, and empty text throws
			// FormatException.
			return byte.Parse(att.Value, CommonConstants.Serialization_Culture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte GetAttByte(this XElement root, string attName)
		{
			return GetAttByte(root, attName, 0);
		}
		#endregion byte

		#region long defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long GetAttLong(this XElement root, string attName, long defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Empty or non-numeric text throws instead of returning defaultValue.
			return long.Parse(att.Value, CommonConstants.Serialization_Culture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long GetAttLong(this XElement root, string attName)
		{
			return GetAttLong(root, attName, 0);
		}
		#endregion long

		#region ulong defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong GetAttULong(this XElement root, string attName)
		{
			return GetAttULong(root, attName, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong GetAttULong(this XElement root, string attName, ulong defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// A leading minus sign on a nonzero value, e.g. -1, throws OverflowException.
			return ulong.Parse(att.Value, CommonConstants.Serialization_Culture);
		}
		#endregion ulong

		#region uint defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint GetAttUInt(this XElement root, string attName)
		{
			return GetAttUInt(root, attName, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint GetAttUInt(this XElement root, string attName, uint defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Accepts 0..4294967295. A negative value or empty text throws.
			return uint.Parse(att.Value, CommonConstants.Serialization_Culture);
		}
		#endregion uint

		#region ushort defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort GetAttUShort(this XElement root, string attName)
		{
			return GetAttUShort(root, attName, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort GetAttUShort(this XElement root, string attName, ushort defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Accepts 0..65535. 65536 throws OverflowException.
			return ushort.Parse(att.Value, CommonConstants.Serialization_Culture);
		}
		#endregion ushort

		#region double defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetAttDouble(this XElement root, string attName, double defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Decimal and group separators come from the serialization culture, so 1.5 and 1,5
			// read differently depending on that culture. Malformed text throws FormatException.
			return double.Parse(att.Value, CommonConstants.Serialization_Culture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetAttDouble(this XElement root, string attName)
		{
			return GetAttDouble(root, attName, 0);
		}
		#endregion double

		#region float defaultValue (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float GetAttFloat(this XElement root, string attName, float defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// Same parsing rules as GetAttDouble, narrowed to float.
			return float.Parse(att.Value, CommonConstants.Serialization_Culture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float GetAttFloat(this XElement root, string attName)
		{
			return GetAttFloat(root, attName, 0);
		}
		#endregion float

		#region bool (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetAttBool(this XElement root, string attName, bool defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// bool.Parse accepts True or False in any case. Any other text, including empty text,
			// throws FormatException.
			return bool.Parse(att.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetAttBool(this XElement root, string attName)
		{
			// A missing attribute yields false.
			return GetAttBool(root, attName, false);
		}
		#endregion bool
		#endregion bool defaultValue

		#region Uri (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Uri GetAttUri(this XElement root, string attName)
		{
			// A missing attribute yields null.
			return GetAttUri(root, attName, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Uri GetAttUri(this XElement root, string attName, Uri defaultValue)
		{
			var att = root.Attribute(attName);
			if (att == null)
			{
				return defaultValue;
			}
			// RelativeOrAbsolute accepts both absolute text and relative paths such as
			// images/a.png. Malformed text throws UriFormatException.
			return new Uri(att.Value, UriKind.RelativeOrAbsolute);
		}
		#endregion Uri
		#endregion bool
		#endregion GetAtt

		#region IO (11) 

		#region Creation (4) 

		#region XmlWriter (2) 

		/// <summary>
		/// Hands the caller a new MemoryStream along with a writer over it. The caller owns the
		/// stream, and must flush the writer and rewind the stream before reading the XML back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextWriter CreateXmlWriter(out System.IO.MemoryStream underlyingStream)
		{
			underlyingStream = new System.IO.MemoryStream();
			return CreateXmlWriter(underlyingStream);
		}

		/// <summary>
		/// Round-trips e through the stream and returns a reader already standing on the first
		/// node. The stream must be writable, readable and seekable. Writing starts at its current
		/// position but reading restarts at 0, so pass an empty stream or one at position 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextReader CreateXmlReader(this XElement e, System.IO.Stream underlyingStream)
		{
			PrismNullArgumentException.VerifyNotNull(e, "e");
			var w = CreateXmlWriter(underlyingStream);
			e.WriteTo(w);
			// Flush pushes buffered output into the stream. Without it the reader could see a
			// partial document.
			w.Flush();
			// Rewinds the stream so the reader starts at the beginning of what was just written.
			underlyingStream.Position = 0;
			return CreateXmlReader(underlyingStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextReader CreateXmlReader(string xml)
		{
			PrismNullArgumentException.VerifyNotNull(xml, "xml");
			// XmlNodeType.Element with a null context parses xml as an element fragment, so the
			// text need not be a complete document with a single root.
			XmlTextReader x = new XmlTextReader(xml, XmlNodeType.Element, null);
			// With no resolver, external DTDs and entities are not fetched while parsing.
			x.XmlResolver = null;
			// Significant keeps whitespace that carries meaning, such as inside
			// xml:space="preserve", and drops insignificant whitespace nodes.
			x.WhitespaceHandling = WhitespaceHandling.Significant;
			x.Read();	//read into root elementside.
			return x;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextWriter CreateXmlWriter(this System.IO.Stream stream)
		{
			PrismNullArgumentException.VerifyNotNull(stream, "stream");
			// A stream that cannot be written throws IOException before any writer is built.
			if (!stream.CanWrite)
			{
				throw new System.IO.IOException("Cannot create XML Writer from given stream (Cannot Write to Stream)");
			}
			// Writes UTF-16 (Encoding.Unicode) with indented formatting. Readers of the bytes must
			// expect that encoding.
			return new XmlTextWriter(stream, System.Text.Encoding.Unicode) { Formatting = Formatting.Indented };
		}
		#endregion XmlWriter

		#region XmlReader (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextReader CreateXmlReader(out System.IO.MemoryStream underlyingStream)
		{
			underlyingStream = new System.IO.MemoryStream();
			// The reader sits over an empty stream and is not advanced. The caller must fill and
			// rewind the stream before the first Read.
			XmlTextReader x = new XmlTextReader(underlyingStream);
			x.XmlResolver = null;
			x.WhitespaceHandling = WhitespaceHandling.Significant;
			return x;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XmlTextReader CreateXmlReader(this System.IO.Stream stream)
		{
			PrismNullArgumentException.VerifyNotNull(stream, "stream");
			// A stream that cannot be read throws IOException before any reader is built.
			if (!stream.CanRead)
			{
				throw new System.IO.IOException("Cannot create XML Reader from given stream (Cannot Read from Stream)");
			}
			XmlTextReader x = new XmlTextReader(stream);
			x.XmlResolver = null;
			x.WhitespaceHandling = WhitespaceHandling.Significant;
			x.Read();	//read into root element
			return x;
		}
		#endregion XmlReader
		#endregion Creation


		#region IsSupportedAttributeValue (1) 

		/// <summary>
		/// Returns true when t passes one of the listed IsAssignableFrom tests. Type is not among
		/// them, although the dispatching SetAtt and GetAtt overloads accept it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSupportedAttributeValue(Type t)
		{
			if (typeof(bool).IsAssignableFrom(t) ||
				(typeof(bool?).IsAssignableFrom(t)) ||
				(typeof(Color).IsAssignableFrom(t)) ||
				(typeof(DateTime).IsAssignableFrom(t)) ||
				(typeof(Enum).IsAssignableFrom(t)) ||
				(typeof(float).IsAssignableFrom(t)) ||
				(typeof(double).IsAssignableFrom(t)) ||
				(typeof(int).IsAssignableFrom(t)) ||
				(typeof(int?).IsAssignableFrom(t)) ||
				(typeof(long).IsAssignableFrom(t)) ||
				(typeof(uint).IsAssignableFrom(t)) ||
				(typeof(ulong).IsAssignableFrom(t)) ||
				(typeof(ushort).IsAssignableFrom(t)) ||
				(typeof(short).IsAssignableFrom(t)) ||
				(typeof(byte).IsAssignableFrom(t)) ||
				(typeof(string).IsAssignableFrom(t)) ||
				(typeof(Version).IsAssignableFrom(t)) ||
				(typeof(System.Windows.Point).IsAssignableFrom(t)) ||
				(typeof(System.Windows.Size).IsAssignableFrom(t)) ||
				(typeof(Point).IsAssignableFrom(t)) ||
				(typeof(Size).IsAssignableFrom(t)) ||
				(typeof(GridLength).IsAssignableFrom(t)) ||
				(typeof(CultureInfo).IsAssignableFrom(t)) ||
				(typeof(TimeSpan).IsAssignableFrom(t)) ||
				(typeof(string).IsAssignableFrom(t)) ||
				(typeof(Uri).IsAssignableFrom(t))
				)
			{
				return true;
			}
			return false;
		}
		#endregion IsSupported

		#region Read/Write element (7) 

		#region Get (7) 

		#region XElement (3) 

		#region Reading (5) 

		#region XElement (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XElement GetFirstElement(this XElement root)
		{
			// A null root yields null instead of throwing, so calls can chain on a possibly
			// missing element.
			if (root == null)
				return null;
			// Returns the first child element in document order, or null when root has no child
			// elements.
			return root.Elements().FirstOrDefault();
		}

		/// <summary>
		/// Derives the element name from o's runtime type name with backticks replaced, e.g. an
		/// object of type List&lt;int&gt; looks for List_1. allowNull tolerates only a null root or
		/// a missing element; a null o still throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XElement Get(this XElement root, object o, bool allowNull)
		{
			if (allowNull && root == null)
				return null;

			PrismNullArgumentException.VerifyNotNull(root, "root");
			PrismNullArgumentException.VerifyNotNull(o, "o");
			return root.Get(GetValidXName(o.GetType().Name), allowNull);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XElement Get(this XElement root, string name, bool allowNull)
		{
			if (allowNull && root == null)
				return null;
			PrismNullArgumentException.VerifyNotNull(root, "root");
			PrismNullArgumentException.VerifyNotNull(name, "name");
			XElement rv = null;

			// If root itself has the name it is returned, so callers may pass either the named
			// element or its parent. The test uses LocalName, while Element(name) looks for a
			// child with that name in no namespace.
			if (root.Name.LocalName.Equals(name))
			{
				rv = root;
			}
			else
			{
				rv = root.Element(name);
				// With allowNull false a missing child throws DeserializationException; with
				// allowNull true the method returns null.
				if (!allowNull)
				{
					if (rv == null)
						throw new DeserializationException("error deserizliaing, expecting '" + name + "' got '" + root.Name.LocalName + "'");
				}
			}
			return rv;
		}
		#endregion XElement
		#endregion Reading
		#endregion XElement

		#region Object (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object ReadXaml(this XElement root, string childName, bool getFirstChild)
		{
			if (root == null)
				return null;
			// A missing child makes Element return null. The extension call on null then returns
			// null rather than throwing.
			return root.Element(childName).ReadXaml(getFirstChild);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object ReadXaml(this XElement root, bool getFirstChild)
		{
			if (root == null)
				return null;
			// getFirstChild parses the first child element instead of root itself. This matches
			// the wrapper layout that WriteXaml(childName, o) creates.
			if (getFirstChild)
			{
				root = root.Elements().FirstOrDefault();
				if (root == null)
					return null;
			}
			XmlReader xr = null;
			object rv = null;
			try
			{
				xr = root.CreateReader();
				// XamlReader.Load builds the object tree from the element's XAML. Parse errors
				// propagate only after the finally block has closed the reader.
				rv = XamlReader.Load(xr);
			}
			finally
			{
				if (xr != null)
					xr.Close();
			}
			return rv;
		}
		#endregion Object
		#endregion Get

		#region Write (4) 

		#region XElement (4) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteXaml(this XElement root, object objectToWrite)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");
			PrismNullArgumentException.VerifyNotNull(objectToWrite, "objectToWrite");
			XmlWriter w = null;
			try
			{
				// CreateWriter appends whatever is written as new content of root. XamlWriter.Save
				// therefore places the object's XAML element inside root, after any existing
				// children.
				w = root.CreateWriter();
				XamlWriter.Save(objectToWrite, w);
				// Flush commits the written content to root before the writer is closed. The
				// finally block releases the writer even when Save throws.
				w.Flush();
			}
			finally
			{
				if (w != null)
					w.Close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteXaml(this XElement root, string childName, object objectToWrite)
		{
			// childName must be non-null and non-empty, since it becomes the wrapper element's
			// name.
			PrismNullArgumentException.VerifyNotNullOrEmpty(childName, "childName");
			var child = new XElement(childName);
			child.WriteXaml(objectToWrite);
			// The result is <childName> holding the object's XAML element, added under root.
			// ReadXaml(childName, true) reads this layout back.
			root.Add(child);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteXml(object o, XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(o, "o");
			PrismNullArgumentException.VerifyNotNull(root, "root");
			// An object implementing IXmlAble is skipped and nothing is written. Every other
			// object is written as XAML inside root.
			if (o is IXmlAble)
				return;
			else
				root.WriteXaml(o);
		}
		#endregion XElement
		#endregion Write

		#region ReadXml (1) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object ReadXml(this XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");

			object rv = null;
			// An element with an attribute named IXmlAble yields null. Otherwise root itself, not
			// its first child, is parsed as XAML.
			if (root.Attribute("IXmlAble") == null)
				rv = root.ReadXaml(false);
			return rv;
		}
		#endregion ReadXml

		#region GetXmlPropertyName (2) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetXmlPropertyName(this string elementName, string propertyName)
		{
			// Builds XAML property-element names: Button and Width give Button.Width, with
			// backticks in either part replaced.
			return GetValidXName(elementName) + '.' + GetValidXName(propertyName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetValidXName(string name)
		{
			// Backtick is not allowed in XML names, but CLR generic type names contain it, so
			// Dictionary`2 becomes Dictionary_2. name must be non-null.
			return name.Replace('`', '_');
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetValidXName<T>()
		{
			// Uses the type's simple name without namespace, e.g. List_1 for List<string>.
			return GetValidXName(typeof(T).Name);
		}
		#endregion GetXmlPropertyName

		#region GetElement (1) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static XElement GetElement(Color c)
		{
			// Writes each channel as its own byte attribute, so opaque red gives A=255 R=255 G=0
			// B=0. SetAtt(Color) instead writes one hex string.
			return new XElement("Color",
				 new XAttribute("A", c.A),
				 new XAttribute("R", c.R),
				 new XAttribute("G", c.G),
				 new XAttribute("B", c.B)
				 );
		}
		#endregion GetElement

		#region GetColor (1) 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Color GetColor(XElement xmlElement)
		{
			// Get with allowNull accepts either the Color element itself or a parent that holds a
			// Color child. A null xmlElement also ends in Transparent.
			xmlElement = xmlElement.Get("Color", true);
			if (xmlElement == null)
				return Colors.Transparent;
			// A missing channel reads as 0 through GetAttInt, so an element without A produces a
			// fully transparent color.
			return Color.FromArgb(
				 (byte)xmlElement.GetAttInt("A"),
				 (byte)xmlElement.GetAttInt("R"),
				 (byte)xmlElement.GetAttInt("G"),
				 (byte)xmlElement.GetAttInt("B")
			);

		}
		#endregion GetColor
		#endregion Read/Write element
		#endregion IO

		#region Stream in/out (2) 
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static System.IO.Stream StreamOut(this XElement lmnt)
		{
			// The caller receives and owns this stream and is responsible for disposing it.
			System.IO.MemoryStream s = new System.IO.MemoryStream();
			
			// XElement.Save(Stream) writes the element and all its descendants as a document with
			// an XML declaration.
			lmnt.Save(s);
			// Rewinds the stream so the caller reads from the first byte rather than from the end
			// of the written data.
			s.Position = 0;
			return s;
		}
		#endregion Stream in/out

		#endregion XElement Extensions

		#endregion Extension Methods

		#endregion Methods
	}
}
