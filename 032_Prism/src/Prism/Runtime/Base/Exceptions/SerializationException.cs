using System;
using sd = System.Diagnostics;
using sl = System.Linq;
using IO = System.IO;
using st = System.Text;
using co = System.Collections;
using sc = System.Collections.Generic;
using sw = System.Windows;
using sm = System.Windows.Media;
using swd = System.Windows.Documents;
using swi = System.Windows.Ink;
using swc = System.Windows.Controls;
using swin = System.Windows.Input;
using swm = System.Windows.Media;
using swm3 = System.Windows.Media.Media3D;
using swsl = System.Windows.Shapes;

namespace Prism.Runtime.Base.Exceptions
{
    /// <summary>
    /// Serialization Error.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class SerializationException : System.InvalidOperationException
    {
        #region "Constructors"

        public SerializationException() { }  //for XMLSerializer
        public SerializationException(string msg) : base(msg) { }
        public SerializationException(string msg, Exception innerex) : base(msg, innerex) { }

        #endregion
    }

    /// <summary>
    /// DeSerialization Error.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class DeserializationException : System.InvalidOperationException
    {
        /// <summary>
        /// Verification that we are on the correct node.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="expectedNode">The expected node.</param>
        public static void VerifyNode(System.Xml.XmlTextReader reader, string expectedNode)
        {
            // The comparison is ordinal and case-sensitive, and reader.Name includes any prefix.
            bool success = reader.Name.Equals(expectedNode);

            if (success == false)
            {
                throw DeserializationException.Generate(reader.Name, expectedNode);
            }
        }

        /// <summary>
        /// 1. Verification that we are on the correct node.
        /// 2. Verification that we of the correct node type.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="expectedNode">The expected node.</param>
        /// <param name="nodeType">Type of the node.</param>
        public static void VerifyNode(System.Xml.XmlTextReader reader, string expectedNode, System.Xml.XmlNodeType nodeType)
        {
            bool success = reader.Name.Equals(expectedNode);

            if (success == false)
            {
                throw DeserializationException.Generate(reader.Name, expectedNode);
            }

            // The name is checked before the node type, so a node with the wrong name always
            // reports the name mismatch.
            if (reader.NodeType != nodeType)
            {
                // The message gives both node types by their enum names, for example Expecting
                // Element, got EndElement.
                throw new DeserializationException("Error occured while deserializing (" + expectedNode + "), Expecting " + nodeType + ", got " + reader.NodeType);
            }
        }

        /// <summary>
        /// Generates a deserializer exception.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="expectedNode">The expected node.</param>
        public static DeserializationException Generate(string node, string expectedNode)
        {
            return new DeserializationException("Error occured while deserializing, Expecting " + expectedNode + ", got " + node);
        }

        #region "Constructors"

        public DeserializationException() { }  //for XMLSerializer
        public DeserializationException(string msg) : base(msg) { }
        public DeserializationException(string msg, Exception innerex) : base(msg, innerex) { }

        #endregion
    }
}
