/*
 * Measure whose value is tied to a SQL column expression. The interface has no access modifier, so
 * by C# default it is internal and visible only inside this assembly.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.UalClient.Storage.TemporaryStorage;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    interface ILevelMeasure : IMeasure
    {
        ISqlColumn Expression { get; }
    }
}
