using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSourceWizard.Handlers
{
    /// <summary>
    /// Static factory methods that construct the level collection types below.
    /// </summary>
    class LevelsWizardHandler
    {
        public static LevelFields    CreateLevelFields()
        {
            return new LevelFields();
        }

        public static Levels CreateLevels( string fieldName, SqlDbType fieldDataType )
        {
            return new Levels( fieldName, fieldDataType );
        }

        public static LevelProperties CreateLevelProperties( string name, string alias, LevelTypes  levelType )
        {
            return new LevelProperties( name, alias, levelType );
        }

    }

 
    /// <summary>
    /// Holds Levels entries identified by field name and SqlDbType. Names are compared with
    /// case-sensitive string Equals, and lookups return the first match in insertion order.
    /// </summary>
    public class LevelFields
    {
        private List<Levels> _levels;

        public LevelFields()
        {
            _levels = new List<Levels>();
        }


        public int Count
        {
            get
            {
                if ( _levels == null )
                {
                    return 0;
                }

                return _levels.Count;
            }
        }


        /// <summary>
        /// Appends the new entry and then returns the first entry with the same name and type. If
        /// ("Date", DateTime) is added twice, the earlier entry is returned, not the one just
        /// added.
        /// </summary>
        public Levels Add( string fieldName, SqlDbType fieldDataType )
        {
            _levels.Add( new Levels( fieldName, fieldDataType ) );

            return GetLevels( fieldName, fieldDataType );
        }

        public void Clear()
        {
            _levels.Clear();
        }


        /// <summary>
        /// Removes only the first entry whose field name matches, whatever its data type; later
        /// duplicates stay.
        /// </summary>
        public void Remove( string fieldName )
        {
            if ( _levels == null )
            {
                return;
            }

            for ( int i = 0; i < _levels.Count; ++i )
            {
                if ( _levels[i].FieldName.Equals( fieldName ) )
                {
                    _levels.RemoveAt( i );
                    return;
                }
            }
        }

        /// <summary>
        /// Like the name-only overload, but the data type must match too, so ("Date", DateTime)
        /// leaves ("Date", Date) in place.
        /// </summary>
        public void Remove(string fieldName, SqlDbType dataType)
        {
            if (_levels == null)
            {
                return;
            }

            for (int i = 0; i < _levels.Count; ++i)
            {
                if (_levels[i].FieldName.Equals(fieldName) && _levels[i].FieldDataType == dataType )
                {
                    _levels.RemoveAt(i);
                    return;
                }
            }
        }


        /// <summary>
        /// The old entry is found by field name only, and the new entry is appended at the end, so
        /// replacing changes its position in the collection.
        /// </summary>
        public void Replace( Levels oldLevels, Levels newLevels )
        {
            if ( oldLevels == null || newLevels == null )
            {
                return;
            }

            Remove( oldLevels.FieldName );
            _levels.Add( newLevels );
            return;
        }

        
        ///<summary>
        ///this function returns only one Levels element in the collection that has given fieldName (in case of duplicates other accesor should be used)
        ///</summary>
        ///<param name="fieldName">columnName</param>
        ///<returns>one Levels element in the collection that has given fieldName</returns>
        public Levels GetLevels( string fieldName )
        {
            if ( _levels == null )
            {
                return null;
            }

            // With duplicate names, only the earliest entry is reachable through this lookup and
            // the matching indexer.
            for ( int i = 0; i < _levels.Count; ++i )
            {
                if ( _levels[i].FieldName.Equals( fieldName ) )
                {
                    return _levels[i];
                }
            }

            return null;
        }

        public Levels this[ string fieldName ]
        {
            get 
            {
                return GetLevels( fieldName );
            }
        }


        public Levels GetLevels( string fieldName, SqlDbType fieldDataType )
        {
            if ( _levels == null )
            {
                return null;
            }

            for ( int i = 0; i < _levels.Count; ++i )
            {
                if ( _levels[i].FieldName.Equals( fieldName ) && _levels[i].FieldDataType == fieldDataType )
                {
                    return _levels[i];
                }
            }

            return null;
        }

        public Levels this[string fieldName, SqlDbType fieldDataType]
        {
            get
            {
                return GetLevels(fieldName, fieldDataType);
            }
        }

        /// <summary>
        /// Unlike the int indexer of Levels, an out-of-range index is not caught here, and List
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public Levels this[ int index ]
        {
            get 
            {
                return _levels[index];
            }
        }
    }

    /// <summary>
    /// One field's level definitions, kept unique by level name. FieldName and FieldDataType
    /// identify the field and play no part in Equals.
    /// </summary>
    public class Levels
    {

        #region private members
        private string      _fieldName;
        private SqlDbType   _fieldDataType;
        private List<LevelProperties>  _levels;
        #endregion

        #region constructor and destructor


        public Levels( string fieldName, SqlDbType dataType )
        {
            _levels = new List<LevelProperties>();
            _fieldName = fieldName;
            _fieldDataType = dataType;
        }
        #endregion

        #region public members accessor methods

        public string FieldName
        {
            get 
            { 
                return _fieldName; 
            }
            set 
            { 
                _fieldName =  value; 
            }
        }

        public SqlDbType FieldDataType
        {
            get
            {
                return _fieldDataType;
            }

            set
            {
                _fieldDataType = value;
            }
        }
        #endregion  // Public Members Accessor Methods


        #region adding and removing from collection
        /// <summary>
        /// Duplicate names are skipped silently, so the first definition for a name wins and later
        /// alias or type values are dropped.
        /// </summary>
        public void Add( string name, string alias, LevelTypes levelType )
        {
            if ( Exists( name ) )
            {
                return;
            }
            _levels.Add( new LevelProperties( name, alias, levelType ) );
        }

        ///<summary>
        ///Add function include basic checking of contents (properties must be non null) and then calls the Add(string, string, LevelTypes )
        ///</summary>
        public void Add( MetaDataLevel metaDataLevel )
        {
            if ( metaDataLevel == null )
            {
                return;
            }

            // The level's BaseColumn becomes the name and its Caption becomes the alias.
            Add( metaDataLevel.BaseColumn, metaDataLevel.Caption, metaDataLevel.LevelType );
        }


        ///<summary>
        ///this Add function adds a batch of MetaDataLevels to the collection. It checks if the object is not null and then uses the Add( MetaDataLevel ) function
        ///to insert the particular ojbect to the internal collection.
        ///</summary>
        public void Add( MetaDataLevelDictionary levels )
        {
            if ( levels == null )
            {
                return;
            }

            foreach ( MetaDataLevel level in levels )
            {
                Add( level );
            }

        }

        ///<summary>
        ///this Add function has the cleanFirst flag which will erase the collection before attempting to add new elements
        ///then the old Add function is called
        ///</summary>
        ///<param name="clearFirst">when flag is set to true, collection will be emptied before the add operation</param>
        public void Add( MetaDataLevelDictionary levels, bool clearFirst )
        {
            // With clearFirst, the result holds only the given levels. Without it, names that
            // already exist keep their old properties.
            if ( clearFirst )
            {
                RemoveAll();
            }
            Add( levels );

        }
        public void Remove( string name )
        {
            // this[name] returns the first match or null. List.Remove then uses
            // LevelProperties.Equals, which compares names only, so at most one entry with that
            // name is removed, and nothing is removed when none exists.
            this._levels.Remove( this[name] );
        }


        public void RemoveAt( int index )
        {
            // An index past the end is ignored instead of throwing.
            if ( index > _levels.Count - 1 )
            {
                return;
            }

            _levels.RemoveAt( index );
        }

        public void RemoveAll()
        {
            _levels.Clear();
        }
        #endregion

        #region collection indexer accessor methods
        public LevelProperties this[int index]
        {
            get
            {
                // Out-of-range indexes, negative or too large, return null instead of throwing.
                if ( 0 > index || index > _levels.Count - 1 )
                {
                    return null;
                }
                return _levels[index];
            }
        }


        ///<summary>
        ///this function is an accessor for finding the Levels seeking with the spicific name
        ///</summary>
        public LevelProperties this[string name]
        {
            get
            {
                for ( int i = 0; i < _levels.Count; ++i )
                { 
                    // Case-sensitive name match; the first entry with that name is returned.
                    if ( _levels[i].Name.Equals( name))
                    {
                        return _levels[i];
                    }
                }
                return null;
            }
        }


        public LevelProperties this[string name, LevelTypes  levelType]
        {
            get
            {
                for ( int i = 0; i < _levels.Count; ++i )
                { 
                    if ( _levels[i].Name.Equals( name) && _levels[i].LevelType == levelType)
                    {
                        return _levels[i];
                    }
                }
                return null;
            }
        }

        #endregion


        public int Count
        {
            get
            {
                if ( _levels == null )
                {
                    return 0;
                }
                else
                {
                    return _levels.Count;
                }
            }
        }

        public bool Exists( string name )
        {
            return ( this[name] != null );
        }

        /// <summary>
        /// An empty collection returns true, because no level has a determined type.
        /// </summary>
        public bool IsAllLevelTypesUndetermined()
        {
            if ( _levels == null )
            {
                return false;
            }

            foreach ( LevelProperties level in _levels )
            {
                if ( level.LevelType != LevelTypes.Undetermined )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null or non-Levels argument falls back to object equality. Otherwise the counts must
        /// match and each of this collection's (name, type) pairs must occur in the other. Order is
        /// ignored, and aliases, field name and field data type are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ( obj == null || !( obj is Levels ) )
            {
                return base.Equals(obj);
            }

            Levels comparedTo = obj as Levels;

            if ( comparedTo.Count != _levels.Count )
            {
                return false;
            }

            for ( int i = 0; i < _levels.Count; ++i )
            {
                // For example, {(Year, Undetermined)} and {(Year, Time)} have equal counts but are
                // not equal, because the type is part of the lookup.
                if ( comparedTo[_levels[i].Name, _levels[i].LevelType] == null )
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return _levels.GetHashCode();
        }
    }


    /// <summary>
    /// One level's name, alias and type. Equality and hashing depend on the name only.
    /// </summary>
    public class LevelProperties
    {
        #region private members
        private LevelTypes  _levelType;
        private string      _name = string.Empty;
        private string      _alias = string.Empty;
        #endregion

        #region constructor and destructor
        public LevelProperties( string name, string alias, LevelTypes levelType )
        {
            _name           = name;
            _alias          = alias;
            _levelType      = levelType;
        }
        #endregion

        #region public members accessor methods
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public string Alias
        {
            get
            {
                return _alias;
            }

            set
            {
                _alias = value;
            }
        }

        public LevelTypes LevelType
        {
            get
            {
                return _levelType;
            }

            set
            {
                _levelType = value;
            }
        }
        #endregion  // Public Members Accessor Methods

        /// <summary>
        /// Two properties with the same name are equal even if their alias or level type differs.
        /// This is what lets List.Remove in Levels find entries by name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ( !( obj is LevelProperties ) )
            {
                return base.Equals(obj);
            }

            return this._name.Equals( ( obj as LevelProperties )._name );
        }

        public override int GetHashCode()
        {
            // Hashes the name alone so that it agrees with Equals. Name must be non-null.
            return _name.GetHashCode();
        }
    }
}
