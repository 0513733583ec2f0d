/*
 * Keeps the lights for one game session. SetupGameLight first clears any earlier instances. It
 * then gathers light prefabs from the character and map model managers, instantiates each one
 * under this object and, when a GameFramework exists, turns the maze lights. TermGame destroys the
 * instances and forgets the prefabs. ApplyCameraRotation sets each maze light back to the rotation
 * it had at Awake before applying the framework's extra angle, so calling it again does not add up
 * earlier rotations.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ライトの管理.
/// </summary>
public class LightManager : SingletonMonoBehaviour<LightManager> {
	List<PCE2Light> _gameLightAssetList = new List<PCE2Light>();
	List<PCE2Light> _gameLightList = new List<PCE2Light>();

	/// <summary>
	/// ゲーム開始時のライトを設定.
	/// </summary>
	public void SetupGameLight() {
		// Clearing first lets setup run more than once without doubling the lights.
		TermGame();

		PCE2Light[] pceLightChara = CharacterModelManager.Instance.GetLightList();
		pceLightChara.ToList().ForEach(light => {
			_gameLightAssetList.Add(light);
		});

		PCE2Light[] pceLightMap = MapModelManager.Instance.GetLightList();
		if (pceLightMap != null) {
			pceLightMap.ToList().ForEach(light => {
				_gameLightAssetList.Add(light);
			});
		}

		foreach (var lightAsset in _gameLightAssetList) {
			var light = Instantiate(lightAsset);
			light.transform.SetParent(transform);
			_gameLightList.Add(light);
		}

		// ゲームコントローラが完全に動作しているときだけ呼ばれる.
		if (GameFramework.Instance != null) {
			ApplyCameraRotation();
		}
	}

	/// <summary>
	/// 表示されているライトを非表示にする
	/// </summary>
	public void TermGame() {
		_gameLightList.ForEach(light => {
			Destroy(light.gameObject);
		});
		_gameLightList.Clear();
		
		_gameLightAssetList.Clear();
	}

	/// <summary>
	/// 迷路の光源をカメラと同じように回軸する.
	/// </summary>
	public void ApplyCameraRotation() {
		var wok = GameFramework.Instance.GetAddMazeLightAngle();
		foreach (PCE2Light light in _gameLightList) {
			if (light._type == PCE2Light.Type.Maze) {
				light.ResetRotation();
				light.transform.rotation = light.transform.rotation * Quaternion.Euler(wok);
			}
		}
	}
}
