// Stands in for XNA 3.1's Microsoft.Xna.Framework.Storage (the console's storage device), which
// MonoGame does not have. A container is a real folder under the user's data folder
// (LocalApplicationData, i.e. $XDG_DATA_HOME or ~/.local/share), named without case as on the console.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The storage device the player picked.
    /// </summary>
    public class StorageDevice
    {
        public StorageDevice()
        {
            IsConnected = true;
        }

        /// <summary>
        /// True while the device is there; a test may set it false to pull it out.
        /// </summary>
        public bool IsConnected { get; internal set; }

        /// <summary>
        /// Opens (creating if needed) the container of that name; names are compared without case.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(this, titleName);
        }
    }

    /// <summary>
    /// A folder of save files on a storage device.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        internal StorageContainer(StorageDevice device, string titleName)
        {
            Path = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                "XnaStorage", titleName.ToLowerInvariant());
            Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// The container's folder.
        /// </summary>
        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
