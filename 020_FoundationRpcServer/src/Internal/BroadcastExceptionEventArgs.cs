/*
 * Carries an ICallbackChannel and an Exception as read-only event data. Only code in this assembly
 * can construct it, because the constructor is internal.
 */
using System;

namespace Foundation.Rpc.Server.Internal
{
    internal sealed class BroadcastExceptionEventArgs : EventArgs
    {
        private readonly ICallbackChannel _source;
        private readonly Exception _exception;

        internal BroadcastExceptionEventArgs(ICallbackChannel source, Exception exception)
        {
            _source = source;
            _exception = exception;
        }

        public ICallbackChannel Source
        {
            get { return _source; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
