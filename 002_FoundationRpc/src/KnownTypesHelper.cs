/*
 * Gathers the concrete contract classes of registered assemblies into three lists, which the
 * KnownType hooks on Query, Response, Command, Callback and Fault read when the data contract
 * serializer asks which derived types may appear. RegisterAssembly fills the lists and the
 * enumerate methods return array copies of them. One lock guards every read and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Foundation.Rpc;

/// <summary>
/// Collects the queries, commands, responses, faults and callbacks of the registered contract
/// assemblies, so the serializer of the channels knows them. Register before a channel or host is
/// built.
/// </summary>
public static class KnownTypesHelper
{
    private static readonly object Sync = new object();
    private static readonly HashSet<Assembly> Assemblies = new HashSet<Assembly>();
    private static readonly List<Type> CommandQueryTypes = new List<Type>();
    private static readonly List<Type> CallbackTypes = new List<Type>();
    private static readonly List<Type> FaultTypes = new List<Type>();

    public static void RegisterAssembly(Assembly assembly)
    {
        if (assembly == null)
        {
            throw new ArgumentNullException(nameof(assembly));
        }

        lock (Sync)
        {
            // Registering the same assembly again returns here, so no type is listed twice.
            if (!Assemblies.Add(assembly))
            {
                return;
            }

            // Interfaces, abstract bases and open generic classes never reach the lists.
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters))
            {
                // The checks run in order, so a class lands in one list only: command-query bases
                // before Callback, Callback before Fault.
                if (typeof(Query).IsAssignableFrom(type) || typeof(Command).IsAssignableFrom(type) ||
                    typeof(Response).IsAssignableFrom(type))
                {
                    CommandQueryTypes.Add(type);
                }
                else if (typeof(Callback).IsAssignableFrom(type))
                {
                    CallbackTypes.Add(type);
                }
                else if (typeof(Fault).IsAssignableFrom(type))
                {
                    FaultTypes.Add(type);
                }
            }
        }
    }

    public static IEnumerable<Type> EnumerateCommandQueryKnownTypes(ICustomAttributeProvider provider)
    {
        lock (Sync)
        {
            // Fault types join this set because command-query answers carry them in
            // GenericOperationFault.Details; the provider argument is not read, and ToArray copies
            // under the lock.
            return CommandQueryTypes.Concat(FaultTypes).ToArray();
        }
    }

    public static IEnumerable<Type> EnumerateCallbackKnownTypes(ICustomAttributeProvider provider)
    {
        lock (Sync)
        {
            return CallbackTypes.ToArray();
        }
    }

    internal static IEnumerable<Type> EnumerateFaultKnownTypes()
    {
        lock (Sync)
        {
            return FaultTypes.ToArray();
        }
    }
}
