/*
 * Contract for sending a callback to one caller, chosen by its identity.
 */
namespace Foundation.Rpc.Server
{
    public interface ICallbackTargetChannel
    {
        void SendCallback(ICallerIdentity callerIdentity, Callback callback);
    }
}
