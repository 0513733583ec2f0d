/*
 * Singleton for Unity components. Instance returns the registered component, otherwise finds one
 * in the loaded scenes or creates a GameObject carrying it, and Initialize registers the first
 * one, calls OnInitialize and keeps it across scene loads. Any other instance reaching Awake is
 * destroyed, and OnDestroy clears the registration through OnFinalize only for the registered
 * instance.
 */
using UnityEngine;
using System;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : SingletonMonoBehaviour<T>
{
    /// <summary>
    /// 単一インスタンスを取得する。
    /// このインスタンスが取得できない場合は、
    /// Tで指定した型のインスタンスを生成する。
    /// </summary>
    public static T Instance
    {
        get
        {
            if (monoInstance != null)
            {
                return monoInstance;
            }

            Type t = typeof(T);

            //既に生成されているインスタンスがあるかもしれないので探す
            T instance = FindObjectOfType(t) as T;

            if (instance == null)
            {
                //インスタンスがないので生成する
                string objName = t.ToString();
                // Creating the GameObject with the component runs its Awake, which already
                // registers it; the Initialize call below then finds the same instance and only
                // repeats DontDestroyOnLoad.
                GameObject obj = new GameObject(objName, new Type[] { t });
                instance = obj.GetComponent<T>();

                if (instance == null)
                {
                    Debug.LogError(objName + "の生成に失敗しました！", obj);
                    // Returns null when the component could not be created.
                    return null;
                }
            }

            //作ったインスタンスを設定する
            Initialize(instance);

            return monoInstance;
        }
    }

    public static bool IsInstance()
    {
        // Uses Unity's object truth test, so a destroyed component counts as absent.
        if (monoInstance)
        {
            return true;
        }
        return false;
    }

    private static void Initialize(T instance)
    {
        if (monoInstance == null)
        {
            monoInstance = instance;

            monoInstance.OnInitialize();
        }
        else if (monoInstance != instance)
        {
            Debug.LogWarning("シングルトンなGameObject " + typeof(T).ToString() + "が配置されています。");
            // The duplicate's entire GameObject is removed, and returning here skips
            // DontDestroyOnLoad for it.
            DestroyImmediate(instance.gameObject);
            return;
        }
        //シーン間でオブジェクトを共有する
        DontDestroyOnLoad(instance);
    }

    private static void Destroyed(T instance)
    {
        // A destroyed duplicate does not match, so destroying it leaves the registered instance
        // untouched.
        if (monoInstance == instance)
        {
            monoInstance.OnFinalize();
            monoInstance = null;
        }
    }

    public virtual void OnInitialize() { }
    public virtual void OnFinalize() { }

    private void Awake()
    {
        Initialize(this as T);
    }

    private void OnDestroy()
    {
        Destroyed(this as T);
    }

    private void OnApplicationQuit()
    {

    }

    private static T monoInstance = null;
}
