using System;

namespace Prism.Libraries.QuestionComposition.Data
{
	public partial class Member
	{
		/// <summary>
		/// Finds the parent member on the level above: the member of that level whose
		/// descendants on this member's level include this member.
		/// </summary>
		void CreateParentMemberFromServer()
		{
			ILevel parentLevel = ParentDimension.Levels[ParentLevel.Ordinal - 1];
			IMember parent = FindAncestorOnLevel(parentLevel);
			if (parent != null)
				OnNewParent(parent);
		}

		/// <summary>
		/// Finds the ancestor on the given level and records its unique name in the ancestor map.
		/// </summary>
		void CreateAncestorFromServer(Level level)
		{
			if (level == null)
				throw new ArgumentNullException("level");

			IMember ancestor = FindAncestorOnLevel(level);
			if (ancestor == null)
				throw new InvalidOperationException("No ancestor of " + UniqueName + " on level " + level.UniqueName + ".");
			OnNewAncestor(ancestor);
		}

		IMember FindAncestorOnLevel(ILevel level)
		{
			MemberReadOnlyCollection candidates = level.Members;
			for (int i = 0; i < candidates.Count; i++)
			{
				IMember candidate = candidates[i];
				if (candidate.GetDescendants(ParentLevel).Contains(UniqueName))
					return candidate;
			}
			return null;
		}
	}
}
