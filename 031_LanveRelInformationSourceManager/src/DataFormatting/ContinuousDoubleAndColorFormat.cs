/*
 * Combines two nested formats, one yielding a Color and one a double, into a single metadata
 * object written to one style property. EvaluateCore runs each nested format and stores its value
 * in a ContinuousDoubleAndColorFormatEvaluationResult. In that result, default(Color) and NaN mean
 * "not produced". ApplyOnCore then creates an instance of MetadataType, copies over only the
 * values that were produced, and sets it on TargetProperty of the style. UAL references and
 * metadata are the union of both nested formats. TargetProperty is saved as an extra child
 * element, while the other members go through the base XML handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class ContinuousDoubleAndColorFormat : VisualFormat
	{
		/// <summary>
		/// Same element name that GenericAttributeFormat uses for its target property. GetXml and
		/// LoadXml must agree on it, or a saved target property is not found when the XML is read
		/// back.
		/// </summary>
		private const string TargetPropertyPropertyXmlName = "ContinuousFormat.TargetProperty";	
		private StyleProperty _targetProperty;		
		/// <summary>
		/// Starts as the base metadata type. The setter accepts only that type or subclasses, which
		/// keeps the cast in CreateMetadataInstance valid.
		/// </summary>
		private Type _metadataType = typeof(ContinuousDoubleAndColorFormatMetadata);
        private VisualFormat _color;
        private VisualFormat _double;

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

	    [XmlAttribute]
		public Type MetadataType
		{
			get
			{
				return _metadataType;
			}

			set
			{
				PrismNullArgumentException.VerifyNotNull(value, "MetadataType");
				
				// Example: assigning typeof(string) throws a TypeErrorException here and leaves
				// the current type unchanged. Activator.CreateInstance later also needs a public
				// parameterless constructor on the chosen type.
				if (!(typeof(ContinuousDoubleAndColorFormatMetadata).IsAssignableFrom(value)))
				{
					throw new TypeErrorException(String.Format("Expecting a type which extends '{0}', got '{1}'", typeof(ContinuousDoubleAndColorFormatMetadata).Name, value.Name));
				}

			    UpdateOnChangeAndRaise(ref _metadataType, value, "MetadataType");
			}
		}

        [XmlElement]
        public VisualFormat Double
        {
            get
            {
                return _double;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _double, value, "Double");
            }
        }

        [XmlElement]
        public VisualFormat Color
        {
            get
            {
                return _color;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _color, value, "Color");
            }
        }

        private ContinuousDoubleAndColorFormatMetadata CreateMetadataInstance(ContinuousDoubleAndColorFormatEvaluationResult evaluationResult)
        {
            // A new instance is created for every apply, so styles never share a metadata object.
            var result = (ContinuousDoubleAndColorFormatMetadata)Activator.CreateInstance(MetadataType);

            // default(Color) is the marker for "no color produced". A computed color that equals
            // it is not copied, and the instance keeps its own initial color.
            if (evaluationResult.Color != default(System.Windows.Media.Color))
            {
                result.Color = evaluationResult.Color;
            }

            // NaN is the marker for "no number produced". In that case Value keeps the instance's
            // initial value.
            if (!double.IsNaN(evaluationResult.Double))
            {
                result.Value = evaluationResult.Double;
            }

            // Runs after Color and Value are copied, so a subclass override can read or adjust
            // them.
            ApplyExtendedAttributes(result);

            return result;
        }   
     
        /// <summary>
        /// Extension point with an empty body. Subclasses can add values to the metadata before it
        /// is set on the style.
        /// </summary>
        protected virtual void ApplyExtendedAttributes(ContinuousDoubleAndColorFormatMetadata metadata)
        {
            
        }

        /// <summary>
        /// Evaluates one nested format and passes its value to valueSetter; when there is no usable
        /// value the setter is never called. Null or disabled formats are skipped. A
        /// ContinuousFormat&lt;T&gt; is evaluated directly. A ConditionalFormat is evaluated only
        /// when every condition carries a GenericAttributeFormat&lt;T&gt;. Any other kind of format
        /// is ignored without an error.
        /// </summary>
        private void EvaluateNestedFormat<TValueType>(VisualFormat format, FormatEvaluationArgs formatEvaluationArgs, Action<TValueType> valueSetter)
        {
            if (format == null || !format.IsEnabled)
            {
                return;
            }

            if (format is ContinuousFormat<TValueType>)
            {
                // The cast expects ContinuousFormat<T>.Evaluate to return a
                // ContinuousFormatEvaluationResult<T>; any other result type throws
                // InvalidCastException.
                valueSetter(((ContinuousFormatEvaluationResult<TValueType>)((ContinuousFormat<TValueType>)format).Evaluate(formatEvaluationArgs)).Result);                            
            }
            else if (format is ConditionalFormat)
            {
                var conditionalFormat = (ConditionalFormat)format;
                // All returns true for an empty Conditions list, so a conditional format with no
                // conditions is still evaluated. If one condition holds, for example, a
                // GenericAttributeFormat<string> while T is double, the whole format is skipped.
                if (conditionalFormat.Conditions.All(c => c.Format is GenericAttributeFormat<TValueType>))
                {
                    var result = (ConditionalFormatEvaluationResult)conditionalFormat.Evaluate(formatEvaluationArgs);

                    // When no condition holds, the setter is not called and the result keeps its
                    // "not produced" marker.
                    if (result.HasValidCondition)
                    {
                        valueSetter(((GenericAttributeFormat<TValueType>)(result.Result.Format)).Value);
                    }
                }        
            }
        }

        protected override FormatEvaluationResult  EvaluateCore(FormatEvaluationArgs formatEvaluationArgs)
		{
			// Starts as default(Color) and NaN, the markers that CreateMetadataInstance reads as
			// "not set".
			var result = new ContinuousDoubleAndColorFormatEvaluationResult();
                       			
            // The two nested evaluations are independent. Each lambda writes one property of the
            // shared result object.
            EvaluateNestedFormat<System.Windows.Media.Color>(_color, formatEvaluationArgs, (colorValue) =>  result.Color = colorValue);
            EvaluateNestedFormat<double>(_double, formatEvaluationArgs, (doubleValue) => result.Double = doubleValue);
			
			return result;
		}

		protected override void  ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
		{
			// The type check comes first, so a wrong result type fails before TargetProperty is
			// examined. A missing TargetProperty then throws instead of writing to no property.
			TypeErrorException.CheckType<ContinuousDoubleAndColorFormatEvaluationResult>(formatEvaluationResult);
			PrismNullArgumentException.VerifyNotNull(_targetProperty, "TargetProperty");
						
			style.SetValue(TargetProperty, CreateMetadataInstance((ContinuousDoubleAndColorFormatEvaluationResult)formatEvaluationResult));
		}

        protected override IEnumerable<UalRefBase> GetUalRefsCore()
        {
            IEnumerable<UalRefBase> result = null;
            // Covers the four null combinations of the nested formats. With no nested format the
            // result is an empty array rather than null.
            if (_color != null && _double != null)
            {
                // Enumerable.Union removes duplicates using default equality, so a reference
                // shared by both nested formats appears once.
                result = _color.GetUalRefs().Union(_double.GetUalRefs());
            }
            else if (_color != null)
            {
                result = _color.GetUalRefs();
            }
            else if (_double != null)
            {
                result = _double.GetUalRefs();
            }
            else
            {
                result = new UalRefBase[0];
            }

            return result;
        }

        protected override IEnumerable<IAssignable> GetUalMetadataCore(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            IEnumerable<IAssignable> result = null;
            // Same four cases as GetUalRefsCore. Union again drops metadata that both nested
            // formats return.
            if (_color != null && _double != null)
            {
                result = _color.GetUalMetadata(dsdoc, refsResolver).Union(_double.GetUalMetadata(dsdoc, refsResolver));
            }
            else if (_color != null)
            {
                result = _color.GetUalMetadata(dsdoc, refsResolver);
            }
            else if (_double != null)
            {
                result = _double.GetUalMetadata(dsdoc, refsResolver);
            }
            else
            {
                result = new IAssignable[0];
            }

            return result;
        }        
        
        public override XElement GetXml()
		{
            XElement root = base.GetXml();							

			// A null target property writes no element. LoadXml then leaves the field as it was.
			if (_targetProperty != null)
			{
				root.Add(new XElement(TargetPropertyPropertyXmlName, _targetProperty.GetXml()));
			}

			return root;
		}

		public override void LoadXml(XElement root)
		{            
            base.LoadXml(root);

			var targetPropertyElement = root.Element(TargetPropertyPropertyXmlName);			

			// A missing or empty element is ignored, and only the first child is read. The field
			// is assigned directly, so no change notification is raised on load.
			if (targetPropertyElement != null && targetPropertyElement.HasElements)
			{
				_targetProperty = StyleProperty.Get(targetPropertyElement.Elements().First());
			}
		}
	}

    public class ContinuousDoubleAndColorFormatEvaluationResult : FormatEvaluationResult
    {
        public static readonly ContinuousDoubleAndColorFormatEvaluationResult Default = new ContinuousDoubleAndColorFormatEvaluationResult(
            ContinuousFormatEvaluationResult<System.Windows.Media.Color>.Default.Result, 
            ContinuousFormatEvaluationResult<double>.Default.Result);

        /// <summary>
        /// Sets the "not produced" markers: default(Color) and NaN.
        /// </summary>
        internal ContinuousDoubleAndColorFormatEvaluationResult() : this(default(System.Windows.Media.Color), double.NaN) { }

        internal ContinuousDoubleAndColorFormatEvaluationResult(System.Windows.Media.Color colorResult, double doubleResult)
        {
            Color = colorResult;
            Double = doubleResult;
        }

        public System.Windows.Media.Color Color
        {            
            get;
            internal set;
        }

        public double Double
        {            
            get;
            internal set;
        }
    }

    /// <summary>
    /// Value object set on the style property. Color and Value hold the nested results; the
    /// MetadataType property selects subclasses that add their own attributes.
    /// </summary>
    public class ContinuousDoubleAndColorFormatMetadata : XmlAble
    {
        private System.Windows.Media.Color _color;
        private double _value;

        [XmlAttribute]
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _value, value, "Value");
            }
        }

        [XmlAttribute]
        public System.Windows.Media.Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _color, value, "Color");
            }
        }
    }
}
