/*
 * Holds one prefab per EffectID for EffectGenerator to instantiate. BeginLoadStaticEffect requests
 * the named assets from StaticManager. WaitLoadStaticEffect is then polled until it returns 0, and
 * at that point every loaded object carrying an Effect is registered under its own serialized ID.
 * Prefabs registered elsewhere through SetPrefab can be dropped with ReleaseGameEffect, which
 * keeps the statically loaded ones, while Term clears every slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectResource : Singleton<EffectResource>
{
	/// <summary>
	/// エフェクト管理参照
	/// </summary>
	public List<Effect> _staticEffectList = new List<Effect>();

	/// <summary>
	/// エフェクト管理参照
	/// </summary>
	Effect[] _effects = new Effect[(int)Effect.EffectID.EFFECT_NUM];
	
	/// <summary>
	/// Each prefab's slot comes from its own serialized ID, not from its position in this list.
	/// </summary>
	static readonly string[] _assetNames = new string[]
	{
		"BombJump_eff",
		"Boss_op_eff_01_blue",
		"Boss_op_eff_01_orange",
		"Boss_op_eff_01_pink",
		"Boss_op_eff_01_red",
		"BossWave_blue",
		"BossWave_orange",
		"BossWave_pink",
		"BossWave_red",
		"Brake_eff",
		"Brake_eff_m",
		"Brake_eff_s",
		"EatGhost_effect_1",
		"EatGhost_effect_2",
		"EatGhost_effect_3",
		"EatGhost_effect_4",
		"EatGhost_effect_5",
		"EatGhost_effect_special",
		"exclam_angry_1",
		"exclam_angry_2",
		"exclam_angry_3",
		"fireworks_clear",
		"fireworks_solo",
		"Fruits_app",
        "Fruits_app_OptionMenu",
		"hit_effect_blue",
		"hit_effect_green",
		"hit_effect_ijike",
		"hit_effect_orange",
		"hit_effect_pink",
		"hit_effect_red",
		"ijike_exp1",
		"Item_exist_eff",
		"Item_Get_eff",
		"jump_effect_blue",
		"jump_effect_green",
		"jump_effect_ijike",
		"jump_effect_orange",
		"jump_effect_pacman",
		"jump_effect_pink",
		"jump_effect_red",
		"kye_break_eff_01",
		"LandingPoint_blue",
		"LandingPoint_orange",
		"LandingPoint_pink",
		"LandingPoint_red",
		"LeaderFlash_blue",
		"LeaderFlash_orange",
		"LeaderFlash_pink",
		"LeaderFlash_red",
		"LeaderFlash_TO_blue",
		"LeaderFlash_TO_orange",
		"LeaderFlash_TO_pink",
		"LeaderFlash_TO_red",
		"long_jump_blue",
		"long_jump_green",
		"long_jump_ijike",
		"long_jump_orange",
		"long_jump_pacman",
		"long_jump_pink",
		"long_jump_red",
		"pacman_adv_clr_eff",
		"pacman_spark",
		"pacman_spark_m",
		"PacmanFlash",
		"PacmanFlash_TO",
		"PacmanLanding_eff",
		"PacmanWave",
		"spot_angle_1up",
		"spot_angle_blue",
		"spot_angle_ijike",
		"spot_angle_ijikeFlash",
		"spot_angle_nemuri",
		"spot_angle_orange",
		"spot_angle_pacman",
		"spot_angle_pink",
		"spot_angle_red",
		"train_connect_effect",
	};

	/// <summary>
	/// エフェクトプレハブ
	/// </summary>
	public Effect GetPrefab( Effect.EffectID effectID )
	{
		// Returns null for an ID with nothing registered; CreateEffect then creates nothing.
		return _effects[(int)effectID];
	}

	/// <summary>
	/// エフェクトプレハブ
	/// </summary>
	public void SetPrefab( Effect.EffectID effectID, Effect effect )
	{
		// A null argument is ignored, so SetPrefab cannot empty a slot.
		if( effect == null )
		{
			return;
		}

		// A later registration for the same ID overwrites the earlier one.
		_effects[(int)effectID] = effect;
	}

    /// <summary>
    /// エフェクト読み込み。名前の配列(_assetNames)を使って一括読み込みする。これは起動時に一回だけしか発行されない。
    /// </summary>
    private LoadAssetDefine _defLoadAsset;

    public void BeginLoadStaticEffect()
    {
        // Only a finished load is kept; a load still in progress is replaced by a new request.
        if (_defLoadAsset != null && _defLoadAsset.IsDone)
        {
            return;
        }

        _defLoadAsset = Singleton<StaticManager>.Instance.LoadAsset(null, _assetNames);
    }

	public int WaitLoadStaticEffect()
    {
        if(_defLoadAsset == null)
        {
            // -1 means no load was started, 1 means still loading and 0 means finished and
            // registered.
            return -1;
        }

        if (!_defLoadAsset.IsDone)
        {
            return 1;
        }

        // ロードしたアセットリストにEffectが存在する場合、コレをプレハブとして登録する
        var components = _defLoadAsset.AssetData.GetAssetList<GameObject>();
        // Calling again after completion adds the same effects to the list again, and
        // SetupStaticEffect rewrites the same slots.
        foreach (var gameObj in components)
        {
            var effect = gameObj.GetComponent<Effect>();
            if (effect != null)
            {
                _staticEffectList.Add(effect);
            }
        }

        SetupStaticEffect();

        return 0;
    }

    private void SetupStaticEffect()
    {
        foreach ( var effect in _staticEffectList )
        {
            SetPrefab( effect.ID, effect);
        }
    }

	/// <summary>
	/// 破棄
	/// </summary>
	public void Term()
	{
		for( int i = 0; i < _effects.Length; i++ )
		{
			// The static list is left as it is, so ReleaseGameEffect still recognises those IDs
			// later.
			_effects[i] = null;
		}
	}

	/// <summary>
	/// ゲームオブジェクトのみ削除
	/// </summary>
	public void ReleaseGameEffect()
	{
		for( int i = 0; i < _effects.Length; i++ )
		{

            if (_effects[i] == null)
            {
                continue;
            }

            bool isStatic = false;
            foreach (var staticEffect in _staticEffectList)
            {
                // A slot is kept when any static effect has that ID, even if SetPrefab later
                // replaced the prefab in that slot.
                if (i == (int) staticEffect.ID)
                {
                    isStatic = true;
                    break;
                }
            }

            if (!isStatic)
            {
                _effects[i] = null;
            }
        }
	}
}
