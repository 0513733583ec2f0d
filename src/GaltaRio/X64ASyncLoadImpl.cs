/*
 * Reads a whole user file in two steps. Load checks that the file exists and queues run on the
 * manager, then run reads the file a frame later and reports the bytes or the exception to the
 * stored ASyncLoad. run depends on the path and callback that Load stored.
 */
using UnityEngine;
using System;
using System.IO;

namespace GaltaRio {
    public class X64ASyncLoadImpl:X64ASyncImplBase,ASyncLoadIF {
        ASyncLoad load;
        FilePath filePath = null;
        bool dialogFlag = false;

        X64ASyncFileManager manager = null;

        public X64ASyncLoadImpl(X64ASyncFileManager _manager)
        : base() {
            manager = _manager;
        }

        public bool Load(FilePath path,ASyncLoad _load,bool dialog) {
            string filename = manager.getUserPath();
            if(path.directoryName!=null && path.directoryName!=string.Empty) {
                filename += (path.directoryName + "/");
            }
            filename += path.fileName;
            // A missing file returns false at once without storing the callback, so no loaded or
            // error event follows.
            if(!File.Exists(filename)) {
                return false;
            }
            load = _load;
            dialogFlag = dialog;
            //パスを保存
            filePath = path;
            return manager.request(() => {
                run();
                }
            );
        }

        public void loaded(byte[] data) {
            load.fireOnLoaded(data);
        }

        public void loadError(FileMessage message) {
            load.fireOnError(message);
        }


        public bool run() {
            // For a user path ending in "\123\", directory "save" and file "a.dat", the name
            // becomes that path plus "save/a.dat". An exception thrown by the loaded callback is
            // also caught here and reported through loadError.
            try {
                string filename = manager.getUserPath();
                if(filePath.directoryName!=null && filePath.directoryName!=string.Empty) {
                    filename += (filePath.directoryName + "/");
                }
                filename += filePath.fileName;
                using(FileStream stream = new FileStream(filename,FileMode.Open,FileAccess.Read)) {
                    byte[] data = new byte[stream.Length];
                    stream.Read(data,0,(int)(stream.Length));
                    loaded(data);
                    return true;
                }
            }
            catch(Exception e) {
                loadError(new X64ExceptionFileMessage(e));
            }
            return false;
        }
    }
}
