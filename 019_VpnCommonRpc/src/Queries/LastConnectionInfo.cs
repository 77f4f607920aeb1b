/*
 * Holds details of the most recent connection attempt in an immutable record whose properties are
 * init-only, and offers one shared default instance through Empty. ToString builds its text by
 * calling PrintMembers, which writes every property as a name = value pair, in declaration order,
 * between braces.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

using Foundation.Vpn;

namespace Vpn.Common.Rpc.Queries
{
    public sealed record LastConnectionInfo
    {
        public static readonly LastConnectionInfo Empty = new LastConnectionInfo ( );

        /// <summary>
        /// Попытка последнего подключения
        /// </summary>
        public Guid LastConnectionAttemptId { get; init; }

        /// <summary>
        /// Локация последнего подключения
        /// </summary>
        public VpnLocation LastConnectionLocation { get; init; } = VpnLocation.Any;

        /// <summary>
        /// Адрес последнего подключения
        /// </summary>
        public String LastConnectionLocationAddress { get; init; } = IPAddress.None.ToString ( );

        /// <summary>
        /// Имя сервера последнего соединения
        /// </summary>
        public String? LastConnectionServerName { get; init; }

        /// <summary>
        /// Режим обработки последнего соединения
        /// </summary>
        public String? LastConnectionBackendMode { get; init; }

        /// <summary>
        /// Протокол последнего соединения
        /// </summary>
        public String? LastConnectionProtocol { get; init; }

        /// <summary>
        /// Gives text such as LastConnectionInfo { LastConnectionAttemptId = …,
        /// LastConnectionProtocol = … }; the space before the closing brace comes from PrintMembers
        /// returning true.
        /// </summary>
        public override String ToString ( )
        {
            StringBuilder builder = new StringBuilder ( );

            builder.Append ( "LastConnectionInfo" );

            builder.Append ( " {" );
            if ( PrintMembers ( builder ) )
            {
                builder.Append ( ' ' );
            }
            builder.Append ( '}' );

            return builder.ToString ( );
        }
        private Boolean PrintMembers ( StringBuilder builder )
        {
            // Throws InsufficientExecutionStackException when the stack is nearly used up, rather
            // than overflowing while the members are formatted.
            RuntimeHelpers.EnsureSufficientExecutionStack ( );

            builder.Append ( nameof ( LastConnectionAttemptId ) );
            builder.Append ( " = " );
            builder.Append ( this.LastConnectionAttemptId.ToString ( ) );

            builder.Append ( ", " );
            builder.Append ( nameof ( LastConnectionLocation ) );
            builder.Append ( " = " );
            builder.Append ( this.LastConnectionLocation );

            builder.Append ( ", " );
            builder.Append ( nameof ( LastConnectionLocationAddress ) );
            builder.Append ( " = " );
            builder.Append ( this.LastConnectionLocationAddress );

            builder.Append ( ", " );
            builder.Append ( nameof ( LastConnectionServerName ) );
            builder.Append ( " = " );
            // A null server name appends nothing, leaving only the name and " = ", and the same
            // holds for the two strings below.
            builder.Append ( this.LastConnectionServerName );

            builder.Append ( ", " );
            builder.Append ( nameof ( LastConnectionBackendMode ) );
            builder.Append ( " = " );
            builder.Append ( this.LastConnectionBackendMode );

            builder.Append ( ", " );
            builder.Append ( nameof ( LastConnectionProtocol ) );
            builder.Append ( " = " );
            builder.Append ( this.LastConnectionProtocol );

            // Always true, so ToString always adds a space before the closing brace.
            return true;
        }
    }
}
