/*
 * Internal check of whether a caller identity counts as an admin.
 */
namespace Foundation.Rpc.Server
{
	internal interface ICallerIdentityRoleService
	{
		bool IsAdmin(ICallerIdentity identity);
	}
}
