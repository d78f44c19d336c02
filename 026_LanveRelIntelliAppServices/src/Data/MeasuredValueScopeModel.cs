/*
 * Wraps a MeasuredValue and keeps a bindable list of placeholderRef entries in step with the
 * AssignablesPlaceholder items in the measured value's "Measured Value Members" parameter. The
 * constructor seeds the list from that parameter. Each Add method records a ref and appends to the
 * parameter. Each Remove method deletes from both, matching placeholders by Link. The static
 * Create factory picks or builds the MeasuredValue from a member, and GenerateCalculatedMember
 * turns the model back into a CalculatedMember, optionally reusing the original member's caption
 * and unique name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Data.DataMarks;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.IntelliAppServices.Data
{
    public class MeasuredValueScopeModel
    {
        /// <summary>
        /// Pairs a placeholder with the parameter that holds it and with its position in that
        /// parameter's value at the time the entry was recorded; the internal constructor keeps
        /// creation inside this assembly.
        /// </summary>
        public class placeholderRef
        {
            internal placeholderRef(Parameter p, int i, AssignablesPlaceholder h)
            {
                parameter = p;
                index = i;
                placeholder = h;
            }

            internal int index { get; private set; }

            internal Parameter parameter { get; private set; }

            internal AssignablesPlaceholder placeholder { get; private set; }
        } // end-of-class

        /// <summary>
        /// Set only by Create when resetCaption is false; GenerateCalculatedMember reads it for the
        /// caption and unique name when no argument supplies them.
        /// </summary>
        private CalculatedMember _owningMember;
        private MeasuredValue _mv;
        private DataSourceDocument _datasource;
        /// <summary>
        /// Exposed as Placeholders, so views bound to it see every add and remove made by this
        /// class.
        /// </summary>
        private BindableCollection<placeholderRef> _placeholderRefs;
        
        /// <summary>
        /// Uses the measured value's own data source; Create instead passes the data source it is
        /// given.
        /// </summary>
        public MeasuredValueScopeModel(MeasuredValue mv)
            : this(mv, mv.DataSource)
        { }

        public MeasuredValueScopeModel(MeasuredValue mv, DataSource datasource)
        {
            PrismNullArgumentException.VerifyNotNull(mv, "mv");
            PrismNullArgumentException.VerifyNotNull(datasource, "datasource");

            _mv = mv;
            // The DataSource property and GenerateCalculatedMember both read the data source
            // document that the manager returns here.
            _datasource = InformationSourceManagerDocument.GetManager().GetDataSource(datasource);
            _placeholderRefs = new BindableCollection<placeholderRef>();

            var scopeparameter = mv.Parameters["Measured Value Members"];
            // Entries that are not AssignablesPlaceholder become null through the as-cast and
            // InsertPlaceholderRef skips them, but pindex still counts them: a value of
            // [placeholder, other item, placeholder] records indexes 0 and 2.
            for (int pindex = 0; pindex < scopeparameter.Value.Count; pindex++)
            {
                InsertPlaceholderRef(scopeparameter, pindex, scopeparameter.Value[pindex] as AssignablesPlaceholder);
            }
        }

        /// <summary>
        /// Null widgets, and widgets already linked from the scope parameter, are ignored, so
        /// calling this twice for one widget adds one placeholder.
        /// </summary>
        public void AddScopePlaceholder(IWidget w)
        {
            if (w == null)
                return;
            // Only add this widget if it isn't in the parameter already
            if (IsMeasuredValueScopeDefinedWithWidget(w))
                return;
            AddScopePlaceholder(DataMarksDefinition.CreatePlaceholder(w));
        }
        /// <summary>
        /// This overload has no duplicate check; an equal placeholder passed twice is appended
        /// twice.
        /// </summary>
        public void AddScopePlaceholder(AssignablesPlaceholder placeholder)
        {
            if (placeholder == null)
                return;
            var scopeparameter = _mv.Parameters["Measured Value Members"];
            // The ref is recorded before Append, while Count still holds the old size, so the
            // index equals the slot the placeholder takes: with 3 values, index 3 is recorded and
            // the new item lands at position 3.
            InsertPlaceholderRef(scopeparameter, scopeparameter.Value.Count, placeholder);
            scopeparameter.Value.Append(new IAssignable[] { placeholder });
        }

        /// <summary>
        /// Adds at most one global placeholder to the scope parameter.
        /// </summary>
        public void AddScopePlaceholderToGlobalScope()
        {
            if (IsMeasuredValueScopeDefinedWithGlobalScope())
                return;
            AddScopePlaceholder(DataMarksDefinition.CreateGlobalPlaceholder());
        }

        public void RemovePlaceholder(IWidget w)
        {
            if (w == null)
                return;
            // Searches refs of every parameter and takes the first placeholder linking to the
            // widget; when none does, lookup is null and the overload below returns at once.
            var lookup = (from p in _placeholderRefs where DataMarksDefinition.IsLinkingTo(p.placeholder, w) select p.placeholder).FirstOrDefault();
            RemovePlaceholder(lookup);
        }

        public void RemovePlaceholder(AssignablesPlaceholder placeholder)
        {
            if (placeholder == null)
                return;
            // Matches by Link, ignoring case, and takes only the first hit, so a different
            // placeholder instance with the same link removes the stored one.
            var refvalue = (from p in _placeholderRefs where p.placeholder.Link.Equals(placeholder.Link, StringComparison.OrdinalIgnoreCase) select p).FirstOrDefault();
            if (refvalue == null)
                return;
            // The stored instance is removed from its own parameter, then the ref is dropped, so
            // the list and the parameter stay in step.
            refvalue.parameter.Value.Remove(refvalue.placeholder);
            _placeholderRefs.Remove(refvalue);
        }

        public void RemoveWidgetsScopePlaceholders()
        {
            var scopeparameter = _mv.Parameters["Measured Value Members"];
            var widgets = (from r in _placeholderRefs where r.parameter == scopeparameter && DataMarksDefinition.IsWidget(r.placeholder) select r.placeholder);

            // ToArray takes a snapshot first, because RemovePlaceholder removes from
            // _placeholderRefs while the deferred query would still be reading it.
            foreach (var widget in widgets.ToArray())
            {
                RemovePlaceholder(widget);
            }
        }

        public void RemoveAllScopePlaceholders()
        {
            var scopeparameter = _mv.Parameters["Measured Value Members"];
            // Unlike the widget and global variants, this removes every ref of the scope
            // parameter, whatever it links to.
            var widgets = (from r in _placeholderRefs where r.parameter == scopeparameter select r.placeholder);
            foreach (var widget in widgets.ToArray())
            {
                RemovePlaceholder(widget);
            }
        }

        public void RemovesGlobalScopeScopePlaceholders()
        {
            var scopeparameter = _mv.Parameters["Measured Value Members"];
            var widgets = (from r in _placeholderRefs where r.parameter == scopeparameter && DataMarksDefinition.IsLinkingToGlobalScope(r.placeholder) select r.placeholder);

            foreach (var widget in widgets.ToArray())
            {
                RemovePlaceholder(widget);
            }
        }

        /// <summary>
        /// Null placeholders are not recorded, which is how the constructor skips non-placeholder
        /// values.
        /// </summary>
        private void InsertPlaceholderRef(Parameter parameter, int index, AssignablesPlaceholder placeholder)
        {
            if (placeholder == null)
                return;
            _placeholderRefs.Add(new placeholderRef(parameter, index, placeholder));
        }

        public MeasuredValue MeasuredValue { get { return _mv; } }

        public DataSourceDocument DataSource { get { return _datasource; } }

        public ObservableCollection<placeholderRef> Placeholders { get { return _placeholderRefs; } }

        /// <summary>
        /// Checks refs of any parameter, whereas IsMeasuredValueScopeDefinedWithWidget keeps only
        /// refs whose parameter is the scope parameter by reference.
        /// </summary>
        public bool IsDefinedWithWidget(IWidget widget)
        {
            if (widget == null)
                return false;
            return (from p in _placeholderRefs where DataMarksDefinition.IsLinkingTo(p.placeholder, widget) select p).FirstOrDefault() != null;
        }

        public bool IsMeasuredValueScopeDefinedWithWidget(IWidget widget)
        {
            if (widget == null)
                return false;
            var scopeparameter = _mv.Parameters["Measured Value Members"];
            return (from p in _placeholderRefs where scopeparameter == p.parameter && DataMarksDefinition.IsLinkingTo(p.placeholder, widget) select p).FirstOrDefault() != null;
        }

        public bool IsMeasuredValueScopeDefinedWithGlobalScope()
        {
            var scopeparameter = _mv.Parameters["Measured Value Members"];
            return (from p in _placeholderRefs where scopeparameter == p.parameter && DataMarksDefinition.IsLinkingToGlobalScope(p.placeholder) select p).FirstOrDefault() != null;
        }

        public IEnumerable<string> GetGlobalScopeDimensionCaptions()
        {
            // Flattens the global-scope dimension captions of every ref into one sequence, in list
            // order.
            return _placeholderRefs.SelectMany(pref => DataMarksDefinition.GetGlobalScopeDimensions(pref.placeholder));
        }

        public bool IsDefinedWithGlobalScope()
        {
            return (from p in _placeholderRefs where DataMarksDefinition.IsLinkingToGlobalScope(p.placeholder) select p).FirstOrDefault() != null;
        }

        public CalculatedMember GenerateCalculatedMember()
        {
            // Passes no caption or id, so the result takes the owning member's values if there is
            // one, else whatever CMTools set.
            return GenerateCalculatedMember(null, null);
        }

        public CalculatedMember GenerateCalculatedMember(string caption)
        {
            // The caption also serves as the unique name.
            return GenerateCalculatedMember(caption, caption);
        }

        public CalculatedMember GenerateCalculatedMember(string uniqueId, string caption)
        {
            // Built from the measured value and the data source's first measure dimension. Caption
            // and unique name each take the non-empty argument, else the owning member's value,
            // else CMTools' value: ("", "X") with an owning member keeps caption X and the owning
            // member's unique name.
            var retVal = CMTools.CreateMeasuredValueCM(_mv, _datasource.DataSource.MeasureDimensions[0]);
            if (!string.IsNullOrEmpty(caption))
                retVal.Caption = caption;
            else if (_owningMember != null)
                retVal.Caption = _owningMember.Caption;
            if (!string.IsNullOrEmpty(uniqueId))
                retVal.UniqueName = uniqueId;
            else if (_owningMember != null)
                retVal.UniqueName = _owningMember.UniqueName;
            return retVal;
        }

        public static MeasuredValueScopeModel Create(DataSource datasource, IMember member, bool resetCaption)
        {
            MeasuredValue mv = null;
            CalculatedMember cm = null;

            // When the member is a calculated member whose formula root is a MeasuredValue, that
            // same object is reused, so changes made through the model act on the member's own
            // formula; otherwise MVTools.Create builds one from the member.
            if (member is CalculatedMember && (member as CalculatedMember).Formula.NumericExpressionRootObject is MeasuredValue)
            {
                cm = member as CalculatedMember;
                mv = cm.Formula.NumericExpressionRootObject as MeasuredValue;
            }
            else
                mv = MVTools.Create(member);

            var retVal = new MeasuredValueScopeModel(mv, datasource);
            // With resetCaption true, _owningMember stays null, so generated members do not
            // inherit the old caption or unique name; for members that are not calculated members,
            // cm is null either way.
            if (!resetCaption)
                retVal._owningMember = cm;

            return retVal;
        }

    } // End-of-class
} // End-of-namespace
