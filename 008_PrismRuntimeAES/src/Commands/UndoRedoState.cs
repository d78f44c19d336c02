namespace Prism.Runtime.AES.Commands
{
	/// <summary>
	/// Stored as a short. None is zero, so a default value means neither undo nor redo.
	/// </summary>
	public enum UndoRedoState : short
	{
		None	= 0x00,
		Undo	= 0x01,
		Redo	= 0x02,
		// Other names callers use.
		AppliedNew = 0x04,
		Initialization = 0x08,
		Undefined = 0x10,
		Nothing = None,
		undo = Undo,
		redo = Redo

	}
}
