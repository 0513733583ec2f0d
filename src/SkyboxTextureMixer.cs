/*
 * Builds the skybox from one movie whose frame holds a grid of cuts. A mix material blends a
 * source cut into a destination cut, and the result is drawn into a render texture assigned to a
 * cloned skybox material's _TexA. Play passes the _Play coroutine to the owning game loop through
 * PlayAction. _Play waits for the part assets, makes the materials and render textures, starts the
 * movie, resets the state and then enables Update. Each Update advances rotations, the bass-kick
 * shake and a transition state machine that MazeUpdate (in game) or MenuSwitching (menus) arms.
 * MixTexture then sets the shader values and blits. Dispose and OnFinalize put back the original
 * skybox and camera FOV.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スカイボックスのテクスチャを native movie から簡易ブレンドするクラス
/// </summary>
public class SkyboxTextureMixer : SkyboxController
{
    // Fovの最大値
    private static readonly float _maxFieldOfView = 170F;

    // 戻るパクの数
    private static readonly int _returnNormalPacCount = 30;

    // インゲームのラスト、Nextのフレーム数
    private const int _inGameLastMovieCount = 60;
    /// <summary>
    /// An in-game transition lasts 60 + 60 frames. The first 60 finish blending the current cut,
    /// and the next 60 blend into the following pattern while the FOV swells to 170 and falls back.
    /// </summary>
    private const int _inGameNextMovieCount = 60;

    // メニュー項目ごとのラスト1movie、Next9movie
    private static readonly int _outGameLastMovieCount = 1;
    /// <summary>
    /// A menu transition lasts 1 + 9 frames, with no FOV change.
    /// </summary>
    private static readonly int _outGameNextMovieCount = 9;

    // バスを受けて変化する時間
    private static readonly int _maxKickEffectCount = 10;

    // テクスチャ
    private MovieTextureWrapper _movieTexture;

    // テクスチャのパラメータ
    private SkyboxSettingParam _skyboxSettingParam;

    /// <summary>
    /// Counts the movie cut positions, not the pattern blocks.
    /// </summary>
    public int PatternNum { get { return _skyboxSettingParam.MovieCutPositions.Length; } }

    public SkyboxSettingParam SkyboxParam { set { _skyboxSettingParam = value; } }
    // アセット
    private LoadAssetDefine[] _skyboxPartDefines;

    public LoadAssetDefine[] SkyboxPartDefines { set { _skyboxPartDefines = value; } }

    // テクスチャのブレンド率
    [Range(0f, 1f)]
    private float _textureRatio;

    /// <summary>
    /// The blend ratio runs from 0 (all source cut) to 1 (all destination cut). Update carries any
    /// overshoot past 1 into the next cut pair.
    /// </summary>
    public float Ratio { set { _textureRatio = value; } }

    // 切り替え前のテクスチャのカットパラメータのindex
    private int _sourceCutParamIndex;

    // 切り替え後のテクスチャのカットパラメータのindex
    private int _destinationCutParamIndex;

    // テクスチャをブレンドするマテリアル
    private Material _textureMixMaterial;

    // シェイクする前の画面
    private RenderTexture _noShakeRenderTexture;

    // 描画用
    private RenderTexture _renderTexture;

    // 割り当てるマテリアル
    private Material _skybox;
    // デフォルトで割り当てられているマテリアル
    private Material _defaultSkybox;

    // シェイク用のマテリアル
    private Material _shakeMaterial;

    // スカイボックスのアセットの参照
    private Dictionary<SkyboxManager.SkyboxPartObjects, UnityEngine.Object> _skyboxPartObjects;

    public Dictionary<SkyboxManager.SkyboxPartObjects, UnityEngine.Object> SkyboxPartObjects { set { _skyboxPartObjects = value; } }

    // ポーズしているかどうか
    private bool _isPause;

    // 更新できるかどうか
    private bool _canUpdate;

    // 再生準備中かどうか
    private bool _isPrewarmNow;

    // 破棄中かどうか
    private bool _isDisposeNow;

    // ゲームループを持っているクラスのアクションを引き受けます
    private Action<Func<bool, IEnumerator>, bool> _PlayAction;

    /// <summary>
    /// Must be set before Play, which calls it with _Play and the loop flag.
    /// </summary>
    public Action<Func<bool, IEnumerator>, bool> PlayAction { set { _PlayAction = value; } }

    // 次の設定にするまでのカウント
    private int _updateCounter;

    // ボーダーの監視次の設定までのカウント
    private int _nextPreparationCounter;

    // ソースのY軸回転
    private float _sourceHRotation;

    // ディスティネーションのY軸回転
    private float _destinationHRotation;

    /// <summary>
    /// Per-frame ratio step for a transition's first phase. MenuSwitching and MazeUpdate compute it
    /// so that the ratio reaches exactly 1 at the end of that phase.
    /// </summary>
    [Range(0f, 1f)]
    private float _addRatio;

    // デフォルトのFoV角度
    private float _defaultFieldOfView;

    // 現在のFoV角度
    private float _nowFieldOfView;

    // カメラの参照
    private Camera _skyboxCamera;

    // パワーアップしているかどうか
    private bool _isPowerup;

    // パワーの戻りのカウント
    private int _powerupCounter;

    // パワーの終了時のYの回転角度
    private float _sourcePowerupEndHRotation;

    // ディスティネーションのパワーの終了時のYの回転角度
    private float _destinationPowerupEndHRotation;

    // 遷移先のパターン
    private int _outGameDestinationPattern;

    // ソースがパワーアップ時に逆転のエフェクトするかどうか
    private bool _isPowerReverseSource;

    // ディスティネーションがパワーアップ時に逆転のエフェクトするかどうか
    private bool _isPowerReverseDestination;

    // インゲームかどうか
    private bool _isInGame;

    // 現在の床の色
    private Color _nowMazeFloorColor;

    // Skyboxが更新される感覚
    private int _updateInterval;

    // SkyboxのUpdateのカウンタ
    private int _updateIntervalCounter;

    // バスレスポンス時の最大威力の倍率
    private float _nowKickMaxPowerMagnification;

    // バスを受けて変化した現在の時間
    private int _kickEffectCounter;

    // シェイク用のタイマー
    private float _timer;

    /// <summary>
    /// Captures the current RenderSettings.skybox as the default to restore later and installs a
    /// clone of it. All texture changes therefore go to the clone. This requires the BellaZaSet
    /// instance and its BG camera to exist.
    /// </summary>
    public SkyboxTextureMixer(bool isInGame)
    {
        _isInGame = isInGame;
        _textureRatio = 0f;
        _sourceCutParamIndex = 0;
        _destinationCutParamIndex = 0;
        _movieTexture = new MovieTextureWrapper();
        _skyboxSettingParam = null;
        _skyboxPartDefines = null;
        _textureMixMaterial = null;
        _noShakeRenderTexture = null;
        _renderTexture = null;
        _defaultSkybox = RenderSettings.skybox;
        RenderSettings.skybox = UnityEngine.Object.Instantiate(RenderSettings.skybox);
        _skybox = RenderSettings.skybox;
        // The texture slot stays empty until _Play assigns the render texture.
        _skybox.SetTexture("_TexA", null);
        _skyboxPartObjects = null;
        _canUpdate = false;
        _isPause = false;
        _isPrewarmNow = false;
        _isDisposeNow = false;
        _updateCounter = 0;
        _nextPreparationCounter = 0;
        _sourceHRotation = 0f;
        _destinationHRotation = 0f;
        // The BG camera's FOV at this moment becomes the value that Dispose and OnFinalize
        // restore.
        _skyboxCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.BG);
        _defaultFieldOfView = _skyboxCamera.fieldOfView;
        _nowFieldOfView = _defaultFieldOfView;
        _isPowerup = false;
        _powerupCounter = 0;
        _outGameDestinationPattern = 0;
        _nowKickMaxPowerMagnification = 0f;
        _kickEffectCounter = 0;
    }

    /// <summary>
    /// メニューが切り替わった時
    /// </summary>
    /// <param name="menuID"></param>
    public override void MenuSwitching(int menuID)
    {
        // The call is ignored in game, before the parameters are set, for an index outside the
        // pattern blocks, or when the index is already the target. Repeating the same menu
        // therefore does not restart a transition.
        if (_isInGame || _skyboxSettingParam == null || menuID < 0 || _skyboxSettingParam.PatternBlocks.Length <= menuID || _outGameDestinationPattern == menuID)
        {
            return;
        }
        _nextPreparationCounter = _outGameLastMovieCount + _outGameNextMovieCount;
        // Example: a ratio of 0.3 gives an addRatio of 0.7, so the single "last" frame brings the
        // ratio to 1.0.
        _addRatio = (1f - _textureRatio) / _outGameLastMovieCount;
        _outGameDestinationPattern = menuID;
        return;
    }

    /// <summary>
    /// パワーアップ状態に応じてテクスチャのブレンド方法を変える
    /// </summary>
    /// <param name="isPowerup"></param>
    public override void SetIsPowerup(bool isPowerup)
    {
        if (!_isInGame)
        {
            return;
        }
        _isPowerup = isPowerup;
    }

    #region IDisposable

    /// <summary>
    /// Coroutine teardown. The dispose flag makes a pending _Play stop, and this waits for a
    /// running prewarm to finish. It then restores the skybox and FOV, detaches and disposes the
    /// movie, waits until the movie reports stopped, destroys the materials, releases both render
    /// textures and finally calls the callback with true.
    /// </summary>
    public IEnumerator Dispose(Action<bool> IsDisposed)
    {
        _isDisposeNow = true;
        while (_isPrewarmNow)
        {
            yield return null;
        }
        if (Application.isPlaying)
        {
            UnityEngine.Object.Destroy(_skybox);
        }
        RenderSettings.skybox = _defaultSkybox;
        _skybox = RenderSettings.skybox;
        _skyboxCamera.fieldOfView = _defaultFieldOfView;
        _canUpdate = false;
        yield return null;

        if (_movieTexture != null)
        {
            _skybox.SetTexture("_TexA", null);
            yield return null;
            _movieTexture.Dispose();
        }
        // Textures and materials are released only after the movie has stopped.
        while (!_movieTexture.IsStop())
        {
            yield return null;
        }

        if (Application.isPlaying && _textureMixMaterial != null)
        {
            UnityEngine.Object.Destroy(_textureMixMaterial);
            _textureMixMaterial = null;
        }
        if (Application.isPlaying && _shakeMaterial != null)
        {
            UnityEngine.Object.Destroy(_shakeMaterial);
            _shakeMaterial = null;
        }
        if (_noShakeRenderTexture != null)
        {
            _noShakeRenderTexture.Release();
            _noShakeRenderTexture = null;
        }
        if (_renderTexture != null)
        {
            _renderTexture.Release();
            _renderTexture = null;
        }
        yield return null;
        if (IsDisposed != null)
        {
            IsDisposed(true);
        }
        _isDisposeNow = false;
    }

    /// <summary>
    /// Synchronous teardown. It destroys whatever skybox RenderSettings holds now, restores the
    /// default and the FOV, and disposes the movie. It does not release the materials or the render
    /// textures.
    /// </summary>
    public void OnFinalize()
    {
        _isDisposeNow = true;
        if (Application.isPlaying)
        {
            UnityEngine.Object.Destroy(RenderSettings.skybox);
        }
        RenderSettings.skybox = _defaultSkybox;
        if (_skyboxCamera != null)
        {
            _skyboxCamera.fieldOfView = _defaultFieldOfView;
        }
        _canUpdate = false;
        if (_movieTexture != null)
        {
            _movieTexture.Dispose();
        }
        _isDisposeNow = false;
    }

    #endregion IDisposable

    #region Call from GameLoopSkybox

    public override void Play(bool isLoop)
    {
        _PlayAction(_Play, isLoop);
    }

    public override void Pause()
    {
        if (_movieTexture == null)
        {
            return;
        }
        _movieTexture.Pause();
        _isPause = true;
    }

    public override void Resume()
    {
        if (_movieTexture == null)
        {
            return;
        }
        _movieTexture.Resume();
        _isPause = false;
    }

    public override void MazeUpdate()
    {
        if (!_isInGame)
        {
            return;
        }
        // Arms a 120-frame in-game transition. Example: a ratio of 0.4 gives an addRatio of 0.01
        // over the first 60 frames.
        _nextPreparationCounter = _inGameLastMovieCount + _inGameNextMovieCount;
        _addRatio = (1f - _textureRatio) / _inGameLastMovieCount;
    }

    #region MovieControl

    public override Color NowMazeFloorColor
    {
        get { return _nowMazeFloorColor; }
    }

    // スカイボックスの状態を初期化
    public override void ParameterReset()
    {
        _isPause = false;
        // The BG camera is looked up again, and its current FOV becomes the new default.
        _skyboxCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.BG);
        _defaultFieldOfView = _skyboxCamera.fieldOfView;
        _isPowerup = false;
        _powerupCounter = 0;
        _outGameDestinationPattern = 0;
        _nowFieldOfView = _defaultFieldOfView;
        // _shakeMaterial exists only after _Play has created it, so this must not run before Play.
        _shakeMaterial.SetFloat("_ShakePower", 0);
        _updateCounter = 0;
        _nextPreparationCounter = 0;
        _textureRatio = 0f;
        _sourceCutParamIndex = 0;
        // The destination starts at the second cut when the first block has more than one.
        _destinationCutParamIndex = _skyboxSettingParam.PatternBlocks[0].cuts.Length > 1 ? 1 : 0;
        _sourceHRotation = 0f;
        _destinationHRotation = 0f;
        _isPowerReverseSource = false;
        _isPowerReverseDestination = false;
        _nowKickMaxPowerMagnification = 0f;
        _kickEffectCounter = 0;
        _timer = 0f;
        _nowMazeFloorColor = _skyboxSettingParam.PatternBlocks[0].cuts[0].floorColor;
    }

    #region Private

    public void Update()
    {
        // These checks sit before the early returns, so they run even while paused or not playing.
        RenderTextureReCreater.CheckAndReCreate(_noShakeRenderTexture);
        RenderTextureReCreater.CheckAndReCreate(_renderTexture);
        if (_movieTexture == null)
        {
            return;
        }
        _movieTexture.Update();
        if (_isPause || !_canUpdate || !_movieTexture.IsPlaying())
        {
            return;
        }

        // The cut count comes from the current pattern block. A block with no cuts skips the rest
        // of the frame.
        int pattern_num = _skyboxSettingParam.PatternBlocks[_updateCounter].cuts.Length;
        if (pattern_num == 0)
        {
            return;
        }

        // A bass hit picks a random strength in 0..1 and sets the kick counter to 10. Without a
        // hit, the counter falls by 1 each frame to 0.
        if (SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass())
        {
            _nowKickMaxPowerMagnification = UnityEngine.Random.Range(0f, 1f);
            _kickEffectCounter = _maxKickEffectCount;
        }
        else if (0 < _kickEffectCounter)
        {
            _kickEffectCounter--;
        }
        _timer += Time.deltaTime;
        // Only the fractional part is kept, so the timer stays in [0, 1).
        _timer -= (int)_timer;

        // 配列外を参照しないように予防
        ClampIndex(ref _sourceCutParamIndex, pattern_num);
        // Clamping keeps both indices inside the current block after a switch to a block with
        // fewer cuts.
        ClampIndex(ref _destinationCutParamIndex, pattern_num);
        // The next pattern is chosen before the in-game or menu step runs, so this frame's
        // destination rotation uses the block chosen beforehand.
        int next_pattern = GetNextPattern();

        // ソースの映像の回転角加算
        var source = _skyboxSettingParam.PatternBlocks[_updateCounter].cuts[_sourceCutParamIndex];
        _sourceHRotation += source.HRotationPerFrame + (_isPowerup ? source.powerupAddHRotationPerFrame : 0f);
        // Example: 361.5 becomes 1.5. A value of exactly 360 is left as it is.
        while (360f < _sourceHRotation)
        {
            _sourceHRotation -= 360f;
        }

        var destination = _skyboxSettingParam.PatternBlocks[next_pattern].cuts[_destinationCutParamIndex];
        _destinationHRotation += destination.HRotationPerFrame + (_isPowerup ? destination.powerupAddHRotationPerFrame : 0f);
        while (360f < _destinationHRotation)
        {
            _destinationHRotation -= 360f;
        }

        if (_isInGame)
        {
            InGameOnlyUpdate();
        }
        else
        {
            OutGameOnlyUpdate();
        }

        // With no transition pending, the ratio grows by 0.004 each frame, so each cut pair fades
        // over 250 frames. Example with 3 cuts: a destination of 2 becomes 0 after the swap.
        if (_nextPreparationCounter <= 0)
        {
            _textureRatio += 0.004f;
            if (_textureRatio >= 1f)
            {
                // ソースに切り替えた先の情報を渡す
                _sourceHRotation = _destinationHRotation;
                // Subtracting 1 instead of resetting to 0 keeps the overshoot.
                _textureRatio--;
                _sourceCutParamIndex = _destinationCutParamIndex;
                _destinationCutParamIndex = ++_destinationCutParamIndex >= pattern_num ? 0 : _destinationCutParamIndex;
                _destinationHRotation = 0f;

                // 逆転は同じ更新が来るまで保たれるのでfalseにはしない。
                _isPowerReverseSource = _isPowerReverseDestination;
            }
        }

        MixTexture(_skyboxSettingParam.MovieCutPositions, next_pattern);
    }

    private void InGameOnlyUpdate()
    {
        // During powerup, the counter is held at 30 and both rotations are recorded each frame.
        // Afterwards the rotations ease from those recorded values to 0 over 30 frames. Example: a
        // counter of 15 gives half of each recorded angle.
        if (_isPowerup)
        {
            _powerupCounter = _returnNormalPacCount;
            _sourcePowerupEndHRotation = _sourceHRotation;
            _destinationPowerupEndHRotation = _destinationHRotation;
        }
        else if (0 < _powerupCounter)
        {
            _powerupCounter--;
            _sourceHRotation = _powerupCounter <= 0 ? 0 : Mathf.Lerp(0f, _sourcePowerupEndHRotation, (float)_powerupCounter / (float)_returnNormalPacCount);
            _destinationHRotation = _powerupCounter <= 0 ? 0 : Mathf.Lerp(0f, _destinationPowerupEndHRotation, (float)_powerupCounter / (float)_returnNormalPacCount);
        }

        // パターン切り替わりの前処理
        if (0 < _nextPreparationCounter)
        {
            // The value 60 equals the phase length, so the parabola spans one phase.
            const float maxSquareNumber = 60;

            // First phase, with the counter at 120..61: c = counter - 60 runs 60..1. The FOV is
            // 170 - fov*c²/3600, so it rises from the default at c = 60 toward 170.
            if (_nextPreparationCounter > _inGameNextMovieCount)
            {
                _textureRatio += _addRatio;
                float fov = _maxFieldOfView - _defaultFieldOfView;
                // f(x) = -fov * x^2 / 3600 + fov
                float a = -fov / (maxSquareNumber * maxSquareNumber);
                int counter = _nextPreparationCounter - _inGameNextMovieCount;
                _nowFieldOfView = a * (counter * counter) + _defaultFieldOfView + fov;
            }
            else
            {
                // _inGameNextMovieCount を弾数にした物が 1f になる。そのため加算分は 1/60f
                _textureRatio += 1f / _inGameNextMovieCount;
                float fov = _maxFieldOfView - _defaultFieldOfView;
                // f(x) = -fov * x^2 / 3600 + fov
                float a = -fov / (maxSquareNumber * maxSquareNumber);
                // Second phase, with the counter at 60..1: c runs 0..59, so the FOV falls from 170
                // toward the default.
                int counter = _inGameNextMovieCount - _nextPreparationCounter;
                _nowFieldOfView = a * (counter * counter) + _defaultFieldOfView + fov;
            }

            _nextPreparationCounter--;
            // At the end of the transition, the pattern block advances only after updateInterval
            // transitions have passed. Until then the interval counter is lowered and the same
            // block is kept.
            if (_nextPreparationCounter <= 0)
            {
                // 次のデータに切り替え
                _sourceHRotation = _destinationHRotation;
                if (_updateIntervalCounter > 0)
                {
                    --_updateIntervalCounter;
                }
                else
                {
                    ++_updateCounter;
                    // Past the last block, this moves back ReturnFromLast blocks from the end.
                    // Example: with 5 blocks and ReturnFromLast 2, index 5 becomes 5 - 1 - 2 = 2.
                    // A negative result is clamped to 0.
                    _updateCounter = _updateCounter >= _skyboxSettingParam.PatternBlocks.Length ? _updateCounter - 1 - _skyboxSettingParam.ReturnFromLast : _updateCounter;
                    _updateCounter = _updateCounter < 0 ? 0 : _updateCounter;
                    _updateIntervalCounter = _updateInterval;
                }
                _textureRatio = 0f;
                _sourceCutParamIndex = 0;
                _destinationCutParamIndex = (_skyboxSettingParam.PatternBlocks[_updateCounter].cuts.Length <= 1) ? 0 : 1;
                _destinationHRotation = 0f;
                _nowFieldOfView = _defaultFieldOfView;
                _isPowerReverseSource = _isPowerReverseDestination;
                _isPowerReverseDestination = false;
            }
            else if (_nextPreparationCounter == _inGameNextMovieCount)
            {
                // 現在の Destination の情報を Source に渡す
                _sourceHRotation = _destinationHRotation;
                // At the midpoint, the current destination becomes the source, and the destination
                // becomes cut 0 of the next pattern.
                _textureRatio = 0f;
                _sourceCutParamIndex = _destinationCutParamIndex;
                _destinationCutParamIndex = 0;
                _destinationHRotation = 0f;
                _nowFieldOfView = _maxFieldOfView;
                _isPowerReverseSource = _isPowerReverseDestination;
                // The counter now equals 60, so GetNextPattern returns the following block if the
                // interval is used up. That block's isReverseJustIn sets the destination's colour
                // reversal.
                _isPowerReverseDestination = _skyboxSettingParam.PatternBlocks[GetNextPattern()].isReverseJustIn;
            }
        }
    }

    /// <summary>
    /// Same two-phase shape as the in-game step but without FOV changes or an interval. At the end,
    /// the block jumps straight to the menu's target pattern.
    /// </summary>
    private void OutGameOnlyUpdate()
    {
        // パターン切り替わりの前処理
        if (0 < _nextPreparationCounter)
        {
            if (_nextPreparationCounter > _outGameNextMovieCount)
            {
                _textureRatio += _addRatio;
            }
            else
            {
                // _outGameNextMovieCount を弾数にした物が 1f になる。そのため加算分は 1/9f
                _textureRatio += 1f / _outGameNextMovieCount;
            }

            _nextPreparationCounter--;
            if (_nextPreparationCounter <= 0)
            {
                // 現在の Source の回転角度を引き継ぐ
                _sourceHRotation = _destinationHRotation;

                // 次のデータに切り替え
                _updateCounter = _outGameDestinationPattern;   // 加算では対応できない
                _textureRatio = 0f;
                _sourceCutParamIndex = 0;
                _destinationCutParamIndex = (_skyboxSettingParam.PatternBlocks[_updateCounter].cuts.Length <= 1) ? 0 : 1;
                _destinationHRotation = 0f;
            }
            else if (_nextPreparationCounter == _outGameNextMovieCount)
            {
                // 現在の Destination の情報を Source に渡す
                _sourceHRotation = _destinationHRotation;
                _textureRatio = 0f;
                _sourceCutParamIndex = _destinationCutParamIndex;
                _destinationCutParamIndex = 0;
                _destinationHRotation = 0f;
            }
        }
    }

    /// <summary>
    /// Cut positions and sizes are in movie pixels. They are divided by the movie size to get UV
    /// values for the shader.
    /// </summary>
    private void MixTexture(Vector2[] movieCutPositions, int nextPattern)
    {
        var texture = _movieTexture.GetTexture();

        if (texture == null)
        {
            return;
        }
        var pb = _skyboxSettingParam.PatternBlocks[_updateCounter];
        var source = pb.cuts[_sourceCutParamIndex];
        var npb = _skyboxSettingParam.PatternBlocks[nextPattern];
        var destination = npb.cuts[_destinationCutParamIndex];
        int sourceArea = source.cutIndex;
        int DestinationArea = destination.cutIndex;
        Vector2 movieCutSize = _skyboxSettingParam.MovieCutSize;
        Vector2 movieSize = _skyboxSettingParam.MovieSize;

        // Uniformの更新
        _textureMixMaterial.SetTexture("_Tex", texture);
        _textureMixMaterial.SetFloat("_Ratio", _textureRatio);
        _textureMixMaterial.SetFloat("_CutSizeU", movieCutSize.x / movieSize.x);
        _textureMixMaterial.SetFloat("_CutSizeV", movieCutSize.y / movieSize.y);

        // Only one 360 is subtracted. Example: a base of 300 plus 100 gives 40.
        int sourceMoveH = source.baseHRotation + (int)_sourceHRotation;
        sourceMoveH = (sourceMoveH > 360) ? sourceMoveH - 360 : sourceMoveH;
        int destinationMoveH = destination.baseHRotation + (int)_destinationHRotation;
        destinationMoveH = (destinationMoveH > 360) ? destinationMoveH - 360 : destinationMoveH;
        _textureMixMaterial.SetInt("_SourceMoveH", sourceMoveH);
        bool sourceReverse = source.isReverseColor || _isPowerReverseSource;
        _textureMixMaterial.SetInt("_IsReverseSource", sourceReverse ? 1 : 0);
        _textureMixMaterial.SetInt("_DestMoveH", destinationMoveH);
        bool destinationReverse = destination.isReverseColor || _isPowerReverseDestination;
        _textureMixMaterial.SetInt("_IsReverseDest", destinationReverse ? 1 : 0);

        // This factor is 1 throughout powerup and falls to 0 over the 30 return frames. It tints
        // the normal colour of non-reversed cuts and the reverse colour of reversed cuts.
        float powerupCounterClampZeroOne = (float)_powerupCounter / (float)_returnNormalPacCount;
        _textureMixMaterial.SetVector("_MulColor", Color.Lerp(source.mulColor * Color.Lerp(Color.white, source.powerupMulColor, sourceReverse ? 0 : powerupCounterClampZeroOne),
                                                                destination.mulColor * Color.Lerp(Color.white, destination.powerupMulColor, destinationReverse ? 0 : powerupCounterClampZeroOne),
                                                                _textureRatio));
        _textureMixMaterial.SetVector("_ReverseMulColor", Color.Lerp(source.reverseMulColor * Color.Lerp(Color.white, source.powerupMulColor, !sourceReverse ? 0 : powerupCounterClampZeroOne),
                                                                destination.reverseMulColor * Color.Lerp(Color.white, destination.powerupMulColor, !destinationReverse ? 0 : powerupCounterClampZeroOne),
                                                                _textureRatio));

        _textureMixMaterial.SetFloat("_SourceU", movieCutPositions[sourceArea].x / movieSize.x);
        _textureMixMaterial.SetFloat("_SourceV", movieCutPositions[sourceArea].y / movieSize.y);
        _textureMixMaterial.SetFloat("_DestU", movieCutPositions[DestinationArea].x / movieSize.x);
        _textureMixMaterial.SetFloat("_DestV", movieCutPositions[DestinationArea].y / movieSize.y);

        // ロゴが出ている時のみシェイク
        if (SingletonMonoBehaviour<UI.LogoManager>.Instance.IsLogoActive())
        {
            // The shake path uses two blits: the mix result goes into the unshaken texture, and
            // the shake material draws that into the final texture.
            Graphics.Blit(null, _noShakeRenderTexture, _textureMixMaterial);

            float kickEffectCounterClampZeroOne = (float)_kickEffectCounter / (float)_maxKickEffectCount;
            // The shake power is the blended maximum of the two cuts times the random kick
            // strength, faded by the remaining kick frames. RoundInSec drops from 10 right after a
            // kick to 1.
            _shakeMaterial.SetFloat("_ShakePower", Mathf.Lerp(0f, Mathf.Lerp(source.kickResponseMaxShakePower, destination.kickResponseMaxShakePower, _textureRatio) * _nowKickMaxPowerMagnification, kickEffectCounterClampZeroOne));
            _shakeMaterial.SetTexture("_Tex", _noShakeRenderTexture);
            _shakeMaterial.SetFloat("_Sec", _timer);
            _shakeMaterial.SetFloat("_SecToRound", 1);
            _shakeMaterial.SetFloat("_RoundInSec", Mathf.Lerp(1f, 10f, kickEffectCounterClampZeroOne));

            Graphics.Blit(null, _renderTexture, _shakeMaterial);
        }
        // シェイクしない直描画
        else
        {
            Graphics.Blit(null, _renderTexture, _textureMixMaterial);
        }
        // FOV, floor colour and map progress are applied here each mixed frame and follow the same
        // blend ratio.
        _skyboxCamera.fieldOfView = _nowFieldOfView;
        _nowMazeFloorColor = Color.Lerp(source.floorColor, destination.floorColor, _textureRatio);
        Singleton<MapModelManager>.Instance.SetGameProgress(Mathf.Lerp(pb.updateProgress, npb.updateProgress, _textureRatio));
    }

    /// <summary>
    /// This expects max &gt; 0. Update returns before calling it when the block has no cuts.
    /// </summary>
    private void ClampIndex(ref int index, int max)
    {
        if (index < 0)
        {
            index = 0;
        }
        else if (index >= max)
        {
            index = max - 1;
        }
    }

    private IEnumerator _Play(bool isLoop)
    {
        _isPrewarmNow = true;

        // Waits until the SkyboxPartObjects setter has been called, then stops early if disposal
        // has begun.
        while (_skyboxPartObjects == null)
        {
            yield return null;
        }
        if (_isDisposeNow)
        {
            _isPrewarmNow = false;
            yield break;
        }

        _nowFieldOfView = _defaultFieldOfView;

        // Each Play instantiates fresh copies of both materials from the part assets.
        _textureMixMaterial = UnityEngine.Object.Instantiate(_skyboxPartObjects[SkyboxManager.SkyboxPartObjects.TextureMixMaterial] as Material);

        _shakeMaterial = UnityEngine.Object.Instantiate(_skyboxPartObjects[SkyboxManager.SkyboxPartObjects.ShakeMaterial] as Material);
            _shakeMaterial.SetFloat("_ShakePower", 0);

        // Both render textures are the size of one movie cut.
        var cut_size = _skyboxSettingParam.MovieCutSize;
        if (_noShakeRenderTexture != null)
        {
            _noShakeRenderTexture.Release();
        }
        _noShakeRenderTexture = new RenderTexture((int)cut_size.x, (int)cut_size.y, 0, RenderTextureFormat.ARGB32);

        if (_renderTexture != null)
        {
            _renderTexture.Release();
        }
        _renderTexture = new RenderTexture((int)cut_size.x, (int)cut_size.y, 0, RenderTextureFormat.ARGB32);

        // 動画再生命令
        var numerator = _movieTexture.Play(_skyboxSettingParam.MovieName, (int)_skyboxSettingParam.MovieSize.x, (int)_skyboxSettingParam.MovieSize.y, isLoop);
        // The enumerator returned by the movie's Play is stepped once per frame until it finishes.
        yield return null;
        // 動画準備中...
        while (numerator.MoveNext())
        {
            yield return null;
        }

        _updateCounter = 0;
        _nextPreparationCounter = 0;
        _textureRatio = 0f;
        _sourceCutParamIndex = 0;
        _destinationCutParamIndex = (_skyboxSettingParam.PatternBlocks[0].cuts.Length > 1) ? 1 : 0;
        _sourceHRotation = 0f;
        _destinationHRotation = 0f;
        _isPause = false;
        _isPowerReverseSource = false;
        _isPowerReverseDestination = false;
        _nowKickMaxPowerMagnification = 0f;
        _kickEffectCounter = 0;
        _timer = 0f;

        if (_isInGame)
        {
            // The transition interval comes from the course tuning parameters and is used only in
            // game.
            _updateInterval = GameFramework.Instance.GetGamePlayInfo().GetTuningParamCource().skyboxUpdateInterval;
            _updateIntervalCounter = _updateInterval;
        }

        while (!_movieTexture.IsPlaying())
        {
            yield return null;
        }
        _nowMazeFloorColor = _skyboxSettingParam.PatternBlocks[0].cuts[0].floorColor;

        // Update is enabled only once the movie is playing. The render texture is attached to the
        // skybox, and an immediate Update draws the first frame.
        _canUpdate = true;
        _isPrewarmNow = false;
        _skybox.SetTexture("_TexA", _renderTexture);

        // Play直後に強制更新
        Update();
    }

    protected override void SetEndMovieAction(Action endMovieAction)
    {
        _movieTexture.EndMovieAction = endMovieAction;
    }

    #endregion Private

    /// <summary>
    /// With no transition pending, the next pattern is the current block. In game it becomes the
    /// following block (wrapping by ReturnFromLast) only in the second phase with the interval used
    /// up. In menus it becomes the chosen menu pattern in the second phase. A negative result is
    /// clamped to 0.
    /// </summary>
    private int GetNextPattern()
    {
        int ret = _nextPreparationCounter <= 0 ? _updateCounter :
                (_isInGame ? (_nextPreparationCounter <= _inGameNextMovieCount && _updateIntervalCounter <= 0 ? (_updateCounter + 1 < _skyboxSettingParam.PatternBlocks.Length ? _updateCounter + 1 : _updateCounter - _skyboxSettingParam.ReturnFromLast) : _updateCounter)
                 : (_nextPreparationCounter <= _outGameNextMovieCount ? _outGameDestinationPattern : _updateCounter));

        ret = ret < 0 ? 0 : ret;
        return ret;
    }

    #endregion MovieControl

    #endregion Call from GameLoopSkybox
}
