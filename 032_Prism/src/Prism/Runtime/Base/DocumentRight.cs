namespace Prism.Runtime.Base
{
	/// <summary>
	/// Right of a user on a document, and the reasons a right is absent, as bit flags (stored as
	/// the integer value, see Contact).
	/// </summary>
	[System.Flags]
	public enum DocumentRight
	{
		// Bits as the callers read them: the low five bits are rights (Read/Write/ReadOnly/Trial/
		// Distributed), 0xFFE0 holds the reasons a right is absent, FileCorrupted and Denied lie
		// above that mask.
		None = 0,
		Read = 0x1,
		Write = 0x2,
		ReadWrite = 0x3,
		ReadOnly = 0x4,
		Trial = 0x8,
		Distributed = 0x10,
		AbsentDueToAccount = 0x20,
		AbsentDueToUserEmailList = 0x40,
		AbsentDueToWorkgroupsNotAuthenticated = 0x80,
		AbsentDueToLicenseAccountInconsistency = 0x100,
		AbsentDueToLicenseInsufficient = 0x200,
		AbsentDueToAuthorSubscription = 0x400,
		AbsentDueToAuthorFreeSubscription = 0x800,
		AbsentDueToCorporateNotActive = 0x1000,
		AbsentDueToCorporateActiveUser = 0x2000,
		AbsentDueToError = 0x4000,
		AbsentDueToLoadException = 0x8000,
		FileCorrupted = 0x10000,
		Denied = 0x20000,
		// Other names callers use.
		Viewer = Read,
		Author = Write,
		Edit = Write,
		FULL = ReadWrite
	}
}
