namespace LanveRel.InformationSharing.Views.SlicerView
{
    /// <summary>
    /// Stored as a byte; Folder is 0 and EmptySlicer is 1.
    /// </summary>
    public enum NodeTypes:byte
    {
         Folder,
         EmptySlicer//slicer without members selected
    }
}
