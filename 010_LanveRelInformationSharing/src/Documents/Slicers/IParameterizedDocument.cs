/*
 * Context exposing a read-only collection of parameters and looking up the document of a parameter
 * by its name.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Documents.Slicers
{
    public interface IParameterizedDocument : IContext
    {
        ParameterReadOnlyCollection Parameters { get; }

        ParameterDocument GetParameterDocument(String parameterName);
    }
}
