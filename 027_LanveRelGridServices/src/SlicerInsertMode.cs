namespace LanveRel.GridServices
{
    public enum SlicerInsertMode
    {
        /// <summary>
        /// None is 0. Insert methods treat every mode other than After as before.
        /// </summary>
        None,
        Before,
        After,
        Replace,
        BeforeMember,
        AfterMember,
        ReplaceMember,
        // Names 010 uses: insert before the existing set, or add after it (Inside: a restored
        // slicer goes after the previous one of its section).
        InsertBefore = Before, Insert = Before,
        InsertAfter = After, Add = After, Inside = After
    }
}
