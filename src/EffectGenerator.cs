/*
 * Keeps a pool of effect instances per EffectID and reuses them. The create calls take the first
 * pooled instance whose IsEnd is true, or instantiate the prefab registered in EffectResource.
 * They place it under an object named "EffectHolder", set its transform and restart it. The
 * returned instance ID is the handle that the stop and fix calls search for. UpdateFrame must run
 * each frame to advance active effects. Term destroys every instance, and CreateEffect then fails
 * until Restart is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectGenerator : Singleton<EffectGenerator>
{
    public EffectGenerator()
    {
        // Field initializers run before the constructor body, so the array already exists here and
        // each slot only needs an empty list.
        for (var i = 0; i < _effectList.Length; i++)
        {
            _effectList[i] = new List<Effect>();
        }
    }

    /// <summary>
    /// エフェクトリスト
    /// </summary>
    List<Effect>[] _effectList = new List<Effect>[(int)Effect.EffectID.EFFECT_NUM];

    /// <summary>
    /// 解放済みかどうか
    /// </summary>
    private bool _bTerminated;

    /// <summary>
    /// エフェクトHolder
    /// </summary>
    private static Transform _effectHolder = null;

    /// <summary>
    /// エフェクトHolder
    /// </summary>
    private static Transform EffectHolder
    {
        get
        {
			
            // The search is attempted only once per process because the static flag is cleared
            // even when nothing matches. A holder created later, or a replacement for a destroyed
            // one, is not looked up again.
            if (_bSearchEffectHolder && _effectHolder == null)
            {
				
                // Scans every loaded active Transform and keeps the first one named
                // "EffectHolder".
                var trList = Object.FindObjectsOfType<Transform>();
                var matchTr = trList.Where(t => t.name == "EffectHolder");

                foreach (var tr in matchTr)
                {
					
                    _effectHolder = tr;
                    break;
                }
                _bSearchEffectHolder = false;
            }

            return _effectHolder;
        }
    }

    private static bool _bSearchEffectHolder = true;
    

    /// <summary>
    /// 状態のアクティブなエフェクト数を返す
    /// </summary>
    public int GetActiveEffectNum(Effect.EffectID effectId)
    {
        // Counts instances whose own active flag is set, whether or not they have finished.
        return _effectList[(int) effectId].Where(effect => effect.gameObject.activeSelf).ToList().Count;
    }

	public void Restart()
    {
        _bTerminated = false;
    }

	public void UpdateFrame()
    {
        int typeNum = _effectList.Length;
        for (int type = 0; type < typeNum; type++)
        {
            List<Effect> effectList = _effectList[type];
            int num = effectList.Count;
            // Each count is read before its loop; Effect.UpdateFrame only deactivates objects and
            // never adds to a list.
            for( int i = 0; i < num; i++ )
            {
                Effect effect = effectList[i];
                if (effect.gameObject.activeSelf)
                {
                    effect.UpdateFrame();
                }
            }
        }
    }

    /// <summary>
    /// 解放
    /// </summary>
    public void Term()
    {
        _bTerminated = true;

        foreach (var effectList in _effectList)
        {
            foreach (var effect in effectList)
            {
                // Unity destroys the objects at the end of the frame; clearing the lists keeps
                // Find from returning them.
                Object.Destroy(effect.gameObject);
            }
            effectList.Clear();
        }
    }

    /// <returns>エフェクトの生成に使用した、インスタンス番号</returns>
    public int? CreateEffect(Effect.EffectID effectID, Transform parent = null, Vector3? localPos = null, Quaternion? localRot = null, bool bPlayOneFrame = false, bool bIgnoreWorldSlant = false, Vector3? scale = null)
    {
        // After Term, creation is refused until Restart clears the flag.
        if (_bTerminated)
        {
            Debug.LogError("CreateEffect is called after Term. EffectID:" + effectID);
            return null;
        }

        var effectList = _effectList[(int)effectID];

        // Find calls IsEnd on each pooled instance in order until one returns true. Those calls
        // can deactivate nothing but can restart looping effects along the way.
        var effect = effectList.Find( e => e.IsEnd() );
        if (effect == null)
        {
            // With no registered prefab for the ID, nothing is created and null is returned.
            Effect prefabEffect = Singleton<EffectResource>.Instance.GetPrefab(effectID);
            if (prefabEffect == null)
            {
                return null;
            }

            // New instances stay in the pool, so each list grows to the largest number of effects
            // of that ID alive at once.
            effect = Object.Instantiate(prefabEffect);
            effectList.Add(effect);
        }

        if (EffectHolder != null)
        {
            effect.transform.SetParent(EffectHolder);
        }

		//ローカル位置の設定
		if( localPos != null )
		{
			// The position is relative to EffectHolder, or to world space when no holder was
			// found.
			effect.transform.localPosition = (Vector3)localPos;
		}
		else
		{
			effect.transform.localPosition = Vector3.zero;
		}

		//ローカル向き設定
		if( localRot != null )
		{
			effect.transform.localRotation = (Quaternion)localRot;
		}
		else
		{
			effect.transform.localRotation = Quaternion.identity;
		}

        // スケール設定
        if(scale != null)
        {
            effect.transform.localScale = (Vector3)scale;
        }

        // １フレームされるかどうか
        effect.PlayOneFrame = bPlayOneFrame;

        //xyzに傾きをつける
        if (!bIgnoreWorldSlant && GameFramework.Instance != null)
        {
            // The world tilt is applied on top of the requested rotation: final = worldRotation *
            // localRotation.
            effect.transform.localRotation = Quaternion.Euler(GameFramework.Instance.GetWorldRotation()) * effect.transform.localRotation;
        }

		// When a parent is given and the effect has particles or trails, Restart copies the
		// parent's position and rotation and overrides the values set above.
		effect.Restart( parent );

        // A reused instance returns the same ID each time it is handed out again.
        return effect.GetInstanceID();
    }

    /// <summary>
    /// オプションメニューのエフェクト生成
    /// </summary>
    public void CreateOptionMenuEffect( Effect.EffectID effectID,
                                        bool bLoop = false )
    {
        // There is no check for Term here, unlike CreateEffect.
        var effectList = _effectList[(int)effectID];

        var effect = effectList.Find( e => e.IsEnd() );
        if (effect == null)
        {
            Effect prefabEffect = Singleton<EffectResource>.Instance.GetPrefab( effectID );
            if ( prefabEffect == null )
            {
                return;
            }

            effect = Object.Instantiate( prefabEffect );
            // Only newly created instances get this layer; a pooled one made by CreateEffect keeps
            // its own layer.
            effect.gameObject.layer = LayerMask.NameToLayer( "OptionMenuEffect" );
            effectList.Add( effect );
        }

        if ( EffectHolder != null )
        {
            effect.transform.SetParent( EffectHolder );
        }

        // Placed at world (0, 0, 5); rotation and scale are left as they were.
        effect.transform.position = new Vector3( 0.0f, 0.0f, 5.0f );
        effect.PlayLoop = bLoop;
        effect.Restart(null);
    }

	/// <summary>
	/// エフェクト停止
	/// </summary>
	public void StopEffect( Effect.EffectID effectID, Transform parent = null, bool bImmediate = false )
    {
        var effectList = _effectList[(int)effectID];
        foreach (var effect in effectList)
        {
            // With a parent given, only instances that are direct children of that transform are
            // stopped.
            if( parent != null )
            {
                for( int i = 0; i < parent.childCount; i++ )
                {
                    var child = parent.GetChild( i );
                    if( child == effect.transform )
                    {
                        effect.Stop( bImmediate );
                    }
                }
            }
            else
            {
                effect.Stop( bImmediate );
            }
        }
    }

    /// <summary>
    /// エフェクト停止
    /// </summary>
    public void StopEffectByGenerateID(Effect.EffectID effectID, int generateId, bool bImmediate = false)
    {
        var effectList = _effectList[(int)effectID];
        foreach (var effect in effectList)
        {
            // Stops only the first match in that ID's list.
            if (effect.GetInstanceID() == generateId)
            {
                effect.Stop(bImmediate);
                return;
            }
        }
    }

    /// <summary>
    /// Searches the lists of every ID through FindEffectByGenerateID.
    /// </summary>
    public void StopEffectByGenerateID(int generateId, bool bImmediate = false)
    {
        Effect effect = FindEffectByGenerateID(generateId);
        if (effect != null)
        {
            effect.Stop(bImmediate);
        }
    }

    /// <summary>
    /// 親への追従をやめ、今の位置に固定する
    /// </summary>
    public void FixTranfrom(int generateId)
    {
        Effect effect = FindEffectByGenerateID(generateId);
        if (effect != null)
        {
            effect.FixTransform();
        }
    }

    private Effect FindEffectByGenerateID(int generateId)
    {
        foreach (var effectList in _effectList)
        {
            foreach (var effect in effectList)
            {
                if (effect.GetInstanceID() == generateId)
                {
                    return effect;
                }
            }
        }
        return null;
    }

    public void StopAllEffects(bool bImmediate = false)
    {
        // Visits every ID from 0 to EFFECT_NUM - 1 with no parent filter.
        foreach (var i in Enumerable.Range(0, (int)Effect.EffectID.EFFECT_NUM))
        {
            StopEffect((Effect.EffectID) i, null, bImmediate);
        }
    }
}

internal static class EffectExtension
{
    /// <summary>
    /// エフェクトが単一再生専用かどうか判定する
    /// </summary>
    /// <param name="effectId"></param>
    /// <returns>trueなら単一再生専用</returns>
    public static bool IsSingleton(this Effect.EffectID effectId)
    {
        // Only these five spotlight IDs count as single-play; the IJIKE and NEMURI spotlights
        // return false.
        switch (effectId)
        {
            case Effect.EffectID.PACMAN_SPOTLIGHT:
            case Effect.EffectID.GHOST_SPOTLIGHT_RED:
            case Effect.EffectID.GHOST_SPOTLIGHT_BLUE:
            case Effect.EffectID.GHOST_SPOTLIGHT_ORANGE:
            case Effect.EffectID.GHOST_SPOTLIGHT_PINK:
                return true;
            default:
                return false;
        }
    }
}
