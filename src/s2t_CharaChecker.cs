/*
 * On start, loads the asset bundle manifest and creates and loads StaticManager and
 * CharacterModelManager with skin "a"; on destroy, both singletons are destroyed. Each frame
 * during an unload, it waits for the model manager to finish. Otherwise, while a skin change is
 * flagged, it requests m_CurrentSkin and rechecks whether both managers have loaded. Once loading
 * is done it resets the game light and clears the flag.
 */
using UnityEngine;


public class s2t_CharaChecker : MonoBehaviour {

    // Use this for initialization
    void Start () {
	    SingletonMonoBehaviour<ResourcesManager>.Instance.LoadManifest();

        // 各インスタンスの作成
        Singleton<StaticManager>.Create();
        Singleton<StaticManager>.Instance.Load();

        Singleton<CharacterModelManager>.Create();
        Singleton<CharacterModelManager>.Instance.LoadSkin("a");
    }

    void OnDestroy()
    {
        // Destroys the singletons that Start created.
        Singleton<StaticManager>.Destroy();
        Singleton<CharacterModelManager>.Destroy();
    }
	
	// Update is called once per frame
	void Update () {

        // キャラクターの読込処理
        if (m_IsUnloading) {
            if (!Singleton<CharacterModelManager>.Instance.IsUnloading()) {
                m_IsUnloading = false;
            }
        } else {
            // チェンジ
            if (m_IsChangeSkin && !m_IsUnloading && !m_IsLoading) {
                // m_IsLoading still holds the previous frame's result here, so the request repeats
                // only while that check found everything loaded.
                Singleton<CharacterModelManager>.Instance.LoadSkin(m_CurrentSkin);
            }

            // チェック
            m_IsLoading = !Singleton<StaticManager>.Instance.IsLoaded() || !Singleton<CharacterModelManager>.Instance.IsLoaded();

            if (!m_IsLoading && !m_IsUnloading) {
                if (m_IsChangeSkin) {
                    // 更新が終わったらライトを再設定
                    SingletonMonoBehaviour<LightManager>.Instance.SetupGameLight();

                    // Clearing the flag stops further LoadSkin requests until a new change is
                    // flagged.
                    m_IsChangeSkin = false;
                }
            }
        }
    }

    private bool m_IsChangeSkin = false;
    private bool m_IsLoading = false;
    private string m_CurrentSkin = "a";
    private bool m_IsUnloading = false;
    private bool m_IsFoldSkin;
    private bool m_IsFoldPacman;
    private bool m_IsFoldGhost;
    private PacmanModel m_Pacman;
}
