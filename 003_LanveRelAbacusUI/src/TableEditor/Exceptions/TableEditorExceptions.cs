/*
 * Groups the table editor's exception types; each is a KnownException whose Message comes from
 * localized ErrorMessages templates. GetException is a factory that picks one of four types from
 * an enum value and chooses a constructor overload by how many params values it is given, casting
 * each value to the type that overload expects. The display-mismatch exceptions describe
 * differences between a server table and a displayed one, and GetDisplayWrappedMessgae wraps their
 * specific text between a shared prefix and suffix. ServerException builds its message from a
 * caught exception, and whether it logs depends on the kind of exception.
 */
using System;
using System.Linq;
using System.ServiceModel;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Tools;
using LanveRel.Abacus.UI.Resources.Localized;
using KnownException = LanveRel.InformationSourceManager.exceptions.KnownException;
using BrandStringFormatter = Prism.Runtime.Base.Branding.BrandStringFormatter;
using Brand = Prism.Runtime.Common.Resources.Branding.Brand;
using Localized = LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.TableEditor.Exceptions
{
    internal class TableEditorExceptions
    {
        public enum AvailableExceptionTypes
        {
            TooManyFieldsInResult,
            IncompatibleResultingTypes,
            TableHasNoServer,
            TableIsNotInServer,
        }

        /// <summary>
        /// The overload is chosen by argument count: null or empty params gives the parameterless
        /// constructor, and one or two values map in order onto the parameters. Example:
        /// GetException(TooManyFieldsInResult, 5, 8) builds TooManyFieldsInResultException(5, 8).
        /// Extra arguments throw ArgumentOutOfRangeException, and a value of the wrong type fails
        /// at its cast.
        /// </summary>
        public static Exception GetException(AvailableExceptionTypes exceptionType, params object[] ctorParams)
        {
            switch (exceptionType)
            {
                case AvailableExceptionTypes.IncompatibleResultingTypes:
                    if (ctorParams == null || ctorParams.Length == 0)
                        return new IncompatibleResultingTypesException();
                    if (ctorParams.Length == 1)
                        return new IncompatibleResultingTypesException((string)ctorParams[0]);
                    if (ctorParams.Length == 2)
                        return new IncompatibleResultingTypesException((string)ctorParams[0], (string)ctorParams[1]);
                    else
                        throw new ArgumentOutOfRangeException();
                // Both arguments are unboxed as int here, unlike the string arguments in the case
                // above.
                case AvailableExceptionTypes.TooManyFieldsInResult:
                    if (ctorParams == null || ctorParams.Length == 0)
                        return new TooManyFieldsInResultException();
                    if (ctorParams.Length == 1)
                        return new TooManyFieldsInResultException((int)ctorParams[0]);
                    if (ctorParams.Length == 2)
                        return new TooManyFieldsInResultException((int)ctorParams[0], (int)ctorParams[1]);
                    else
                        throw new ArgumentOutOfRangeException();
                // The two server cases accept at most one argument, the table name; a second
                // argument throws.
                case AvailableExceptionTypes.TableHasNoServer:
                    if (ctorParams == null || ctorParams.Length == 0)
                        return new TableHasNoServerException();
                    if (ctorParams.Length == 1)
                        return new TableHasNoServerException((string)ctorParams[0]);
                    else
                        throw new ArgumentOutOfRangeException();
                case AvailableExceptionTypes.TableIsNotInServer:
                    if (ctorParams == null || ctorParams.Length == 0)
                        return new TableNotOnServerException();
                    if (ctorParams.Length == 1)
                        return new TableNotOnServerException((string)ctorParams[0]);
                    else
                        throw new ArgumentOutOfRangeException();
            }
            // Types without a case here yield null rather than an
            // exception.
            return null;
        }


        

        /// <summary>
        /// Puts the shared prefix, the inner message and the shared suffix on three lines,
        /// separated by newline characters.
        /// </summary>
        private static string GetDisplayWrappedMessgae(string innerMessage)
        {
            return string.Format("{0}\n{1}\n{2}",
                                 ErrorMessages.TableDisplayMismatch_Prefix,
                                 innerMessage,
                                 ErrorMessages.TableDisplayMismatch_Suffix);
        }

        #region Incompatible Expected/Resulting Type Exception

        /// <summary>
        /// Message is built from the same IncompatibleResultingTypes templates as the next type,
        /// but here they are filled with field counts.
        /// </summary>
        public class TooManyFieldsInResultException : KnownException
        {
            private enum InitiationType
            {
                NoParameters,
                ExpectedOnly,
                ExpectedAndReturned
            }
            /// <summary>
            /// Records which constructor ran, so Message picks the template whose placeholders
            /// match the values that were supplied.
            /// </summary>
            private InitiationType _intiationType;
            private int _expectedNumberOfFields;   
            private int _resultedNumberOfFields;

            public TooManyFieldsInResultException()
            {
                _intiationType = InitiationType.NoParameters;
            }

            public TooManyFieldsInResultException(int expectedNumberOfFields)
            {
                _expectedNumberOfFields = expectedNumberOfFields;
                
                _intiationType = InitiationType.ExpectedOnly;
            }

            /// <summary>
            /// Chains to the one-argument constructor, which sets ExpectedOnly, and then overwrites
            /// that with ExpectedAndReturned.
            /// </summary>
            public TooManyFieldsInResultException(int expectedNumberOfFields, int resultedNumberOfFields)
                : this(expectedNumberOfFields)
            {
                _resultedNumberOfFields = resultedNumberOfFields;

                _intiationType = InitiationType.ExpectedAndReturned;
            }

            /// <summary>
            /// Returns zero when the parameterless constructor was used.
            /// </summary>
            public int ExpectedNumberOfFields
            {
                get
                {
                    return _expectedNumberOfFields;
                }
            }

            /// <summary>
            /// Formatted on each read. Example: built with (3, 5), Message fills the
            /// ExpectedAndReturned template with 3 and 5; built with no arguments, it returns the
            /// fixed NoParams text.
            /// </summary>
            public override string Message
            {
                get
                {
                    switch (_intiationType)
                    {
                        case InitiationType.NoParameters:
                            return ErrorMessages.IncompatibleResultingTypes_NoParams;
                        case InitiationType.ExpectedOnly:
                            return string.Format(ErrorMessages.IncompatibleResultingTypes_Expected, _expectedNumberOfFields);
                        case InitiationType.ExpectedAndReturned:
                            return string.Format(ErrorMessages.IncompatibleResultingTypes_ExpectedAndReturned, _expectedNumberOfFields, _resultedNumberOfFields);
                    }
                    return ErrorMessages.IncompatibleResultingTypes_NoParams;

                }
            }

        }

        public class IncompatibleResultingTypesException : KnownException
        {
            private enum InitiationType
            {
                NoParameters,
                ExpectedOnly,
                ExpectedAndReturned
            }
            private InitiationType _intiationType;
            private string _expectedType;
            private string _resultedType;

            public IncompatibleResultingTypesException()
            {
                _intiationType = InitiationType.NoParameters;
            }

            public IncompatibleResultingTypesException(string expectedType)
            {
                _expectedType = expectedType;
                _intiationType = InitiationType.ExpectedOnly;
            }

            /// <summary>
            /// Chaining sets the expected type first; the initiation type then moves from
            /// ExpectedOnly to ExpectedAndReturned.
            /// </summary>
            public IncompatibleResultingTypesException(string expectedType, string resultedType) : this(expectedType)
            {
                _resultedType = resultedType;
                _intiationType = InitiationType.ExpectedAndReturned;
            }

            /// <summary>
            /// Null when the parameterless constructor was used.
            /// </summary>
            public string ExpectedType
            {
                get
                {
                    return _expectedType;
                }
            }

            /// <summary>
            /// Example: built with ("Int32", "String"), Message fills the ExpectedAndReturned
            /// template with those two names; built with only "Int32", it uses the Expected
            /// template.
            /// </summary>
            public override string Message
            {
                get
                {
                    switch (_intiationType)
                    {
                        case InitiationType.NoParameters:
                            return ErrorMessages.IncompatibleResultingTypes_NoParams;
                        case InitiationType.ExpectedOnly:
                            return string.Format(ErrorMessages.IncompatibleResultingTypes_Expected, _expectedType);
                        case InitiationType.ExpectedAndReturned:
                            return string.Format(ErrorMessages.IncompatibleResultingTypes_ExpectedAndReturned, _expectedType, _resultedType);
                    }
                    return ErrorMessages.IncompatibleResultingTypes_NoParams;

                }
            }
        }
        #endregion

        #region Server related Exceptions
        /// <summary>
        /// The text is formatted once at construction through BrandStringFormatter, from the table
        /// name (an empty string when none is given) and a brand value; Message then returns that
        /// fixed text.
        /// </summary>
        public class TableHasNoServerException : KnownException
        {
            private string _errorMessage;

            public TableHasNoServerException()
            {
                _errorMessage = BrandStringFormatter.Convert(ErrorMessages.TableHasNoServer, string.Empty, Brand.Brand_rennetia);
            }
            public TableHasNoServerException(string tableName)
            {
                _errorMessage =  BrandStringFormatter.Convert(ErrorMessages.TableHasNoServer, tableName, Brand.Brand_rennetia);
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }

        /// <summary>
        /// Built the same way as TableHasNoServerException, but from the TableNotOnServer template.
        /// </summary>
        public class TableNotOnServerException : KnownException
        {
            private string _errorMessage;

            public TableNotOnServerException()
            {
                _errorMessage =  BrandStringFormatter.Convert(ErrorMessages.TableNotOnServer, string.Empty, Brand.Brand_rennetia);
            }

            public TableNotOnServerException(string tableName)
            {
                _errorMessage = BrandStringFormatter.Convert(ErrorMessages.TableNotOnServer, tableName, Brand.Brand_rennetia);
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }

        /// <summary>
        /// The parameterless constructor puts the localized ErrorMessages.Table word where a name
        /// would go. The Table overload reads table.Name, so a null table throws before any message
        /// is built.
        /// </summary>
        public class DerivedSqlTableHasNoSqlDefinitionException : KnownException
        {
            private string _errorMessage;

            public DerivedSqlTableHasNoSqlDefinitionException()
                : this(ErrorMessages.Table)
            {
            }

            public DerivedSqlTableHasNoSqlDefinitionException(Table table)
                : this(table.Name)
            {
            }

            public DerivedSqlTableHasNoSqlDefinitionException(string tableName)
            {
                _errorMessage = string.Format(ErrorMessages.TableHasNoExpressionDefined, tableName);
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }
        #endregion

        public class ServerException : KnownException
        {
            private string _errorMessage;

            /// <summary>
            /// The base receives ex, and then the message is derived according to the type of ex.
            /// </summary>
            public ServerException(Exception ex)
                : base(ex)
            {
                // The typed catalog-management fault is tested before plain FaultException because
                // it derives from it; in the other order it would fall into the logging branch.
                // Its own Message is used when it has visible text, and otherwise ExceptionTools
                // supplies one.
                if (ex is FaultException<RenneTia.Shared.AbacusCatalogManagementFault>)
                {
                    if (!string.IsNullOrWhiteSpace(ex.Message))
                        _errorMessage = ex.Message;
                    else
                        _errorMessage = ExceptionTools.GetMessage(ex);
                }
                else if (ex is FaultException)
                {
                    // Every other service fault is logged, and its text is obtained by wrapping it
                    // in a KnownException first.
                    Logger.Instance.AppendException(ex, "ServerException.C'TOR");
                    _errorMessage = ExceptionTools.GetMessage(new KnownException(ex));
                }
                else
                {
                    // Any non-fault exception is logged only when ExceptionTools classifies it as
                    // unknown, but its message is taken either way.
                    if(ExceptionTools.IsUnknownException(ex))
                        Logger.Instance.AppendException(ex, "ServerException.C'TOR");
                    _errorMessage = ExceptionTools.GetMessage(ex);
                }
            }

            /// <summary>
            /// The stored text is inserted into the ErrorFromServer template on each read.
            /// </summary>
            public override string Message
            {
                get
                {
                    return string.Format(ErrorMessages.ErrorFromServer, _errorMessage);
                }
            }
        }

        public class TableDisplayMismatchFieldCountException : KnownException
        {
            private string _errorMessage;

            /// <summary>
            /// The table name and the displayed count come from displayedTable, and the server
            /// count comes from serverTable.
            /// </summary>
            public TableDisplayMismatchFieldCountException(
                Table serverTable, Table displayedTable)
                : this(displayedTable.Name, serverTable.Columns.Count, displayedTable.Columns.Count)
            {
            }

            public TableDisplayMismatchFieldCountException(
                string tableName, int serverFieldCount, int displayedFieldCount)
            {
                _errorMessage = GetDisplayWrappedMessgae(
                    string.Format(
                        ErrorMessages.TableDisplayMismatch_FieldCount,
                        tableName,
                        serverFieldCount,
                        displayedFieldCount));
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }

        public class TableDisplayMismatchFieldVisibilityException : KnownException
        {
            private string _errorMessage;

            /// <summary>
            /// The template arguments are fieldName before tableName, followed by the server and
            /// displayed visibility words.
            /// </summary>
            public TableDisplayMismatchFieldVisibilityException(
                string tableName, string fieldName, bool isServerFieldVisible, bool isDisplayedFieldVisible)
            {
                _errorMessage = GetDisplayWrappedMessgae(
                    string.Format(
                        ErrorMessages.TableDisplayMismatch_FieldVisibility,
                        fieldName,
                        tableName,
                        GetVisibilityText(isServerFieldVisible),
                        GetVisibilityText(isDisplayedFieldVisible)));
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }

            /// <summary>
            /// false maps to the localized Invisible text and true to Visible.
            /// </summary>
            private string GetVisibilityText(bool isVisible)
            {
                return (isVisible == false) ? Localized.ErrorMessages.Invisible : Localized.ErrorMessages.Visible;
            }
        }

        public class TableDisplayMismatchFieldTypeException : KnownException
        {
            private string _errorMessage;
            /// <summary>
            /// Uses Type.Name, the short name without namespace, for both types before formatting.
            /// </summary>
            public TableDisplayMismatchFieldTypeException(
                string tableName, string fieldName, Type serverFieldType, Type displayedFieldType)
                : this(tableName, fieldName, serverFieldType.Name, displayedFieldType.Name)
            {
            }

            public TableDisplayMismatchFieldTypeException(
                string tableName, string fieldName, string serverFieldType, string displayedFieldType)
            {
                // As in the visibility exception, fieldName comes before tableName in the
                // arguments.
                _errorMessage =  GetDisplayWrappedMessgae(
                    string.Format(
                        ErrorMessages.TableDisplayMismatch_FieldTypes, fieldName,
                        tableName, serverFieldType, displayedFieldType));
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }

        public class TableDisplayMismatchFieldNameException : KnownException
        {
            private string _errorMessage;

            public TableDisplayMismatchFieldNameException(
                string tableName, string serverFieldName, string displayedFieldName)
            {
                // Unlike the field-type and visibility messages, tableName is the first template
                // argument here.
                _errorMessage =
                    GetDisplayWrappedMessgae(
                    string.Format(ErrorMessages.TableDisplayMismatch_FieldNames, tableName, serverFieldName, displayedFieldName));
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }

        public class TableDisplayMismatchFieldOriginException : KnownException
        {
            private string _errorMessage;

            public TableDisplayMismatchFieldOriginException(
                string tableName, string serverFieldName, string displayedFieldName)
            {
                // Uses the FieldOrignin template with the same argument order as the field-name
                // exception.
                _errorMessage =
                    GetDisplayWrappedMessgae(
                    string.Format(ErrorMessages.TableDisplayMismatch_FieldOrignin, tableName, serverFieldName, displayedFieldName));
            }

            public override string Message
            {
                get
                {
                    return _errorMessage;
                }
            }
        }
    }
}
