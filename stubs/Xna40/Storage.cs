// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame lacks: a storage device is
// the user's local data folder, and a container is a folder in it named after the container.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private StorageDevice()
        {
        }

        /// <summary>
        /// There is no selector to show: the one device is chosen at once.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), displayName);
            return Complete(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        private static IAsyncResult Complete<T>(T value, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> source = new TaskCompletionSource<T>(state);
            source.SetResult(value);
            if (callback != null) callback(source.Task);
            return source.Task;
        }
    }

    public sealed class StorageContainer
    {
        private readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        /// <summary>
        /// Throws FileNotFoundException when there is no such file, as XNA does.
        /// </summary>
        public void DeleteFile(string file)
        {
            string path = Path.Combine(folder, file);
            if (!File.Exists(path)) throw new FileNotFoundException(null, file);
            File.Delete(path);
        }
    }
}
