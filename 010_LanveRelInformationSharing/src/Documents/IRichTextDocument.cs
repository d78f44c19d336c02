/*
 * Context exposing its rich text as a settable RTF string plus a ReloadRTF call.
 */
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Documents
{
    public interface IRichTextDocument : IContext
    {
        #region properties

        string RTF { get; set; }

        #endregion

        #region methods

        void ReloadRTF();
        
        #endregion
    }
}
