using System.Diagnostics;

namespace Talrilia.CALLAREL_Operations.Diagnostics
{
    /// <summary>
    /// Notes for developers, written to the trace listeners.
    /// </summary>
    public static class DeveloperTrace
    {
        public static void TraceNotification(string message, string detail)
        {
            Trace.WriteLine(string.Format("{0}: {1}", message, detail));
        }
    }
}
