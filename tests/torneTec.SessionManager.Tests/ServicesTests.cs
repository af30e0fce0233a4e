/*
 * Tests the session manager's IServiceProvider side. A theory checks that GetService hands out an
 * implementation for each listed service interface, from both the current and the legacy
 * namespace. Further facts check that one encryption registrar serves both families, that other
 * types give null, and that the archive members cope with a missing decryption library.
 */
using System;
using torneTec.SessionManager.Interfaces;
using Xunit;
using Current = torneTec.SessionManager.Interfaces.Services;
using LegacyServices = torneTec.SessionManagerInterfaces.Services;

namespace torneTec.SessionManager.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// IDiagnostics is listed for the current family only.
        /// </summary>
        [Theory]
        [InlineData(typeof(Current.IFileAssociations))]
        [InlineData(typeof(LegacyServices.IFileAssociations))]
        [InlineData(typeof(Current.IComRegistration))]
        [InlineData(typeof(LegacyServices.IComRegistration))]
        [InlineData(typeof(Current.IComRegistration64))]
        [InlineData(typeof(LegacyServices.IComRegistration64))]
        [InlineData(typeof(Current.IEnvironmentInfo))]
        [InlineData(typeof(LegacyServices.IEnvironmentInfo))]
        [InlineData(typeof(Current.IEnvironmentAccess32))]
        [InlineData(typeof(LegacyServices.IEnvironmentAccess32))]
        [InlineData(typeof(Current.IEnvironmentAccess64))]
        [InlineData(typeof(LegacyServices.IEnvironmentAccess64))]
        [InlineData(typeof(Current.IEncryptionHandlerRegistrar))]
        [InlineData(typeof(LegacyServices.IEncryptionHandlerRegistrar))]
        [InlineData(typeof(Current.IDiagnostics))]
        public void GetServiceHandsOutAnImplementationOfEachServiceType(Type serviceType)
        {
            // The object from the factory is cast to IServiceProvider.
            IServiceProvider provider = (IServiceProvider)SessionManagerFactory.CreateInstance();

            Assert.IsAssignableFrom(serviceType, provider.GetService(serviceType));
        }

        [Fact]
        public void GetServiceSharesOneEncryptionRegistrarAcrossBothFamiliesAndGivesNullForOtherTypes()
        {
            IServiceProvider provider = (IServiceProvider)SessionManagerFactory.CreateInstance();

            // Both interface types resolve to the very same registrar instance.
            Assert.Same(provider.GetService(typeof(Current.IEncryptionHandlerRegistrar)), provider.GetService(typeof(LegacyServices.IEncryptionHandlerRegistrar)));
            // The manager implements ISessionManager, yet GetService gives null for it.
            Assert.Null(provider.GetService(typeof(ISessionManager)));
        }

        [Fact]
        public void WithoutTheDecryptionLibraryTheArchiveMembersAnswerWithoutThrowing()
        {
            // A server over one SetA copy, with no plugin added.
            InstallationSet set = Assert.Single(TestInstallations.CreateServer(TestInstallations.Copy("SetA")).InstallationSets);

            // Listing the archives tries the library once; on Linux there is none.
            Assert.Single(((IProduct)set.Products[0]).EncryptedArchives);
            // After the single attempt, the path is empty and DecryptionApi is null, while
            // DecryptionApiInitialized is true.
            Assert.Equal((string.Empty, true, null), (Constants.DecryptionApiPath, set.DecryptionApiInitialized, set.DecryptionApi));
            // PerformArchiveDecryption is left to the logging tests: it binds its thread to a log file.
            Assert.False(set.DeleteDecryptedArchives(null, false));
        }
    }
}
