// Stand-in for Steamworks.NET's SteamRemoteStorage (the Steam client can't be had here): cloud files in the user's folder under persistentDataPath/steam/, shared files (UGC) as numbered copies.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        // Downloaded UGC, read by UGCRead until closed.
        static readonly Dictionary<ulong, byte[]> s_downloaded = new Dictionary<ulong, byte[]>();

        static string UGCFolder { get { return Path.Combine(SteamLocal.Root, "ugc"); } }

        static string CloudPath(string file)
        {
            return Path.Combine(Path.Combine(SteamLocal.UserFolder, "cloud"), file);
        }

        /// <summary>
        /// In this stub this reads the STEAM_CLOUD environment variable, which only 0, off or false
        /// turns off. Steamworks instead reports whether the user has Steam Cloud turned on for the
        /// account.
        /// </summary>
        public static bool IsCloudEnabledForAccount()
        {
            return SteamLocal.CloudEnabled;
        }

        public static SteamAPICall_t FileWriteAsync(string pchFile, byte[] pvData, uint cubData)
        {
            return SteamLocal.Call(() => {
                string path = CloudPath(pchFile);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var file = File.Create(path))
                {
                    file.Write(pvData, 0, (int)cubData);
                }
                return new RemoteStorageFileWriteAsyncComplete_t();
            });
        }

        // Shares a copy of the cloud file as it is now, under the next free handle.
        public static SteamAPICall_t FileShare(string pchFile)
        {
            return SteamLocal.Call(() => {
                var result = new RemoteStorageFileShareResult_t { m_hFile = UGCHandle_t.Invalid };
                if (!File.Exists(CloudPath(pchFile)))
                {
                    return result;
                }
                Directory.CreateDirectory(UGCFolder);
                ulong next = 1;
                foreach (string shared in Directory.GetFiles(UGCFolder))
                {
                    ulong n;
                    if (ulong.TryParse(Path.GetFileName(shared), out n) && n >= next)
                    {
                        next = n + 1;
                    }
                }
                File.Copy(CloudPath(pchFile), Path.Combine(UGCFolder, next.ToString()));
                result.m_hFile = new UGCHandle_t(next);
                return result;
            });
        }

        public static SteamAPICall_t UGCDownload(UGCHandle_t hContent, uint unPriority)
        {
            return SteamLocal.Call(() => {
                var result = new RemoteStorageDownloadUGCResult_t();
                string path = Path.Combine(UGCFolder, hContent.m_UGCHandle.ToString());
                if (File.Exists(path))
                {
                    byte[] data = File.ReadAllBytes(path);
                    s_downloaded[hContent.m_UGCHandle] = data;
                    result.m_nSizeInBytes = data.Length;
                }
                return result;
            });
        }

        public static int UGCRead(UGCHandle_t hContent, byte[] pvData, int cubDataToRead, uint cOffset, EUGCReadAction eAction)
        {
            byte[] data;
            if (!s_downloaded.TryGetValue(hContent.m_UGCHandle, out data))
            {
                return 0;
            }
            int count = (int)Math.Max(0L, Math.Min(Math.Min(cubDataToRead, pvData.Length), data.Length - (long)cOffset));
            if (count > 0)
            {
                Array.Copy(data, (int)cOffset, pvData, 0, count);
            }
            if (eAction == EUGCReadAction.k_EUGCRead_Close || (eAction == EUGCReadAction.k_EUGCRead_ContinueReadingUntilFinished && cOffset + count >= data.Length))
            {
                s_downloaded.Remove(hContent.m_UGCHandle);
            }
            return count;
        }
    }
}
