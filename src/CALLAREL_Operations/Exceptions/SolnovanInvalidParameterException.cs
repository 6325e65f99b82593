namespace Talrilia.CALLAREL_Operations.Exceptions
{
    /// <summary>
    /// Thrown for a missing or invalid argument; the message names the parameter and its value is
    /// the detail.
    /// </summary>
    public class SolnovanInvalidParameterException : SolnovanException
    {
        public SolnovanInvalidParameterException(string parameterName, string parameterValue, string stackTrace)
            : base(string.Format("Invalid parameter: {0}", parameterName), parameterValue, stackTrace)
        {
        }
    }
}
