/*
 * An UalException for connection failures that records which kind of failure occurred. The
 * UalConnectionExceptionType is fixed at construction and read back through ExceptionType, and the
 * message may be given or left out.
 */
namespace Prism.Libraries.QuestionComposition.UalClient
{
	#region UalConnectionException Class

	public class UalConnectionException : UalException
	{

		private UalConnectionExceptionType exceptionType;

		public UalConnectionException(UalConnectionExceptionType exceptionType, string message) : base (message)
		{
			this.exceptionType = exceptionType;
		}

		public UalConnectionException(UalConnectionExceptionType exceptionType) : base() 
		{
			this.exceptionType = exceptionType;		
		}

		public UalConnectionExceptionType ExceptionType
		{
			get { return exceptionType; }
		}
	}

	#endregion

}
