/*
 * Declares the WCF contracts for a duplex, session-bound channel. A client opens the session with
 * SubscribeToEvents, sends queries and commands either blocking or task-based, and ends it with
 * UnsubscribeFromEvents. The service pushes Callback messages back one-way through
 * ICallbackChannel. Methods named in KnownTypesHelper supply the known subtypes of the payloads.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace Foundation.Rpc;

[ServiceContract]
public interface IChannel
{
    [OperationContract(IsInitiating = true)] [FaultContract(typeof(GenericOperationFault))]
    void SubscribeToEvents();

    /// <summary>
    /// Because this operation is terminating, the session closes after the call and the channel
    /// accepts no further operations.
    /// </summary>
    [OperationContract(IsTerminating = true)] [FaultContract(typeof(GenericOperationFault))]
    void UnsubscribeFromEvents();
}

[ServiceContract(CallbackContract = typeof(ICallbackChannel), SessionMode = SessionMode.Required)]
[ServiceKnownType("EnumerateCommandQueryKnownTypes", typeof(KnownTypesHelper))]
public interface ICommandQueryChannel : IChannel
{
    [OperationContract] [FaultContract(typeof(GenericOperationFault))]
    Response SendQuery(Query query);

    [OperationContract(Name = "SendQueryAsync")]
    [FaultContract(typeof(GenericOperationFault))]
    Task<Response> SendQueryAsync(Query query);

    [OperationContract] [FaultContract(typeof(GenericOperationFault))]
    void Execute(Command command);

    [OperationContract(Name = "ExecuteAsync")] [FaultContract(typeof(GenericOperationFault))]
    Task ExecuteAsync(Command command);
}

[ServiceContract]
[ServiceKnownType("EnumerateCallbackKnownTypes", typeof(KnownTypesHelper))]
public interface ICallbackChannel
{
    [OperationContract(IsOneWay = true)] void SendCallback(Callback callback);
}
