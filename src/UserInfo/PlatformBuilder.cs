/*
 * Supplies a SaveLoadProperty serializer and read or write streams for a named file. Both builders
 * return themselves as the serializer, inherited from DDPSaveLoadPropertyEncryptedJSON. The
 * default builder opens real files by path, while the memory builder hands back null for either
 * stream.
 */
namespace UserInfo
{
	using UnityEngine;
	using System.IO;

    internal class DefaultPlatformBuilder : DDPSaveLoadPropertyEncryptedJSON, IPlatformBuilder
    {
        public DefaultPlatformBuilder()
        {
        }

        public SaveLoadProperty CreateSaveLoadProperty()
        {
            return this;
        }

        /// <summary>
        /// The keyword is used directly as a file path. Load opens an existing file read-only and
        /// throws if it is missing, while save creates the file or truncates it.
        /// </summary>
        private Stream CreateStream(string keyword, FileMode mode, FileAccess access)
        {
            return new FileStream(keyword, mode, access);
        }

        public Stream CreateStreamAsLoad(string keyword)
        {
            return this.CreateStream(keyword, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        }

        public Stream CreateStreamAsSave(string keyword)
        {
            return this.CreateStream(keyword, System.IO.FileMode.Create, System.IO.FileAccess.Write);
        }
    }

    internal class MemoryPlatformBuilder : DDPSaveLoadPropertyEncryptedJSON, IPlatformBuilder
    {
        public MemoryPlatformBuilder()
        {
        }

        public SaveLoadProperty CreateSaveLoadProperty()
        {
            return this;
        }

        public Stream CreateStreamAsLoad(string keyword)
        {
            return null;
        }

        public Stream CreateStreamAsSave(string keyword)
        {
            return null;
        }
    }

    /// <summary>
    /// This is the type UserProfile creates in Init. It adds nothing to its base, so it behaves
    /// exactly like MemoryPlatformBuilder, null streams included.
    /// </summary>
    internal class PlatformBuilder : MemoryPlatformBuilder
    {
        public PlatformBuilder()
        {
        }
    }
}
