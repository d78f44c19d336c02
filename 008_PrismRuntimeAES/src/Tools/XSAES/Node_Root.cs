/*
 * Top node of the XS tree: it resolves the first request segment against its registered children,
 * of which the constructor adds only the settings node, then passes processing on to the match.
 */
namespace Prism.Runtime.AES.Tools.XSAES {
	using System;
	using System.Collections.Generic;
	using Prism.Runtime.AES.Host;
	using Environment = Prism.Runtime.AES.Host.Environment;

	public class Node_Root : Node {
		/// <summary>
		/// Set by CanDo and read by Do, so Do relies on CanDo having found a child first.
		/// </summary>
		Node _node;
		Dictionary<string, Node> _nodes;

		public Node_Root(Environment env)
			: base(env,"ROOT") {
			_nodes = new Dictionary<string, Node>();
			_nodes.Add(Node_Settings._Name, new Node_Settings(env));
		}

		public override List<Node> GetAll() {
			Node[] list = new Node[_nodes.Values.Count];
			_nodes.Values.CopyTo(list, 0);
			List<Node> nodes = new List<Node>(list.Length);
			for (int i = 0; i < list.Length; i++) {
				nodes.Add(list[i]);
			}
			return nodes;
		}

		protected override void CanDo(Data data) {
			if (_nodes.TryGetValue(data.Current, out _node) == false) {
				data.Terminated = true;
				data.ResultMsg.Append("Root worker named \"");
				data.ResultMsg.Append(data.Current);
				data.ResultMsg.Append("\" Cannot be found @ ROOT");
			}
		}

		protected override void Do(Data result) {
			_node.Process(result);
		}
	}
}
