/*
 * Serializable entry for one normal continuous-eat camera, holding an id, an offset from the
 * origin, an added rotation and a view angle. CameraSettingParam keeps an array of these.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NormalSerialEatCameraData
{
	/// <summary>
	/// コメント
	/// </summary>
	[Tag(tagName = "Default", Comment = "コメント")]
	public string _comment;

	/// <summary>
	/// id
	/// </summary>
	[Tag(tagName = "Default", Comment = "ID")]
	public int _id;

	[Tag(tagName = "Default", Comment = "原点からのカメラ相対位置")]
	public Vector3 _offsetPos;

	[Tag(tagName = "Default", Comment = "加算するカメラ角度")]
	public Vector3 _offsetRot;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _viewPers;
}
