/*
 * Writes a byte array to a user file. Save stores the path, callback and data and queues run on
 * the manager without checking anything. run builds the path, creates missing folders, writes the
 * file and reports to the stored ASyncSave. The array is held by reference until run executes a
 * frame later, so changes made to it before then are what gets written.
 */
using UnityEngine;
using System;
using System.IO;

namespace GaltaRio
{
    public class X64ASyncSaveImpl : X64ASyncImplBase, ASyncSaveIF {
        ASyncSave save;
        FilePath filePath = null;
        bool dialogFlag = false;

        byte[] data;

        X64ASyncFileManager manager = null;

        public X64ASyncSaveImpl(X64ASyncFileManager _manager)
        : base() {
            manager = _manager;
        }

        public bool Save(FilePath path,ASyncSave _save,byte[] _data,bool dialog) {
            save = _save;
            dialogFlag = dialog;
            filePath = path;
            data = _data;
            return manager.request(() => {
                run();
                }
            );
        }

        public void saved() {
            save.fireOnSaved();
        }

        public void saveError(FileMessage message) {
            save.fireOnError(message);
        }

        public bool run() {
            try {
                string filename = manager.getUserPath();
                if(filePath.directoryName!=null && filePath.directoryName!=string.Empty) {
                    if(!Directory.Exists(filePath.directoryName)) {
                        Directory.CreateDirectory(filePath.directoryName);
                    }
                    filename += (filePath.directoryName + "/");
                }
                // Creates the full user-path-plus-directory folder when that name is non-empty; an
                // empty user path with no directory skips this and writes to the working
                // directory.
                if(!string.IsNullOrEmpty(filename) && !Directory.Exists(filename)) {
                    Directory.CreateDirectory(filename);
                }
                filename += filePath.fileName;
                // FileMode.Create replaces any existing file, and an exception thrown inside saved
                // is also caught and reported as a save error.
                using(FileStream stream = new FileStream(filename,FileMode.Create,FileAccess.Write)) {
                    stream.Write(data,0,data.Length);
                    saved();
                    return true;
                }
            }
            catch(Exception e) {
                saveError(new X64ExceptionFileMessage(e));
            }
            return false;
        }
    }
}
