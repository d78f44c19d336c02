using System;


namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// A repository file holding a serialized RulesEngineObject.
	/// </summary>
	public interface IMetadataFile
		:
			LanveRel.Repository.Interfaces.IFile
	{
		/// <summary>
		/// The date when this file was last modified
		/// </summary>
		DateTime LastModified{get;}


		/// <summary>
		/// The Key of the RulesEngineObject serialized under
		/// this file
		/// </summary>
		string ObjectKey{get;}


		/// <summary>
		/// The Caption of the RulesEngineObject serialized under
		/// this file
		/// </summary>
		string ObjectCaption{get;}


		/// <summary>
		/// The ObjectType of the RulesEngineObject serialized under
		/// this file
		/// </summary>
		string ObjectType{get;}
	}//end IMetadataFile interface
}//end LanveRel.Repository.Interfaces namespace
