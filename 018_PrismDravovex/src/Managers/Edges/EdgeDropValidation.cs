/*
 * Carries what a sink's drop validator receives and the verdict it returns. EdgesManager builds
 * the args for each sink it finds when a drag starts, and reads Result and Message from the
 * returned result.
 */
using System.Windows;

namespace Prism.Dravovex.Managers.Edges
{
	public class EdgeDropValidationArgs
	{
		FrameworkElement _source;
		FrameworkElement _droptarget;
		EdgesManager _manager;

		internal EdgeDropValidationArgs(EdgesManager manager, FrameworkElement source, FrameworkElement droptarget)
		{
			_source = source;
			_droptarget = droptarget;
			_manager = manager;
		}

		public FrameworkElement Source
		{
			get
			{
				return _source;
			}
		}

		public FrameworkElement DropTarget
		{
			get
			{
				return _droptarget;
			}
		}
	}


	public class EdgeDropValidationResult
	{
		public EdgeDropValidationResult(ResultType result)
		{
			this.Result = result;
		}

		public EdgeDropValidationResult(ResultType result, string message)
			: this(result)
		{
			this.Message = message;
		}
	

		public bool IsValid
		{
			get
			{
				return this.Result == ResultType.Valid;
			}
		}

		public ResultType Result
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}

		/// <summary>
		/// Invalid_Hide keeps the sink out of the drag. Invalid_Hint keeps the sink shown with its
		/// Message, but IsValid is false, so a drop there is refused.
		/// </summary>
		public enum ResultType
		{
			Invalid_Hide,
			Invalid_Hint,
			Valid,
			// Other names callers use (Confirm: a valid drop shown with its Message).
			Confirm = Valid,
			Allowed = Valid,
			Forbidden = Invalid_Hint
		}
	}
}
