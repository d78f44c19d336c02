/*
 * Routed event arguments that carry the ISelectable elements involved in a selection. The
 * constructors pair the three RoutedEventArgs base forms with either a single element or a list. A
 * null single element leaves Elements null, while a list is copied with GetRange, so later changes
 * to the caller's list do not show here.
 */
using System.Collections.Generic;
using System.Windows;
using Prism.Runtime.Base.Tools;
namespace Prism.Dravovex.Managers.Selection
{
    public class SelectionArgs : RoutedEventArgs
    {

        #region Constructors
        
        internal SelectionArgs(ISelectable element) : base()
        {
            if (element != null)
                Elements = Collections.CreateList(element);
        }

        internal SelectionArgs(List<ISelectable> selectedElements) : base()
        {
            // Shallow copy of the whole list; passing a null list throws.
            Elements = selectedElements.GetRange(0, selectedElements.Count);
        }

        internal SelectionArgs(ISelectable element, RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
            if (element != null)
                Elements = Collections.CreateList(element);
        }

        internal SelectionArgs(List<ISelectable> selectedElements, RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
            Elements = selectedElements.GetRange(0, selectedElements.Count);
        }

        internal SelectionArgs(ISelectable element, RoutedEvent routedEvent) : base(routedEvent)
        {
            if (element != null)
                Elements = Collections.CreateList(element);
        }

        internal SelectionArgs(List<ISelectable> selectedElements, RoutedEvent routedEvent) : base(routedEvent)
        {
            Elements = selectedElements.GetRange(0, selectedElements.Count);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Settable only inside the class, from the constructors.
        /// </summary>
        public List<ISelectable> Elements
        {
            get; private set;
        }

        #endregion
    }
}
