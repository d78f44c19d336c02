/*
 * Holds one widget panel's type, header caption, a list of sets and several behaviour flags. The
 * type is fixed at construction; the caption, flags and list can change afterwards. Sets go in and
 * out one at a time through AddSet and RemoveSet, which reject null, or the whole list is swapped
 * through Sets. Clone builds a fresh panel of the same type carrying the flags, caption and a copy
 * of the list.
 */
using System;
using System.Collections;

using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices
{
    public class WidgetPanel
    {
        PanelType oPanelType;
        string oHeaderCaption = string.Empty;
        /// <summary>
        /// Untyped list; AddSet only puts Set instances in, but the Sets setter can replace it with
        /// any ArrayList or with null.
        /// </summary>
        ArrayList oSets;
        bool oIsTime;
        /// <summary>
        /// These three flags start true, while oIsTime and oAcceptOnlyTextual start false.
        /// </summary>
        bool oAcceptMultiElements = true;
        bool oUpdateMeasures = true;
        bool oCanBeEmpty = true;
        bool oAcceptOnlyTextual;

        public WidgetPanel(PanelType type)
        {
            oPanelType = type;
            oSets = new ArrayList();
            IsSingleDimension = false;
        }

        /// <summary>
        /// Chains to the type-only constructor first, so the set list already exists when a null
        /// caption makes this throw NullReferenceException.
        /// </summary>
        public WidgetPanel(PanelType type, string headerCaption) 
            :this(type)
        {
            if (headerCaption == null)
            {
                throw new NullReferenceException("Non null caption!");
            }

            oHeaderCaption = headerCaption;
            IsSingleDimension = false;
        }

        public bool CanBeEmpty
        {
            get
            {
                return oCanBeEmpty;
            }
            set
            {
                oCanBeEmpty = value;
            }
        }

        public bool AcceptMultiElements
        {
            get
            {
                return oAcceptMultiElements;
            }
            set
            {
                oAcceptMultiElements = value;
            }
        }

        public bool UpdateMeasures
        {
            get
            {
                return  oUpdateMeasures;
            }
            set
            {
                oUpdateMeasures = value;
            }
        }

        public bool IsSingleDimension
        {
            get;
            set;
        }

        public bool IsTime
        {
            get
            {
                return oIsTime;
            }
            set
            {
                oIsTime = value;
            }
        }

        public bool AcceptOnlyTextual
        {
            get
            {
                return oAcceptOnlyTextual;
            }
            set
            {
                oAcceptOnlyTextual = value;
            }
        }

        public string HeaderCaption
        {
            get
            {
                return oHeaderCaption;
            }
            set
            {
                // Null is refused, so the caption is never null: it starts empty and only non-null
                // strings replace it.
                if (value == null)
                {
                    throw new NullReferenceException("Non null caption!");
                }
                oHeaderCaption = value;
            }
        }

        public ArrayList Sets
        {
            get
            {
                return oSets;
            }
            set
            {
                oSets = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // A null list, possible after assigning null to Sets, counts as empty just like a
                // list with zero items.
                return oSets == null || oSets.Count == 0;
            }
        }

        public PanelType Type
        {
            get
            {
                return oPanelType;
            }
        }

        public object Clone()
        {
            // All flags are copied, so the clone accepts the same content as the original.
            WidgetPanel clon = new WidgetPanel(this.Type);

            clon.AcceptMultiElements = this.oAcceptMultiElements;
            clon.UpdateMeasures = this.oUpdateMeasures;
            clon.IsTime = this.oIsTime;
            clon.CanBeEmpty = this.oCanBeEmpty;
            clon.AcceptOnlyTextual = this.oAcceptOnlyTextual;
            clon.IsSingleDimension = this.IsSingleDimension;
            clon.HeaderCaption = this.oHeaderCaption;

            // ArrayList.Clone is shallow: the clone gets its own list, so adding or removing sets
            // on either panel leaves the other alone, but both lists point at the same Set
            // objects.
            clon.Sets = oSets.Clone() as ArrayList;

            return clon;
        }

        public void AddSet(Set s)
        {
            if (s == null)
            {
                throw new NullReferenceException("Non null set");
            }

            // ArrayList.Add does no duplicate check, so adding the same set twice stores it twice.
            oSets.Add(s);
        }

        public void RemoveSet(Set s)
        {
            if (s == null)
            {
                throw new NullReferenceException("Non null set");
            }

            // ArrayList.Remove drops only the first item equal to s and does nothing when s is
            // absent.
            oSets.Remove(s);
        }
    }
}
