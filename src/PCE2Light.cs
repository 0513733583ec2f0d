/*
 * Light component tagged as a character or maze light, which stores its Awake rotation so
 * LightManager can restore it before applying a new angle.
 */
using System;
using PCE2.Define;
using UnityEngine;

public class PCE2Light : MonoBehaviour {
	public enum Type {
		Chara,
		Maze,
	}
	public Type _type;		//タイプ
	Quaternion _rotOrg;
	
	void Awake() {
		_rotOrg = new Quaternion();
		_rotOrg = transform.rotation;
	}

	public void ResetRotation() {
		transform.rotation = _rotOrg;
	}
}
