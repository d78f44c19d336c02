/*
 * A context document that acts as its own parent and tracks an active flag. Activate switches the
 * context on only when the document is not already active, and Deactivate clears the flag and the
 * context unconditionally.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Environment=Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Documents{
	public class ToolDocument:ContextDocument
	{
		bool _isActive;
		public ToolDocument(Environment env):base(env)
		{
			_parent=this;
		}
		public ToolDocument(Environment env, string did):base(env,did)
		{
			_parent=this;
		}
		public bool IsActive{
			get{return _isActive;}
		}
		public  void Activate()
		{
			if(!_isActive){
				_isActive=true;
                _hasContext=true;
				base.ActivateContext();
			}
		}
		
		internal void Deactivate()
		{
			_isActive=false;
			base.DeactivateContext();
		}
	}
	
	
	
	
	public class ToolDocumentTemplate{
		public ToolDocumentTemplate(){
		}
	}
}
