/*
 * Internal value grouping a measure and a time, both untyped, with a hashtable of scopes.
 */
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;
using System;

namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
    struct MeasureScope
    {
        public Hashtable Scopes;
        public Object Measure;
        public Object Time;

    }
}
