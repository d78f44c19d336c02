/*
 * Keeps one process-wide table of Prodige drawing styles by name. Keys holds the names in
 * insertion order, and a Hashtable maps each name to its Style. Every static member reaches these
 * through the single instance that the protected constructor stores in oStyles. That instance must
 * be created, through a subclass, before any call. Each later construction replaces it with empty
 * collections. Duplicate names throw KeyAlreadyExistsException and null arguments throw
 * NullReferenceException.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Drawing
{
	public class VGStyles
	{
		private StringCollection	oKeys;
		private Hashtable			oTable;

		static private VGStyles		oStyles;

		static public void RemoveStyle(string key)
		{
			if (key == null)
				throw new NullReferenceException("Non null Key");
			
			// Removing a name that is not present does nothing in either collection.
			Keys.Remove(key);
			Table.Remove(key);
		}

		static public void AddStyle(string key, Style style)
		{
			if (key == null)
				throw new NullReferenceException("Non null Key");

			if (style == null)
				throw new NullReferenceException("Non null Style");

			if (Table.ContainsKey(key))
				throw KeyAlreadyExistsException.Generate(key);
			
			Keys.Add(key);
			Table.Add(key, style);
		}
		static public void AddStyle(Style style)
		{

			if (style == null)
                throw new NullReferenceException("Non null Style");


			// The style's own Name becomes the key, and it must be neither null nor empty.
			if (style.Name == null || (style.Name.Equals( String.Empty)))
				throw new NullReferenceException("Non null/ empty Key");
			
			if (Table.ContainsKey(style.Name))
				throw KeyAlreadyExistsException.Generate(style.Name);
			
			Keys.Add(style.Name);
			Table.Add(style.Name, style);
		}

		static public Style GetStyle(string key)
		{
			if (key == null)
				throw new NullReferenceException("Non null Key");

			// A missing key yields null rather than an exception.
			if (Table.ContainsKey(key) == false)
				return null;
			
			return Table[key] as Style;
		}

		protected VGStyles()
		{
			oStyles = this;
			oKeys = new StringCollection();
			oTable = new Hashtable();
		}

	

		#region Accesseurs
		static private VGStyles Styles
		{
			get {return oStyles;}
		}
		static private Hashtable Table
		{
			get {return Styles.oTable;}
		}
		/// <summary>
		/// Returns the live collection; only AddStyle and RemoveStyle keep it in step with Table.
		/// </summary>
		static public StringCollection Keys
		{
			get {return Styles.oKeys; }
		}
		#endregion accesseurs
	}
}
