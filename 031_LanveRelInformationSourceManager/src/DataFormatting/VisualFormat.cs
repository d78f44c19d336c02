using LanveRel.InformationSourceManager.DataFormatting.resources;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Quering;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Base class for all the formats that can be bound to style attributes
    /// </summary>
    public abstract class VisualFormat :  Prism.Runtime.Base.ObjectModel.XmlAble, IMetadataEnumerable
    {
                
        /// <summary>
        /// A fresh identifier is made per instance; LoadXml replaces it with the saved one, so a
        /// loaded format keeps its identity across save and load.
        /// </summary>
        private string _guid = System.Guid.NewGuid().ToString() ;
        public VisualFormat()
        {
            // DefaultName is virtual, so this runs the derived getter before the derived
            // constructor body; overrides that return a constant are unaffected.
            Name = DefaultName;
        }
        public string Guid
        {
            get { return _guid; }
        }
        string _name;
          [System.Xml.Serialization.XmlAttribute]
        /// <summary>
        /// Gets or sets the name of the format
        /// </summary>
        public  string Name 
        { 
            get 
            {
                // A null or empty stored name falls back to DefaultName, so Name never returns
                // empty unless DefaultName does.
                if (!String.IsNullOrEmpty(_name))
                    return _name;
                return DefaultName;
            }
            set 
            {
                UpdateOnChangeAndRaise(ref _name, value,  "Name");
            }
        }
        /// <summary>
        /// Gets value indiciating the default name for this object
        /// </summary>
        public virtual string DefaultName
        {
            get;
            protected set;
        }

        bool _isEnabled = true;
        /// <summary>
        /// Gets or sets the flag indicating if the format is enabled
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { UpdateOnChangeAndRaise(ref _isEnabled, value, "IsEnabled"); }
        }

        /// <summary>
        /// Called to notify the begin of the evaluation.
        /// </summary>
        protected internal virtual void BeginEvaluation()
        {
            return;
        }

        /// <summary>
        /// Called to cleanup after evaluation.
        /// </summary>
        protected internal virtual void EndEvaluation()
        {
            return;
        }

        /// <summary>
        /// GetUalRefsCore() is the virtual method that actually returns the UAL references used by the format prior to execution.
        /// </summary>
        protected virtual IEnumerable<UalRefBase> GetUalRefsCore()
        {
            return new List<UalRefBase>(0);
        }

        /// <summary>
        /// GetUalMetadaCore() is the virtual method that actually returns the metadata of the UAL expressions used by the format prior to execution.
        /// </summary>
        protected virtual IEnumerable<IAssignable> GetUalMetadataCore(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            return new List<IAssignable>(0);
        }
        /// <summary>
        /// GetExpressionsCore() is the virtual method that actually returns the UAL expressions used by the format prior to execution.
        /// </summary>
        protected virtual IEnumerable<UalExpression> GetExpressionsCore()
        {
            return Enumerable.Empty<UalExpression>();
        }

        /// <summary>
        /// Retrieves a result of the evaluation expressions which is to be used by the ApplyOn method.
        /// </summary>
        public FormatEvaluationResult Evaluate(FormatEvaluationArgs formatEvaluationArgs)
        {
            PrismNullArgumentException.VerifyNotNull(formatEvaluationArgs, "formatEvaluationArgs");
            // A disabled format yields the shared Empty result rather than calling EvaluateCore;
            // ApplyOn also returns early when disabled, so that result is never applied.
            if (!IsEnabled)
                return  FormatEvaluationResult.Empty;
            return EvaluateCore(formatEvaluationArgs);
        }

        
        /// <summary>
        /// This method first performs evaulation of the format and then applies it on the specified style.
        /// </summary>
        public void EvaluateOn(FormatEvaluationArgs args, DataBoundStyle style)
        {
            ApplyOn(Evaluate(args), style);
        }

        /// <summary>
        /// This method takes the result previously obtained from Evalutate() method and current style 
        /// and produces output values for the particular style attributes.
        /// </summary>
        public void ApplyOn(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
        {
            PrismNullArgumentException.VerifyNotNull(formatEvaluationResult, "formatEvaluationResult");
            PrismNullArgumentException.VerifyNotNull(style, "style");
            
            // Checked again here because the result may come from an earlier Evaluate made while
            // the format was still enabled.
            if (!IsEnabled)
                return;
            ApplyOnCore(formatEvaluationResult, style);
        }
          protected abstract FormatEvaluationResult EvaluateCore(FormatEvaluationArgs formatEvaluationArgs);
       protected abstract void ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style);
        /// <summary>
        /// Returns the collection of the expressions used by the format.
        /// </summary>
        public IEnumerable<UalExpression> GetExpressions()
        {
            // Disabled formats report no expressions, references or metadata, so callers gathering
            // used fields skip them entirely.
            if (!IsEnabled)
                return Enumerable.Empty<UalExpression>();
            return GetExpressionsCore();
        }

        /// <summary>
        /// Returns the collection of the references used in the expressions of the format.
        /// </summary>
        public IEnumerable<UalRefBase> GetUalRefs()
        {
            if (!IsEnabled)
                return new List<UalRefBase>(0);
            return GetUalRefsCore();
        }

        public IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            if (!IsEnabled)
                return new List<IAssignable>(0);
            return GetUalMetadataCore(dsdoc, refsResolver);
        }

        public override System.Xml.Linq.XElement GetXml()
        {
            var xel = base.GetXml();
            // The Guid is written after the base serialization so it sits on the same element the
            // base produced.
            xel.SetAtt("Guid", _guid);
            return xel;
        }

        public override void LoadXml(System.Xml.Linq.XElement root)
        {
            base.LoadXml(root);
            // When the attribute is absent the identifier made at construction is kept.
            _guid = root.GetAttString("Guid", _guid);
        }
    }
}
