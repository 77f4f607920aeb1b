/*
 * Finds the handler classes in a component's assembly and registers each one as a singleton. It
 * then hands their instances to the command and query handler catalogs at startup. Each concrete
 * subclass scans the assembly of its own runtime type for non-abstract classes that implement
 * ICommandHandler or IQueryHandler. It records both type lists under its ComponentName in a
 * RegistrationInfo appended to a singleton collection. StartupHook takes every RegistrationInfo
 * from that collection, resolves the handler instances and registers them with both catalogs and
 * with the component registry. StartupHookKickOffService needs StartupHook in its constructor, so
 * resolving it forces StartupHook to be built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Foundation.Annotations;
using Foundation.Common.Extensions;
using Foundation.Composition;

namespace Foundation.Rpc.Server
{
    /// <summary>
    /// Scans GetType().Assembly, which is the assembly of the concrete subclass and not this base
    /// class's assembly.
    /// </summary>
    public abstract class CommandQueryHandlersComponent : ICompositionComponent
    {
        /// <summary>
        /// StartupHook.Initialize uses this name to check the component registry. A
        /// RegistrationInfo whose name is already reported as registered is skipped.
        /// </summary>
        protected abstract string ComponentName { get; }

        public void Register(ICompositionRegistrar registrar)
        {
            // A null registrar throws before anything has been registered.
            Check.NotNull(registrar, nameof(registrar));

            // A type qualifies only if it is assignable to the interface, is a class and is not
            // abstract. A class that implements both interfaces appears in both arrays.
            var commandHandlerTypes =
                GetType()
                    .Assembly.GetTypes()
                    .Where(
                        type =>
                            typeof(ICommandHandler).IsAssignableFrom(type) && type.IsClass &&
                            !type.IsAbstract)
                    .ToArray();

            var queryHandlerTypes =
                GetType()
                    .Assembly.GetTypes()
                    .Where(
                        type =>
                            typeof(IQueryHandler).IsAssignableFrom(type) && type.IsClass &&
                            !type.IsAbstract)
                    .ToArray();

            foreach (var handlerType in commandHandlerTypes.Concat(queryHandlerTypes))
            {
                // Each handler is registered under its concrete type, so StartupHook can resolve
                // it by the Type stored in RegistrationInfo.
                registrar.RegisterSingleton(handlerType, handlerType);
            }

            // The arrays are passed as IReadOnlyCollection<Type>. Every component that calls
            // Register adds one entry, and StartupHook receives all of them as one IEnumerable.
            registrar.AppendToSingletonCollection(
                new RegistrationInfo(ComponentName, commandHandlerTypes, queryHandlerTypes));
            registrar.RegisterSingleton<StartupHook>();
            registrar.AppendToSingletonCollection<IContainerScopeService, StartupHookKickOffService>();

            // Runs after the base registrations, so a subclass can add its own services.
            OnRegister(registrar);
        }

        protected virtual void OnRegister(ICompositionRegistrar registrar)
        {
        }

        #region Metadata

        #region Nested type: RegistrationInfo

        /// <summary>
        /// Holds an immutable, record-style snapshot of one component's handler types. Equality
        /// compares the collections with the default comparer, which means reference equality for
        /// arrays. Two instances built from different arrays with the same types are therefore
        /// unequal.
        /// </summary>
        private sealed class RegistrationInfo : IEquatable<RegistrationInfo>
        {
            private readonly string _componentName;
            private readonly IReadOnlyCollection<Type> _commandHandlerTypes;
            private readonly IReadOnlyCollection<Type> _queryHandlerTypes;

            /// <summary>
            /// Both sides must return the same contract type for Equals to succeed. Because the
            /// class is sealed, this is always typeof(RegistrationInfo).
            /// </summary>
            private Type EqualityContract
            {
                get { return typeof(RegistrationInfo); }
            }

            public RegistrationInfo(
                string componentName, IReadOnlyCollection<Type> commandHandlerTypes,
                IReadOnlyCollection<Type> queryHandlerTypes)
            {
                _componentName = componentName;
                _commandHandlerTypes = commandHandlerTypes;
                _queryHandlerTypes = queryHandlerTypes;
            }

            public string ComponentName
            {
                get { return _componentName; }
            }

            public IReadOnlyCollection<Type> CommandHandlerTypes
            {
                get { return _commandHandlerTypes; }
            }

            public IReadOnlyCollection<Type> QueryHandlerTypes
            {
                get { return _queryHandlerTypes; }
            }

            /// <summary>
            /// Produces text like "{ ComponentName = Orders, CommandHandlerTypes = System.Type[],
            /// QueryHandlerTypes = System.Type[] }". The collections go through Append(object), so
            /// they print as their type name.
            /// </summary>
            public override string ToString()
            {
                var builder = new StringBuilder();

                builder.Append("{");
                builder.Append(" ");

                // PrintMembers always returns true, so the space before the closing brace is
                // always written.
                if (PrintMembers(builder))
                {
                    builder.Append(" ");
                }

                builder.Append("}");

                return builder.ToString();
            }

            private bool PrintMembers(StringBuilder builder)
            {
                // Throws InsufficientExecutionStackException instead of overflowing when the stack
                // is nearly exhausted.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

                builder.Append(nameof(ComponentName));
                builder.Append(" = ");
                builder.Append(_componentName);

                builder.Append(", ");

                builder.Append(nameof(CommandHandlerTypes));
                builder.Append(" = ");
                builder.Append(_commandHandlerTypes);

                builder.Append(", ");

                builder.Append(nameof(QueryHandlerTypes));
                builder.Append(" = ");
                builder.Append(_queryHandlerTypes);

                return true;
            }

            public static bool operator !=(RegistrationInfo left, RegistrationInfo right)
            {
                return !(left == right);
            }

            public static bool operator ==(RegistrationInfo left, RegistrationInfo right)
            {
                // Two nulls are equal, and a null left side never equals a non-null right side. In
                // every other case the check defers to Equals.
                return ((object)left == (object)right) || ((object)left != null) && (left.Equals(right));
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Starts from the contract type's hash. Each field then multiplies the running
                    // hash by -1521134295 and adds that field's hash. The unchecked block lets
                    // overflow wrap, and a null field contributes 0.
                    int hash = EqualityComparer<Type>.Default.GetHashCode(EqualityContract);

                    hash = (hash * -1521134295) + EqualityComparer<string>.Default.GetHashCode(_componentName);
                    hash = (hash * -1521134295) + EqualityComparer<IReadOnlyCollection<Type>>.Default.GetHashCode(_commandHandlerTypes);
                    hash = (hash * -1521134295) + EqualityComparer<IReadOnlyCollection<Type>>.Default.GetHashCode(_queryHandlerTypes);

                    return hash;
                }
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RegistrationInfo);
            }

            public bool Equals(RegistrationInfo other)
            {
                // Returns true at once for the same reference. Otherwise it needs a non-null
                // other, a matching contract and equal values in all three fields.
                return ((object)this == (object)other) || ((object)other != null) &&
                    (EqualityContract == other.EqualityContract) &&
                    (EqualityComparer<string>.Default.Equals(_componentName, other._componentName)) &&
                    (EqualityComparer<IReadOnlyCollection<Type>>.Default.Equals(_commandHandlerTypes, other._commandHandlerTypes)) &&
                    (EqualityComparer<IReadOnlyCollection<Type>>.Default.Equals(_queryHandlerTypes, other._queryHandlerTypes));
            }

            /// <summary>
            /// Makes a shallow copy: the clone shares the same collection instances.
            /// </summary>
            public RegistrationInfo Clone()
            {
                return new RegistrationInfo(this);
            }

            private RegistrationInfo(RegistrationInfo original)
            {
                _componentName = original._componentName;
                _commandHandlerTypes = original._commandHandlerTypes;
                _queryHandlerTypes = original._queryHandlerTypes;
            }
        }

        #endregion

        #region Nested type: StartupHookKickOffService

        /// <summary>
        /// Exists for its constructor dependency. Resolving this scope service requires the
        /// StartupHook singleton to be constructed.
        /// </summary>
        private sealed class StartupHookKickOffService : IContainerScopeService
        {
            private readonly StartupHook _startupHook;

            public StartupHookKickOffService(StartupHook startupHook)
            {
                _startupHook = startupHook;
            }

            /// <summary>
            /// Does nothing; the registration work happens in StartupHook.Initialize.
            /// </summary>
            public void Initialize()
            {
            }
        }

        #endregion

        #region Nested type: StartupHook

        private sealed class StartupHook : IInitializable, IDisposable
        {
            private readonly ICommandHandlerCatalog _commandHandlerCatalog;
            private readonly IQueryHandlerCatalog _queryHandlerCatalog;
            /// <summary>
            /// Holds the entries appended by every CommandQueryHandlersComponent in the container.
            /// </summary>
            private readonly IEnumerable<RegistrationInfo> _registrationInfos;
            private readonly IServiceRegistry _serviceRegistry;

            private readonly Internal.CommandQueryComponentRegistry _commandQueryComponentRegistry;
            /// <summary>
            /// Collects the disposables returned by each catalog and registry registration, so that
            /// Dispose can undo them.
            /// </summary>
            private readonly List<IDisposable> _resources;

            public StartupHook(
                ICommandHandlerCatalog commandHandlerCatalog, IQueryHandlerCatalog queryHandlerCatalog,
                IEnumerable<RegistrationInfo> registrationInfos, IServiceRegistry serviceRegistry,
                Internal.CommandQueryComponentRegistry commandQueryComponentRegistry)
            {
                _commandHandlerCatalog = commandHandlerCatalog;
                _queryHandlerCatalog = queryHandlerCatalog;
                _registrationInfos = registrationInfos;
                _serviceRegistry = serviceRegistry;
                _commandQueryComponentRegistry = commandQueryComponentRegistry;
                _resources = new List<IDisposable>();
            }

            public void Initialize()
            {
                // The filter is evaluated lazily, one item at a time. A name registered earlier in
                // this loop is therefore checked before the next item with the same name is
                // processed.
                foreach (var registrationInfo in
                    _registrationInfos.Where(info => !_commandQueryComponentRegistry.IsRegistered(info.ComponentName)))
                {
                    // Each stored Type is resolved through the service registry. If a resolved
                    // instance does not implement ICommandHandler, Cast throws
                    // InvalidCastException.
                    var commandHandlers =
                        registrationInfo.CommandHandlerTypes.Select(_serviceRegistry.GetInstance).Cast<ICommandHandler>()
                            .ToReadOnlyCollection(
                                registrationInfo.CommandHandlerTypes.Count);

                    var queryHandlers = registrationInfo.QueryHandlerTypes.Select(_serviceRegistry.GetInstance)
                        .Cast<IQueryHandler>().ToReadOnlyCollection(registrationInfo.QueryHandlerTypes.Count);

                    // Registers the command catalog first, then the query catalog, then the
                    // component name. If a later call throws, the earlier disposables are already
                    // in _resources.
                    _resources.Add(_commandHandlerCatalog.Register(commandHandlers));
                    _resources.Add(_queryHandlerCatalog.Register(queryHandlers));
                    _resources.Add(_commandQueryComponentRegistry.Register(registrationInfo.ComponentName));
                }
            }

            public void Dispose()
            {
                // Disposes in the order of registration. An exception from one Dispose stops the
                // remaining ones.
                _resources.ForEach(disposable => disposable.Dispose());
            }
        }

        #endregion

        #endregion
    }
}
