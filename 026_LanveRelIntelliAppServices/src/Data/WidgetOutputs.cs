using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data.Outputs;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Collections;

namespace LanveRel.IntelliAppServices.Data {
    /// <summary>
    /// Holds the outputs a selection widget publishes to the widgets connected to it.
    /// </summary>
    public class WidgetOutputs {
        public const string XmlRoot = "WidgetOutputs";
        private const string XmlAffectGlobalBgAtt = "AGB";

        private ISelectionWidget _host;
        private LanveRel.IntelliAppServices.Data.Outputs.Outputs _outputs;
        private bool _affectGlobalBackground;

        public WidgetOutputs(ISelectionWidget host) {
            PrismNullArgumentException.VerifyNotNull((object)host, "host");
            _host = host;
            _outputs = new LanveRel.IntelliAppServices.Data.Outputs.Outputs();
        }
        /// <summary>
        /// This constructor leaves the host unset; Host must be assigned before Host or
        /// ConnectedWidgets is read, or they throw.
        /// </summary>
        public WidgetOutputs(XmlTextReader reader) {
            PrismNullArgumentException.VerifyNotNull((object)reader, "reader");
            
            DeserializationException.VerifyNode(reader, "WidgetOutputs");

            _outputs = new LanveRel.IntelliAppServices.Data.Outputs.Outputs();
            // The flag is true only when the attribute reads exactly "1". A missing attribute
            // gives false.
            AffectGlobalBackground = reader.GetAttribute(XmlAffectGlobalBgAtt) == "1";

            // Moves the reader past the root element; no child output elements are read here.
            reader.Read();
        }

        /// <summary>
        /// gets an indication of whether this output is a tuple - can only be true if the host widget is an IWidgetV2
        /// </summary>
        public bool IsTupleSelector
        {
            get
            {
                return _host != null && _host.SelectionType == IntelliValueType.Tuple;
            }
        }

        /// <summary>
        /// A flag that determines whether this widget can affect the WorkFlow background color and image.
        /// </summary>
        public bool AffectGlobalBackground
        {
            get { return _affectGlobalBackground; }
            set { _affectGlobalBackground = value; }
        }

        /// <summary>
        /// This is the widget that is the SOURCE for the outputs in this location.
        /// </summary>
        public ISelectionWidget Host
        {
            get
            {
                if (_host == null)
                    throw new InvalidOperationException("Widget outputs is in invalid state - no hosting IWidget set");

                return _host;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "WidgetOutputs.Host");
                _host = value;
            }
        }

        public WidgetCollection ConnectedWidgets {
            get {
                var iapp = Host.Root as IIntelliApp;
                if (iapp == null) throw new InvalidOperationException("Root is missing or not IIntelliApp.");
                // Connected widgets are looked up from the root app every time, so the result
                // reflects the current connections.
                return iapp.IntelliApp.GetOutputWidgets(_host);
            }
        }

        public bool HasOutputs {
            get
            {
                return _outputs.Count > 0;
            }
        }

        /// <summary>
        /// Readonly collection of all registered outputs
        /// </summary>
        public ReadOnlyCollection<OutputBase> Outputs
        {
            get
            {
                return _outputs.AsReadOnly();
            }
        }

        /// <summary>
        /// Registers an output for use by this widget.
        /// </summary>
        /// <param name="output"></param>
        public void RegisterOutput(LanveRel.IntelliAppServices.Data.Outputs.OutputBase output)
        {
            PrismNullArgumentException.VerifyNotNull(output, "output");
            _outputs.Add(output);
        }

        /// <summary>
        /// Removes an output from this widget.
        /// </summary>
        /// <param name="output"></param>
        public void UnRegisterOutput(LanveRel.IntelliAppServices.Data.Outputs.OutputBase output)
        {
            PrismNullArgumentException.VerifyNotNull(output, "output");

            // Removing an output that is not registered has no effect.
            _outputs.Remove(output);
        }

        public void Serialize(XmlTextWriter writer)
        {
            
            PrismNullArgumentException.VerifyNotNull( writer, "writer" );

            // Only the root element and the AGB flag read by the reader constructor are written:
            // the registered outputs are not saved.
            writer.WriteStartElement( XmlRoot );
            writer.WriteAttributeString( XmlAffectGlobalBgAtt, _affectGlobalBackground ? "1" : "0" );

            writer.WriteEndElement();
        }
    }
}
