/*
 * Declares a callback type that takes a Set and returns nothing.
 */
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.IntelliAppServices.Data;

namespace LanveRel.IntelliAppServices.Tools
{
    public delegate void SetHandler(Set set);
}
