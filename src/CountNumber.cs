/*
 * Plays the Count sound effect each time this object becomes enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カウントダウン数字配置用
/// NOTE:アクティブになったときに音出すだけ
/// </summary>
public class CountNumber : MonoBehaviour {
    void OnEnable() {
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Count, null);
    }
}
