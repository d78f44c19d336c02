/*
 * Base view model for an error list. It holds the Errors collection, a selection collection
 * supplied by the subclass, a table-or-column context, and three flags for which parts of an error
 * (description, line, column) are shown. The flags are set from a bit-flag SupportedIndications
 * value, and each raises a property-change notification only when its value actually changes.
 * Selection follows AllowMultiSelection: single mode keeps just the first given error, while multi
 * mode appends without duplicates. The file also defines two multi-value converters that turn an
 * error's line or column number into display text; the line converter reads the view model's
 * Context.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Collections.Generic;
using NQuery;
using LanveRel.Abacus.UI.TableEditor.Errors.Model;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.Abacus.UI.TableEditor.Errors.ViewModel
{
    using Errors = LanveRel.Abacus.UI.TableEditor.Errors.Model.Errors;
    public abstract class vmErrorsBase : BindableObject
    {
        /// <summary>
        /// LineNumberNormalizationProvider reads this value, and Column context shifts the
        /// displayed line number down by one.
        /// </summary>
        public enum ErrorContext
        {
            Table,
            Column
        }

        private ErrorContext _context;
        #region Constructor(s)

        /// <summary>
        /// Starts with an empty Errors collection and in single-selection mode; all three
        /// indication flags begin true from their field initializers.
        /// </summary>
        public vmErrorsBase(ErrorContext context) : base(ThreadContextType.None)
        {
            Errors = new Errors();
            AllowMultiSelection = false;
            _context = context;
        }

        /// <summary>
        /// Chains to the context constructor, then narrows the flags. Example: Description | Line
        /// turns column indication off and leaves the other two on.
        /// </summary>
        public vmErrorsBase(SupportedIndications indications, ErrorContext context)
            : this(context)
        {
            Set(indications);
        }

        /// <summary>
        /// Uses the given collection as is; AllowMultiSelection keeps its default of false.
        /// </summary>
        public vmErrorsBase(Errors errors, ErrorContext context) : base(ThreadContextType.None)
        {
            Errors = errors;
            _context = context;
        }

        public vmErrorsBase(SupportedIndications indications, Errors errors, ErrorContext context) : base(ThreadContextType.None)
        {
            Set(indications);
            Errors = errors;
            _context = context;
        }

        /// <summary>
        /// SelectedErrors is abstract, so this assignment goes through the subclass's setter.
        /// </summary>
        public vmErrorsBase(SupportedIndications indications, Errors errors, ErrorContext context, bool allowMultiSelection, Errors selectedErrors)
            : this(indications, errors, context)
        {
            AllowMultiSelection = allowMultiSelection;
            SelectedErrors = selectedErrors;
        }

        #endregion Constructor(s)

        #region Indications (The 'what' and 'where' of the actual error)

        /// <summary>
        /// Bit flags: All equals 7, the OR of the three single flags, so any combination can be
        /// tested with IsIn.
        /// </summary>
        public enum SupportedIndications
        {
            None = 0,
            Description = 1,
            Line = 2,
            Column = 4,
            All = 1 | 2 | 4
        }

        private bool _isLineIndicationSupported = true;

        private bool _isColumnIndicationSupported = true;

        private bool _isDescriptionIndicationSupported = true;
        /// <summary>
        /// True when every bit of amI is also set in inHere. Example: amI = Line (2) and inHere =
        /// Description | Line (3) give 2 &amp; 3 = 2, which equals amI, so the result is true; with
        /// inHere = Column (4), 2 &amp; 4 = 0, so the result is false. None (0) is in every set.
        /// </summary>
        public bool IsIn(SupportedIndications amI, SupportedIndications inHere)
        {
            return (amI & inHere) == amI;
        }

        #endregion

        #region Properties

        public Errors Errors { get; set; }

        public bool AllowMultiSelection { get; set; }

        /// <summary>
        /// Reports zero rather than throwing when no collection is assigned.
        /// </summary>
        public int Count
        {
            get
            {
                if (Errors != null)
                    return Errors.Count;

                return 0;
            }
        }
        public ErrorContext Context { get { return _context; } set { _context = value; } }

        public abstract Errors SelectedErrors { get; set; }

        public virtual bool IsDescriptionIndicationSupported
        {
            get { return _isDescriptionIndicationSupported; }
            // Assigning the current value returns early, so no redundant PropertyChanged is
            // raised; the two flags below follow the same rule.
            set
            {
                if (value == _isDescriptionIndicationSupported)
                    return;

                _isDescriptionIndicationSupported = value;
                RaisePropertyChanged("IsDescriptionIndicationSupported");
            }
        }
        public virtual bool IsLineIndicationSupported
        {
            get { return _isLineIndicationSupported; }
            set
            {
                if (value == _isLineIndicationSupported)
                    return;

                _isLineIndicationSupported = value;
                RaisePropertyChanged("IsLineIndicationSupported");
            }
        }
        public virtual bool IsColumnIndicationSupported
        {
            get { return _isColumnIndicationSupported; }
            set
            {
                if (value == _isColumnIndicationSupported)
                    return;

                _isColumnIndicationSupported = value;
                RaisePropertyChanged("IsColumnIndicationSupported");
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Each flag is replaced rather than merged, so any flag missing from indications is turned
        /// off. Example: Set(Line) leaves only IsLineIndicationSupported true.
        /// </summary>
        public void Set(SupportedIndications indications)
        {
            IsDescriptionIndicationSupported = IsIn(SupportedIndications.Description, indications);
            IsColumnIndicationSupported = IsIn(SupportedIndications.Column, indications);
            IsLineIndicationSupported = IsIn(SupportedIndications.Line, indications);
        }

        public virtual void Add(ErrorBase error)
        {
            Errors.Add(error);
        }

        /// <summary>
        /// Adds one at a time in enumeration order, so each item raises its own collection change.
        /// </summary>
        public virtual void Add(IEnumerable<ErrorBase> errors)
        {
            foreach (var error in errors)
                Errors.Add(error);
        }

        public virtual void Clear()
        {
            Errors.Clear();
        }

        /// <summary>
        /// Empty or null input clears only the selection, not the error list.
        /// </summary>
        public virtual void Select(Errors errors)
        {
            if (errors == null || errors.Count == 0)
            {
                ClearSelection();
                return;
            }

            // In single selection only errors[0] matters, compared with ==. If it is already the
            // first selected item, nothing changes; otherwise it replaces the whole selection.
            // Example: with [A] selected, Select([A, B]) returns early and Select([B, C]) leaves
            // [B].
            if (!AllowMultiSelection)
            {
                if (SelectedErrors.Count > 0 && SelectedErrors[0] == errors[0])
                    return;

                SelectedErrors.Clear();
                SelectedErrors.Add(errors[0]);
                return;
            }

            // In multi selection, the current selection is kept; each new error is appended, and
            // Contains filters out errors already selected.
            foreach (var error in errors)
            {
                if (!SelectedErrors.Contains(error))
                    SelectedErrors.Add(error);
            }
        }

        /// <summary>
        /// A null error is ignored here, whereas a null or empty Errors passed to the other
        /// overload clears the selection.
        /// </summary>
        public virtual void Select(ErrorBase error)
        {
            if (error == null)
                return;

            // Wraps the single error in a one-item Errors, so it passes through the same single or
            // multi selection rules.
            Select(new Errors(error));
        }

        /// <summary>
        /// Empties the selection when one is assigned; a null selection is a no-op.
        /// </summary>
        public virtual void ClearSelection()
        {
            if (SelectedErrors == null)
                return;

            SelectedErrors.Clear();
        }
        #endregion
    }

    /// <summary>
    /// Multi-value converter shared through the static Instance. It turns value[0], an int column
    /// number, into text, or into null when the number is outside 0 to 2000.
    /// </summary>
    public class ColumnNumberNormalizationProvider : System.Windows.Data.IMultiValueConverter
    {
        public static readonly ColumnNumberNormalizationProvider Instance = new ColumnNumberNormalizationProvider();


        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value[0] must be a boxed int; null or any other type makes this unboxing throw.
            int column = (int)value[0];

            var errorsBase = value[1] as vmErrorsBase;

            // Example: 15 gives "15", while -1 or 2001 gives null, so nothing is shown.
            if (column < 0 || column > 2000)
                return null;

            return column.ToString();
        }


        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Multi-value converter shared through Instance. It turns value[0], a line number, into text,
    /// using value[1] as the view model whose Context can shift the number.
    /// </summary>
    public class LineNumberNormalizationProvider : System.Windows.Data.IMultiValueConverter
    {
        public static readonly LineNumberNormalizationProvider Instance = new LineNumberNormalizationProvider();



        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int line = (int)value[0];

            var errorsBase = value[1] as vmErrorsBase;

            // In Column context the line shown is one less than the stored line. Example: a stored
            // 3 shows "2", and a stored 0 becomes -1, which the range check then hides.
            if (errorsBase != null && errorsBase.Context == vmErrorsBase.ErrorContext.Column)
                line--;

            // The range check runs after the shift, so the 0 to 10000 bounds apply to the
            // displayed value.
            if (line < 0 || line > 10000)
                return null;

            return line.ToString();
        }


        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
