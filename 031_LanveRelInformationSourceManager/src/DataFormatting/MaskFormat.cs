/*
 * A format that carries a Mask and writes it to one style property, with date and numeric
 * subclasses that each fix their own target property. Evaluation wraps the mask in a
 * MaskFormatEvaluationResult, and applying sets that result on TargetProperty. CreateDefaultFormat
 * selects the subclass that matches a mask's type. The target property is saved as an extra child
 * element so it survives an XML round trip.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class MaskFormat : VisualFormat
	{
		/// <summary>
		/// This element name is read by LoadXml; GetXml and LoadXml must use the same one.
		/// </summary>
		private const string TargetPropertyPropertyXmlName = "MaskFormat.TargetProperty";
               
        private Mask _mask;
        private string _name;
		private StyleProperty _targetProperty;

		public StyleProperty TargetProperty
		{
			get
			{
				return _targetProperty;
			}
			
			set
			{			    
			    UpdateOnChangeAndRaise(ref _targetProperty, value, "TargetProperty");
			}
		}

        [XmlElement]
        public Mask Mask
        {
            get
            {
                return _mask;
            }

            set
            {
                UpdateOnChangeAndRaise(ref _mask, value, "Mask");
            }
        }

        public override string DefaultName
        {
            get { return resources.FormatResources.MaskFormatName; }
        }		

		/// <summary>
		/// The input arguments are not used; the result only carries the current mask, which may be
		/// null.
		/// </summary>
		protected override FormatEvaluationResult EvaluateCore(FormatEvaluationArgs formatEvaluationArgs)
		{
            return new MaskFormatEvaluationResult(_mask);
		}

		protected override void ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
		{
			// The type check runs first; then a missing TargetProperty throws instead of writing
			// to no property.
			TypeErrorException.CheckType<MaskFormatEvaluationResult>(formatEvaluationResult);
			PrismNullArgumentException.VerifyNotNull(_targetProperty, "TargetProperty");
						
			style.SetValue(_targetProperty, ((MaskFormatEvaluationResult)formatEvaluationResult).Result);
		}		        

        /// <summary>
        /// A null mask returns null rather than throwing. A mask type other than these two throws
        /// NotImplementedException.
        /// </summary>
        public static MaskFormat CreateDefaultFormat(Mask mask)
        {
            if (mask == null)
            {
                return null;
            }

            // DateTimeMask is tested before NumericMask, so a mask matching both checks becomes a
            // DateTimeMaskFormat.
            if (mask is DateTimeMask)
            {
                return new DateTimeMaskFormat((DateTimeMask)mask);
            }
            else if (mask is NumericMask)
            {
                return new NumericMaskFormat(mask);
            }

            throw new NotImplementedException(string.Format("The mask, '{0}', is not supported", mask.GetType().Name));
        }        

		public override XElement GetXml()
		{
            XElement root = base.GetXml();							

			if (_targetProperty != null)
			{
				root.Add(new XElement(TargetPropertyPropertyXmlName, _targetProperty.GetXml()));
			}

			return root;
		}

		public override void LoadXml(XElement root)
		{            
            base.LoadXml(root);

			// Only the first child of the element is read. A missing or empty element keeps the
			// target set by the constructor, such as the date or numeric mask property.
			var targetPropertyElement = root.Element(TargetPropertyPropertyXmlName);

			if (targetPropertyElement != null && targetPropertyElement.HasElements)
			{
				_targetProperty = StyleProperty.Get(targetPropertyElement.Elements().First());
			}
		}
	}	

    public class DateTimeMaskFormat : MaskFormat
    {
        public DateTimeMaskFormat()
        {
            // The target is set in the parameterless constructor so that instances created for XML
            // loading also have one. LoadXml may then replace it.
            TargetProperty = StyleProperties.DateTimeMaskProperty;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the target is assigned before the mask.
        /// </summary>
        public DateTimeMaskFormat(DateTimeMask mask) : this()
        {
            Mask = mask;
        }

        public override string DefaultName
        {
            get { return resources.FormatResources.DateTimeMaskFormatName; }
        }
    }

    public class NumericMaskFormat : MaskFormat
    {
        public NumericMaskFormat()
        {
            // Same pattern as DateTimeMaskFormat, with the numeric mask property as the fixed
            // target.
            TargetProperty = StyleProperties.NumericMaskProperty;
        }

        public NumericMaskFormat(Mask mask)
            : this()
        {
            Mask = mask;
        }

        public override string DefaultName
        {
            get { return resources.FormatResources.NumericMaskFormatName; }
        }
    }      
}
