namespace Prism.Runtime.Base
{
	/// <summary>
	/// Right of a user on a document, and the reasons a right is absent. Stored as its integer
	/// value (see Contact), so members are only ever appended.
	/// </summary>
	public enum DocumentRight
	{
		None,
		Viewer,
		Author,
		Denied,
		Read,
		Write,
		ReadOnly,
		ReadWrite,
		Edit,
		FULL,
		Distributed,
		Trial,
		FileCorrupted,
		AbsentDueToAccount,
		AbsentDueToUserEmailList,
		AbsentDueToWorkgroupsNotAuthenticated,
		AbsentDueToLicenseAccountInconsistency,
		AbsentDueToLicenseInsufficient,
		AbsentDueToAuthorSubscription,
		AbsentDueToAuthorFreeSubscription,
		AbsentDueToCorporateNotActive,
		AbsentDueToCorporateActiveUser,
		AbsentDueToError,
		AbsentDueToLoadException
	}
}
