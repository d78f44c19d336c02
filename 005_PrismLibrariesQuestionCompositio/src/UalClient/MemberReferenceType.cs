/*
 * How a member is referred to: by caption, by attribute, or by date-time.
 */
using System;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    public enum MemberReferenceType
    {
       Caption, 
       Attribute,
       DateTime
    }
}
