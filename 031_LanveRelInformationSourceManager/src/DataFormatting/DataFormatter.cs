/*
 * Turns a list of visual formats into a DataBoundStyle for one evaluation. DataFormatter calls
 * BeginEvaluation on every format when constructed and EndEvaluation on every format in Dispose,
 * so each format's evaluation is bracketed by those two calls. After Dispose, CreateStyle returns
 * the caller's default. ExplicitFormat is a format whose evaluation step does nothing and whose
 * apply step copies a fixed bag of style property values onto the style; it saves and loads that
 * bag under an ExplicitFormat.Properties element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public sealed class DataFormatter : IDisposable
    {
        /// <summary>
        /// Shared instance built with no formats, so its CreateStyle always returns the supplied
        /// default.
        /// </summary>
        public static DataFormatter Empty = DataFormatter.Generate(null);

        List<VisualFormat> _formats;

        DataFormatter(IEnumerable<VisualFormat> formats)
        {
            _formats = formats.ToPreparedList();
            InitFormats(_formats);
        }

        static void InitFormats(IEnumerable<VisualFormat> formats)
        {
            if(formats == null)
                return;
            formats.ForEach(f =>
            {
                f.BeginEvaluation();
            });
        }

        static void UnInitFormats(IEnumerable<VisualFormat> formats)
        {
            formats.ForEach(f =>
            {
                f.EndEvaluation();
            });
        }

        public DataBoundStyle CreateStyle(FormatEvaluationArgs args, DataBoundStyle defaultValue = null)
        {
            // With no formats, including after Dispose nulls the list, the caller's default comes
            // back without a style being built.
            if(_formats == null || _formats.Count == 0)
                return defaultValue;

            var ret = new DataBoundStyle();
            // Formats apply in list order onto the same style, so a later format setting the same
            // property overwrites an earlier one; an exception from one format is dropped and the
            // loop moves on to the next.
            foreach(var frm in _formats)
            {
                try
                {
                    frm.EvaluateOn(args, ret);
                }
                catch
                {
                }
            }

            // When no format set anything, the caller's default is returned instead of an empty
            // style.
            if(ret.IsEmpty)
                return defaultValue;

            return ret;
        }

        public static DataFormatter Generate(IEnumerable<VisualFormat> formats)
        {
            // A null list becomes an empty one, giving a formatter whose CreateStyle returns the
            // default.
            if(formats == null)
                formats = new List<VisualFormat>(0);
            return new DataFormatter(formats);
        }

        public void Dispose()
        {
            if(_formats == null)
                return;
            UnInitFormats(_formats);
            _formats = null;
        }
    }

    public class UnexpectedExpressionReturnValue : Exception
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create this exception.
        /// </summary>
        internal UnexpectedExpressionReturnValue(string message) : base(message)
        { }
    }

    public class ExplicitFormat : VisualFormat
    {
        public StylePropertyBag Properties { get { return _properties; } }

        protected internal override void BeginEvaluation()
        {}

        protected internal override void EndEvaluation()
        {}

        protected override FormatEvaluationResult EvaluateCore(FormatEvaluationArgs formatEvaluationArgs)
        {
            return new FormatEvaluationResult();
        }

        protected override void ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
        {
            foreach(var prop in _properties)
            {
                style.SetValue(prop.Property, prop.Value);
            }
        }

        public override XElement GetXml()
        {
            var root = base.GetXml();
            // The properties element is only written when the bag holds values; LoadXml skips
            // loading when the element is absent.
            if(_properties.Count > 0)
                root.Add(new XElement("ExplicitFormat.Properties", _properties.GetXml()));
            return root;
        }

        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);
            var prop = root.GetPropertyValueElement("ExplicitFormat.Properties");
            if(prop != null)
                _properties.LoadXml(prop);
        }

        private StylePropertyBag _properties = new StylePropertyBag();
    }
}
