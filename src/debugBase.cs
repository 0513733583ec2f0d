/*
 * Subclasses get per-object setup and per-frame work by overriding the two empty hooks below.
 */
using UnityEngine;

/** デバックスクリプトの基底。Start で Init、毎フレーム UpdateObject を呼ぶ */
public abstract class debugBase : MonoBehaviour {

    void Start() {
        Init();
    }

    void Update() {
        UpdateObject();
    }

    virtual protected void Init() {
    }

    virtual protected void UpdateObject() {
    }
}
