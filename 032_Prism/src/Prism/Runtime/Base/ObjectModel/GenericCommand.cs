/*
 * Wraps an execute callback and an optional can-execute predicate as a WPF ICommand. A synchronous
 * Execute first checks CanExecute. It then walks the host chain and BeforeExecution subscribers,
 * any of which can cancel. Next it runs the handler, then walks the chain and Executed subscribers
 * again with the result. ExecuteAsync runs the handler on a new thread and invokes the completion
 * on the dispatcher of the calling thread. UICommand adds display data, UICheckedCommand a checked
 * flag, and any command can bind its gestures to an element as InputBindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using System.Windows.Threading;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.ObjectModel
{
    /// <summary>
    /// Command whose outcome, including a caught exception, is returned to the caller and passed
    /// through the host hierarchy and subscribers, rather than only running an action.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GenericCommand : ICommand
    {
        /// <summary>
        /// Stays null unless a gestures constructor or the InputGestures getter sets it; while
        /// null, RegisterGestures and UnRegisterGestures return early.
        /// </summary>
        private InputGestureCollection _inputGestures = null;

        // Events
        private WeakEvent<GenericCommandExecutedArgs> executedEvent = null;
        /// <summary>
        /// Both WeakEvent fields are created on first subscription and reset to null when the last
        /// handler leaves. A null field lets HandleBeforeExecution and HandleAfterExecution skip
        /// their work when there is also no Host.
        /// </summary>
        private WeakEvent<GenericCommandBeforeExecutionArgs> beforeExecutionEvent = null;
        public event GenericCommandExecutedHandler Executed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lazy creation means a command nobody listens to allocates no event storage.
                if (executedEvent== null)
                {
                    executedEvent = new WeakEvent<GenericCommandExecutedArgs>(String.Intern("executed"));
                }
                executedEvent.Add(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (executedEvent == null)
                    return;

                executedEvent.Remove(value);
                // Dropping the emptied event back to null restores the shortcut in
                // HandleAfterExecution; a later add recreates it.
                if (executedEvent.IsEmpty)
                    executedEvent = null;
            }
        }
        public event GenericCommandBeforeExecutionHandler BeforeExecution
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                if (beforeExecutionEvent == null)
                {
                    beforeExecutionEvent = new WeakEvent<GenericCommandBeforeExecutionArgs>(String.Intern("beforeExecution"));
                }
                beforeExecutionEvent.Add(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (beforeExecutionEvent == null)
                    return;

                // Same pattern as Executed: remove, then reset to null once empty, so a command
                // without listeners or host skips the before-execution work.
                beforeExecutionEvent.Remove(value);
                if (beforeExecutionEvent.IsEmpty)
                    beforeExecutionEvent = null;
            }
        }

        /// <summary>
        /// Every other constructor of this class and its subclasses ends here. Handlers may be
        /// null: a null execute handler makes Execute return null, and a null predicate makes
        /// CanExecute return true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(
            String name,
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
        {
            // Null and empty names both become "N/A", so Name is never null or empty after
            // construction.
            if (String.IsNullOrEmpty(name))
                name = String.Intern("N/A");

            Host = host;
            Name = name;
            ExecuteHandler = executeHandler;
            CanExecuteHandler = canExecuteHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(
            String name,
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures) : this(name, host, executeHandler, canExecuteHandler)
        {
            // The collection is stored as given, not copied, so later changes by the caller show
            // up in RegisterGestures.
            _inputGestures = gestures;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this (null, host, executeHandler, canExecuteHandler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : this(null, host, executeHandler, canExecuteHandler, gestures)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(null, null, executeHandler, canExecuteHandler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(GenericArgReturnCallback<object, object> executeHandler)
            : this(null, null, executeHandler, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommand(
            GenericArgReturnCallback<object, object> executeHandler, 
            Predicate<object> canExecuteHandler, 
            InputGestureCollection gestures)
            : this(null, null, executeHandler, canExecuteHandler, gestures)
        {
        }

        /// <summary>
        /// Collects the commands exposed as properties of an object, for example so a caller can
        /// register each one's gestures on a view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<GenericCommand> GetCommands(object o)
        {
            if (o == null)
                return new List<GenericCommand>(0);

            List<GenericCommand> commands = new List<GenericCommand>(0);
            Type pType = typeof(GenericCommand);

            foreach (PropertyInfo pi in o.GetType().GetProperties())
            {
                // The test compares the declared property type exactly. A property typed UICommand
                // or UICheckedCommand is skipped even though its value is a GenericCommand.
                if (pi.PropertyType != pType)
                    continue;
                
                // Properties whose current value is null are left out, so the result holds only
                // existing commands; a null argument gives an empty list.
                GenericCommand gc = pi.GetValue(o, null) as GenericCommand;
                if (gc != null)
                    commands.Add(gc);
            }

            return commands;
        }

        /// <summary>
        /// Adds one InputBinding per gesture to the element, all pointing at this command, so the
        /// key or mouse gesture triggers Execute through WPF's command routing. Calling it twice
        /// adds duplicate bindings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterGestures(UIElement lmnt)
        {
            // Check arguments
            if (lmnt == null)
                return;
            if (_inputGestures == null)
                return;

            // Attach all the gestures to the command
            foreach (InputGesture ig in _inputGestures)
                lmnt.InputBindings.Add(new InputBinding(this, ig));
        }

        /// <summary>
        /// Removes bindings of this command from the element, once per gesture in the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnRegisterGestures(UIElement lmnt)
        {
            // Check arguments
            if (lmnt == null)
                return;
            if (_inputGestures == null)
                return;

            // Iterate over all gestures and remove them from the element
            foreach (Object oGest in _inputGestures)
            {
                InputGesture iGes = (InputGesture)oGest;

                // The match is by command only, not by gesture. Each pass removes the first
                // remaining binding of this command, so with three gestures up to three such
                // bindings go, whichever gestures they carry.
                InputBinding instance = lmnt.InputBindings.Cast<InputBinding>().FirstOrDefault(b => b.Command == this);
                if (instance != null)
                    lmnt.InputBindings.Remove(instance);
            }
        }

        #region State

        /// <summary>
        /// Returns false to cancel execution. Each host from Host upward is told first, then the
        /// BeforeExecution subscribers; all of them share one args object, and any of them can set
        /// ForceCancel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool HandleBeforeExecution(object parameter)
        {
            // Without subscribers or host there is no one who could cancel, so execution proceeds
            // without building args.
            if (beforeExecutionEvent == null && Host == null)
                return true;

            GenericCommandBeforeExecutionArgs args = new GenericCommandBeforeExecutionArgs(this, parameter);

            ExceptionHandler e = new ExceptionHandler("GenericCommand.HandleBeforeExecution", true, true);
            e.RunSafe(
                delegate ()
                {
                    // Walks the parent chain bottom-up, so the nearest host sees the event before
                    // its ancestors.
                    ICommandHierarchyMember invoker = Host;
                    while (invoker != null)
                    {
                        // A member that is its own parent ends the walk; this is the root marker
                        // that keeps the loop from repeating on the same member.
                        if (invoker == invoker.Parent)
                            break;

                        invoker.HandleCommandBeforeExecution(args);
                        invoker = invoker.Parent;
                    }

                    // Subscribers run after the whole host chain, so they see any ForceCancel a
                    // host already set.
                    if (beforeExecutionEvent != null && !beforeExecutionEvent.IsEmpty)
                        beforeExecutionEvent.Raise(this, args);
                });
            // Read after RunSafe, so a cancel set before a failure inside the delegate still
            // counts.
            return !args.ForceCancel;
        }

        /// <summary>
        /// Same walk as HandleBeforeExecution, but notification only: a return value is not read
        /// here; Execute reads args.CommandResult afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void HandleAfterExecution(object parameter, GenericCommandExecutedArgs args)
        {
            if (executedEvent == null && Host == null)
                return;

            ExceptionHandler e = new ExceptionHandler("GenericCommand.HandleAfterExecution", true, true);
            e.RunSafe(
                delegate ()
                {
                    ICommandHierarchyMember invoker = Host;
                    while (invoker != null)
                    {
                        if (invoker == invoker.Parent)
                            break;

                        invoker.HandleCommandExecuted(args);
                        invoker = invoker.Parent;
                    }

                    if (executedEvent != null && !executedEvent.IsEmpty)
                        executedEvent.Raise(this, args);
                });
        }
        #endregion

        #region ICOmmand region

        /// <summary>
        /// Applies to CanExecute and the synchronous Execute. When false, handler exceptions are
        /// reported and swallowed; when true, they reach the caller. The thread in ExecuteAsync
        /// does not read it.
        /// </summary>
        bool throwExceptions = false;
        public bool ThrowExceptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return throwExceptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { throwExceptions = value; }
        }

        /// <summary>
        /// Reading this creates an empty collection if none exists, so RegisterGestures no longer
        /// returns early after the first read, though an empty collection binds nothing.
        /// </summary>
        public InputGestureCollection InputGestures
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_inputGestures == null)
                    _inputGestures = new InputGestureCollection();
                return _inputGestures;
            }
        }

        private string name;
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { name = value; }
        }

        /// <summary>
        /// When set, Execute hands off to ExecuteAsync and returns null at once, so callers get no
        /// result; it comes through Executed, the host chain or ExecuteAsync's own return value.
        /// </summary>
        private bool isAsync = false;
        public bool IsAsync
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isAsync; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isAsync = value; }
        }

        /// <summary>
        /// Entry point of the hierarchy walked before and after execution; null means only the
        /// instance's own events are raised.
        /// </summary>
        private ICommandHierarchyMember m_host;
        public ICommandHierarchyMember Host
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_host; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { m_host = value; }
        }

        private GenericArgReturnCallback<object, object> executeHandler;
        public GenericArgReturnCallback<object, object> ExecuteHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return executeHandler; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { executeHandler = value; }
        }

        private Predicate<object> canExecuteHandler;
        public Predicate<object> CanExecuteHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return canExecuteHandler; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { canExecuteHandler = value; }
        }

        /// <summary>
        /// Re-query timing belongs to WPF's CommandManager, not to this class: CanExecute is
        /// re-evaluated whenever WPF suggests a requery, and there is no way here to raise the
        /// event for one command.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { CommandManager.RequerySuggested += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { CommandManager.RequerySuggested -= value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICommand.Execute(object parameter)
        {
            this.Execute(parameter);
        }

        /// <summary>
        /// A null predicate means always executable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanExecute(object parameter)
        {
            if (CanExecuteHandler == null)
                return true;

            // Starting at false means a predicate that throws counts as "cannot execute" when the
            // exception is swallowed.
            bool canExecute = false;
            try
            {
                canExecute = CanExecuteHandler(parameter);
            }
            catch (Exception e)
            {
                // "throw;" keeps the original stack trace for callers that opted in.
                if (ThrowExceptions)
                    throw;

                // Don't rethrow because we are probably in gesture
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "GenericCommand.CanExecute"));
            }

            return canExecute;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Execute()
        {
            return this.Execute(null);
        }

        /// <summary>
        /// Returns the handler's result, the exception it threw when exceptions are swallowed, or
        /// null when the command did not run (async, no handler, disabled or cancelled).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Execute(object parameter)
        {
            if (IsAsync)
            {
                this.ExecuteAsync(parameter, null);
                return null;
            }

            // No handler means nothing runs and no events fire, not even BeforeExecution.
            if (ExecuteHandler == null)
                return null;

            if (!CanExecute(parameter))
                return null;

            // CanExecute is checked before the before-execution handlers, so those handlers only
            // see commands that are enabled.
            if (!HandleBeforeExecution(parameter))
                return null;

            object result = null;
            try
            {
                result = ExecuteHandler(parameter);
            }
            catch (Exception e)
            {
                if (ThrowExceptions)
                    throw;

                // The exception object becomes the result, so host and Executed subscribers can
                // test CommandResult for Exception to tell failure from success.
                result = e;

                // Don't rethrow because we are probably in gesture
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "GenericCommand.Execute"));
            }

            GenericCommandExecutedArgs args = new GenericCommandExecutedArgs(this, parameter, result);
            HandleAfterExecution(parameter, args);

            // Read from args after the after-execution handlers ran, rather than returning the
            // local result.
            return args.CommandResult;
        }

        /// <summary>
        /// Returns null when the command does not start, under the same checks as Execute;
        /// otherwise returns an incomplete result at once and fills it in later on the calling
        /// thread's dispatcher.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericCommandAsyncResult ExecuteAsync(object parameter, GenericCommandExecutedHandler callback)
        {
            // These checks and HandleBeforeExecution run synchronously on the calling thread; only
            // the handler itself moves to the new thread.
            if (ExecuteHandler == null)
                return null;

            if (!CanExecute(parameter))
                return null;

            if (!HandleBeforeExecution(parameter))
                return null;

            GenericCommandAsyncResult result = new GenericCommandAsyncResult(this);
            // Captured before the thread starts, since Dispatcher.CurrentDispatcher inside the
            // thread would give that thread's dispatcher, not the caller's.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            // A new foreground thread per call, not a pool thread; many concurrent calls mean as
            // many threads.
            Thread thread  = new Thread(delegate ()
                {
                    Thread.Sleep(0);

                    object commandResult = null;
                    ExceptionHandler e = new ExceptionHandler("GenericCommand.Execute", true, true);
                    // RunSafe returning false marks failure; LastException then becomes the
                    // result, matching the synchronous path's exception-as-result convention.
                    if (!e.RunSafe(
                        delegate ()
                        {
                            commandResult = this.ExecuteHandler(parameter);
                        }))
                    {
                        commandResult = e.LastException;
                    }

                    // Invoke with Send priority blocks this worker thread until the completion has
                    // run on the captured dispatcher. Result fields, after-execution handlers and
                    // the callback therefore all run on the calling thread, in that order.
                    if (dispatcher != null)
                        dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
                            (Action)delegate()
                            {
                                GenericCommandExecutedArgs args = new GenericCommandExecutedArgs(this, parameter, commandResult);
                                // IsCompleted is set before CommandResult, so a reader that polls
                                // IsCompleted from another thread may still see CommandResult
                                // unset for a moment.
                                result.IsCompleted = true;
                                result.CommandResult = args;
                                HandleAfterExecution(parameter, args);
                                if (callback != null)
                                    callback(this, args);
                            });
                });
             thread.Start();

            // The thread may already have finished, or not yet started the handler, when this
            // returns.
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Adds image, tooltip and caption for display; their setters are protected, so only subclasses
    /// fill them in.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class UICommand : GenericCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(
            String name,
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(name, host, executeHandler, canExecuteHandler, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(
            String name,
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : base(name, host, executeHandler, canExecuteHandler, gestures)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(null, host, executeHandler, canExecuteHandler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : this(null, host, executeHandler, canExecuteHandler, gestures)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(null, null, executeHandler, canExecuteHandler, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(GenericArgReturnCallback<object, object> executeHandler)
            : this(null, null, executeHandler, null, null)
        {
        }

        /// <summary>
        /// A command of the host whose handlers, caption, tooltip and image the subclass sets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(ICommandHierarchyMember host)
            : this(null, host, null, null, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICommand(
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : this(null, null, executeHandler, canExecuteHandler, gestures)
        {
        }

        /// <summary>
        /// Stays null unless a subclass assigns it; no constructor here takes an image.
        /// </summary>
        private Uri _imageUri;
        public Uri ImageUri
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _imageUri; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { _imageUri = value; }
        }

        private string tooltip;
        public string Tooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tooltip; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { tooltip = value; }
        }
        private string caption;
        public string Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return caption; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { caption = value; }
        }
    }

    /// <summary>
    /// A UICommand with a checked state, for toggle-style menu items or buttons.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class UICheckedCommand : UICommand, IChecked
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(
            String name,
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(name, host, executeHandler, canExecuteHandler, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(
            String name,
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : base(name, host, executeHandler, canExecuteHandler, gestures)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(null, host, executeHandler, canExecuteHandler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(
            ICommandHierarchyMember host,
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : this(null, host, executeHandler, canExecuteHandler, gestures)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler)
            : this(null, null, executeHandler, canExecuteHandler, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(GenericArgReturnCallback<object, object> executeHandler)
            : this(null, null, executeHandler, null, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UICheckedCommand(
            GenericArgReturnCallback<object, object> executeHandler,
            Predicate<object> canExecuteHandler,
            InputGestureCollection gestures)
            : this(null, null, executeHandler, canExecuteHandler, gestures)
        {
        }

        /// <summary>
        /// A plain field with no change notification, and Execute does not toggle it; whatever runs
        /// the command must update it itself.
        /// </summary>
        bool isChecked;
        public bool IsChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isChecked; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isChecked = value; }
        }
    }
}
