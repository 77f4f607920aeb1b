// Stands in for Prism (Prism.Modularity), which the package registry does not serve.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    /// <summary>
    /// A module of the catalog: its name, its type's assembly-qualified name and the names of the
    /// modules that must be initialized before it.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name;
            ModuleType = type;
            DependsOn = new Collection<string>((dependsOn ?? new string[0]).ToList());
        }

        public ModuleInfo(Type moduleType)
            : this(moduleType.Name, moduleType.AssemblyQualifiedName)
        {
        }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public Collection<string> DependsOn { get; set; }

        public InitializationMode InitializationMode { get; set; }
    }

    public interface IModuleCatalog
    {
        IModuleCatalog AddModule(ModuleInfo moduleInfo);
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog) where T : IModule
        {
            return catalog.AddModule(new ModuleInfo(typeof(T)));
        }

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode) where T : IModule
        {
            return catalog.AddModule(new ModuleInfo(typeof(T)) { InitializationMode = mode });
        }

        public static IModuleCatalog AddModule(this IModuleCatalog catalog, Type moduleType, params string[] dependsOn)
        {
            return catalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName, dependsOn));
        }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
            return this;
        }

        /// <summary>
        /// The modules in catalog order, each one after the modules it depends on. A dependency
        /// that names no module of the catalog, or a cycle, is an error.
        /// </summary>
        internal IList<ModuleInfo> InDependencyOrder()
        {
            var byName = new Dictionary<string, ModuleInfo>();
            foreach (var module in _modules)
            {
                // Prism reports a second module of the same name with DuplicateModuleException and
                // a cycle with CyclicDependencyFoundException; this stub throws
                // InvalidOperationException for those and for an unknown dependency alike.
                if (byName.ContainsKey(module.ModuleName))
                {
                    throw new InvalidOperationException("A module with the name " + module.ModuleName + " has already been added to the module catalog.");
                }

                byName[module.ModuleName] = module;
            }

            var ordered = new List<ModuleInfo>();
            var visiting = new HashSet<string>();
            void Visit(ModuleInfo module)
            {
                if (ordered.Contains(module))
                {
                    return;
                }

                if (!visiting.Add(module.ModuleName))
                {
                    throw new InvalidOperationException("The module " + module.ModuleName + " takes part in a cyclic dependency.");
                }

                foreach (var dependency in module.DependsOn)
                {
                    if (!byName.TryGetValue(dependency, out var required))
                    {
                        throw new InvalidOperationException("The module " + module.ModuleName + " depends on the module " + dependency + ", which is not in the module catalog.");
                    }

                    Visit(required);
                }

                visiting.Remove(module.ModuleName);
                ordered.Add(module);
            }

            foreach (var module in _modules)
            {
                Visit(module);
            }

            return ordered;
        }
    }

    /// <summary>
    /// Initializes the catalog's WhenAvailable modules in dependency order: each module is created
    /// by the container, registers its types and is then told it is initialized.
    /// </summary>
    internal sealed class ModuleManager
    {
        private readonly ModuleCatalog _catalog;
        private readonly IContainerExtension _container;

        public ModuleManager(ModuleCatalog catalog, IContainerExtension container)
        {
            _catalog = catalog;
            _container = container;
        }

        public void Run()
        {
            foreach (var moduleInfo in _catalog.InDependencyOrder())
            {
                // An OnDemand module is skipped here; Prism can load it later through
                // IModuleManager.LoadModule, but this stub neither registers an IModuleManager nor
                // has such a method, so nothing here initializes it.
                if (moduleInfo.InitializationMode != InitializationMode.WhenAvailable)
                {
                    continue;
                }

                var moduleType = Type.GetType(moduleInfo.ModuleType, true);
                var module = (IModule)_container.Resolve(moduleType);
                module.RegisterTypes(_container);
                module.OnInitialized(_container);
            }
        }
    }
}
