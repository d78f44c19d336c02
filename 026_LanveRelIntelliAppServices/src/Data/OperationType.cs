using System;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Flag values, so several phases can be combined with OR.
    /// </summary>
    [Flags]
    public enum OperationType
    {
        Dummy = 0x0,
        QueryElementPreProcess = 0x1,
        QueryPostProcess = 0x2,
        ResultPreIteration = 0x4,
        ResultPostIteration = 0x8,
        // Names 023's query builders use: operations on the built query, and on the result.
        // The generic builder names its element operations (ResolveDuplicationsOp, ResolveDataMarksOp) "Result".
        Query = QueryElementPreProcess, PreIteration = QueryElementPreProcess, Get = QueryElementPreProcess, Result = QueryElementPreProcess,
        RelativeResult = ResultPostIteration, PostIterationResult = ResultPostIteration,
        Build = ResultPostIteration, Post = ResultPostIteration
    }
}
