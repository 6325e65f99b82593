namespace Talrilia.CALLAREL_Operations.Exceptions
{
    /// <summary>
    /// Thrown by a base-class operation that the engine-specific subclass does not override.
    /// </summary>
    public class SolnovanVirtualFunctionException : SolnovanException
    {
        public SolnovanVirtualFunctionException(string stackTrace)
            : base("Operation not implemented for this database engine", stackTrace)
        {
        }
    }
}
