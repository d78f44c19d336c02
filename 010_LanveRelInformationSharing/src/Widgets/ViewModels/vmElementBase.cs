/*
 * Base view model for canvas elements. It is bound to an owning document context, caches that
 * context's environment, and carries host, freeze and theme state. Subclasses override its empty
 * virtual hooks for canvas attach and detach, post-creation, command execution and context
 * changes. Its XML form is an empty element named after the runtime type, and LoadXml reads
 * nothing.
 */
using System;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Documents;
using System.Xml.Linq;
using XmlElement = System.Xml.Linq.XElement;
using System.Windows;
using Prism.Runtime.Base.Exceptions;
using DT = System.Data;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.Widgets.ViewModels
{
    public class vmElementBase : BindableObject, IElementVisual, IThemedVisual, IXmlAble
    {
        /// <summary>
        /// The document becomes the BindableObject parent through a cast, which throws for a
        /// context that is not a BindableObject. A null document is then rejected by VerifyNotNull.
        /// </summary>
        protected vmElementBase(IContext document)
            : base((BindableObject)document)
        {
            PrismNullArgumentException.VerifyNotNull(document, "document");
            this.Document = document;
            this.Environment = document.GetEnvironment();
        }
        public virtual IElementHostVisual Host { get; set; }
        public virtual IContext Document { get; protected set; }
        public virtual Prism.Runtime.AES.Host.Environment Environment { get; protected set; }
        public virtual bool Freezed { get; set; }
        public Theme Theme { get; set; }

        public virtual void HandleAfterAttachedToCanvas()
        {

        }

        public virtual void HandleBeforeDettachedFromCanvas()
        {

        }

        public virtual void HandlePostCreation()
        {
        }
        public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
        {

        }

        public virtual void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
        }

        public virtual void HandleGainContext()
        {
        }
        public virtual void HandleLostContext()
        {
        }

        public void RecalcMainTooltip()
        {
        }

        /// <summary>
        /// Names the element after the runtime type, so each subclass gets its own element name,
        /// such as vmElementHost. Overrides that call the base keep that name and its namespaces.
        /// </summary>
        public virtual XmlElement GetXml()
        {
            var elem = new XmlElement(this.GetType().Name);
            elem.SetMicrosoftNamespaces();
            return elem;
        }
        public virtual void LoadXml(XmlElement root)
        {
        }

    }
}
