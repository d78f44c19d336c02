/*
 * Keeps a registry of Message commands keyed by name and runs them on request, either
 * synchronously returning the message's Result or with a completion callback. Callers get the
 * registered document through Instance and register messages with AddMessage. They then get a
 * MessageParameters set from GetMessageParameters, fill it by name, and pass it to an
 * ExecuteMessage overload. That overload gets a Message from CreateCommand, copies the parameters
 * or raw data into it, and calls Execute. MessageParameters builds its entries from the
 * MessageParameterAttribute declarations on the message's type and checks each assigned value
 * against the declared type name.
 */
using Collections=Prism.Runtime.Common.Collections;
using Ex=Prism.Runtime.Base.Exceptions.Exceptions;
using Environment=Prism.Runtime.AES.Host.Environment;
using System;
using System.Collections;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.History;

namespace Prism.Runtime.AES.Documents{
	/// <summary>
	/// The attribute carries Key, the same value Instance passes to GetAppDoc.
	/// </summary>
	[ApplicationDocumentInit("Messenger", Messenger.Key)]
    public class Messenger : ApplicationDocument{
        public  const string Key ="AES.Messenger";

        internal Messenger(ApplicationInstance app):base(app){
        }
        public static Messenger Instance{
            get{
                // Yields null when nothing is registered under Key or the registered document is
                // not a Messenger, because "as" returns null instead of throwing.
                return ApplicationInstance.Instance.GetAppDoc(Key) as Messenger;
            }
        }
        public bool ContainsMessage(string key){
            return Commands.ContainsKey(key);
        }
        public void AddMessage(Message msg){
            if(msg==null)
                throw new NullReferenceException("Non null command");
            // Names are unique: a second message with an existing Name is rejected before it is
            // bound to this document.
            if(Commands.ContainsKey(msg.Name))
                throw new System.InvalidOperationException("Command already exist in collection");
						
            // The message is bound to this document before it enters Commands; RemoveMessage
            // reverses this with SetDocument(null) before taking it out.
            msg.SetDocument(this);
            Commands.Add(msg);
        }
        public void RemoveMessage(Message msg){
            if(msg==null)
                throw new NullReferenceException("Non null command");
            if(!Commands.ContainsKey(msg.Name))
                throw new System.InvalidOperationException("Command does not exist in collection");
						
						msg.SetDocument(null);
            Commands.Remove(msg);
        }
		
        public object[] ExecuteMessage(string name, params object[] args)
        {
			if(name==null)
				throw Ex.NullReference("name");
			if(!Commands.ContainsKey(name))
				throw KeyNotFoundException.Generate(name);

			Message m=CreateCommand(name) as Message;
			// The synchronous overloads read Result right after Execute returns, so messages
			// marked CustomExecutionFinished or Asynch are refused here and must go through a
			// callback overload.
			if(m.CustomExecutionFinished || m.Asynch)
				throw new InvalidOperationException("Message is Async. Use ExecuteMessage with the ExecutionFinished callback");

			// With params, a call that passes no extra arguments gives an empty array rather than
			// null, so SetData still runs; only an explicit null skips it.
			if(args!=null)
				m.SetData(args);
			m.Execute();
			return m.Result;            
        }
		
        public void ExecuteMessage(string name, CommandExecuteFinishedDelegate callback, params object[] args)
        {
	        Message m=CreateCommand(name) as Message;

							if(args!=null)
							m.SetData(args);
	
							// The callback is subscribed before Execute, so it is already attached
							// when execution finishes.
							if(callback!=null)
							m.OnExecutionFinished += callback;
							
							m.Execute();
        }

		public void ExecuteMessage(MessageParameters prms, CommandExecuteFinishedDelegate callback)
        {
			// Passing null as env leaves any environment entry already in prms unchanged.
			ExecuteMessage(prms,null,callback);
		}

		public void ExecuteMessage(MessageParameters prms, Environment env, CommandExecuteFinishedDelegate callback)
		{
            if(prms.MessageName==null)
                throw Ex.NullReference("name");
	        if(!Commands.ContainsKey(prms.MessageName))
                throw KeyNotFoundException.Generate(prms.MessageName);
            
			Message m=CreateCommand(prms.MessageName) as Message;
			// The environment travels as the "EXE.ENV" parameter. SetValue lowercases that name,
			// so the message must declare a matching parameter (case-insensitive) or
			// KeyNotFoundException is thrown. The caller's prms object is modified in place.
			if(env!=null)
				prms.SetValue("EXE.ENV", env);

	        m.SetParameters(prms);
           
            if(callback!=null)
	            m.OnExecutionFinished += callback;    

            m.Execute();
		}       
		
		public object[] ExecuteMessage(MessageParameters prms, Environment env)
        {
            if(prms.MessageName==null)
                throw Ex.NullReference("name");
	        if(!Commands.ContainsKey(prms.MessageName))
                throw KeyNotFoundException.Generate(prms.MessageName);

	        Message m=CreateCommand(prms.MessageName) as Message;
			if(m.CustomExecutionFinished || m.Asynch)
				throw new InvalidOperationException("Message is Async. Use ExecuteMessage with the ExecutionFinished callback");

			if(env!=null)
				prms.SetValue("EXE.ENV", env);

			m.SetParameters(prms);
            m.Execute();
            return m.Result;            
		}

		public MessageParameters GetMessageParameters(string name)
		{
            if(name==null)
                throw Ex.NullReference("name");
	        if(!Commands.ContainsKey(name))
                throw KeyNotFoundException.Generate(name);
	        // Each call builds a new set from the parameter attributes of the registered message's
	        // type, so changes to one set do not reach another.
	        return new MessageParameters(Commands[name] as Message);
		}
    }
	
	#region MessageParameters
	/// <summary>
	/// Entries are keyed by lowercase parameter name, and every lookup here lowercases its argument
	/// first.
	/// </summary>
	public class MessageParameters:Prism.Runtime.Common.Collections.DictionaryBase{
		string _messageName;

		internal MessageParameters(Message m):base(){
            _messageName=m.Name;
            list=new ArrayList();
            hashtable=new Hashtable();
            // Attributes are read with inherit set to true, so parameters declared on base message
            // classes are included too; the typed array is viewed as IDictionaryElement[] for
            // BAdd.
            Prism.Runtime.Common.Collections.IDictionaryElement []prms=m.GetType().GetCustomAttributes(typeof(MessageParameterAttribute), true) as MessageParameterAttribute[];
			if(prms.Length >0){
				for(int i=0;i<prms.Length;i++)
					BAdd(prms[i]);
			}
		}

	    public bool Contains(string pname){
			if(pname==null)
				return false;
			return BContainsKey(pname.ToLower());
		}		

        public void SetValue(string pname, object v)
        {
			// A null name is silently ignored, while an unknown name throws KeyNotFoundException.
			if(pname==null)
				return;
		
			pname=pname.ToLower();
	        if(!Contains(pname))
                throw KeyNotFoundException.Generate(pname);

			MessageParameterAttribute p=this[pname];
			// ParameterType is compared with the value's lowercased full type name, so it must be
			// stored in that form, such as "system.string". A null value skips every type check
			// and is judged later by IsValid.
			if(v!=null && !p.ParameterType.Equals(v.GetType().ToString().ToLower()))
			{
				// Interface fallback: the short name after the last dot selects candidate
				// interfaces ignoring case, and then the full lowercase name must match. For
				// example, a declared "system.collections.ilist" with an ArrayList value gives
				// strType "ilist"; FindInterfaces returns System.Collections.IList, and the value
				// is accepted.
				string strType=p.ParameterType.Substring(p.ParameterType.LastIndexOf(".")+1);
				Type [] types=v.GetType().FindInterfaces(System.Reflection.Module.FilterTypeNameIgnoreCase,strType);
				bool hit=false;
				for(int i=0;i<types.Length; i++){
					if(types[i].ToString().ToLower().Equals(p.ParameterType)){
						hit=true;
						break;
					}
				}
				
				if(!hit)
				{
					// Next, base classes are walked up to but not including object. A declared
					// type of "object" or "system.object" accepts any value.
					Type  type=v.GetType().BaseType;
					while(type!=typeof(object))
					{
						if(type.ToString().ToLower().Equals(p.ParameterType))
						{
							hit=true;
							break;			
						}
						type=type.BaseType;
					}
					if(p.ParameterType == "object" || p.ParameterType=="system.object")
						hit=true;
				}
				if(!hit)	
					throw new MessageArgumentException(Messenger.Instance.Commands[_messageName] as Message, p.ParameterName, p.ParameterType);
			}
			p.Value=v;
        }

		// <summary>Sets the Value of parameter</summary>
        public void SetValues(params object []prms)
        {
			if(prms==null)
				return;
	        // Arguments come as name, value pairs: ("a", 1, "b", 2) sets a to 1 and b to 2. An odd
	        // count throws before anything is set, and a name that is not a string becomes null
	        // and is skipped.
	        if(prms.Length % 2 !=0)
	            throw new System.InvalidOperationException("Error Message parameter assignment in parameter");
			for(int i=0;i<prms.Length; i=i+2)
				SetValue(prms[i] as string, prms[i+1]);
        }
		
		public bool IsValid{
			get{
				// An empty set counts as valid; otherwise any null value whose parameter does not
				// allow null makes the whole set invalid.
				for(int i=0; i<Count; i++)
				{
					if(this[i].Value==null && !this[i].AllowNull)
						return false;
				}
				return true;
			}
		}

        /// <summary>Message Name</summary>
        public string MessageName
        {
            get{ 
				return _messageName; 
			}
        }
	
	
        /// <summary>
        /// Hides the base indexer so callers get the typed parameter attribute without casting.
        /// </summary>
        public new Prism.Runtime.AES.Commands.MessageParameterAttribute this[int index]{
            get{ return BGetElementAt(index) as MessageParameterAttribute; }
        }

        public Prism.Runtime.AES.Commands.MessageParameterAttribute this[string pname]
        {
            get{ return BGetElementByKey(pname.ToLower()) as MessageParameterAttribute; }
        }
	}

	#endregion MessageParameters


}
