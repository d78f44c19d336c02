/*
 * Concrete error-list view model that puts typed Add overloads on top of vmErrorsBase, and each
 * overload writes into the inherited Errors collection. A plain description string is wrapped in a
 * GenericError first. Compilation errors flagged as ignored are dropped.
 */
using System;
using NQuery;
using LanveRel.Abacus.UI.TableEditor.Errors.Model;

namespace LanveRel.Abacus.UI.TableEditor.Errors.ViewModel
{
    using Errors = LanveRel.Abacus.UI.TableEditor.Errors.Model.Errors;
    using CompilationError = NQuery.CompilationError;
    public class vmErrors : vmErrorsBase
    {
        #region Constructor(s)

        public vmErrors(ErrorContext context)
            : base(context)
        {
        }

        public vmErrors(SupportedIndications indications, ErrorContext context)
            : base(indications, context)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This auto-property starts as null because neither constructor sets it, and the base
        /// Select reads its Count, so it must be assigned before any non-empty selection.
        /// </summary>
        public override Errors SelectedErrors { get; set; }

        #endregion

        #region Methods

        public void Add(CompilationException compilationException)
        {
            Errors.Add(compilationException);                
        }

        public void Add(CompilationError compilationError)
        {
            // Ignored compilation errors are skipped, so they never appear in the list or in
            // Count.
            if (compilationError.IsIgnored == false)
                Errors.Add(compilationError);
        }

        public void Add(GenericError genericError)
        {
            Errors.Add(genericError);
        }

        public void Add(RuntimeError runtimeError)
        {
            Errors.Add(runtimeError);
        }

        public void Add(String errorDescription)
        {
            // Wraps free text in a GenericError so it is stored alongside the typed errors.
            Errors.Add(new GenericError(errorDescription));
        }

        #endregion

    }
}
