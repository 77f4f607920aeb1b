// Stands in for the data contracts of Foundation.Common.Data in the maker's SDK, which are not
// available: a contract is declared as an interface of properties (a tracked event, for example),
// and Create<T> gives an object that stores them, made once per interface at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;

namespace Foundation.Common.Data
{
    public static class DataContract
    {
        private static readonly Dictionary<Type, Type> Types = new Dictionary<Type, Type>();

        private static ModuleBuilder _module;

        /// <summary>A new object that implements the contract <typeparamref name="T"/>, every property unset.</summary>
        public static T Create<T>()
            where T : class
        {
            Type type;
            lock (Types)
            {
                if (!Types.TryGetValue(typeof(T), out type))
                {
                    type = Build(typeof(T));
                    Types.Add(typeof(T), type);
                }
            }

            return (T)Activator.CreateInstance(type);
        }

        private static Type Build(Type contract)
        {
            if (!contract.IsInterface)
            {
                throw new ArgumentException($"The data contract '{contract}' is not an interface.", nameof(contract));
            }

            _module = _module ?? AssemblyBuilder
                .DefineDynamicAssembly(new AssemblyName("Foundation.DataContracts"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("Foundation.DataContracts");
            var builder = _module.DefineType(
                $"DataContracts.{contract.FullName}.{Types.Count}",
                TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class,
                typeof(DataContractObject));
            var properties = new Dictionary<string, (Type Type, MethodBuilder Get, MethodBuilder Set)>();
            foreach (var face in new[] { contract }.Concat(contract.GetInterfaces()))
            {
                builder.AddInterfaceImplementation(face);
                foreach (var property in face.GetProperties())
                {
                    if (!properties.TryGetValue(property.Name, out var own) || own.Type != property.PropertyType)
                    {
                        own = properties.ContainsKey(property.Name)
                            ? DefineProperty(builder, $"{face.Name}.{property.Name}", property.PropertyType)
                            : DefineProperty(builder, property.Name, property.PropertyType);
                        properties[property.Name] = own;
                    }

                    if (property.GetMethod != null)
                    {
                        builder.DefineMethodOverride(own.Get, property.GetMethod);
                    }

                    if (property.SetMethod != null)
                    {
                        builder.DefineMethodOverride(own.Set, property.SetMethod);
                    }
                }

                foreach (var method in face.GetMethods().Where(m => !m.IsSpecialName))
                {
                    DefineForwarder(builder, method);
                }
            }

            return builder.CreateTypeInfo().AsType();
        }

        private static (Type, MethodBuilder, MethodBuilder) DefineProperty(TypeBuilder builder, string name, Type type)
        {
            const MethodAttributes Attributes = MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final |
                                                MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName;
            var field = builder.DefineField("_" + name, type, FieldAttributes.Private);
            var property = builder.DefineProperty(name, PropertyAttributes.None, type, Type.EmptyTypes);

            var get = builder.DefineMethod("get_" + name, Attributes, type, Type.EmptyTypes);
            var il = get.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            property.SetGetMethod(get);

            var set = builder.DefineMethod("set_" + name, Attributes, typeof(void), new[] { type });
            il = set.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
            property.SetSetMethod(set);
            return (type, get, set);
        }

        /// <summary>
        /// A method of the contract calls the method of <see cref="DataContractObject"/> with its name
        /// and parameters (GetObjectData); any other one is not supported.
        /// </summary>
        private static void DefineForwarder(TypeBuilder builder, MethodInfo method)
        {
            var parameters = method.GetParameters().Select(p => p.ParameterType).ToArray();
            var implementation = builder.DefineMethod(
                $"{method.DeclaringType.Name}.{method.Name}",
                MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
                method.ReturnType,
                parameters);
            var il = implementation.GetILGenerator();
            var target = typeof(DataContractObject).GetMethod(method.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
            if (target == null || !method.ReturnType.IsAssignableFrom(target.ReturnType) && target.ReturnType != typeof(object))
            {
                il.Emit(OpCodes.Ldstr, $"The data contract method '{method}' is not supported.");
                il.Emit(OpCodes.Newobj, typeof(NotSupportedException).GetConstructor(new[] { typeof(string) }));
                il.Emit(OpCodes.Throw);
            }
            else
            {
                il.Emit(OpCodes.Ldarg_0);
                for (var i = 1; i <= parameters.Length; i++)
                {
                    il.Emit(OpCodes.Ldarg, i);
                }

                il.Emit(OpCodes.Call, target);
                if (method.ReturnType != target.ReturnType)
                {
                    il.Emit(OpCodes.Castclass, method.ReturnType);
                }

                il.Emit(OpCodes.Ret);
            }

            builder.DefineMethodOverride(implementation, method);
        }
    }

    /// <summary>The base of the objects that <see cref="DataContract.Create{T}"/> makes.</summary>
    public abstract class DataContractObject
    {
        /// <summary>Writes each property under its name.</summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
            {
                info.AddValue(property.Name, property.GetValue(this), property.PropertyType);
            }
        }
    }
}
