/*
 * Internal callback that receives an attribute's name and value.
 */
using System;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    internal delegate void MemberAttributeValueCallback(String attributeName, Object attributeValue);
}
