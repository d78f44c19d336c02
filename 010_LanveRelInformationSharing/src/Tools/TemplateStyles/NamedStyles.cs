/*
 * An ordered list of NamedStyle entries plus a theme colour, searched by role, by Style or by
 * entry. Add is the path that keeps entries unique: it skips null and any entry whose Style or
 * role is already present, so entries added this way hold at most one per role. The indexer
 * setters replace entries in place without that check. Lookups return the first match in list
 * order, and bad indices return null or do nothing instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.GridServices;
using System.Drawing;

namespace LanveRel.InformationSharing.Tools.TemplateStyles
{	
	public class NamedStyles
	{
		#region Members

		private List<NamedStyle> _namedStyles;
		private Color _themeColor;

		#endregion

		#region Constructors

		public NamedStyles( Color themeColor )
		{
			_namedStyles = new List<NamedStyle>();			
			_themeColor = themeColor;
		}
		#endregion

		#region Public Members
		
		public Color ThemeColor
		{
			get
			{
				return _themeColor;
			}
			set
			{
				_themeColor = value;
			}
		}

		public int Count
		{
			get { return _namedStyles.Count; }
		}

		/// <summary>
		/// Is -1 when the list is empty, so every range check that uses it rejects all indices.
		/// </summary>
		public int LastIndex
		{
			get { return Count - 1; }
		}



		public bool IsEmpty()
		{
			return Count == 0;
		}

		/// <summary>
		/// Returns the first entry with the role, or null when there is none.
		/// </summary>
		public NamedStyle GetNamedStyle( NamedStyle.AVAILBLE_STYLE_TYPES styleType )
		{
			if( IsEmpty() == true )
				return null;

			foreach( var namedStyle in _namedStyles )
				if( namedStyle.StyleType == styleType )
					return namedStyle;

			return null;
		}

		/// <summary>
		/// Styles are compared with ==, and the first entry that matches is returned.
		/// </summary>
		public NamedStyle GetNamedStyle( Style style )
		{
			if( IsEmpty() == true )
				return null;

			foreach( var namedStyel in _namedStyles )
				if( namedStyel.Style == style )
					return namedStyel;

			return null;
		}

		public bool Contains( Style style )
		{
			return GetNamedStyle( style ) != null;
		}

		public bool Contains( NamedStyle.AVAILBLE_STYLE_TYPES styleType )
		{
			return GetNamedStyle( styleType ) != null;
		}

		/// <summary>
		/// Looks for this exact NamedStyle using ==, not for an entry with the same Style or the
		/// same role.
		/// </summary>
		public bool Contains( NamedStyle namedStyle )
		{
			if( IsEmpty() == true )
				return false;

			foreach( var namedStyel in _namedStyles )
				if( namedStyel == namedStyle )
					return true;

			return false;
		}

		public int IndexOf( NamedStyle.AVAILBLE_STYLE_TYPES styleType )
		{
			for( int i = 0; i < _namedStyles.Count; i++ )
				if( _namedStyles[i].StyleType == styleType )
					return i;

			return -1;
		}

		public int IndexOf( Style style )
		{
			for( int i = 0; i < _namedStyles.Count; i++ )
				if( _namedStyles[i].Style == style )
					return i;

			return -1;
		}

		/// <summary>
		/// Same linear scan as the two IndexOf overloads, matching on the entry itself; gives -1
		/// when it is not found.
		/// </summary>
		public int InsexOf( NamedStyle namedStyle )
		{
			for( int i = 0; i < _namedStyles.Count; i++ )
				if( _namedStyles[i] == namedStyle )
					return i;

			return -1;
		}

		public void Add( NamedStyle namedStyle )
		{
			if( namedStyle == null )
				return;

			// Example: while a HEADER entry exists, Add(s, HEADER) is ignored. So is adding a BODY
			// entry that reuses a Style already in the list.
			if( Contains( namedStyle.Style ) == true || Contains( namedStyle.StyleType ) == true )
				return;

			_namedStyles.Add( namedStyle );
		}

		public void Add( Style style, NamedStyle.AVAILBLE_STYLE_TYPES styleType )
		{
			var namedStyel = new NamedStyle( style, styleType );
			Add( namedStyel );
		}

		/// <summary>
		/// Removes only the first entry with the role, then stops.
		/// </summary>
		public void Remove( NamedStyle.AVAILBLE_STYLE_TYPES styleType )
		{
			for( int i = 0; i < _namedStyles.Count; i++ )
				if( _namedStyles[i].StyleType == styleType )
				{
					_namedStyles.RemoveAt( i );
					return;
				}
		}

		public void Remove( Style style )
		{	
			
			for( int i = 0; i < _namedStyles.Count; i++ )
				if( _namedStyles[i].Style == style )
				{
					_namedStyles.RemoveAt( i );
					return;
				}
		}

		public void Remove( Style style, NamedStyle.AVAILBLE_STYLE_TYPES styleType )
		{	
			
			for( int i = 0; i < _namedStyles.Count; i++ )
				if( _namedStyles[i].StyleType == styleType && _namedStyles[i].Style == style )
				{
					_namedStyles.RemoveAt( i );
					return;
				}
		}

		public void Remove( NamedStyle namedStyle )
		{
			// Uses List.Contains, which compares with Equals, so an entry that is absent does
			// nothing.
			if( _namedStyles.Contains( namedStyle ) == false )
				return;

			_namedStyles.Remove( namedStyle );
		}

		public void RemoveAt( int index )
		{ 
			// Example: when Count is 3, only indices 0 to 2 remove anything; -1 and 3 are ignored.
			if( index < 0 || index > LastIndex )
				return;

			_namedStyles.RemoveAt( index );
		}

		public void Clear()
		{
			_namedStyles.Clear();
		}		

		public NamedStyle this[int index]
		{
			get
			{
				// An index out of range gives null rather than an exception.
				if( index < 0 || index > LastIndex )
					return null;

				return _namedStyles[index];
			}
			set
			{
				if( index < 0 || index > LastIndex )
					return;

				_namedStyles[index] = value;
			}
		}

		public NamedStyle this[NamedStyle.AVAILBLE_STYLE_TYPES styleType]
		{
			get{ return GetNamedStyle( styleType ); }
			set
			{
				// Only an entry that already has the role can be replaced, at its current
				// position; if none exists the value is not added.
				var item = GetNamedStyle( styleType );
				if( item == null )
					return;

				// The new value goes in as given, so it may carry another role or be null, which
				// Add would not have let through.
				_namedStyles[_namedStyles.IndexOf( item )] = value;				
			}
		}

		public NamedStyle this[Style style]
		{
			get{ return GetNamedStyle( style ); }
			set
			{
				// Matches the existing entry on its Style and replaces it at the same position.
				var item = GetNamedStyle( style );
				if( item == null )
					return;

				_namedStyles[_namedStyles.IndexOf( item )] = value;				
			}
		}

		#region Sort Members

		private int Comparer( NamedStyle namedStyel1, NamedStyle namedStyle2 )
		{	
			// A null entry, which only the indexer setters can put in the list, is treated as
			// equal to everything.
			if( namedStyel1 == null || namedStyle2 == null )
			{
				return 0;
			}

			// Ordering comes from the display titles, so entries end up as BODY, HEADER, NONE,
			// VALUES ("Body…", "Header…", "No style…", "Values…").
			return string.Compare( namedStyel1.Title, namedStyle2.Title );
		}

		public void Sort()
		{			
			_namedStyles.Sort( Comparer );
		}

		#endregion

		public NamedStyles Clone()
		{
			var namedStyels = new NamedStyles( _themeColor );

			// Each entry is cloned and goes in through Add, so the copy keeps the source order and
			// faces the same duplicate checks.
			for( int i = 0; i < Count; i++ )
				namedStyels.Add( _namedStyles[i].Clone() );

			return namedStyels;
		} 

		#endregion
	}

}
