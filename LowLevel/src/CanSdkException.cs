/*
 * Reports a failed channel call by its integer result, which the message shows in parentheses,
 * e.g. (-5).
 */
namespace LowLevel
{
    class CanSdkException : CANException
    {
        public readonly int Result;
        internal CanSdkException(int result)
        {
            this.Result = result;
        }

        public override string Message
        {
            get
            {
                return string.Format("({0})", this.Result);
            }
        }
    }
}
