using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Prism.Runtime.Common.ComWrappers
{
	/// <summary>
	/// ComObjectWrapper is the base class for all wrapper classes that 
	/// encapsulate COM objects.  It provides generic compiler support by
	/// implementing dynamic method invocation, releasing its encapsulated
	/// object and managing events.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ComObjectWrapper : IDisposable
	{
		#region Fields
		/// <summary>
		/// A counter of the objects
		/// </summary>
		static int counter = 0;
		/// <summary>
		/// The encapsulated object
		/// </summary>
		protected object comObject = null;
		/// <summary>
		/// Indicates if the encapsulated object is disposed of
		/// </summary>
		private bool isDisposed;
		/// <summary>
		/// Fired before the embedded object is disposed of
		/// </summary>
		private EventHandler onBeforeDispose;
		/// <summary>
		/// Fired after the embedded object is disposed of
		/// </summary>
		private EventHandler onAfterDispose;
		#endregion

		#region Static methods
		/// <summary>
		/// This method can be used to invoke methods on generic COM objects.
		/// </summary>
		/// <param name="comObject">A reference to a COM object.</param>
		/// <param name="methodName">The name of the method.</param>
		/// <param name="parameters">The array of parameters.</param>
		/// <returns>Any return value from the invoked method.</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public static object InvokeMethod(object comObject, string methodName,
													  object [] parameters)
		{
			// Check if input is null.
			if ( comObject == null )
				throw new ArgumentNullException("comObject");
			if ( methodName == null )
				throw new ArgumentNullException("methodName");
			// Is this a really a COM object.
			if ( !Marshal.IsComObject(comObject) )
				throw new ArgumentException("Argument 'comObject' does not reference a COM object.");
			// InvokeMember needs an array, so an empty one means no arguments rather than null.
			if ( parameters == null )
				parameters = new object [] {};
			// Late-bound call by name through the COM type. Arguments are matched by position, and
			// the member is looked up only when the call runs.
			return comObject.GetType().InvokeMember(methodName,
				BindingFlags.InvokeMethod,
				null,
				comObject,
				parameters);
		}

		static public object InvokeMethod(object comObject, string methodName)
		{
			// Null parameters are turned into an empty array by the overload called here.
			return InvokeMethod(comObject, methodName, null);
		}
		/// <summary>
		/// This method can be used to get a properties from a
		/// generic COM object.
		/// </summary>
		/// <param name="comObject">A reference to a COM object.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="parameters">The array of parameters.</param>
		/// <returns>The value of the property.</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public static object GetProperty(object comObject, string propertyName,
													object[] parameters)
		{
			// Check if input is null.
			if ( comObject == null )
				throw new ArgumentNullException("comObject");
			if ( propertyName == null )
				throw new ArgumentNullException("propertyName");
			// Is this a really a COM object.
			if ( !Marshal.IsComObject(comObject) )
				throw new ArgumentException("Argument 'comObject' does not reference " +
					"a COM object.");
			if ( parameters == null )
				parameters = new object [] {};
			// Extra parameters act as index arguments for indexed or parameterized properties.
			return comObject.GetType().InvokeMember(propertyName,
				BindingFlags.GetProperty, null, comObject, parameters);
		}

		static public object GetProperty(object comObject, string propertyName)
		{
			// Null parameters become an empty argument array, which reads a plain property.
			return GetProperty(comObject, propertyName, null);
		}
		/// <summary>
		/// This method can be used to set the value of a properties on a
		/// generic object.
		/// </summary>
		/// <param name="comObject">A reference to a COM object.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="parameters">The array of parameters.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public static object SetProperty(object comObject, string propertyName,
													  object[] parameters)
		{
			// Check if input is null.
			if ( comObject == null )
				throw new ArgumentNullException("comObject");
			if ( propertyName == null )
				throw new ArgumentNullException("propertyName");
			// Is this a really a COM object.
			if ( !Marshal.IsComObject(comObject) )
				throw new ArgumentException("Argument 'comObject' does not reference " +
					"a COM object.");
			if ( parameters == null )
				parameters = new object [] {};
			// For a property set, the last array element is the new value. Any earlier elements
			// are index arguments.
			return comObject.GetType().InvokeMember(propertyName,
				BindingFlags.SetProperty, null, comObject, parameters);
		}

		static public object SetProperty(object comObject, string propertyName)
		{
			// No value is supplied here, so the set receives an empty argument array.
			return SetProperty(comObject, propertyName, null);
		}
		#endregion Static methods
		#region Callable Wrapper
		/// <summary>
		/// Constructor with a flag
		/// </summary>
		/// <param name="progId">The COM programmatic identifier 
		/// of requested object.</param>
		/// <param name="attachToExisting">True to attach to existing object, 
		/// false otherwise.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		public ComObjectWrapper(string progId, bool attachToExisting)
		{
			// Check if input is null.
			if ( progId == null )
				throw new ArgumentNullException("progId");
			// GetActiveObject finds an instance that is already running and registered for the
			// ProgID. It throws if none is running, and it never starts one.
			if (attachToExisting)
				comObject = Marshal.GetActiveObject(progId);
			else
				comObject = Activator.CreateInstance(Type.GetTypeFromProgID(progId));
			// The object is not counted here, unlike the protected constructor.
			isDisposed = false;
		}

		/// <summary>
		/// Constructor without a flag
		/// </summary>
		/// <param name="progId">The COM programmatic identifier 
		/// of requested object.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		public ComObjectWrapper(string progId) : this(progId, false)
		{
		}
		/// <summary>
		/// Constructor of instance of a wrapper object that references
		/// the generic System.Object class.  
		/// Allows creation of wrappers for other COM objects from 
		/// subclasses, for instance in PIA.
		/// </summary>
		/// <param name="comObject">A COM object to be used within wrapper.
		/// </param>
		/// <exception cref="System.ArgumentNullException"></exception>
		protected ComObjectWrapper(object comObject)
		{
			if ( comObject == null )
				throw new ArgumentNullException("comObject");
			// The wrapper takes ownership of this reference. Dispose releases it with
			// Marshal.ReleaseComObject, so the caller should not release it as well.
			this.comObject = comObject;
			isDisposed = false;
			// Only instances built through this constructor are counted. The ProgID constructors
			// leave the counter unchanged, and nothing decrements it.
			counter++;
		}
		#endregion Callable Wrapper
		#region Predefined tool class calls
		/// <summary>
		/// This method can be used to dynamically call methods on the
		/// encapsulated object.
		/// </summary>
		/// <param name="methodName">The name of the method.</param>
		/// <param name="parameters">The array of parameters.</param>
		/// <returns>Any return value from the invoked method.</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		protected virtual object InvokeMethod(string methodName, 
											  object [] parameters)
		{
			// Check if input is null.
			if ( methodName == null )
				throw new ArgumentNullException("methodName");
			if ( parameters == null )
				parameters = new object [] {};
			try
			{
				// comObject is null after Dispose, so calling this on a disposed wrapper throws
				// NullReferenceException before any COM call.
				return comObject.GetType().InvokeMember(methodName,
					BindingFlags.InvokeMethod,
					null,
					comObject,
					parameters);
			}
			catch ( TargetInvocationException e )
			{
				// This rethrows the exception raised by the COM call instead of the reflection
				// wrapper, so callers see the real error. Only this method unwraps. GetProperty
				// and SetProperty pass TargetInvocationException through unchanged.
				throw e.InnerException;
			}
		}

		protected virtual object InvokeMethod(string methodName)
		{
			// An empty array is passed directly, so the null check in the overload is skipped.
			return InvokeMethod(methodName, new object [] {});
		}
		/// <summary>
		/// This method can be used to dynamically get a properties from
		/// the encapsulated object.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="parameters">The array of parameters.</param>
		/// <returns>Any return value from the invoked method.</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		protected virtual object GetProperty(string propertyName,
											 object [] parameters)
		{
			// Check if input is null.
			if ( propertyName == null )
				throw new ArgumentNullException("propertyName");
			if ( parameters == null )
				parameters = new object [] {};
			// No TargetInvocationException unwrapping happens here, so errors from the COM side
			// arrive wrapped.
			return comObject.GetType().InvokeMember(propertyName,
				BindingFlags.GetProperty,
				null,
				comObject,
				parameters);
		}

		protected virtual object GetProperty(string propertyName)
		{
			// An empty array means a plain property read with no index.
			return GetProperty(propertyName, new object [] {});
		}
		/// <summary>
		/// This method can be used to dynamically set the value of a
		/// properties on the encapsulated object.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="parameters">The array of parameters.</param>
		/// <returns>Any return value from the invoked method.</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		protected virtual object SetProperty(string propertyName,
											 object [] parameters)
		{
			// Check if input is null.
			if ( propertyName == null )
				throw new ArgumentNullException("propertyName");
			if ( parameters == null )
				parameters = new object [] {};
			// As with GetProperty, errors from the COM side are not unwrapped.
			return comObject.GetType().InvokeMember(propertyName,
				BindingFlags.SetProperty,
				null,
				comObject,
				parameters);
		}

		protected virtual object SetProperty(string propertyName,
											 object propertyValue)
		{
			// A single value becomes a one-element array, which makes it the value assigned by the
			// set.
			return SetProperty(propertyName, new object [] {propertyValue});
		}
		#endregion Predefined tool class calls

		/// <summary>
		/// Release.
		/// </summary>
		public void Release()
		{
			// Same as Dispose, so calling it more than once has no further effect.
			this.Dispose();
		}
        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this instance is disposed; otherwise, <see langword="false"/>.
        /// </value>
		public bool IsDisposed
		{
			// This becomes true only after the object has been released and the before-dispose
			// handlers have run.
			get { return isDisposed; }
		}
		#endregion

		#region Events
		/// <summary>
		/// Occurs before the encapsulated object is released.
		/// </summary>
		public event EventHandler OnBeforeDispose
		{
			add 
			{
				EventHandler eventHandler;
				EventHandler oldEventHandler;
				// Lock-free subscribe. Delegates are immutable, so Combine builds a new list from
				// the snapshot. CompareExchange installs it only if the field still holds that
				// snapshot. If another thread changed the field in between, the loop rereads it
				// and tries again, so no concurrent add or remove is lost.
				do  
				{
					oldEventHandler = onBeforeDispose;
					eventHandler = (EventHandler)Delegate.Combine(oldEventHandler, value);
				}
				while (System.Threading.Interlocked.CompareExchange(ref onBeforeDispose, eventHandler, oldEventHandler) != oldEventHandler);
            }
			remove 
			{
				EventHandler eventHandler;
				EventHandler oldEventHandler;
				do  
				{
					oldEventHandler = onBeforeDispose;
					// Removing a handler that was never added returns the same list unchanged.
					// Removing the last handler returns null, which Dispose treats as having no
					// subscribers.
					eventHandler = (EventHandler)Delegate.Remove(oldEventHandler, value);
				}
				while (System.Threading.Interlocked.CompareExchange(ref onBeforeDispose, eventHandler, oldEventHandler) != oldEventHandler);
			}
		}

		/// <summary>
		/// Occurs after the encapsulated object is released.
		/// </summary>
		public event EventHandler OnAfterDispose
		{
			add 
			{
				EventHandler eventHandler;
				EventHandler oldEventHandler;
				do  
				{
					oldEventHandler = onAfterDispose;
					eventHandler = (EventHandler)Delegate.Combine(oldEventHandler, value);
				}
				while (System.Threading.Interlocked.CompareExchange(ref onAfterDispose, eventHandler, oldEventHandler) != oldEventHandler);
			}
			remove 
			{
				EventHandler eventHandler;
				EventHandler oldEventHandler;
				do  
				{
					oldEventHandler = onAfterDispose;
					eventHandler = (EventHandler)Delegate.Remove(oldEventHandler, value);
				}
				while (System.Threading.Interlocked.CompareExchange(ref onAfterDispose, eventHandler, oldEventHandler) != oldEventHandler);
			}
		}

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources.
        /// </summary>
		public virtual void Dispose()
		{
			// Is called if it has not been called before.
			if ( !isDisposed)
			{
				// Fire the event for this class.
				if ( onBeforeDispose != null )
				{
					// This runs while comObject is still alive, so handlers can still call through
					// the wrapper. The event arguments are always null, not EventArgs.Empty.
					onBeforeDispose(this, null);
				}
				// Only free comObject if not already freed.
				if (comObject != null)
					Marshal.ReleaseComObject(comObject);
				// Set to null.
				comObject = null;
				// Set isDisposed to true
				isDisposed = true;
				// Fire the event for this class.
				if ( onAfterDispose != null )
				{
					// By this point comObject is null and isDisposed is true. Handlers must not
					// call members on the wrapper, and a nested Dispose call does nothing.
					onAfterDispose(this, null);
				}
			}
		}

        #endregion
    }
}
