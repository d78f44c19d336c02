using System;
using System.Drawing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Serialization;


namespace LanveRel.Visualization.Canvas.Commands
{
	/// <summary>
	/// Command for resizing an element.
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class ResizeElementCommand : DocCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "Element_Resize";
		private const string _PrevWidthKey = "PW";
		private const string _PrevHeightKey = "PH";
		private const string _NewWidthKey = "NW";
		private const string _NewHeightKey = "NH";
		#endregion
		#region fields
		private Size _newSize;
		private Size _prevSize;
		#endregion
		#region constructor - destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeElementCommand"/> class.
		/// </summary>
		/// <param name="document">context to work with</param>
		public ResizeElementCommand(IContext document)
			: base(document)
		{
			// Resizes are marked undoable, so Undo and Redo can replay the stored sizes.
			SupportUndo = true;
		}



		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeElementCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public ResizeElementCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = true;
		}
		#endregion
		#region MoveDocumentCommand Members

		/// <summary>
		/// Only the target size is set here. PrevSize has to be assigned through its property
		/// before Undo can restore it.
		/// </summary>
		public void SetSize(Size newSize)
		{
			_newSize = newSize;
		}

		/// <summary>
		/// Executes the specified new size.
		/// </summary>
		/// <param name="newSize">The new size.</param>
		public void Execute(Size newSize)
		{
			// The target is stored before Execute runs, so Redo and serialization read the same
			// value.
			_newSize = newSize;
			Execute();
		}


		/// <summary>
		/// The command body. All command's actions.
		/// </summary>
		public override void ExecutionBody()
		{
		}



        /// <summary>
        /// Undoes the command
        /// </summary>
        public override void Undo()
        {
            // Undo replays the change through a fresh clone with undo turned off, so restoring the
            // previous size is not recorded as a new undoable step. Clone carries only the
            // document, so the size must be set on the clone before it runs.
            ResizeElementCommand cmdSize = (ResizeElementCommand)Clone();
            cmdSize.SetSize(_prevSize);
            cmdSize.SupportUndo = false;
            cmdSize.Execute();
        }

        /// <summary>
        /// Redoes the command
        /// </summary>
        public override void Redo()
        {
            // Redo replays the new size the same way as Undo, on a clone with undo off, so
            // repeating the change does not add another history entry.
            ResizeElementCommand cmdSize = (ResizeElementCommand)Clone();
            cmdSize.SetSize(_newSize);
            cmdSize.SupportUndo = false;
            cmdSize.Execute();
        }

        /// <summary>
        /// Gets the new size.
        /// </summary>
        /// <value>The new size.</value>
        public Size NewSize
        {
            get
            {
                return _newSize;
            }
        }

        /// <summary>
        /// Gets or sets the previous size.
        /// </summary>
        /// <value>The previous size.</value>
        public Size PrevSize
        {
            get
            {
                return _prevSize;
            }
            set
            {
                _prevSize = value;
            }
        }


        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            // Sizes are written as integer strings under short keys. DeserializeCommandData reads
            // back the same four keys.
            cmdata.Add(_PrevWidthKey, _prevSize.Width.ToString());
            cmdata.Add(_PrevHeightKey, _prevSize.Height.ToString());
            cmdata.Add(_NewWidthKey, _newSize.Width.ToString());
            cmdata.Add(_NewHeightKey, _newSize.Height.ToString());
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // int.Parse throws if a stored value is not integer text.
            _prevSize = new Size(int.Parse(cmdata[_PrevWidthKey]), int.Parse(cmdata[_PrevHeightKey]));
            _newSize = new Size(int.Parse(cmdata[_NewWidthKey]), int.Parse(cmdata[_NewHeightKey]));
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>clone of this instance</returns>
        public override object Clone()
        {
            return new ResizeElementCommand(_document);
        }
		#endregion
	}


	/// <summary>
	/// Command for scaling an element.
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class ScaleElementCommand : DocCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "Element_Scale";
		private const string _PrevXKey = "PX";
		private const string _PrevYKey = "PY";
		private const string _NewXKey = "NX";
		private const string _NewYKey = "NY";
		private const string _PrevWidthKey = "PW";
		private const string _PrevHeightKey = "PH";
		private const string _NewWidthKey = "NW";
		private const string _NewHeightKey = "NH";
		#endregion

		#region constructor - destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleElementCommand"/> class.
		/// </summary>
		/// <param name="document">context to work with</param>
		public ScaleElementCommand(IContext document)
			: base(document)
		{
			SupportUndo = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleElementCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public ScaleElementCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = true;
		}
		#endregion

		#region fields
		private Size _newSize;
		private Size _prevSize;
		private Point _newLoc;
		private Point _prevLoc;
		/// <summary>
		/// Every position and size is kept in two forms, WPF doubles and System.Drawing integers.
		/// Each property setter updates both forms, so either one can be read without converting.
		/// </summary>
		private System.Windows.Point _newLocWpf;
		private System.Windows.Point _prevLocWpf;
		private System.Windows.Size _newSizeWpf;
		private System.Windows.Size _prevSizeWpf;
		#endregion

		#region Execute

		public void SetSize(System.Windows.Size newSize)
		{
			NewSizeWpf = newSize;
		}

		/// <summary>
		/// Move element by the specified new location
		/// </summary>
		/// <param name="newLocation">the new location</param>
		public void SetLocation(System.Windows.Point newLocation)
		{
			NewLocationWpf = newLocation;
		}


		

		/// <summary>
		/// Sets the size of the new.
		/// </summary>
		/// <param name="newSize">The new size.</param>
		public void SetSize(System.Drawing.Size newSize)
		{
			NewSize = newSize;
		}

		/// <summary>
		/// Sets the new position.
		/// </summary>
		/// <param name="newLocation">The new location.</param>
		public void SetLocation(System.Drawing.Point newLocation)
		{
			NewLocation = newLocation;
		}


		/// <summary>
		/// Executes scaling with the specified new location and new size.
		/// </summary>
		/// <param name="newLocation">The new location.</param>
		/// <param name="newSize">The new size.</param>
		public void Execute(Point newLocation, System.Drawing.Size newSize)
		{
			// The size and location are set through their properties, so the WPF double copies are
			// filled in before Execute runs.
			SetSize(newSize);
			SetLocation(newLocation);
			Execute();
		}


		

		/// <summary>
		/// The command body. All command's actions.
		/// </summary>
		public override void ExecutionBody()
		{
		}

		#endregion

		#region MoveDocumentCommand Members

		/// <summary>
		/// Undo
		/// </summary>
		public override void Undo()
		{
			// The clone gets only the document, so it has undo turned off and both targets are set
			// before it runs. Otherwise the replay would be recorded as a new history entry.
			ScaleElementCommand cmdMove = (ScaleElementCommand)Clone();
			cmdMove.SupportUndo = false;
			// Undo sets the WPF properties, which also update the integer copies. The replay gets
			// the previous location and size in both forms.
			cmdMove.NewLocationWpf = _prevLocWpf;
			cmdMove.NewSizeWpf = _prevSizeWpf;
			cmdMove.Execute();
		}



		/// <summary>
		/// Redoes this command
		/// </summary>
		public override void Redo()
		{
			// Redo replays the stored new location and size through a clone with undo off.
			ScaleElementCommand cmdMove = (ScaleElementCommand)Clone();
			cmdMove.SupportUndo = false;
			cmdMove.NewLocationWpf = _newLocWpf;
			cmdMove.NewSizeWpf = _newSizeWpf;
			cmdMove.Execute();
		}

		
		/// <summary>
		/// Gets the prev location wpf.
		/// </summary>
		/// <value>The prev location wpf.</value>
		public System.Windows.Point PrevLocationWpf
		{
			get
			{
				return _prevLocWpf;
			}
			set
			{
				_prevLocWpf = value;
				// Casting a double to int truncates toward zero, so 10.7 becomes 10 and -2.5
				// becomes -2. The unrounded double is kept in its own field.
				_prevLoc = new Point((int)value.X, (int)value.Y);
			}
		}


		/// <summary>
		/// Gets the new location wpf.
		/// </summary>
		/// <value>The new location wpf.</value>
		public System.Windows.Point NewLocationWpf
		{
			get
			{
				return _newLocWpf;
			}
			set
			{
				_newLocWpf = value;
				// The integer copy is truncated the same way. Undo, Redo and serialization use the
				// WPF double, so that rounding is not carried into them.
				_newLoc = new Point((int)value.X, (int)value.Y);
			}
		}

		

		/// <summary>
		/// Gets the new size wpf.
		/// </summary>
		/// <value>The new size wpf.</value>
		public System.Windows.Size NewSizeWpf
		{
			get
			{
				return _newSizeWpf;
			}
			set
			{
				_newSizeWpf = value;
				// Width and height are truncated toward zero when they are copied to the integer
				// size. For example, 99.9 becomes 99.
				_newSize = new Size((int)value.Width, (int)value.Height);
			}
		}


		/// <summary>
		/// Gets the size of the prev.
		/// </summary>
		/// <value>The size of the prev.</value>
		public System.Windows.Size PrevSizeWpf
		{
			get
			{
				return _prevSizeWpf;
			}
			set
			{
				_prevSizeWpf = value;
				_prevSize = new Size((int)value.Width, (int)value.Height);
			}
		}


		/// <summary>
		/// Gets the prev position.
		/// </summary>
		/// <value>The prev loc.</value>
		public Point PrevLocation
		{
			get
			{
				return _prevLoc;
			}
			set
			{
				_prevLoc = value;
				// Converting from int to double is exact, so the WPF copy equals the integer
				// value.
				_prevLocWpf = new System.Windows.Point(value.X, value.Y);
			}
		}

		/// <summary>
		/// Gets the new position.
		/// </summary>
		/// <value>The new loc.</value>
		public Point NewLocation
		{
			get
			{
				return _newLoc;
			}
			set
			{
				_newLoc = value;
				_newLocWpf = new System.Windows.Point(value.X, value.Y);
			}
		}

		/// <summary>
		/// Gets the size of the new. </summary>
		/// <value>The size of the new. </value>
		public System.Drawing.Size NewSize
		{
			get
			{
				return _newSize;
			}
			set
			{
				_newSize = value;
				_newSizeWpf = new System.Windows.Size(value.Width, value.Height);
			}
		}


		/// <summary>
		/// Gets the size of the prev.
		/// </summary>
		/// <value>The size of the prev.</value>
		public System.Drawing.Size PrevSize
		{
			get
			{
				return _prevSize;
			}
			set
			{
				_prevSize = value;
				_prevSizeWpf = new System.Windows.Size(value.Width, value.Height);
			}
		}

		


		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			// The WPF double values are written rather than the integers, so fractional positions
			// and sizes survive a round trip. Both ToString here and double.Parse on reading
			// follow the current culture.
			cmdata.Add(_PrevWidthKey, _prevSizeWpf.Width.ToString());
			cmdata.Add(_PrevHeightKey, _prevSizeWpf.Height.ToString());
			cmdata.Add(_NewWidthKey, _newSizeWpf.Width.ToString());
			cmdata.Add(_NewHeightKey, _newSizeWpf.Height.ToString());
			cmdata.Add(_PrevXKey, _prevLocWpf.X.ToString());
			cmdata.Add(_PrevYKey, _prevLocWpf.Y.ToString());
			cmdata.Add(_NewXKey, _newLocWpf.X.ToString());
			cmdata.Add(_NewYKey, _newLocWpf.Y.ToString());
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // The values are assigned through the properties rather than the fields, so the
            // integer System.Drawing copies stay in step with the parsed doubles.
            PrevSizeWpf = new System.Windows.Size(double.Parse(cmdata[_PrevWidthKey]), double.Parse(cmdata[_PrevHeightKey]));
            NewSizeWpf = new System.Windows.Size(double.Parse(cmdata[_NewWidthKey]), double.Parse(cmdata[_NewHeightKey]));
            PrevLocationWpf = new System.Windows.Point(double.Parse(cmdata[_PrevXKey]), double.Parse(cmdata[_PrevYKey]));
            NewLocationWpf = new System.Windows.Point(double.Parse(cmdata[_NewXKey]), double.Parse(cmdata[_NewYKey]));
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>clone of this instance</returns>
        public override object Clone()
        {
            return new ScaleElementCommand(_document);
        }
		#endregion
	}

	/// <summary>
	/// Command to move element, modifies it's location
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class MoveElementCommand : DocCommand
	{
		#region


		#region CommandKey
		/// <summary>
		/// Element move command key
		/// </summary>
		public const string Key = "Element_Move";
		private const string _PrevXKey = "PX";
		private const string _PrevYKey = "PY";
		private const string _NewXKey = "NX";
		private const string _NewYKey = "NY";
		#endregion
		#endregion
		#region Private fields
		private Point _newLoc;
		private Point _prevLoc;
		#endregion
		#region
		/// <summary>
		/// Initializes a new instance of the <see cref="MoveElementCommand"/> class.
		/// </summary>
		/// <param name="document">context to work with</param>
		public MoveElementCommand(IContext document)
			: base(document)
		{
			SupportUndo = true;
		}



		/// <summary>
		/// Initializes a new instance of the <see cref="MoveElementCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public MoveElementCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = true;
		}
		#endregion

		#region MoveDocumentCommand Members

		/// <summary>
		/// Gets the prev location.
		/// </summary>
		/// <value>The prev location.</value>
		public Point PrevLocation
		{
			get
			{
				return _prevLoc;
			}
			set
			{
				_prevLoc = value;
			}
		}

		/// <summary>
		/// Gets the new location.
		/// </summary>
		/// <value>The new location.</value>
		public Point NewLocation
		{
			get
			{
				return _newLoc;
			}
		}

		/// <summary>
		/// Move element by the specified new location
		/// </summary>
		/// <param name="newLocation">the new location</param>
		public void SetLocation(Point newLocation)
		{
			_newLoc = newLocation;
		}

		/// <summary>
		/// Moves document to the specified location
		/// </summary>
		/// <param name="newLocation">the new location</param>
		public void Execute(Point newLocation)
		{
			// The target is stored first, so NewLocation, Redo and serialization all see it.
			SetLocation(newLocation);
			Execute();
		}

		/// <summary>
		/// The command body. All command's actions.
		/// </summary>
		public override void ExecutionBody()
		{
		}



        /// <summary>
        /// Undo
        /// </summary>
        public override void Undo()
        {
            // Clone carries only the document, so the previous location is set on it explicitly.
            // Undo is turned off before the replay runs.
            MoveElementCommand cmdMove = (MoveElementCommand)Clone();
            cmdMove.SetLocation(_prevLoc);
            cmdMove.SupportUndo = false;
            cmdMove.Execute();
        }



        /// <summary>
        /// Redoes this command
        /// </summary>
        public override void Redo()
        {
            // Redo replays the new location on a clone with undo off, so it adds no history entry.
            MoveElementCommand cmdMove = (MoveElementCommand)Clone();
            cmdMove.SetLocation(_newLoc);
            cmdMove.SupportUndo = false;
            cmdMove.Execute();
        }



        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            // Locations are written as integer strings. The key names match the ones
            // ScaleElementCommand uses for its own data.
            cmdata.Add(_PrevXKey, _prevLoc.X.ToString());
            cmdata.Add(_PrevYKey, _prevLoc.Y.ToString());
            cmdata.Add(_NewXKey, _newLoc.X.ToString());
            cmdata.Add(_NewYKey, _newLoc.Y.ToString());
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // The fields are set directly because NewLocation has no setter.
            _prevLoc = new Point(int.Parse(cmdata[_PrevXKey]), int.Parse(cmdata[_PrevYKey]));
            _newLoc = new Point(int.Parse(cmdata[_NewXKey]), int.Parse(cmdata[_NewYKey]));
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>clone of this instance</returns>
        public override object Clone()
        {
            return new MoveElementCommand(_document);
        }
		#endregion
	}

	/// <summary>
	/// Command to scale element so that it can be viewed in visible area
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class FitToVisibleAreaCommand : DocCommand
	{
		#region


		#region CommandKey
		/// <summary>
		/// Element scale command key
		/// </summary>
		public const string Key = "Element_FitToVisibleArea";
		#endregion
		#endregion
		#region
		/// <summary>
		/// Initializes a new instance of the <see cref="FitToVisibleAreaCommand"/> class.
		/// </summary>
		/// <param name="document">context to work with</param>
		public FitToVisibleAreaCommand(IContext document)
			: base(document)
		{
			// This command is not recorded for undo, and SupportUI is switched off.
			SupportUndo = false;
			SupportUI = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FitToVisibleAreaCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public FitToVisibleAreaCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
			SupportUI = false;
		}
		#endregion

		 

	}

	/// <summary>
	/// Command to scale element so that it can be viewed in visible area
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class FitToPageCommand : DocCommand
	{
		#region


		#region CommandKey
		/// <summary>
		/// Element scale command key
		/// </summary>
		public const string Key = "Element_FitToPage";
		#endregion
		#endregion
		#region
		/// <summary>
		/// Initializes a new instance of the <see cref="FitToPageCommand"/> class.
		/// </summary>
		/// <param name="document">context to work with</param>
		public FitToPageCommand(IContext document)
			: base(document)
		{
			// This command is not recorded for undo, and SupportUI is switched off, the same as
			// FitToVisibleAreaCommand.
			SupportUndo = false;
			SupportUI = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FitToPageCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public FitToPageCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
			SupportUI = false;
		}
		#endregion

		 

	}





	/// <summary>
	/// Gives focus to the specified document.
	/// </summary>
	[CommandSettingsAttribute(Key, true, false)]
	public class GiveFocusCommand : DocCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "Element_GiveFocus";
		#endregion

		#region constructor - destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="GiveFocusCommand"/> class.
		/// </summary>
		/// <param name="document">context to work with</param>
		public GiveFocusCommand(IContext document)
			: base(document)
		{
			// A focus change is not recorded in the undo history.
			SupportUndo = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GiveFocusCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public GiveFocusCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = false;
		}
		#endregion

		#region Execute

		/// <summary>
		/// The command body. All command's actions.
		/// </summary>
		public override void ExecutionBody()
		{
            // Focus is passed to the hierarchy helper with this command's document.
            Prism.Runtime.AES.Tools.Documents.ActivateHierarchy(this.Document);
		}

        

		#endregion

		#region Override AbstractCommand methods

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>clone of this instance</returns>
		public override object Clone()
		{
			return new GiveFocusCommand(_document);
		}

		#endregion
	}

	/// <summary>
	/// Command to change the documents order
	/// </summary>
	[CommandSettingsAttribute ("Element_Ordering",true, true) ]
	public class SetOrderCommand : DocCommand

	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
        public const string CommandKey = "Element_Ordering";
		private const string _PrevIndexKey = "PI";
		private const string _NewIndexKey = "NI";
		#endregion

		#region Fields
		private int _previousIndex;
		private int _newIndex;
		#endregion

		#region Construct-Destruct
		/// <summary>
		/// Initializes a new instance of the <see cref="SetOrderCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		public SetOrderCommand(IContext document)
			: base(document)
		{
			// Reordering is undoable. Undo and Redo replay it with the stored indexes.
			SupportUndo = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SetOrderCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public SetOrderCommand(IContext document, object[] args)
			: base(document, args)
		{
			SupportUndo = true;
		}


		#endregion

		#region Public properties
		/// <summary>
		/// Gets the index of the old element.
		/// </summary>
		/// <value>The index of the old element.</value>
		public int PreviousIndex
		{
			get
			{
				return _previousIndex;
			}
		}

		/// <summary>
		/// Gets the index of the new element.
		/// </summary>
		/// <value>The index of the new element.</value>
		public int NewIndex
		{
			get
			{
				return _newIndex;
			}
		}
		#endregion

		#region ICommand methods
        /// <summary>
        /// Occurs before command execution.
        /// </summary>
        /// <param name="cancel">When overridden in a derived class, set it to <c>true</c> to indicate that command executional logic
        /// should not be precessed.</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            if (cancel == false)
                return;
            // The range check accepts indexes from 0 through the child count, with both ends
            // included.
            if (_newIndex < 0 || _newIndex > ((IDocument)Document).Parent.Children.Count)
            {
                cancel = false;
            }
        }

		/// <summary>
		/// Executes the specified command.
		/// <param name="index">the new index</param>
		/// </summary>
		public virtual void Execute(int index)
		{
			_newIndex = index;
			// The previous index is taken before base.Execute so that ExecutionBody moves the
			// element from its current slot and Undo can return it there.
			_previousIndex = ((IDocument)Document).Parent.Children.IndexOf((IDocument)Document);
			base.Execute();
		}

        /// <summary>
        /// The command body. All command's actions.
        /// </summary>
        public override void ExecutionBody()
        {
            ((IDocument)Document).Parent.Children.Move(_previousIndex, _newIndex);
        }

        #endregion

        #region DocCommand methods
        /// <summary>
        /// Undoes the command
        /// </summary>
        public override void Undo()
        {
            // Undo goes through the context's command factory by key instead of Clone, so the
            // replay is built from CommandKey even when this instance is a subclass such as
            // BringToFrontCommand. The key must produce a SetOrderCommand or a subclass of it, or
            // the "as" cast gives null.
            SetOrderCommand zoomCmd = _document.CreateContextCommand(CommandKey) as SetOrderCommand;
            zoomCmd.SupportUndo = false;
            // Execute(int) records the element's current index again before moving it, so the
            // replay starts from wherever the element now sits.
            zoomCmd.Execute(_previousIndex);
        }

        /// <summary>
        /// Redoes the command
        /// </summary>
        public override void Redo()
        {
            // Redo builds its replay the same way as Undo and moves the element to the stored new
            // index with undo off.
            SetOrderCommand zoomCmd = _document.CreateContextCommand(CommandKey) as SetOrderCommand;
            zoomCmd.SupportUndo = false;
            zoomCmd.Execute(_newIndex);
        }
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            cmdata.Add(_PrevIndexKey, _previousIndex.ToString());
            cmdata.Add(_NewIndexKey, _newIndex.ToString());
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // int.Parse throws if a stored index is not integer text.
            _previousIndex = int.Parse(cmdata[_PrevIndexKey]);
            _newIndex = int.Parse(cmdata[_NewIndexKey]);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>clone of this instance</returns>
        public override object Clone()
        {
            return new SetOrderCommand(_document);
        }
        #endregion
	}

	/// <summary>
	/// Sets document in front
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class BringToFrontCommand : SetOrderCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "BringToFront";
		#endregion

		#region Construct-Destruct
		/// <summary>
		/// Initializes a new instance of the <see cref="BringToFrontCommand "/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		public BringToFrontCommand(IContext document)
			: base(document)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BringToFrontCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public BringToFrontCommand(IContext document, object[] args)
			: base(document, args)
		{

		}
		#endregion

        /// <summary>
        /// Occurs before command execution.
        /// </summary>
        /// <param name="cancel">When overridden in a derived class, set it to <c>true</c> to indicate that command executional logic
        /// should not be precessed.</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            if (cancel == false)
                return;
            if ((((IDocument)Document).Parent.Children.IndexOf((IDocument)Document) == ((IDocument)Document).Parent.Children.Count))
            {
                cancel = false;
            }
        }

		#region ICommand methods

		/// <summary>
		/// Executes command with the specified parameters.
		/// </summary>
		public override void Execute()
		{

			// The target is the child count. For example, with 4 children the requested index is
			// 4. The call goes through Execute(int), which records the current index first.
			base.Execute(((IDocument)Document).Parent.Children.Count);
		}
		#endregion

		#region Override AbstractCommand methods
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>clone of this instance</returns>
		public override object Clone()
		{
			return new BringToFrontCommand(_document);
		}
		#endregion
	}

	/// <summary>
	/// Command that sets document in front of an other
	/// </summary>
	[
	CommandSettingsAttribute(
		Key,
		true,
		true
		)
	]
	public class BringForwardCommand : SetOrderCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "BringForward";
		#endregion

		#region Construct-Destruct
		/// <summary>
		/// Initializes a new instance of the <see cref="BringForwardCommand "/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		public BringForwardCommand(IContext document)
			: base(document)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BringForwardCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public BringForwardCommand(IContext document, object[] args)
			: base(document, args)
		{

		}
		#endregion

		#region ICommand methods
        /// <summary>
        /// Occurs before command execution.
        /// </summary>
        /// <param name="cancel">When overridden in a derived class, set it to <c>true</c> to indicate that command executional logic
        /// should not be precessed.</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            if (cancel == false)
                return;
            if ((((IDocument)Document).Parent.Children.IndexOf((IDocument)Document) == ((IDocument)Document).Parent.Children.Count))
            {
                cancel = false;
            }
        }
		/// <summary>
		/// Executes command with the specified <see cref="IContext"/>
		/// </summary>
		public override void Execute()
		{
			// The target is one past the current index. For example, an element at index 1
			// requests index 2.
			base.Execute(((IDocument)Document).Parent.Children.IndexOf((IDocument)Document) + 1);
		}
		#endregion

		#region Override AbstractCommand methods
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>clone of this instance</returns>
		public override object Clone()
		{
			return new BringForwardCommand(_document);
		}
		#endregion
	}

	/// <summary>
	/// Command that sets document in background
	/// </summary>
	[
	CommandSettingsAttribute(
		Key,
		true,
		true
		)
	]
	public class SendToBackCommand : SetOrderCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "SendToBack";
		#endregion

		#region Construct-Destruct
		/// <summary>
		/// Initializes a new instance of the <see cref="SendToBackCommand "/> class.
		/// </summary>
		/// <param name="document">Document</param>
		public SendToBackCommand(IContext document)
			: base(document)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToBackCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public SendToBackCommand(IContext document, object[] args)
			: base(document, args)
		{
		}
		#endregion

		#region ICommand methods
        /// <summary>
        /// Occurs before command execution.
        /// </summary>
        /// <param name="cancel">When overridden in a derived class, set it to <c>true</c> to indicate that command executional logic
        /// should not be precessed.</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            if (cancel == false)
                return;
            if (((IDocument)Document).Parent.Children.IndexOf((IDocument)Document) == 0)
            {
                cancel = false;
            }
        }
		/// <summary>
		/// Executes command with the specified context
		/// </summary>
		public override void Execute()
		{
			// Index 0 is the first slot in the parent's child list.
			base.Execute(0);
		}

		#endregion

		#region Override AbstractCommand methods
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>clone of this instance</returns>
		public override object Clone()
		{
			return new SendToBackCommand(_document);
		}
		#endregion
	}

	/// <summary>
	/// Command sends the Document Backward
	/// </summary>
	[CommandSettingsAttribute(Key, true, true)]
	public class SendBackwardCommand : SetOrderCommand
	{
		#region CommandKey
		/// <summary>
		/// Command key.
		/// </summary>
		public const string Key = "SendBackward";
		#endregion

		#region Construct-Destruct
		/// <summary>
		/// Initializes a new instance of the <see cref="SendBackwardCommand "/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		public SendBackwardCommand(IContext document)
			: base(document)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SendBackwardCommand"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="args">The args.</param>
		public SendBackwardCommand(IContext document, object[] args)
			: base(document, args)
		{

		}
		#endregion

		#region ICommand methods
        /// <summary>
        /// Occurs before command execution.
        /// </summary>
        /// <param name="cancel">When overridden in a derived class, set it to <c>true</c> to indicate that command executional logic
        /// should not be precessed.</param>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            if (cancel == false)
                return;
            if (((IDocument)Document).Parent.Children.IndexOf((IDocument)Document) == 0)
            {
                cancel = false;
            }
        }
		/// <summary>
		/// Executes command with the specified context
		/// </summary>
		public override void Execute()
		{
            // The target is one below the current index. For example, an element at index 2
            // requests index 1, and an element at index 0 gives -1.
            base.Execute(((IDocument)Document).Parent.Children.IndexOf((IDocument)Document) - 1);
		}
        #endregion

        #region Override AbstractCommand methods
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>clone of this instance</returns>
        public override object Clone()
		{
			return new SendBackwardCommand(_document);
		}
		#endregion
	}
}
