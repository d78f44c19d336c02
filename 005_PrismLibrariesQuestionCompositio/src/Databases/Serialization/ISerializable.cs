/*
 * Contract for objects that can write themselves out as a single string.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Serialization
{
    public interface ISerializable
    {
        String Serialize();
    }
}
