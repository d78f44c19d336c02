/*
 * Base of function calls, which keeps their arguments as an ordered list of untyped objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IFunction
    {
        List<Object> Parameters { get; }
    }
}
