/*
 * Keeps one lazily built instance per T in a static field. Instance and Create both build it with
 * new T() when it is absent, Create also warning when it already exists, and Destroy drops the
 * reference so the next access builds a fresh one.
 */
using UnityEngine;

/// <summary>
/// ・シングルトンクラス基本
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    /// <summary>
    /// インスタンスを取得（未生成なら生成する）
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Construction happens on first access, so any work in T's constructor runs at
                // that moment.
                instance = new T();
            }
            return instance;
        }
    }


    /// <summary>
    /// 外部のクラスで生成されていない場合使用する
    /// </summary>
    /// <returns></returns>
    public static T Create()
    {
        if (instance == null)
        {
            instance = new T();
        }
        else
        {
            Debug.LogWarning("インスタンスが生成済みです！");
        }

        return instance;
    }

    /// <summary>
    /// 追加メモリは消した気持ちになる
    /// </summary>
    public static void Destroy()
    {
        if (instance != null)
        {
            // Only the static reference is cleared; callers still holding the old object keep
            // using it.
            instance = null;
        }
    }
}
