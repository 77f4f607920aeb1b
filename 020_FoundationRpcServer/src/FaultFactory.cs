/*
 * Builds FaultException<GenericOperationFault> values that carry the name of the calling operation
 * and a message. The message comes either from an exception or from the caller, along with extra
 * Fault details.
 */
using System;
using System.ServiceModel;
using Foundation.Annotations;

namespace Foundation.Rpc.Server
{
    public static class FaultFactory
    {
        public static FaultException<GenericOperationFault> CreateFaultException(string caller, Exception exception)
        {
            Check.NotEmpty(caller, nameof(caller));
            Check.NotNull(exception, nameof(exception));

            // GetBaseException returns the innermost exception, so the root cause's message
            // replaces any wrapper's message. Details stays unset in this overload.
            var message = exception.GetBaseException().Message;
           
            return new FaultException<GenericOperationFault>(
                new GenericOperationFault {Message = message, Operation = caller});
        }

        public static FaultException<GenericOperationFault> CreateFaultException(string caller, string message, Fault details)
        {
            Check.NotEmpty(caller, nameof(caller));
            // Unlike the exception overload, the message here is supplied directly and must not be
            // empty.
            Check.NotEmpty(message, nameof(message));
            Check.NotNull(details, nameof(details));

            return new FaultException<GenericOperationFault>(
                new GenericOperationFault { Message = message, Operation = caller, Details = details });
        }
    }
}
