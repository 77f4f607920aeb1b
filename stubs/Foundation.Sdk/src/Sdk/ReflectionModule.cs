// Stands in for the reflection module of the maker's Foundation.Sdk.Composition, which is not
// available: it adds the composition components of the assemblies beside the program whose file
// names match a pattern.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation.Composition;
using NLog;

namespace Foundation.Sdk.Composition
{
    public static class ReflectionModule
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Every public composition component with a parameterless constructor, whose full name starts
        /// with <paramref name="typeNamePrefix"/> (empty: all), of every assembly in the program's
        /// directory whose file name matches <paramref name="assemblyPattern"/> (such as "X.*.dll").
        /// </summary>
        public static ICompositionComponent All(string assemblyPattern, string typeNamePrefix)
        {
            if (string.IsNullOrEmpty(assemblyPattern))
            {
                throw new ArgumentException("A file name pattern is needed.", nameof(assemblyPattern));
            }

            return CompositionComponent.Create(registrar =>
            {
                var directory = AppDomain.CurrentDomain.BaseDirectory;
                foreach (var file in Directory.EnumerateFiles(directory, assemblyPattern).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
                {
                    Assembly assembly;
                    try
                    {
                        assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    }
                    catch (Exception e) when (e is BadImageFormatException || e is FileLoadException)
                    {
                        Logger.Warn(e, "Skipping {0}: not a loadable assembly", file);
                        continue;
                    }

                    var components = assembly.GetExportedTypes()
                        .Where(t => typeof(ICompositionComponent).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                        .Where(t => (t.FullName ?? string.Empty).StartsWith(typeNamePrefix ?? string.Empty, StringComparison.Ordinal));
                    foreach (var component in components)
                    {
                        registrar.AddComponent(component);
                    }
                }
            });
        }
    }
}
