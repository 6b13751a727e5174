using System;
using System.Reflection;
using Assets.Scripts.Components;
using Assets.Scripts.Components.FolderMobile;
using Renvetec.Api.Common;
using UnityEngine;
using Button = UnityEngine.UI.Button;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the folder tab accepts (ZappitiBusiness.CheckIfFolderConflictsWithOthers) and how its
    /// folder browser links its rows (FolderSelectComponent).
    /// </summary>
    [Collection("Engine")]
    public class FolderRulesTests
    {
        /// <summary>
        /// A folder conflicts with a library folder of the same storage that holds it, that it
        /// holds or that has its path; the same path on another removable storage does not.
        /// </summary>
        [Fact]
        public void AFolderInsideOrAroundALibraryFolderConflictsButNotOnAnotherStorage()
        {
            var library = new[] { new Folder { Path = @"\\127.0.0.1\movies" }, new Folder { Path = "Films", StorageId = Guid.NewGuid() } };
            var conflicts = RulesTestEnvironment.Internal("Assets.Scripts.Business.ZappitiBusiness").GetMethod("CheckIfFolderConflictsWithOthers");
            Func<Folder, bool> check = folder => (bool)conflicts.Invoke(null, new object[] { folder, library });

            Assert.True(check(new Folder { Path = @"\\127.0.0.1\movies\Sagas" }));
            Assert.True(check(new Folder { Path = @"\\127.0.0.1" }));
            Assert.True(check(new Folder { Path = @"\\127.0.0.1\movies\" }));
            Assert.False(check(new Folder { Path = @"\\127.0.0.1\movies 2" }));
            Assert.False(check(new Folder { Path = "Films", StorageId = Guid.NewGuid() }));
            Assert.True(check(new Folder { Path = "Other", StorageId = library[1].StorageId }));
        }

        /// <summary>
        /// A share's password is kept encrypted and read back whole, though longer than one cipher
        /// block.
        /// </summary>
        [Fact]
        public void AnEncryptedPasswordIsReadBackWhole()
        {
            const string password = "a share password longer than one block";
            Assert.Equal(password, Assets.Scripts.Helpers.CryptoHelper.Decrypt(Assets.Scripts.Helpers.CryptoHelper.Encrypt(password, "key"), "key"));
        }

        /// <summary>
        /// A device listed with no row above it, as when the server lists the devices and there is
        /// no local one, is linked both ways to the add-a-device row below it.
        /// </summary>
        [Fact]
        public void ADeviceListedFirstIsLinkedToTheAddDeviceRowBelowIt()
        {
            var host = new GameObject("FolderSelect");
            try
            {
                var browser = host.AddComponent<FolderSelectComponent>();
                Func<string, DirectoryValueComponent> row = name =>
                {
                    var go = new GameObject(name);
                    go.transform.SetParent(host.transform);
                    go.AddComponent<Button>();
                    return go.AddComponent<DirectoryValueComponent>();
                };
                var addDevice = row("AddDevice");
                var device = row("127.0.0.1");

                typeof(FolderSelectComponent).GetMethod("SetNavigation", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(DirectoryValueComponent), typeof(DirectoryValueComponent), typeof(DirectoryValueComponent) }, null)
                    .Invoke(browser, new object[] { device, null, addDevice });

                Assert.Same(addDevice.GetComponent<Button>(), device.GetComponent<Button>().navigation.selectOnDown);
                Assert.Same(device.GetComponent<Button>(), addDevice.GetComponent<Button>().navigation.selectOnUp);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(host);
            }
        }
    }
}
