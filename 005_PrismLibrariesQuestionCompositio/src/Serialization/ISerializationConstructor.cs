using System;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Internal builder that creates an object from a serialization context and arguments, and
    /// exposes the arguments it binds.
    /// </summary>
    internal interface ISerializationConstructor
    {
        Object[] BindArguments { get; }
        Object Construct(SerializationContext context, Object[] arguments);
    }
}
