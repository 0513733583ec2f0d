/*
 * Awake caches the sibling camera, which RequireComponent guarantees. OnApplicationQuit sets its
 * targetTexture to null when both the camera and texture are present.
 */
using UnityEngine;

// targetTextureにレンダーテクスチャが残り続けないように
// シーン（アプリ）終了するときにこのクラスを使って
// 解除する方式
[RequireComponent(typeof(Camera))]
public class TargetTextureUnregister : MonoBehaviour
{
    private Camera _camera;

	void Awake()
	{
        _camera = gameObject.GetComponent<Camera>();
	}
	
	void OnApplicationQuit()
	{
        if(_camera != null &&
           _camera.targetTexture != null)
        {
            _camera.targetTexture = null;
        }
	}
}
