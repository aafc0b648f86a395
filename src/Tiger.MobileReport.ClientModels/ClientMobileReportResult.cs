/*
 * Wraps a service reply as a state flag and message, with generic subclasses adding a typed
 * payload.
 */
using System;

namespace Tiger.MobileReport.ClientModels
{
    [Serializable]
    public class ClientMobileReportResult
    {
        public ClientMobileReportResult(bool state, string message)
        {
            this.State = state;
            this.Message = message;
        }

        public bool State { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Adds one Result of any type; State and Message come from the base constructor.
    /// </summary>
    [Serializable]
    public class ClientMobileReportResult<T> : ClientMobileReportResult
    {
        public ClientMobileReportResult(T result, bool state, string message)
            : base(state, message)
        {
            Result = result;
        }

        public T Result { get; set; }
    }

    /// <summary>
    /// Paged reply with four independently typed parts; constructor arguments run result, total
    /// rows, total footer sum, page footer sum, then state and message.
    /// </summary>
    [Serializable]
    public class ClientMobileReportResult<T, I, S, P> : ClientMobileReportResult
    {
        public ClientMobileReportResult(T result, I totalRows, S totalFooterSum, P pageFooterSum, bool state, string message) : base(state, message)
        {
            Result = result;
            TotalRows = totalRows;
            TotalFooterSum = totalFooterSum;
            PageFooterSum = pageFooterSum;
        }

        public T Result { get; set; }

        public I TotalRows { get; set; }

        public S TotalFooterSum { get; set; }

        public P PageFooterSum { get; set; }
    }
}
