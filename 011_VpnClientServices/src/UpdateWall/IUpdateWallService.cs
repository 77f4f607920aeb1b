/*
 * Request events carry an UpdateWall and cancellations carry none; the type is fully qualified
 * because this namespace is also named UpdateWall.
 */
using Foundation.Common;
using Foundation.Common.Rpc.Update;
using System;

namespace Vpn.Client.Services.UpdateWall
{
    public interface IUpdateWallService
    {
        event ValueEventHandler<Foundation.Common.Rpc.Update.UpdateWall> UpdateWallRequested;

        event EventHandler UpdateWallCanceled;

        bool IsUpdateWallRequested { get; }

        Foundation.Common.Rpc.Update.UpdateWall UpdateWall { get; }
    }
}
