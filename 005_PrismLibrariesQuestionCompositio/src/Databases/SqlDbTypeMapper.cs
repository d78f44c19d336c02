/*
 * Translates column types reported by different database providers into SqlDbType values. Each
 * static method serves one source: an OleDbType value, OLE DB type-name strings, SQL Server names,
 * and Oracle, Monet, MySQL, PostgreSQL and SQLite names. Each method is a chain of equality tests
 * in order, and the first match wins. On unknown input the Access, Oracle, PostgreSQL and SQLite
 * methods return a default type, while the OLE DB, SQL Server, Monet and MySQL methods throw
 * ArgumentException. Apart from the PostgreSQL method, each lowercases its string input first. The
 * only state is a set of lowercase names built once from the SqlDbType enum.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class SqlDbTypeMapper
	{

		#region Constants


		/// <summary>
		/// Each name is the SqlDbType member name lowercased with the invariant culture, so BigInt
		/// gives "bigint" and UniqueIdentifier gives "uniqueidentifier". FromSqlDbTypeName compares
		/// its lowercased input against these fields.
		/// </summary>
		private static string BIG_INT = SqlDbType.BigInt.ToString().ToLowerInvariant();
		private static string BINARY= SqlDbType.Binary.ToString().ToLowerInvariant();
		private static string BIT= SqlDbType.Bit.ToString().ToLowerInvariant();
		private static string CHAR= SqlDbType.Char.ToString().ToLowerInvariant();
		private static string DATE_TIME= SqlDbType.DateTime.ToString().ToLowerInvariant();
		private static string DECIMAL= SqlDbType.Decimal.ToString().ToLowerInvariant();
		private static string FLOAT= SqlDbType.Float.ToString().ToLowerInvariant();
		private static string IMAGE= SqlDbType.Image.ToString().ToLowerInvariant();
		private static string INT= SqlDbType.Int.ToString().ToLowerInvariant();
		private static string MONEY= SqlDbType.Money.ToString().ToLowerInvariant();
		private static string NCHAR= SqlDbType.NChar.ToString().ToLowerInvariant();
		private static string NTEXT= SqlDbType.NText.ToString().ToLowerInvariant();
		private static string NVARCHAR= SqlDbType.NVarChar.ToString().ToLowerInvariant();
		private static string REAL= SqlDbType.Real.ToString().ToLowerInvariant();
		private static string SMALL_DATE_TIME = SqlDbType.SmallDateTime.ToString().ToLowerInvariant();
		private static string SMALL_INT = SqlDbType.SmallInt.ToString().ToLowerInvariant();
		private static string SMALL_MONEY= SqlDbType.SmallMoney.ToString().ToLowerInvariant();
		private static string TEXT= SqlDbType.Text.ToString().ToLowerInvariant();
		private static string TIME_STAMP= SqlDbType.Timestamp.ToString().ToLowerInvariant();
		private static string TINY_INT= SqlDbType.TinyInt.ToString().ToLowerInvariant();
		private static string UNIQUE_IDENTIFIER = SqlDbType.UniqueIdentifier.ToString().ToLowerInvariant();
		private static string VAR_BINARY= SqlDbType.VarBinary.ToString().ToLowerInvariant();
		private static string VAR_CHAR= SqlDbType.VarChar.ToString().ToLowerInvariant();
		private static string VARIANT= SqlDbType.Variant.ToString().ToLowerInvariant();
		/// <summary>
		/// SqlDbType has no Numeric member, so this name is a literal. FromSqlDbTypeName maps it to
		/// Decimal.
		/// </summary>
		private static string NUMERIC = "numeric";


		#endregion

		#region Static Mappers

		/// <summary>
		/// The parameter is an OleDbType value, not a name. Each branch returns at once, and any
		/// value not tested, such as OleDbType.VarBinary or OleDbType.LongVarChar, falls through to
		/// Variant instead of throwing.
		/// </summary>
		public static SqlDbType FromAccess2007TypeName(OleDbType sqlDbType)
		{
			// Unsigned types are folded into the signed SqlDbType of the same width, so
			// UnsignedBigInt returns BigInt. UnsignedSmallInt and UnsignedTinyInt are handled the
			// same way below.
			if(sqlDbType == OleDbType.BigInt || sqlDbType == OleDbType.UnsignedBigInt)
			{
				return SqlDbType.BigInt;
			}
			//128	adBinary	Indicates a binary value. 
			else if(sqlDbType == OleDbType.Binary)
			{
				return SqlDbType.Binary;
			}
			//11	adBoolean	Indicates a Boolean value. 
			else if(sqlDbType == OleDbType.Boolean)
			{
				return SqlDbType.Bit;
			}
			//8	adBSTR	Indicates a null-terminated character string (Unicode). 
			else if(sqlDbType == OleDbType.BSTR)
			{
				return SqlDbType.NChar;
			}
			//129	adChar	Indicates a character value. 
			else if(sqlDbType == OleDbType.Char)
			{
				return SqlDbType.Char;
			}
			//6	adCurrency	Indicates a currency value. Currency is a fixed-point number
			else if(sqlDbType == OleDbType.Currency)
			{
				return SqlDbType.Money;
			}
			//7	adDate
			//133	adDBDate
			if(sqlDbType == OleDbType.Date || sqlDbType == OleDbType.DBDate)
			{
				// This test starts with a plain if rather than else if. Every earlier branch
				// returns, so the chain still behaves as one sequence.
				return SqlDbType.DateTime;
			}
			//134	adDBTime
			//135	adDBTimeStamp
			else if(sqlDbType == OleDbType.DBTime || sqlDbType == OleDbType.DBTimeStamp)
			{
				// Time-only and timestamp values also become DateTime, so a column holding only a
				// time of day is reported as a full DateTime.
				return SqlDbType.DateTime;
			}
			//14	adDecimal
			//139	adNumeric	Indicates an exact numeric value with a fixed precision and scale. 
			else if(sqlDbType == OleDbType.Decimal || sqlDbType == OleDbType.Numeric)
			{
				// Decimal and Numeric both become Decimal, so the caller cannot tell which one the
				// source reported.
				return SqlDbType.Decimal;
			}
			//5	adDouble
			else if(sqlDbType == OleDbType.Double)
			{
				// OLE DB Double becomes SqlDbType.Float, SQL Server's 8-byte floating type. The
				// 4-byte Single becomes Real further down.
				return SqlDbType.Float;
			}
			//72	adGUID
			else if(sqlDbType == OleDbType.Guid)
			{
				return SqlDbType.UniqueIdentifier;
			}
			else if(sqlDbType == OleDbType.Integer)
			{
				return SqlDbType.Int;
			}
			//2	adSmallInt	
			else if(sqlDbType == OleDbType.SmallInt || sqlDbType == OleDbType.UnsignedSmallInt )
			{
				return SqlDbType.SmallInt;
			}
			//16	adTinyInt	Indicates a 1-byte signed integer 
			else if(sqlDbType == OleDbType.TinyInt || sqlDbType == OleDbType.UnsignedTinyInt)
			{
				return SqlDbType.TinyInt;
			}
			//130	adWChar	Indicates a null-terminated wide-character value

			else if(sqlDbType == OleDbType.WChar)
			{
				return SqlDbType.NText;
			}
			else if(sqlDbType == OleDbType.WChar)
			{
				return SqlDbType.NText;
			}
			//4	adSingle	
			else if(sqlDbType == OleDbType.Single)
			{
				return SqlDbType.Real;
			}
			//202	adVarWChar	Indicates a Unicode character string value. Length < 4,000 
			else if(sqlDbType == OleDbType.VarWChar || sqlDbType == OleDbType.LongVarWChar)
			{
				// Both the short and the long Unicode variable-length types become NVarChar.
				return SqlDbType.NVarChar;
			}
			//200	adVarChar	Indicates a character string value. 
			else if(sqlDbType == OleDbType.VarChar)
			{
				return SqlDbType.VarChar;
			}

			// This default covers every OleDbType not listed above. The caller gets Variant, so an
			// unknown type never raises an exception here.
			return SqlDbType.Variant;
		}


		/// <summary>
		/// Input is lowercased before matching, so "DBTYPE_I4" and "dbtype_i4" both give Int. Only
		/// the exact names below are recognised: a name such as "DBTYPE_UI4" matches none of them
		/// and throws.
		/// </summary>
		public static SqlDbType FromOleDbTypeName(string oleDbTypeName)
		{
			oleDbTypeName = oleDbTypeName.ToLower();
				
			//BIGINT	I8	20 An 8-byte signed integer.
			if(oleDbTypeName == "dbtype_i8")
				return SqlDbType.BigInt;
			//BINARY	128 A binary value.
			else if(oleDbTypeName == "dbtype_bytes")
				return SqlDbType.Binary;
			//BIT BOOL	Boolean	11 A Boolean value
			else if(oleDbTypeName == "dbtype_bool")
				return SqlDbType.Bit;
			//NCHAR	BSTR	8 A null-terminated Unicode character string. 
			else if(oleDbTypeName == "dbtype_bstr")
				return SqlDbType.NChar;
			//CHAR	CHAR	129 A character value of type system.Char. Always has a single byte of padding.
			else if(oleDbTypeName == "dbtype_str")
				return SqlDbType.Char;
			//MONEY	Currency	6 A currency value. A fixed-point number with four digits to the right of the decimal point. The largest possible value is 922,337,203,685,477.5807 ( or 922 trillion ). The smallest possible value is -922,337,203,685,477.5808 ( or -922 trillion ). 
			else if(oleDbTypeName == "dbtype_cy")
				return SqlDbType.Money;
			//DATETIME	DATE	7 A date value.
			else if(oleDbTypeName == "dbtype_date")
				return SqlDbType.DateTime;
			//DATE	DBDATE	133 A date value ( yyyymmdd ). 
			else if(oleDbTypeName == "dbtype_dbdate")
				return SqlDbType.DateTime;
			//DATETIME	DBTIME	134 Time value ( hhmmss ). 
			else if(oleDbTypeName == "dbtype_dbtime")
				return SqlDbType.DateTime;
			//DATETIME	DBTIMESTAMP	135 A date-time stamp ( yyyymmddhhmmss plus a fraction in billionths ). 
			else if(oleDbTypeName == "dbtype_dbtimestamp")
				return SqlDbType.DateTime;
			//DECIMAL	DECIMAL	14 A fixed precision and scale numeric value. 
			else if(oleDbTypeName == "dbtype_decimal")
				return SqlDbType.Decimal;
			//FLOAT	DOUBLE	5 A floating point value.
			else if(oleDbTypeName == "dbtype_r8")
				return SqlDbType.Float;
			//UNIQUEIDENTIFIER	GUID	72 A globally unique identifier ( GUID ). 
			else if(oleDbTypeName == "dbtype_guid")
				return SqlDbType.UniqueIdentifier;
			//INT	I4	3 A 4-byte signed integer. 
			else if(oleDbTypeName == "dbtype_i4")
				return SqlDbType.Int;
			//DECIMAL	NUMERIC	139 An exact numeric value with a fixed precision and scale. 
			else if(oleDbTypeName == "dbtype_numeric")
				return SqlDbType.Decimal;
			//SMALLINT	I2	2 A 2-byte signed integer.
			else if(oleDbTypeName == "dbtype_i2")
				return SqlDbType.SmallInt;
			//TINYINT	I1	16 A 1-byte signed integer.
			else if(oleDbTypeName == "dbtype_i1")
				return SqlDbType.TinyInt;
			//NTEXT	WSTR	130 A null-terminated character string. 
			else if(oleDbTypeName == "dbtype_wstr")
				return SqlDbType.NText;
			//DBTYPE_WSTR	WSTR	130 A null-terminated character string. 
			else if(oleDbTypeName == "dbtype_wstr")
				return SqlDbType.NText;
			//NVARCHAR	WVARCHAR	202 A null-terminated, Unicode, wide-character string.
			else if(oleDbTypeName == "dbtype_wvarchar")
				return SqlDbType.NVarChar;

			// The message holds the lowercased form, because the parameter was reassigned before
			// the tests.
			throw new ArgumentException("Could not match SqlDbType to specified OleDb type '" + oleDbTypeName + "'.");
		}

		/// <summary>
		/// Null input throws ArgumentNullException. Other input is lowercased and compared against
		/// the fields built from enum names, so "NVarChar" becomes "nvarchar" and returns NVarChar.
		/// </summary>
		public static SqlDbType FromSqlDbTypeName(string sqlDbTypeName)
		{
			if(sqlDbTypeName == null)
				throw new ArgumentNullException("sqlDbTypeName");

			sqlDbTypeName = sqlDbTypeName.ToLower();

			// A few names are tested as literals because no field holds them: "date" gives Date,
			// "xml" gives Xml, and both "datetime2" and "datetimeoffset" give Timestamp.
			if(sqlDbTypeName == BIG_INT)
				return SqlDbType.BigInt;
			else if(sqlDbTypeName == BINARY)
				return SqlDbType.Binary;
			else if(sqlDbTypeName == BIT)
				return SqlDbType.Bit;
			else if(sqlDbTypeName == CHAR)
				return SqlDbType.Char;
			else if(sqlDbTypeName == DATE_TIME)
				return SqlDbType.DateTime;
			else if(sqlDbTypeName == "date")
				return SqlDbType.Date;
			else if(sqlDbTypeName == DECIMAL)
				return SqlDbType.Decimal;
			else if(sqlDbTypeName == FLOAT)
				return SqlDbType.Float;
			else if(sqlDbTypeName == IMAGE)
				return SqlDbType.Image;
			else if(sqlDbTypeName == INT)
				return SqlDbType.Int;
			else if(sqlDbTypeName == MONEY)
				return SqlDbType.Money;
			else if(sqlDbTypeName == NCHAR)
				return SqlDbType.NChar;
			else if(sqlDbTypeName == NTEXT)
				return SqlDbType.NText;
			else if(sqlDbTypeName == NVARCHAR)
				return SqlDbType.NVarChar;
			else if(sqlDbTypeName == REAL)
				return SqlDbType.Real;
			else if(sqlDbTypeName == SMALL_DATE_TIME)
				return SqlDbType.SmallDateTime;
			else if(sqlDbTypeName == SMALL_INT)
				return SqlDbType.SmallInt;
			else if(sqlDbTypeName == SMALL_MONEY)
				return SqlDbType.SmallMoney;
			else if(sqlDbTypeName == TEXT)
				return SqlDbType.Text;
			else if(sqlDbTypeName == TIME_STAMP)
				return SqlDbType.Timestamp;
			else if(sqlDbTypeName == "datetime2")
				return SqlDbType.Timestamp;
			else if(sqlDbTypeName == "datetimeoffset")
				return SqlDbType.Timestamp;
			else if(sqlDbTypeName == TINY_INT)
				return SqlDbType.TinyInt;
			else if(sqlDbTypeName == UNIQUE_IDENTIFIER)
				return SqlDbType.UniqueIdentifier;
			else if(sqlDbTypeName == VAR_BINARY)
				return SqlDbType.VarBinary;
			else if(sqlDbTypeName == VAR_CHAR)
				return SqlDbType.VarChar;
			else if(sqlDbTypeName == VARIANT)
				return SqlDbType.Variant;
			else if(sqlDbTypeName == NUMERIC)
				return SqlDbType.Decimal;
			else if(sqlDbTypeName == "xml")
				return SqlDbType.Xml;

			// A name that matches neither a field nor a literal, for example "hierarchyid", ends
			// here with ArgumentException.
			throw new ArgumentException("Could not match SqlDbType to specified string '" + sqlDbTypeName + "'.");

		}

		/// <summary>
		/// Null throws. Otherwise each test is a separate if that returns at once, so order matters
		/// only where tests overlap. A name matching nothing falls through to the VarBinary default
		/// at the end, so this method never throws for non-null input.
		/// </summary>
		public static SqlDbType FromOracleSqlDbTypeName(string oracleTypeName)
		{
			if(oracleTypeName == null)
				throw new ArgumentNullException("sqlDbTypeName");

			oracleTypeName = oracleTypeName.ToLower();

			if(oracleTypeName == "array")
				return SqlDbType.Variant;

			if(oracleTypeName == "bfile")
				return SqlDbType.VarBinary;

			// Oracle's binary floating types are mapped to VarBinary, not to a numeric SqlDbType.
			if(oracleTypeName == "binarydouble")
				return SqlDbType.VarBinary;

			if(oracleTypeName == "binaryfloat")
				return SqlDbType.VarBinary;

			if(oracleTypeName == "blob")
				return SqlDbType.VarBinary;

			if(oracleTypeName == "byte")
				return SqlDbType.VarBinary;

			if(oracleTypeName == "char")
				return SqlDbType.Char;

			if(oracleTypeName == "clob")
				return SqlDbType.VarChar;

			if(oracleTypeName == "date")
				return SqlDbType.DateTime;

			if(oracleTypeName == "decimal")
				return SqlDbType.Decimal;

			if(oracleTypeName == "number")
				return SqlDbType.Decimal;

			// Oracle "double" and "number" both become Decimal, while "single" and "float" become
			// Float.
			if(oracleTypeName == "double")
				return SqlDbType.Decimal;

			if(oracleTypeName == "int16")
				return SqlDbType.SmallInt;

			if(oracleTypeName == "int32")
				return SqlDbType.Int;

			if(oracleTypeName == "int64")
				return SqlDbType.BigInt;

			if(oracleTypeName == "intervalds")
				return SqlDbType.Timestamp;

			// The year-month interval becomes Int, while the day-second interval above becomes
			// Timestamp.
			if(oracleTypeName == "intervalym")
				return SqlDbType.Int;

			if(oracleTypeName == "long")
				return SqlDbType.VarChar;

			// "longraw" without a space gives VarChar. The spelling with a space is tested near
			// the end and gives Text.
			if(oracleTypeName == "longraw")
				return SqlDbType.VarChar;

			// Oracle "nchar" is mapped to the variable-length NVarChar, not to NChar.
			if(oracleTypeName == "nchar")
				return SqlDbType.NVarChar;

			if(oracleTypeName == "nclob")
				return SqlDbType.NVarChar;

			if(oracleTypeName == "nvarchar2")
				return SqlDbType.NVarChar;

			if(oracleTypeName == "object")
				return SqlDbType.Variant;

			if(oracleTypeName == "raw")
				return SqlDbType.VarBinary;

			if(oracleTypeName == "ref")
				return SqlDbType.Variant;

			if(oracleTypeName == "refcursor")
				return SqlDbType.Variant;

			if(oracleTypeName == "single")
				return SqlDbType.Float;

			// This is a substring match, so any name containing "timestemp" returns Timestamp
			// here. That includes "timestempltz" and "timestemptz". To give such a name a
			// different type, its test has to come before this one.
			if(oracleTypeName.Contains("timestemp"))
				return SqlDbType.Timestamp;

			if(oracleTypeName == "timestempltz")
				return SqlDbType.DateTime;

			if(oracleTypeName == "timestemptz")
				return SqlDbType.DateTime;

			if(oracleTypeName == "varchar2")
				return SqlDbType.NVarChar;

			if(oracleTypeName == "xmltype")
				return SqlDbType.Xml;

			if(oracleTypeName == "float")
				return SqlDbType.Float;

			if(oracleTypeName == "re$nv_list")
				return SqlDbType.Variant;

			// "rowid" is mapped to BigInt.
			if(oracleTypeName == "rowid")
				return SqlDbType.BigInt;

			if(oracleTypeName == "long raw")
				return SqlDbType.Text;

			// Substring match: any name containing "aq$_jms" becomes VarBinary.
			if(oracleTypeName.Contains("aq$_jms"))
				return SqlDbType.VarBinary;

			// This is the default for every unmatched, non-null name.
			return SqlDbType.VarBinary;
		}

		/// <summary>
		/// Null throws; other input is lowercased. Unlike the Oracle mapper, an unmatched name
		/// throws ArgumentException rather than returning a default.
		/// </summary>
		public static SqlDbType FromMonetSqlDbTypeName(string monetTypeName)
		{
			if(monetTypeName == null)
				throw new ArgumentNullException("sqlDbTypeName");

			monetTypeName = monetTypeName.ToLower();

			if(monetTypeName == "char")
				return SqlDbType.Char;

			if(monetTypeName == "blob")
				return SqlDbType.VarBinary;

			if(monetTypeName == "byte")
				return SqlDbType.VarBinary;

			if(monetTypeName == "clob")
				return SqlDbType.VarChar;

			if(monetTypeName == "date")
				return SqlDbType.DateTime;

			if(monetTypeName == "decimal")
				return SqlDbType.Decimal;

			if(monetTypeName == "number")
				return SqlDbType.Decimal;

			// Monet "double" becomes Decimal, while "real" becomes Real.
			if(monetTypeName == "double")
				return SqlDbType.Decimal;

			if(monetTypeName == "int")
				return SqlDbType.Int;

			if(monetTypeName == "bigint")
				return SqlDbType.BigInt;

			if(monetTypeName == "real")
				return SqlDbType.Real;

			if(monetTypeName == "double")
				return SqlDbType.Decimal;

			if(monetTypeName == "date")
				return SqlDbType.DateTime;

			if(monetTypeName == "time")
				return SqlDbType.DateTime;

			if(monetTypeName == "timestamp")
				return SqlDbType.Timestamp;

			// Monet "boolean" becomes Int, not Bit.
			if(monetTypeName == "boolean")
				return SqlDbType.Int;

			if(monetTypeName == "varchar")
				return SqlDbType.VarChar;

			// An unmatched name, for example "uuid", throws with a message that contains the
			// lowercased name.
			throw new ArgumentException("Could not match OracleDbType to specified OleDb type '" + monetTypeName + "'.");
		}

		/// <summary>
		/// Null throws. After the "unsigned" word is removed, the text must equal one of the names
		/// below exactly, or ArgumentException is thrown.
		/// </summary>
		public static SqlDbType FromMySQLTypeName(string sqlDbTypeName)
		{
			if(sqlDbTypeName == null)
				throw new ArgumentNullException("sqlDbTypeName");

			// Replace runs before ToLower, so only a lowercase "unsigned" is removed, and any
			// spaces around it stay. For example, "bigintunsigned" becomes "bigint" and returns
			// BigInt. The chain below maps "mediumint" to BigInt, "double" and "real" to Real, and
			// the blob family to Binary.
			sqlDbTypeName = sqlDbTypeName.Replace("unsigned",string.Empty).ToLower();

			//Numeric data types
			if(sqlDbTypeName == "tinyint")
				return SqlDbType.TinyInt;
			else if(sqlDbTypeName == "smallint")
				return SqlDbType.SmallInt;
			else if(sqlDbTypeName == "int" || sqlDbTypeName == "integer" || sqlDbTypeName == "year")
				return SqlDbType.Int;
			else if(sqlDbTypeName == "bigint")
				return SqlDbType.BigInt;
			else if(sqlDbTypeName == "mediumint")
				return SqlDbType.BigInt;
			else if(sqlDbTypeName == "float")
				return SqlDbType.Float;
			else if(sqlDbTypeName == "double" || sqlDbTypeName == "real")
				return SqlDbType.Real;
			else if(sqlDbTypeName == "decimal")
				return SqlDbType.Decimal;
			else if(sqlDbTypeName == "bit")
				return SqlDbType.Bit;
			//Date and time data types
			else if(sqlDbTypeName == "date" || sqlDbTypeName == "time" || sqlDbTypeName == "datetime")
				return SqlDbType.DateTime;
			else if(sqlDbTypeName == "timestamp")
				return SqlDbType.Timestamp;
			//String Data types
			else if(sqlDbTypeName == "char") 
				return SqlDbType.Char;
			else if(sqlDbTypeName == "varchar")
				return SqlDbType.VarChar;
			else if(sqlDbTypeName == "binary")
				return SqlDbType.Binary;
			else if(sqlDbTypeName == "varbinary")
				return SqlDbType.VarBinary;
			else if(sqlDbTypeName == "text" || sqlDbTypeName == "longtext" || sqlDbTypeName == "mediumtext" || sqlDbTypeName == "tinytext")
				return SqlDbType.Text;
			else if(sqlDbTypeName == "set" || sqlDbTypeName == "enum")
				return SqlDbType.VarChar;
			else if(sqlDbTypeName == "blob" || sqlDbTypeName == "longblob" || sqlDbTypeName == "mediumblob" || sqlDbTypeName == "tinyblob")
				return SqlDbType.Binary;

			// The message shows the name after the "unsigned" removal and lowercasing.
			throw new ArgumentException("Could not match SqlDbType to specified string '" + sqlDbTypeName + "'.");
		}

		/// <summary>
		/// Only null throws here. The input is not lowercased, so "BIGINT" matches none of the
		/// tests and takes the NVarChar default. The chain includes "bigserial" as BigInt, "bool"
		/// and "boolean" as Bit, "int8" as BigInt, and both timestamp-with and timestamp-without
		/// time zone as Timestamp.
		/// </summary>
		public static SqlDbType FromPostgreSQLTypeName(string sqlDbTypeName)
		{
			if(sqlDbTypeName == null)
				throw new ArgumentNullException("sqlDbTypeName");

			//Numeric data types
			if(sqlDbTypeName == "bigint" || sqlDbTypeName == "bigserial")
				return SqlDbType.BigInt;
			else if(sqlDbTypeName == "bit" || sqlDbTypeName == "bool")
				return SqlDbType.Bit;
			else if(sqlDbTypeName == "tinyint")
				return SqlDbType.TinyInt;
			else if (sqlDbTypeName == "boolean")
				return SqlDbType.Bit;
			else if (sqlDbTypeName == "numeric")
				return SqlDbType.Decimal;
			else if (sqlDbTypeName == "array")
				return SqlDbType.Variant;
			else if(sqlDbTypeName == "smallint")
				return SqlDbType.SmallInt;
			else if(sqlDbTypeName == "int" || sqlDbTypeName == "integer" || sqlDbTypeName == "year")
				return SqlDbType.Int;
			else if(sqlDbTypeName == "int64" || sqlDbTypeName == "int8")
				return SqlDbType.BigInt;
			else if(sqlDbTypeName == "mediumint")
				return SqlDbType.BigInt;
			else if(sqlDbTypeName == "float")
				return SqlDbType.Float;
			else if(sqlDbTypeName == "double" || sqlDbTypeName == "real")
				return SqlDbType.Real;
			else if(sqlDbTypeName == "decimal")
				return SqlDbType.Decimal;
			//Date and time data types
			else if(sqlDbTypeName == "date" || sqlDbTypeName == "time" || sqlDbTypeName == "datetime")
				return SqlDbType.DateTime;
			else if(sqlDbTypeName == "timestamp")
				return SqlDbType.Timestamp;
			//String Data types
			else if(sqlDbTypeName == "char") 
				return SqlDbType.Char;
			else if(sqlDbTypeName == "varchar")
				return SqlDbType.VarChar;
			else if(sqlDbTypeName == "binary")
				return SqlDbType.Binary;
			else if(sqlDbTypeName == "varbinary")
				return SqlDbType.VarBinary;
			else if(sqlDbTypeName == "text" || sqlDbTypeName == "longtext" || sqlDbTypeName == "mediumtext" || sqlDbTypeName == "tinytext")
				return SqlDbType.Text;
			else if(sqlDbTypeName == "set" || sqlDbTypeName == "enum")
				return SqlDbType.VarChar;
			else if(sqlDbTypeName == "blob" || sqlDbTypeName == "longblob" || sqlDbTypeName == "mediumblob" || sqlDbTypeName == "tinyblob")
				return SqlDbType.Binary;
			else if (sqlDbTypeName == "timestamp without time zone")
				return SqlDbType.Timestamp;
			else if (sqlDbTypeName == "timestamp with time zone")
				return SqlDbType.Timestamp;
			else if (sqlDbTypeName == "character varying")
				return SqlDbType.NVarChar;

			// Every unmatched name, including "character varying" after its own explicit test,
			// ends up as NVarChar, so this method never throws for non-null input.
			return SqlDbType.NVarChar;
		}

		/// <summary>
		/// Null throws; other input is lowercased. Only four names are recognised, and everything
		/// else becomes Text.
		/// </summary>
		public static SqlDbType FromSqliteDbTypeName(string sqliteDbTypeName)
		{
			if(sqliteDbTypeName == null)
				throw new ArgumentNullException("sqlDbTypeName");

			sqliteDbTypeName = sqliteDbTypeName.ToLower();

			// These comparisons use the lowercased enum names "bigint", "datetime" and "int". So
			// "INTEGER" lowercases to "integer", matches none of them, and returns Text.
			if(sqliteDbTypeName == SqlDbType.BigInt.ToString().ToLower())
			{
				return SqlDbType.BigInt;
			}
			else if(sqliteDbTypeName == SqlDbType.DateTime.ToString().ToLower())
			{
				return SqlDbType.DateTime;
			}
			else if(sqliteDbTypeName == SqlDbType.Int.ToString().ToLower())
			{
				return SqlDbType.Int;
			}
			else if (sqliteDbTypeName == "numeric")
			{
				return SqlDbType.Decimal;
			}
			else
			{
				// Every other name, for example "real" or "blob", becomes Text.
				return SqlDbType.Text;				
			}
		}
		#endregion
	}
}
