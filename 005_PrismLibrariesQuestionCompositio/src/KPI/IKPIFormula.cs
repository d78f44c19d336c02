/*
 * KPI formula over one dimension, with a caption, a read-only parameter collection, a Set property
 * and a GenerateSet call that builds a set.
 */
using System;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace Prism.Libraries.QuestionComposition.KPI
{
    public interface IKPIFormula
    {
        IDimension Dimensionality { get; }
        String Caption { get; }
        ParameterReadOnlyCollection Parameters { get; }
        Set Set { get; }
        void GenerateSet();
    }
}
