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
		// Other names callers use: a command run for the first time (not an undo or a redo) has None.
		AppliedNew = None,
		Initialization = None,
		Undefined = None,
		Nothing = None,
		undo = Undo,
		redo = Redo

	}
}
