/*
 * Toggles a quick-function calculation for one measure in a grid's set item. The constructor looks
 * up the input member in the set slicer's "Members Of The Same Dimension" parameter, using the
 * range's member id. A calculated member is cloned and renamed from the range value. The
 * constructor also computes the id the quick-function member would have, and Init marks the
 * command checked when that id is already in the parameter. Executing flips the state. Checking
 * inserts a newly built calculation and gives its measure item a numeric format. Unchecking
 * removes the calculation by id. Both paths update the set on the host and refresh the grid data.
 */
using System;
using System.Linq;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSourceManager.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.UICommands
{
    public class MeasureQuickFunction : SetCommandBase
    {
        private bool _isChecked;

        /// <summary>
        /// Shorthand for the full constructor with no default number style or decimal places.
        /// </summary>
        public MeasureQuickFunction(Environment env, GridDocument grid, SetItem item, MemberRange range, string quickFunction, ICommandHierarchyMember host)
            : this(env, grid, item, range, quickFunction, host, null, null)
        {
        }

        /// <param name="numberStyle">Number style of the Quick Function. If null, Number Style is not defined.</param>
        /// <param name="decimalPlaces">Decimal places of the Quick Function</param>
        public MeasureQuickFunction(Environment env, GridDocument grid, SetItem item, MemberRange range, string quickFunction, ICommandHierarchyMember host, NumberStyle? numberStyle, int? decimalPlaces)
            : base(env, item, host)
        {
            PrismNullArgumentException.VerifyNotNull(grid, "grid");
            PrismNullArgumentException.VerifyNotNull(range, "range");
            // A null or empty function name is rejected, because the name is later used to build
            // the resource key for the caption and the calculation id.
            PrismNullArgumentException.VerifyNotNullOrEmpty(quickFunction, "quickFunction");

            ExecuteHandler = ExecutionBodyCore;

            Grid = grid;
            Range = range;
            Function = quickFunction;
            DefaultNumberStyle = numberStyle;
            DefaultDecimalPlaces = decimalPlaces;

            // The parameter value is indexed by the range member's UniqueID, and the entry is cast
            // to IMember.
            InputMember = (IMember)MembersParameterValue[Range.Member.UniqueID];

            if (InputMember is CalculatedMember)
            {
                // A calculated member is replaced by a DeepClone before it is renamed, so the new
                // unique name is set on the clone. The name is derived from the range value and
                // the member's parent dimension.
                InputMember = (IMember)InputMember.DeepClone(true);

                var cm = (CalculatedMember)InputMember;
                cm.UniqueName = CMTools.GetUniqueId(range.Value, ((IMemberExpression)InputMember).ParentDimension);
            }

            // The caption becomes the range's value, which Init then places into the tooltip text.
            InputMember.Caption = Range.Value;


            // Computed once here; both Init and the uncheck path use this id to find the
            // calculation in the parameter.
            QuickFunctionMemberUniqueId = CMTools.GetQuickFunctionUniqudId(quickFunction, InputMember);

            Init();
        }

        protected virtual void Init()
        {
            // The checked state is read from the parameter's current contents, so a calculation
            // already present makes the command start checked.
            IsChecked = MembersParameterValue.ContainsUniqueId(QuickFunctionMemberUniqueId);

            // The caption is read by reflection from a static resource property named
            // "QuickFunctionName_" followed by Function; GetProperty returns null for an unknown
            // name, and GetValue on that null then throws.
            Caption = (string)typeof(Resources.WpfTooltulItems).GetProperty("QuickFunctionName_" + Function).GetValue(null, null);
            ImageUri = CalculationImageUri;

            if (IsChecked)
            {
                Tooltip = string.Format(Resources.WpfTooltulItems.NewQuickFunctionUncheckTooltip, InputMember.Caption);
            }
            else
            {
                Tooltip = string.Format(Resources.WpfTooltulItems.NewQuickFunctionTooltip, InputMember.Caption);
            }
        }


        public static readonly Uri CalculationImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/calculation_16.png", UriKind.RelativeOrAbsolute);

        public NumberStyle? DefaultNumberStyle { get; set; }

        public int? DefaultDecimalPlaces { get; set; }

        public IMember InputMember { get; private set; }

        public string QuickFunctionMemberUniqueId { get; private set; }

        public string Function { get; private set; }

        protected ParameterValue MembersParameterValue
        {
            // Read afresh on every access from the set's current slicer.
            get { return SetItem.Set.Slicer.Parameters["Members Of The Same Dimension"].Value; }
        }

        public bool IsChecked { get { return _isChecked; } set { _isChecked = value; } }


        public GridDocument Grid { get; private set; }

        public MemberRange Range { get; private set; }

 

        protected virtual object ExecutionBodyCore(object o)
        {
            // The state is flipped first, and the branch below acts on the new state.
            IsChecked = !IsChecked;

            if (IsChecked)
            {
                // The calculation is built from a further clone of the input member, and the input
                // member is passed to Insert alongside it.
                var newCalculation = CMTools.CreateQuickFunction(Function, (IMember)InputMember.DeepClone(true));
                MSTools.Insert((MemberSlicer)SetItem.Set.Slicer, InputMember, newCalculation);

                SetItem.Host.UpdateAssignable(SetItem.Set, false);

                // Searches every panel for the measure item keyed by the new calculation's
                // UniqueID; if none exists, no format is added.
                var ni = SetItem.Host.Host.Panels.EnumerateAll().OfType<MeasureItem>().Where(item => item.Key == newCalculation.UniqueID).FirstOrDefault();
                if (ni != null)
                {
                    var target = SetItem.Host.Host.Panels.EnumerateAll().OfType<MeasureItem>().Where(item => item.Key == InputMember.UniqueID).FirstOrDefault();

                    NumericMask mask = null;

                    // Format precedence: an explicit default number style comes first, with
                    // decimal places applied only when these are also given. Otherwise the mask of
                    // the input measure's first numeric mask format is cloned, when that item
                    // exists and has a mask format string. Failing both, a plain mask for the
                    // current culture is used.
                    if (DefaultNumberStyle != null)
                    {
                        mask = new NumericMask(DefaultNumberStyle.Value)
                        {
                            LCID = System.Culture.Current.LCID
                        };
                        if (DefaultDecimalPlaces != null)
                        {
                            mask.DecimalPlaces = DefaultDecimalPlaces.Value;
                        }
                    }
                    else if (target != null && target.MaskFormatString != null)
                    {
                        mask = (NumericMask)target.Formats.OfType<NumericMaskFormat>().FirstOrDefault().Mask.Clone();
                    }
                    else if(mask == null)
                    {
                        mask = new NumericMask
                        {
                            LCID = System.Culture.Current.LCID
                        };
                    }

                    if(mask != null)
                    {
                        ni.Formats.Add(new NumericMaskFormat(mask));
                    }
                }
            }
            else
            {
                // Removal uses the id computed in the constructor, matching the check made in
                // Init.
                MembersParameterValue.RemoveByUniqueId(QuickFunctionMemberUniqueId);

                SetItem.Host.UpdateAssignable(SetItem.Set, false);
            }

            // Update grid
            Grid.Data.Refresh(false, true);

            return null;
        }


   
    }
}
