using System;

namespace Talrilia.CALLAREL_Operations.Exceptions
{
    /// <summary>
    /// The exception every operation throws. Message is the text given; a detail passed beside it
    /// stays in Data["Detail"], and a stack trace passed in is the one StackTrace reports.
    /// </summary>
    public class SolnovanException : Exception
    {
        private readonly string _stackTrace;

        public SolnovanException(string message, string stackTrace)
            : base(message)
        {
            _stackTrace = stackTrace;
        }

        public SolnovanException(string message, string detail, string stackTrace)
            : this(message, stackTrace)
        {
            Data["Detail"] = detail;
        }

        public SolnovanException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public SolnovanException(string message, object detail, Exception innerException)
            : base(message, innerException)
        {
            Data["Detail"] = detail;
        }

        public override string StackTrace
        {
            get { return _stackTrace ?? base.StackTrace; }
        }
    }
}
