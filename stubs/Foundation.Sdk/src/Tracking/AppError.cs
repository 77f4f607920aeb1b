// Stands in for the app error event of Foundation.Tracking in the maker's SDK, which is not available.
using Foundation.Annotations;
using Foundation.Common.Diagnostics;

namespace Foundation.Tracking
{
    [EventMetadata("app_error")]
    public interface IAppErrorEvent : IMetaEvent<IAppErrorEvent>
    {
        string ErrorType { get; }

        string Message { get; }

        string StackTrace { get; }

        bool IsFatal { get; }
    }

    public static class AppErrorExtensions
    {
        /// <summary>The error event that tells of the exception.</summary>
        public static IAppErrorEvent CreateAppError(this ExceptionInfo info)
        {
            Check.NotNull(info, nameof(info));
            return new AppErrorEvent(info.Exception.GetType().FullName, info.Message, info.StackTrace, info.Path == ExceptionPath.Fatal);
        }

        private sealed class AppErrorEvent : IAppErrorEvent
        {
            public AppErrorEvent(string errorType, string message, string stackTrace, bool isFatal)
            {
                ErrorType = errorType;
                Message = message;
                StackTrace = stackTrace;
                IsFatal = isFatal;
            }

            public string ErrorType { get; }

            public string Message { get; }

            public string StackTrace { get; }

            public bool IsFatal { get; }
        }
    }
}
