/*
 * Builds the product's folder paths once in the constructor and serves them through read-only
 * properties. Data paths join the machine-wide or per-user application data folder with the
 * product's canonical name, and the HTTP cache root lies under the common path.
 */
using System;
using System.IO;
using System.Reflection;

using Foundation.Annotations;
using Foundation.Sdk;

namespace Selnerex.Shared
{
    internal sealed class SelnerexPathCatalog : IPathCatalog
    {
        private readonly string    _applicationCommonDataPath;
        private readonly string    _applicationLocalDataPath;
        private readonly string    _writeRootCommonDataPath;
        private readonly string    _applicationInstallationPath;

        public SelnerexPathCatalog(IStaticProductInfo product)
        {
            Check.NotNull(product, "product");

            _applicationCommonDataPath   =
                                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                             product.PrimaryCanonicalName);

            // Reads the property, which returns the field assigned just above, so this assignment
            // must stay after that one.
            _writeRootCommonDataPath    = Path.Combine(ApplicationCommonDataPath, "SelnerexDesktopHttpCache");


            // Derived from the entry assembly's file location, so this is the folder of the
            // running executable, not of this class's assembly.
            _applicationInstallationPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            _applicationLocalDataPath  =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                             product.PrimaryCanonicalName);
        }

        public string ApplicationCommonDataPath { get {
            return _applicationCommonDataPath;
        } }

        public string ApplicationLocalDataPath { get {
            return _applicationLocalDataPath;
        } }

        public string WriteRootCommonDataPath { get {
            return _writeRootCommonDataPath;
        } }

        public string ApplicationInstallationPath { get {
            return _applicationInstallationPath;
        } }
    }
}
