/*
 * Creates a WCF service host asynchronously and returns it as an IWcfServiceHost.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace Foundation.Rpc.Server
{
	public interface IServiceHostFactory
	{
	    Task<IWcfServiceHost> CreateAsync();
	}
}
