/*
 * Writes a member as one of four elements, Member, AllMember, VirtualMember or EmptyMember, chosen
 * by the object's runtime type, followed by a Level child that holds its parent level. Each of the
 * two overridden start steps dispatches through a private delegate to a per-type method, and any
 * other type throws ArgumentException. UniqueName is written first every time. The serialization
 * context then decides whether the member was already written; for a repeat, no further attributes
 * are added and MemberReader resolves the unique name from its context. The attribute and element
 * names here are the ones MemberReader reads.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Writes a "PrismMember" object to an XML file.
    /// Derived from GenericWriter.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
    public class MemberWriter : GenericWriter
    {
        internal const string START_ELEMENT_MEMBER   = "Member";
        internal const string START_ELEMENT_ALLMEMBER   = "AllMember";
        internal const string START_ELEMENT_EMPTYMEMBER = "EmptyMember";
        internal const string START_ELEMENT_VIRTUALMEMBER = "VirtualMember";
        internal const string NODE_LEVEL  = "Level";
        internal const string ATTR_UNIQUENAME              = "UniqueName";
        internal const string ATTR_NAME                    = "Name";
        internal const string ATTR_CAPTION                 = "Caption";
        internal const string ATTR_HASCHILDREN             = "HasChildren";
        internal const string ATTR_PARENTLEVELUNIQUENAME   = "ParentLevelUniqueName";
        internal const string ATTR_DATETIMEINFO            = "DateTimeInfo";
        internal const string ATTR_EQUALITYMETHOD          = "EqualityMethod";
        internal const string ATTR_ATTRIBUTENAME           = "AttributeName";
        internal const string ATTR_ATTRIBUTEVALUE          = "AttributeValue";
        internal const string ATTR_DATETIME                = "DateTime";
        internal const string ATTR_APPLICATIONLEVEL        = "ApplicationLevel";
        private string memberUniqueName;
        private string parentLevelUniqueName;
        private string memberCaption;
        private string dateTimeInfo;

        #region Members for Member Grand Writer
        /// <summary>
        /// The delegates let each override pick the per-type method once and then make a single
        /// call.
        /// </summary>
        private delegate bool WriteStartElementAttributesMethod(IMember member);
        private delegate void WriteStartElementMethod(IMember member);

        private void Member_WriteStartElement(IMember member)
        {
            this.xtw.WriteStartElement(START_ELEMENT_MEMBER);
        }

        private bool Member_WriteStartAttributes(IMember member)
        {
            this.xtw.WriteAttributeString(ATTR_NAME, member.Name);
            this.xtw.WriteAttributeString(ATTR_CAPTION, member.Caption);
            // HasChildren is written as True or False, which MemberReader parses back with
            // bool.Parse.
            this.xtw.WriteAttributeString(ATTR_HASCHILDREN, member.HasChildren.ToString());

            // DateTimeInfo is written only when the member has it; on reading, its presence is
            // what selects the date-time constructor for non-OLAP sources.
            if (member.HasDateTimeInfo)
            {
                this.xtw.WriteAttributeString(ATTR_DATETIMEINFO, member.DateTimeInfo.ToString());
            }

            return true; // Member should continue serializing attributes.
        }

        private void EmptyMember_WriteStartElement(IMember member)
        {
            this.xtw.WriteStartElement(START_ELEMENT_EMPTYMEMBER);
        }

        private bool EmptyMember_WriteStartAttributes(IMember member)
        {
            // An empty member keeps only its caption beside the unique name.
            this.xtw.WriteAttributeString(ATTR_CAPTION, member.Caption);

            return true; // EmptyMember should continue serializing attributes.
        }

        private void AllMember_WriteStartElement(IMember member)
        {
            this.xtw.WriteStartElement(START_ELEMENT_ALLMEMBER);
        }

        private bool AllMember_WriteStartAttributes(IMember member)
        {
            // An all member needs nothing beyond its unique name, because the reader rebuilds it
            // from its parent level.
            return true; // AllMember should continue serializing attributes.
        }

        private void VirtualMember_WriteStartElement(IMember member)
        {
            this.xtw.WriteStartElement(START_ELEMENT_VIRTUALMEMBER);
        }

        private bool VirtualMember_WriteStartAttributes(IMember member)
        {
            VirtualMember vm = (VirtualMember)member;

            
            // The equality method is stored as its integer value and decides which of the three
            // attribute groups below follows; the reader casts the parsed integer back to the
            // enum.
            this.xtw.WriteAttributeString(ATTR_EQUALITYMETHOD, ((int)vm.EqualityMethod).ToString());

            if (vm.EqualityMethod == MemberEqualityMethod.DateTime)
            {
                // Packs seven values as Year,Quarter,Month,Day,Hour,Minute,Second; for example,
                // year 2020, quarter 3, month 7, day 15 and time 10, 30, 0 give
                // 2020,3,7,15,10,30,0, and the reader splits this text on the commas.
                StringBuilder dateTimeAttribute = new StringBuilder();

                dateTimeAttribute.Append(vm.Year.ToString());
                dateTimeAttribute.Append(",");
                dateTimeAttribute.Append(vm.Quarter.ToString());
                dateTimeAttribute.Append(",");
                dateTimeAttribute.Append(vm.Month.ToString());
                dateTimeAttribute.Append(",");
                dateTimeAttribute.Append(vm.Day.ToString());
                dateTimeAttribute.Append(",");
                dateTimeAttribute.Append(vm.Hour.ToString());
                dateTimeAttribute.Append(",");
                dateTimeAttribute.Append(vm.Minute.ToString());
                dateTimeAttribute.Append(",");
                dateTimeAttribute.Append(vm.Second.ToString());

                this.xtw.WriteAttributeString(ATTR_DATETIME, dateTimeAttribute.ToString());
            }
            else if (vm.EqualityMethod == MemberEqualityMethod.MemberAttribute)
            {
                this.xtw.WriteAttributeString(ATTR_ATTRIBUTENAME, vm.AttributeName);
                this.xtw.WriteAttributeString(ATTR_ATTRIBUTEVALUE, vm.AttributeValue);
            }
            else
            {
                // Any method other than DateTime and MemberAttribute keeps only the caption, which
                // is what MemberReader reads for that case.
                this.xtw.WriteAttributeString(ATTR_CAPTION, vm.Caption);
            }

            return true; // VirtualMember should continue serializing attributes.
        }
        #endregion


        #region Grand-Writer implementation
        protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
        {
            WriteStartElementMethod ws;

            // The type tests run in this order and stop at the first match;
            // WriteStartElementAttributes repeats the same order.
            if (o is Member)
            {
                ws = this.Member_WriteStartElement;
            }
            else if (o is AllMember)
            {
                ws = this.AllMember_WriteStartElement;
            }
            else if (o is VirtualMember)
            {
                ws = this.VirtualMember_WriteStartElement;
            }
            else if (o is EmptyMember)
            {
                ws = this.EmptyMember_WriteStartElement;
            }
            else
            {
                throw new ArgumentException("Invalid object.");
            }


            ws(o as IMember);
        }

        protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
        {
            WriteStartElementAttributesMethod wa;
            IMember member = ((IMember)o);

            // UniqueName is written before the repeat check, so a back-reference still carries the
            // key the reader looks up.
            this.xtw.WriteAttributeString(ATTR_UNIQUENAME, member.UniqueName);
            
            // The context lookup precedes AddMember; in the other order the first occurrence would
            // already count as a repeat and be written without its details.
            if (context != null && context.ContainsMember(member)) return false; // No more serialization required for Member.

            if (o is Member)
            {
                wa = this.Member_WriteStartAttributes;
            }
            else if (o is AllMember)
            {
                wa = this.AllMember_WriteStartAttributes;
            }
            else if (o is VirtualMember)
            {
                wa = this.VirtualMember_WriteStartAttributes;
            }
            else if(o is EmptyMember)
            {
                wa = this.EmptyMember_WriteStartAttributes;
            }
            else
            {
                throw new ArgumentException("Invalid object.");
            }


            // Caching the member.
            if (context != null)
            {
                context.AddMember(member);
            }


            // The per-type method's result is returned unchanged, and each of the four returns
            // true.
            return wa(member);
        }

        protected override void WriteContent(object o, SerializationContext context, SerializationType type)
        {
            // The parent level is written inside a Level child; MemberReader uses the presence of
            // this Level element to tell a fully written member from one rebuilt out of its unique
            // name.
            ILevel level = ((IMemberExpression)(IMember)o).ParentLevel;

            this.WriteNode(NODE_LEVEL, level, context, type);
        }
        #endregion
    }

}
