// Stand-in for MSDASC (OLE DB Data Link dialogs, COM interop). The Windows dialog does not exist
// here: prompting is always cancelled (PromptNew returns null, PromptEdit returns false).
namespace MSDASC
{
    public interface DataLinks
    {
        int hWnd { get; set; }
        object PromptNew();
        bool PromptEdit(ref object ppADOConnection);
    }

    public class DataLinksClass : DataLinks
    {
        public int hWnd { get; set; }
        public object PromptNew() { return null; }
        public bool PromptEdit(ref object ppADOConnection) { return false; }
    }
}
