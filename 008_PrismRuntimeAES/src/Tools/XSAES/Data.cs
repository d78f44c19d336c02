/*
 * Walks a colon-separated request down the XS node tree and holds the outcome. Process hands a
 * Data to a Node_Root, and each node entered calls InvokeEnteredTo to move one segment on. When
 * the segments run out or CMD_AQUIRE is reached, that node's children become AquiredNodes.
 * Failures set Terminated and append text to ResultMsg.
 */
namespace Prism.Runtime.AES.Tools.XSAES {
	using System;
	using System.Runtime.CompilerServices;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.AES.Host;
	using System.Collections.Generic;
	using System.Text;
	using Prism.Runtime.AES.Managers.EnvSettings;
	using Prism.Runtime.AES.Documents;

	public class Data {
		//DATA OPERATION
		public const string CMD_AQUIRE = "!AQUIRE";

		int _currArg;
		string[] _args;

		//RESULT
		bool _terminated;
		List<Node> _aquiredNodes;
		StringBuilder _resultMsg;

		public Data(string request) {
			PrismNullArgumentException.VerifyNotNull(request,"request");
			// Empty or colon-ended requests get CMD_AQUIRE appended: "settings:" splits into
			// "settings" and "!AQUIRE", and "" into just "!AQUIRE".
			if (request.Length == 0 || request[request.Length-1] == ':')
				request += CMD_AQUIRE;

			_args = request.Split(':');
			// Starts before the first segment so the root's first InvokeEnteredTo lands on index
			// 0.
			_currArg = -1;
			_resultMsg = new StringBuilder();
		}

		#region INVOKATION
		internal bool InvokeEnteredTo(Node node) {
			_currArg++;
			// The length check comes first so Current never reads past the end; a request of just
			// "settings" therefore also acquires, once the settings node finds no segment left.
			if (_currArg < _args.Length && Current.Equals(CMD_AQUIRE) == false)
				return true;
			else {
				_aquiredNodes = node.GetAll();
				return false;
			}
		}
		#endregion
		#region STATUS
		/// <summary>
		/// Check whether current expression has more operations to be executed
		/// </summary>
		internal bool HasMore {
			get { 
				return _currArg < _args.Length; 
			}
		}


		/// <summary>
		/// Gets current operand as string name.
		/// </summary>
		internal string Current {
			get {
				if (_currArg >= _args.Length)
					throw new IndexOutOfRangeException("HAS NO CURRENT");
				return _args[_currArg];
			}
		}
		#endregion
		#region HELPERS
		public static Data Process(Prism.Runtime.AES.Host.Environment env, string request) {
			PrismNullArgumentException.VerifyNotNull(env, "env");
			if (request == null) request = string.Empty;

			var data = new Data(request);
			if (data.HasMore == false) {
				data.ResultMsg.Append("The given nothing to do was successfully done.");
				return data;
			}

			var rootProc = new Node_Root(env);
			try {
				rootProc.Process(data);
			} catch (Exception) {
				data.Terminated = true;
				data.ResultMsg.Append("An Unexpected Error had occured while executing ");
				data.ResultMsg.Append(request);
			}
			return data;
		}
		#endregion

		#region RESULT
		public bool Terminated {
			get { return _terminated; }
			internal set { _terminated = value; }
		}

		public List<Node> AquiredNodes {
			get {
				return _aquiredNodes;
			}
		}

		public string Message {
			get { return _resultMsg.ToString(); }
		}

		internal StringBuilder ResultMsg {
			get { return _resultMsg; }
		}
		#endregion
	}
}
