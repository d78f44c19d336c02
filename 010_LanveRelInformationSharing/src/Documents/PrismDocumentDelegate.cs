using System.Timers;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Serialization;
using LanveRel.InformationSharing.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Common;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// This delegate handles the Load and Save events of a PrismDocument.
    /// </summary>
    /// <param name="pDoc">The PrismDocument which was loaded or saved.</param>
    public delegate void PrismDocumentDelegate(PrismDocument pDoc);
}
