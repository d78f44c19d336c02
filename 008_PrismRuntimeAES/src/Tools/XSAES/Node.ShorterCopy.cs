namespace Prism.Runtime.AES.Tools.XSAES {
	using System;
	using System.Collections.Generic;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.Base.Exceptions;
	using Environment = Prism.Runtime.AES.Host.Environment;

	/// <summary>
	/// Small eXtended Scripted Access to Environment Services language
	/// </summary>
	public abstract class Node {
		protected Environment _environment;
		protected string _name;
		protected Node _parent;
		private List<Node> _children;

		public Node(Environment env, string name) {
			Prism.Runtime.Base.Exceptions.PrismException.VerifyNotNull(env, "env");
			_environment = env;
			_name = name;
		}

		/// <summary>
		/// Gets the environment where current processor resides in
		/// </summary>
		public Environment Environment { get { return _environment; } }

		/// <summary>
		/// Gets the name of current node. Must be uniqe with their sibling
		/// </summary>
		public string Name { get { return _name; } }

		/// <summary>
		/// Gets the children of this node
		/// </summary>
		protected List<Node> Children { get { return _children; } }

		/// <summary>
		/// Gets the parent of this node
		/// </summary>
		protected Node Parent { get { return _parent; } }

		/// <summary>
		/// Construct children known to this node
		/// </summary>
		/// <returns></returns>
		public abstract List<Node> GetAll();

		protected abstract void CanDo(Data data);
		/// <summary>
		/// This method will not be called if user has been terminated (data.Terminated=true)
		/// </summary>
		/// <param name="result"></param>
		protected abstract void Do(Data result);

		/// <summary>
		/// Runs one step of the path walk: InvokeEnteredTo advances to the next segment or, at the
		/// end or at !AQUIRE, fills AquiredNodes with GetAll and returns false. CanDo validates
		/// that segment and Do descends, each skipped once Terminated is set.
		/// </summary>
		public void Process(Data data) {
			PrismNullArgumentException.ThrowIfNull(data, "data");
			if (data.Terminated) return;

			// A false return means this node's children were listed instead of descending, so
			// neither CanDo nor Do runs.
			if (data.InvokeEnteredTo(this)) {
				if (data.Terminated) return;
				this.CanDo(data);
			}
			else return;
			
			// CanDo reports a missing child by setting Terminated, so this check keeps Do from
			// running on an unresolved target.
			if (data.Terminated) return;
			this.Do(data);
		}
	}
}
