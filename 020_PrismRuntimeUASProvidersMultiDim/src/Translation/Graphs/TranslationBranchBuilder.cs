using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation.Graphs
{
	/// <summary>
	/// Summary description for TranslationBranchBuilder.
	/// </summary>
	internal sealed class TranslationBranchBuilder
	{
		public TranslationBranchBuilder()
		{
		}
		/// <summary>
		/// We have to find all branches in a query without any OR relationships. The
		/// easiest way I could find was a recursion in the query tree.
		/// 
		/// This method has a little bit wacky naming conventions, because it so happens
		/// that no input parameters also means not an input parameter, thus isAssigned
		/// seemed to fit in here (its inverse actually).
		/// 
		/// Also after considering not using the input parameter directoy, because it
		/// reference another object at runtime but in design there is no input parameter
		/// in the slicer, this code seems to work well, because only concrete slicer
		/// objects are returned by the GetAssignedObjectOrSelf() accessor.
		/// 
		/// </summary>
		/// <param name="root"></param>
		/// <returns></returns>
		public static TranslationBranchCollection GetBranches(ISlicer root)
		{
			// Each branch starts with the root followed by one branch of an assigned slicer, so a
			// root with two assigned leaves yields two branches of two slicers each.
			TranslationBranchCollection branches = new TranslationBranchCollection();
			if (root.InputParameter != null && root.InputParameter.IsAssigned)
			{
				// get the branches for all slicers assigned to this root object
				Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection assigned = root.InputParameter.Value.AsCollection;
				for (int i=0; i<assigned.Count; i++)
				{
					// Assigned objects that are not slicers are skipped; if none are slicers the
					// result has no branches at all.
					if (assigned[i] is ISlicer)
					{
						TranslationBranchCollection subBranches = TranslationBranchBuilder.GetBranches(assigned[i] as ISlicer);

						// for every subbranch in the collection create a new branch
						// and add the root slicer as well as all slicers from sub
						// branch to it
						for (int j=0; j<subBranches.Count; j++)
						{
							TranslationBranch newBranch = new TranslationBranch();
							newBranch.Slicers.Add(root);
							for (int k=0; k<subBranches[j].Slicers.Count;k++)
							{
								newBranch.Slicers.Add(subBranches[j].Slicers[k]);
							}
							branches.Add(newBranch);
						}
					}
				}
			}
			else 
			{
				// if root node is not assigned to anything, we have reached a leaf and can
				// return a branch with one slicer.
				TranslationBranch newBranch = new TranslationBranch();
				newBranch.Slicers.Add(root);
				branches.Add(newBranch);
			}

			return branches;
		}
	}
}
