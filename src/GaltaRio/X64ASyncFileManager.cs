/*
 * Keeps one persistent component that holds the current user's save folder and runs file tasks.
 * Load and save objects hand lambdas to request, which starts a coroutine that waits one frame and
 * then runs the task, and request always returns true. Awake keeps one instance per session: extra
 * copies destroy themselves, and any later instance created after the first was destroyed throws.
 */
using UnityEngine;
using System.Collections;
using System;

namespace GaltaRio {
    public class X64ASyncFileManager:MonoBehaviour {
        private static X64ASyncFileManager s_instance = null;
        public static X64ASyncFileManager Instance{
            get{
                // When no instance exists, adding the component runs Awake, which sets s_instance;
                // the getter itself never assigns it.
                return s_instance ?? new GameObject("UserManager").AddComponent<X64ASyncFileManager>();
            }
        }
        private static bool s_EverInialized = false;

        public delegate void Task();

        private string userPath = string.Empty;

        void OnDestroy(){
            if(s_instance!=this){
                return;
            }
            s_instance = null;
        }

        public void Awake(){
            if(s_instance!=null){
                GameObject.Destroy(gameObject);
                return;
            }
            s_instance = this;
            if(s_EverInialized){
                throw new Exception("Tried to Initialize the SteamAPI twice in one session!");
            }

            GameObject.DontDestroyOnLoad(this.gameObject);
            s_EverInialized = true;
        }

        public void setUserID(uint accountID) {
            if(accountID!=0) {
                // For account 123 the path is ApplicationData, a fixed game folder, then 123 and a
                // trailing backslash; account 0 gives an empty path, so file names resolve against
                // the working directory.
                userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Pac-man CE2\\" + accountID.ToString() + "\\";
            }
            else {
                userPath = string.Empty;
            }
        }

        public string getUserPath() {
            return userPath;
        }

        ////ゲームオブジェクトのロード処理
        public bool store(X64ASyncLoadImpl load){
            return request(() => {
                load.run();
            }
            );
        }
        ////ゲームオブジェクトのセーブ処理
        public bool store(X64ASyncSaveImpl save) {
            return request(() => {
                save.run();
            }
            );
        }

        IEnumerator taskCoroutine(Task task) {
            yield return null;
            task();//処理を実行
        }


        public bool request(Task task) {
            StartCoroutine(taskCoroutine(task));
            return true;
        }

        // Update is called once per frame
        public void Update () {

        }
    }
}
