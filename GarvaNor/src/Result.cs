/*
 * Operation outcome pairing an Error kind, where None means success, with a possibly empty
 * message.
 */
namespace GarvaNor
{
	public struct Result{
        string Message;
        Error ErrorType;
		internal Result(Error errType, string msg){
			ErrorType = errType;
			Message = msg;
		}
        public string GetMsg()
        {
            return Message;
        }

        public Error GetErrorType()
        {
            return ErrorType;
        }

	}
}
