/*
 * Plugs lists of ElementDocument items into the IPDFRenderer interface; the class holds no state
 * and has no other members.
 */
using System;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Tools.PDF
{
    class ElementsRenderer: IPDFRenderer<List<ElementDocument>>
    {

        #region IPDFRenderer<List<ElementDocument>> Members

        public object Render(List<ElementDocument> element)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
