/*
 * Runs the _Initialize hook from Start unless Initialize was already called, and explicit
 * Initialize calls run the hook every time.
 */
using UnityEngine;

namespace DORLABEX.Components {
public class DLComponentBase : MonoBehaviour {

    /*===== Attribute =====*/

    private bool mIsInitialized;
    
    /*===== Initialize =====*/

    public DLComponentBase() {
    }

    /*===== MonoBehaviour override =====*/

    protected virtual void Start() {
        if (!mIsInitialized) {
            Initialize();
        }
    }

    /*===== Public =====*/

    public void Initialize() {
        _Initialize();
        // Set only after the hook returns, so Start skips it.
        mIsInitialized = true;
    }

    /*===== Private =====*/

    /// サブクラスで明示的な初期化をする場合はこれをオーバーライドすること
    protected virtual void _Initialize() {
    }
}
}
