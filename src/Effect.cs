/*
 * Wraps the particle systems and trail renderers under one prefab as a single reusable effect that
 * advances by a fixed frame step instead of Unity's own clock. Awake collects the child particles,
 * rewound to time zero, and the trails. Restart reactivates and rewinds them, UpdateFrame advances
 * one frame and follows the parent transform, Stop starts the fade-out, and IsEnd reports when the
 * object can be deactivated and reused. The _bStopping flag is set by Stop, cleared by Awake and
 * Restart, and read by IsEnd and UpdateFrame. A looping effect restarts itself inside IsEnd once
 * all its particles have died.
 */
using UnityEngine;
using PCE2.Define;

/// <summary>
/// エフェクト
/// </summary>
public class Effect : MonoBehaviour
{
    /// <summary>
    /// 物理演算１フレームにかかる時間
    /// </summary>
    private static readonly float PHYSICS_TIME = GameConstants.TimePerFrame;

    /// <summary>
    /// エフェクトID
    /// </summary>
    [SerializeField]
    private EffectID _effectID;


    /// <summary>
    /// 開始時に何も更新処理を行わないかどうか
    /// </summary>
    public bool PlayOneFrame { get; set; }
    
    /// <summary>
    /// ループ再生するかどうか
    /// </summary>
    public bool PlayLoop { get; set; }


    /// <summary>
    /// パーティクル
    /// </summary>
    ParticleSystem[] _particles;

	/// <summary>
	/// トレイル
	/// </summary>
	EffectTrail[] _trails;

    /// <summary>
    /// Both flags start false; EffectGenerator sets them after handing out an instance.
    /// </summary>
    private Effect()
    {
        PlayOneFrame = false;
        PlayLoop = false;
    }

    /// <summary>
    /// When particles exist they decide alone: any alive particle gives false, and all dead gives
    /// true unless PlayLoop restarts the effect. Trails are checked only when there are no
    /// particles, and any unfinished trail gives false. Otherwise the result is _bStopping, so an
    /// effect with no particles and no trails ends only after Stop. A destroyed child is logged and
    /// counted as ended.
    /// </summary>
    public bool IsEnd()
    {
        //particle
        if (_particles != null)
        {
            foreach (var particle in _particles)
            {
                if (particle == null)
                {
                    Debug.LogError("particleがnullになった");
                    return true;
                }

                if (particle.IsAlive(true))
                {
                    return false;
                }
            }

            if (PlayLoop)
            {
                // The restart happens as a side effect of the query, so any caller of IsEnd,
                // including the pool search in EffectGenerator, can restart a looping effect.
                Restart(_parent);
                return false;
            }

            return true;
        }

		//trail
		if( _trails != null )
		{
			foreach( var trail in _trails )
			{
				if( trail == null )
				{
					Debug.LogError("trailがnullになった");
					return true;
				}

				if( !trail.IsEnd() )
				{
					return false;
				}
            }
        }

        return _bStopping;
    }

	/// <summary>
	/// 更新処理
	/// </summary>
	public void UpdateFrame()
    {
        // A finished effect is deactivated here, and the generator's next pass skips it because it
        // only updates active objects.
        if (IsEnd())
        {
            gameObject.SetActive(false);
            return;
        }

        ApplyParentTransform();
        // Starts false and stays false when only trails exist, so a trail-only effect is stopped
        // here only through PlayOneFrame.
        bool end = false;
        if (_particles != null)
        {
            end = true;

            foreach (var particle in _particles)
            {
                // Advances exactly one fixed frame without restarting. Children are not simulated
                // separately here, because GetComponentsInChildren already placed them in
                // _particles.
                Simulate(particle, GameConstants.TimePerFrame, false, false);

                // While stopping, Stop is issued again each frame so no particle resumes emitting.
                if (_bStopping)
                {
                    particle.Stop();
                }
                else
                {
                    // One looping particle, or one that has not yet reached its duration, keeps
                    // the effect running; when all are past their duration, end becomes true.
                    if (particle.loop || particle.time < particle.duration)
                    {
                        end = false;
                    }
                }
            }

        }
        else if (_trails != null)
        {
            foreach (var trail in _trails)
            {
                trail.Update();
            }
        }

        // A one-frame effect is stopped right after its first update.
        if (PlayOneFrame)
        {
            end = true;
        }

        // 確実に全てのエフェクトが終了しているように見える状態にしておく
        if (!_bStopping && end)
        {
            // Passing keepLoop true leaves PlayLoop set, so a looping effect restarts in IsEnd
            // once its particles die.
            Stop(false, true);
        }
    }

    public void SetParent(Transform parent)
    {
        _parent = parent;
    }

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
    {
        // By default this includes the object itself but skips inactive children.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
        if (particles.Length > 0)
        {
			//particle
			int particleNum = particles.Length;

			_particles = new ParticleSystem[particleNum];
            for (int i = 0; i < particleNum; i++)
            {
                if (i < particles.Length)
                {
                    _particles[i] = particles[i];
                    // Time 0 with restart rewinds each system to its start without advancing it.
                    Simulate(_particles[i], 0, true, true);
                }
            }
        }

		TrailRenderer[] trails = GetComponentsInChildren<TrailRenderer>();
		if( trails.Length > 0 )
		{
			//trail
			_trails = new EffectTrail[trails.Length];

			for (int i = 0; i < _trails.Length; i++)
			{
				// Each wrapper records the renderer's current trail time as its initial length.
				_trails [i] = new EffectTrail (trails[i]);
			}
		}

        _bStopping = false;
    }

	/// <summary>
	/// 初回の表示
	/// </summary>
	public void Restart( Transform parent = null )
    {
        // Reactivation comes first because UpdateFrame and the generator ignore inactive objects.
        gameObject.SetActive(true);

        _bStopping = false;
        // The parent is replaced even with null, so a reused instance stops following its previous
        // target.
        _parent = parent;

        if (_particles != null)
        {
            foreach (var particle in _particles)
            {
                Simulate(particle, 0, true, true);
                ApplyParentTransform();
            }
        }
        if (_trails != null)
        {
            foreach (var trail in _trails)
            {
                trail.Restart();
                ApplyParentTransform();
            }
        }
    }

	/// <summary>
	/// Simulate
	/// 実機動作が上がると再生速度が速くなってしまうため、再生速度固定版を用意
	/// </summary>
	private void Simulate(ParticleSystem particle, float timeSec, bool bWithChildren, bool bRestart)
    {
        // 再生中に変更されたらシミュレートに影響が出てくるので、ゲームオブジェクトのフラグだけはケアする
        // (エフェクトが引数のものに追随しちゃって何か変になるとかありえる)
        float originFixedDeltaTime = Time.fixedDeltaTime;

        // 一瞬だけ固定
        Time.fixedDeltaTime = PHYSICS_TIME;

        // Simulate発行
        particle.Simulate(timeSec, bWithChildren, bRestart);

        // 戻す
        Time.fixedDeltaTime = originFixedDeltaTime;
    }


    /// <summary>
    /// 停止フラグ
    /// </summary>
    private bool _bStopping;


    /// <summary>
    /// 親オブジェクトのTransform
    /// </summary>
    Transform _parent = null;


    /// <summary>
    /// 特殊Transformを各エフェクトに設定する必要があれば設定する。Effect側でparentを持つことで常に同一フレームvuで表示するようにする
    /// ※ヤバいかも
    /// </summary>
    private void ApplyParentTransform()
    {
        // Copies the parent's world position and rotation into local values. These match world
        // space only while the effect's own parent sits at the origin without rotation or scale.
        if (_parent != null)
        {
            var localPositipn = _parent.position;
            if(transform.localPosition != localPositipn )
            {
                transform.localPosition = Vector3.zero + _parent.position;
            }

            var localRotation = _parent.rotation;
            if( transform.localRotation != localRotation )
            {
                transform.localRotation = localRotation;
            }
        }
    }

	/// <summary>
	/// フレーム完全対応した上での停止
	/// </summary>
	/// <param name="bImmediate"></param>
	public void Stop( bool bImmediate = false, bool bKeepLoop = false )
    {
        // Particles keep living after Stop, so IsEnd turns true only when they die out or the
        // trails fade.
        _bStopping = true;

        // ループを外すのは、メッセージ送出時のみとする
        if (!bKeepLoop)
        {
            // UpdateFrame passes bKeepLoop true, so only external Stop calls clear looping.
            PlayLoop = false;
        }

        if (_particles != null)
        {
            foreach (var particle in _particles)
            {
                // Stop(true) also stops the systems' child particle systems; particles already
                // emitted finish their lifetimes.
                particle.Stop(true);
            }
        }
        if (_trails != null)
        {
            foreach (var trail in _trails)
            {
                // No immediate flag is passed, so trails shorten gradually through
                // EffectTrail.Update.
                trail.Stop();
            }
        }

        if (bImmediate)
        {
            // An immediate stop hides the object at once, and the generator's update pass then
            // skips it.
            gameObject.SetActive(false);
        }
    }

    public void FixTransform()
    {
        // With no parent, ApplyParentTransform does nothing and the effect stays where it is.
        _parent = null;
    }

    public EffectID ID
    {
        get { return _effectID; }
    }

    /// <summary>
    /// トレイル制御
    /// </summary>
    private class EffectTrail
    {
        public TrailRenderer _trailRenderer;

        private bool _stop;

        /// <summary>
        /// A trail counts as finished once its shrinking length drops below one frame's time.
        /// </summary>
        private readonly float EndTime = GameConstants.TimePerFrame;

        public EffectTrail(TrailRenderer tr)
        {
            _trailRenderer = tr;
            // Captured once, so every Restart returns the renderer to the prefab's original
            // length.
            InitTrailTime = tr.time;
            TrailTime = tr.time;
        }

        public bool IsEnd()
        {
            // Until Stop runs, TrailTime equals the initial length, so this is false unless that
            // length is under one frame.
            return TrailTime < EndTime;
        }

        public void Restart()
        {
            _trailRenderer.Clear();
            _trailRenderer.time = InitTrailTime;
            _stop = false;
        }

        public void Update()
        {
            if (_stop)
            {
                // The length shrinks geometrically by the configured rate each frame; with a rate
                // of 0.5, a length of 1.0 becomes 0.5, 0.25, 0.125 and so on. It only shrinks when
                // the rate is below 1.
                TrailTime *= SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam()._EffectTrailEndRate;
                _trailRenderer.time = TrailTime;
                if (IsEnd())
                {
                    // Once below the threshold, the trail is emptied and set to zero length.
                    _trailRenderer.Clear();
                    _trailRenderer.time = 0f;
                }
            }
        }

        public void Stop(bool bImmediate = false)
        {
            _stop = true;
            // Each Stop restarts the fade from the full initial length.
            TrailTime = InitTrailTime;
            if (bImmediate)
            {
                _trailRenderer.Clear();
                _trailRenderer.time = 0f;
            }
        }

        public float InitTrailTime { get; private set; }

        public float TrailTime { get; private set; }
    }

	/// <summary>
	/// エフェクトオブジェクト
	/// </summary>
	public enum EffectID
	{
		/// <summary>
		/// プレイヤーが火花散らす
		/// </summary>
		PACMAN_WALL_SPARK,

        // ゴーストRED
		PACMAN_HIT_GHOST_RED,

        // ゴーストPINK
		PACMAN_HIT_GHOST_PINK,

        // ゴーストBLUE
		PACMAN_HIT_GHOST_BLUE,

        // ゴーストORANGE
		PACMAN_HIT_GHOST_ORANGE,

		/// <summary>
		/// プレイヤー死亡
		/// </summary>
		PACMAN_DEAD,

		/// <summary>
		/// スポットライト
		/// </summary>
		PACMAN_SPOTLIGHT,

		PACMAN_TRAIL,

		GHOST_EATEN_1,

		GHOST_EATEN_2,

		GHOST_EATEN_3,

		GHOST_EATEN_4,

		GHOST_EATEN_5,

		GHOST_TRAIN_CONNECT,

		/// <summary>
		/// ビックリマーク
		/// </summary>
		GHOST_EXCLAMATION_1,

		GHOST_EXCLAMATION_2,

		GHOST_EXCLAMATION_3,

        // レッドゴーストスポットライト
        GHOST_SPOTLIGHT_RED,
        
        // ブルーゴーストスポットライト
        GHOST_SPOTLIGHT_BLUE,
        
        // オレンジゴーストスポットライト
        GHOST_SPOTLIGHT_ORANGE,

        // ピンクゴーストスポットライト
        GHOST_SPOTLIGHT_PINK,

        // いじけゴーストスポットライト
        GHOST_SPOTLIGHT_IJIKE,

        // ねむりゴーストスポットライト
        GHOST_SPOTLIGHT_NEMURI,

		/// <summary>
		/// 果物出現
		/// </summary>
		MAP_FRUIT_APPEAR,

        /// <summary>
        /// 尻尾持ってる時にグリーンのエフェクト出す
        /// </summary>
        PACMAN_HIT_GHOST_GREEN,

        /// 帰宅時どこいくの？
        GHOST_EATEN_SPECIAL,

        PACMAN_JUMP,

        GHOST_JUMP_RED,
        GHOST_JUMP_BLUE,
        GHOST_JUMP_ORANGE,
        GHOST_JUMP_PINK,
        GHOST_JUMP_IJIKE,
        GHOST_JUMP_NEMURI,

        /// 着地点マーク
        LANDING_POINT_RED,
        LANDING_POINT_BLUE,
        LANDING_POINT_ORANGE,
        LANDING_POINT_PINK,

        /// あいつを狙え
        LEADER_FLASH_RED,
        LEADER_FLASH_BLUE,
        LEADER_FLASH_ORANGE,
        LEADER_FLASH_PINK,

        /// ゴーストの色爆発させる
        PACMAN_HIT_GHOST_IJIKE,

        /// ボム
        PACMAN_BOMB_JUMP,

        /// パワークッキー音波
        PACMAN_POWER_COOKIE_WAVE,

        /// 光り魔むのパック --- ステージ地上走り攻撃
        PACMAN_FLASH,
        PACMAN_FLASH_RUSH,

        /// 光り魔むのフィールド --- ステージ地上走り攻撃
        LEADER_FLASH_RED_RUSH,
        LEADER_FLASH_BLUE_RUSH,
        LEADER_FLASH_ORANGE_RUSH,
        LEADER_FLASH_PINK_RUSH,

        /// ブレーキエフェクト --- ボスとの戦闘
        PACMAN_BRAKE,

        /// いじけスポットライトの明るさ央チェンジ
        GHOST_SPOTLIGHT_IJIKE_FLASH,

        /// アイテム出現
        ITEM_EXIST,

        /// アイテムGET
        ITEM_GET,

        /// パックマン着地馬
        PACMAN_LANDING,

        /// ブレーキエフェクトを大きくする
        PACMAN_BRAKE_M,

        PACMAN_BRAKE_S,

        /// カベスパーク　M
        PACMAN_WALL_SPARK_M,

        /// クリアアドベンチャー
        ADV_CLEAR,

        /// ボスバトル中のフィールドからの花火
        ADV_FIREWORKS,

        /// 大ジャンプ追加
        PACMAN_LONG_JUMP,
        GHOST_LONG_JUMP_RED,
        GHOST_LONG_JUMP_BLUE,
        GHOST_LONG_JUMP_ORANGE,
        GHOST_LONG_JUMP_PINK,
        GHOST_LONG_JUMP_IJIKE,
        GHOST_LONG_JUMP_NEMURI,

        /// ゲームクリアの花火
        ADV_FIREWORKS_SOLO,

        /// 金の鍵壊れる
        KEY_BREAK,

        /// ステージ上の電球から光るやつ
        SPOTLIGHT_1UP,

        /// ボス衝撃波
        BOSS_WAVE,
        BOSS_WAVE_RED,
        BOSS_WAVE_BLUE,
        BOSS_WAVE_ORANGE,
        BOSS_WAVE_PINK,

        /// ボス　OPラストの惑星直撃エフェクト
        BOSS_OP_RED,
        BOSS_OP_BLUE,
        BOSS_OP_ORANGE,
        BOSS_OP_PINK,

        MENU_FRUIT_APPEAR,

        GHOST_EATEN_EXP,

        // パックマンがトレインに当たった回数表示(1〜3)
        PacHitCounter_Count1,
        PacHitCounter_Count2,
        PacHitCounter_Count3,


		/// <summary>
		/// Must stay last: its value is the number of IDs and sizes the per-ID arrays in
		/// EffectGenerator and EffectResource.
		/// </summary>
		EFFECT_NUM,
    }
}
