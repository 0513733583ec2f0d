/*
 * Holds tunable curves, timings, heights, scales and camera vectors for the game's animations and
 * staging as one Unity asset, with no logic of its own. Unity serializes every public field, and
 * [CreateAssetMenu] lets designers create the asset from the editor, so the values in use are the
 * ones saved in that asset, not the ones written here. Each group of fields opens with an
 * AnimTagSeparator attribute, and each field carries a Tag attribute whose Comment string labels
 * it. serialEatId and serialEatSpId on the jump groups tie them to id 0 and to ids 0 through 4.
 * Renaming or retyping a field drops its saved value from existing assets, so a rename must keep
 * the old name mapped, for example through FormerlySerializedAs.
 */
using UnityEngine;
using System;

/// <summary>
/// With no arguments, the Create menu entry and the new asset's file name use Unity's defaults for
/// this type.
/// </summary>
[CreateAssetMenu]
//アニメーションと演出に関するパラメータ
public class AnimationSettingParam : ScriptableObject
{
	// ----------------------------
	
	//通常連続食い組み合わせテーブル
	[Tag(tagName="Default",Comment="通常自動食い組み合わせテーブル")]
	public SerialEatSetParam[] _serialEatNormalSetId;
	
	//特殊連続食い組み合わせテーブル
	[Tag(tagName="Default",Comment="特殊自動食い組み合わせテーブル")]
	public SerialEatSetParam[] _serialEatSpecialSetId;
	
	//通常連続食い飛び上がりパラメータ
	[AnimTagSeparator(tagSeparator="通常連続食い飛び上がり（id=0:試作版）", serialEatId = 0)]
	[Tag(tagName="Default",Comment="パックマンアニメーションカーブ")]
	public AnimationCurve _SerialEat00JumpAnimCurve;
	/// <summary>
	/// Unlike the special blocks below, the normal id-0 block keeps only this landing time, a
	/// height, a min/max time pair and two curves. It has no jump time, post-eat wait, speed rate,
	/// speed curve or spread range.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマン着地の演出時間(フレーム)")]
	public float _SerialEat00LandingTimePacman;
	/// <summary>
	/// A plain float with no initializer, so a freshly created asset holds 0 here until it is set
	/// in the Inspector.
	/// </summary>
	[Tag(tagName="Default",Comment="到達高度")]
	public float _SerialEat00JumpHeight;
	/// <summary>
	/// This and _SerialEat00JumpTimeMax are two independent floats with no check between them, so
	/// the asset itself must keep the minimum at or below the maximum. Every other Min/Max pair in
	/// this class follows the same rule.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _SerialEat00JumpTimeMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _SerialEat00JumpTimeMax;
	/// <summary>
	/// The ghost side of the jump has its own curve, separate from _SerialEat00JumpAnimCurve, so
	/// the two can be shaped independently within the same block.
	/// </summary>
	[Tag(tagName="Default",Comment="ゴーストアニメーションカーブ")]
	public AnimationCurve _SerialEat00JumpGhostAnimCurve;

	//特殊連続食い飛び上がりパラメータ
	[AnimTagSeparator(tagSeparator="特殊連続食い飛び上がり（id=0:試作版）", serialEatSpId = 0)]
	[Tag(tagName="Default",Comment="パックマンアニメーションカーブ")]
	public AnimationCurve _SerialEatSp00JumpAnimCurve;
	/// <summary>
	/// The special id-0 block holds the full set of fields shared by special ids 0 through 3: a
	/// jump time, a post-eat wait, a landing time, a height, a speed rate with its curve, a spread
	/// range, a min/max time pair and a ghost curve.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの演出時間(フレーム)")]
	public float _SerialEatSp00JumpTimePacman;
	/// <summary>
	/// Its label places this wait after the serial eat and before the landing, so the labels read
	/// as jump time, then this wait, then _SerialEatSp00LandingTimePacman.
	/// </summary>
	[Tag(tagName="Default",Comment="連続食い後、着地前の待ち時間")]
	public float _SerialEatSp00WaitAfterEatTimePacman;
	/// <summary>
	/// Counted in frames, like the other times in this block, yet typed float, so fractional frame
	/// counts can be saved.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマン着地の演出時間(フレーム)")]
	public float _SerialEatSp00LandingTimePacman;
	[Tag(tagName="Default",Comment="到達高度")]
	public float _SerialEatSp00JumpHeight;
	/// <summary>
	/// Works as a pair with the _SerialEatSp00SpeedUpPacman curve below: one is a single rate
	/// value, the other a curve over time. Neither has a default, so both start at 0 or an empty
	/// curve in a new asset.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの速度割合")]
	public float _SerialEatSp00PacmanSpeedRate;
	[Tag(tagName="Default",Comment="パックマンの速度変化カーブ")]
	public AnimationCurve _SerialEatSp00SpeedUpPacman;
	/// <summary>
	/// Spread range for the special jump. The normal id-0 block has no counterpart, which sets the
	/// special blocks apart by where the ghosts are scattered.
	/// </summary>
	[Tag(tagName="Default",Comment="分散範囲")]
	public float _SerialEatSp00JumpRange;
	/// <summary>
	/// Min/max frame pair for this block. The same rule as the normal block applies: nothing here
	/// stops the minimum from exceeding the maximum.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _SerialEatSp00JumpTimeMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _SerialEatSp00JumpTimeMax;
	/// <summary>
	/// Ghost curve for special id 0, kept apart from the first curve in the block just as in the
	/// normal block.
	/// </summary>
	[Tag(tagName="Default",Comment="ゴーストアニメーションカーブ")]
	public AnimationCurve _SerialEatSp00JumpGhostAnimCurve;

	//特殊連続食い飛び上がりパラメータ
	[AnimTagSeparator(tagSeparator="特殊連続食い飛び上がり（id=1:水平の板上にばらまかれる）", serialEatSpId = 1)]
	[Tag(tagName="Default",Comment="パックマンアニメーションカーブ")]
	public AnimationCurve _SerialEatSp01JumpAnimCurve;
	/// <summary>
	/// Special id 1 repeats the id-0 field set one for one. Only the separator's serialEatSpId (1)
	/// and its label differ, and the label describes ghosts scattered on a horizontal board.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの演出時間(フレーム)")]
	public float _SerialEatSp01JumpTimePacman;
	/// <summary>
	/// Wait after the eat and before landing for id 1. It is a separate value, so changing id 0's
	/// wait has no effect here.
	/// </summary>
	[Tag(tagName="Default",Comment="連続食い後、着地前の待ち時間")]
	public float _SerialEatSp01WaitAfterEatTimePacman;
	[Tag(tagName="Default",Comment="パックマン着地の演出時間(フレーム)")]
	public float _SerialEatSp01LandingTimePacman;
	/// <summary>
	/// Height for id 1, held apart from every other id's height.
	/// </summary>
	[Tag(tagName="Default",Comment="到達高度")]
	public float _SerialEatSp01JumpHeight;
	/// <summary>
	/// Rate value that works with _SerialEatSp01SpeedUpPacman, as in id 0.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの速度割合")]
	public float _SerialEatSp01PacmanSpeedRate;
	[Tag(tagName="Default",Comment="パックマンの速度変化カーブ")]
	public AnimationCurve _SerialEatSp01SpeedUpPacman;
	/// <summary>
	/// Spread range for id 1. Given the horizontal-board label, this is the value most likely to
	/// differ from the other ids.
	/// </summary>
	[Tag(tagName="Default",Comment="分散範囲")]
	public float _SerialEatSp01JumpRange;
	/// <summary>
	/// Min/max frame pair for id 1, with the minimum kept at or below the maximum.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _SerialEatSp01JumpTimeMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _SerialEatSp01JumpTimeMax;
	/// <summary>
	/// Ghost curve for id 1.
	/// </summary>
	[Tag(tagName="Default",Comment="ゴーストアニメーションカーブ")]
	public AnimationCurve _SerialEatSp01JumpGhostAnimCurve;

	//特殊連続食い飛び上がりパラメータ
	[AnimTagSeparator(tagSeparator="特殊連続食い飛び上がり（id=2:垂直の板上にばらまかれる）", serialEatSpId = 2)]
	[Tag(tagName="Default",Comment="パックマンアニメーションカーブ")]
	public AnimationCurve _SerialEatSp02JumpAnimCurve;
	/// <summary>
	/// Special id 2 has the same field set again. Its separator label describes ghosts scattered on
	/// a vertical board instead of a horizontal one.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの演出時間(フレーム)")]
	public float _SerialEatSp02JumpTimePacman;
	/// <summary>
	/// Post-eat wait for id 2, independent of the other ids.
	/// </summary>
	[Tag(tagName="Default",Comment="連続食い後、着地前の待ち時間")]
	public float _SerialEatSp02WaitAfterEatTimePacman;
	[Tag(tagName="Default",Comment="パックマン着地の演出時間(フレーム)")]
	public float _SerialEatSp02LandingTimePacman;
	/// <summary>
	/// Height for id 2.
	/// </summary>
	[Tag(tagName="Default",Comment="到達高度")]
	public float _SerialEatSp02JumpHeight;
	/// <summary>
	/// Rate value that works with _SerialEatSp02SpeedUpPacman.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの速度割合")]
	public float _SerialEatSp02PacmanSpeedRate;
	[Tag(tagName="Default",Comment="パックマンの速度変化カーブ")]
	public AnimationCurve _SerialEatSp02SpeedUpPacman;
	/// <summary>
	/// Spread range for id 2. Its board is labelled vertical, unlike id 1's horizontal one.
	/// </summary>
	[Tag(tagName="Default",Comment="分散範囲")]
	public float _SerialEatSp02JumpRange;
	/// <summary>
	/// Min/max frame pair for id 2.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _SerialEatSp02JumpTimeMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _SerialEatSp02JumpTimeMax;
	/// <summary>
	/// Ghost curve for id 2.
	/// </summary>
	[Tag(tagName="Default",Comment="ゴーストアニメーションカーブ")]
	public AnimationCurve _SerialEatSp02JumpGhostAnimCurve;

	//特殊連続食い飛び上がりパラメータ
	[AnimTagSeparator(tagSeparator="特殊連続食い飛び上がり（id=3:列のまま飛び上がる）", serialEatSpId = 3)]
	[Tag(tagName="Default",Comment="パックマンアニメーションカーブ")]
	public AnimationCurve _SerialEatSp03JumpAnimCurve;
	/// <summary>
	/// Special id 3 repeats the shared field set. Its separator label describes ghosts that jump up
	/// while staying in their row.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの演出時間(フレーム)")]
	public float _SerialEatSp03JumpTimePacman;
	/// <summary>
	/// Post-eat wait for id 3.
	/// </summary>
	[Tag(tagName="Default",Comment="連続食い後、着地前の待ち時間")]
	public float _SerialEatSp03WaitAfterEatTimePacman;
	[Tag(tagName="Default",Comment="パックマン着地の演出時間(フレーム)")]
	public float _SerialEatSp03LandingTimePacman;
	/// <summary>
	/// Height for id 3.
	/// </summary>
	[Tag(tagName="Default",Comment="到達高度")]
	public float _SerialEatSp03JumpHeight;
	/// <summary>
	/// Rate value that works with _SerialEatSp03SpeedUpPacman.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの速度割合")]
	public float _SerialEatSp03PacmanSpeedRate;
	[Tag(tagName="Default",Comment="パックマンの速度変化カーブ")]
	public AnimationCurve _SerialEatSp03SpeedUpPacman;
	/// <summary>
	/// Spread range for id 3.
	/// </summary>
	[Tag(tagName="Default",Comment="分散範囲")]
	public float _SerialEatSp03JumpRange;
	/// <summary>
	/// Min/max frame pair for id 3.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _SerialEatSp03JumpTimeMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _SerialEatSp03JumpTimeMax;
	/// <summary>
	/// Ghost curve for id 3.
	/// </summary>
	[Tag(tagName="Default",Comment="ゴーストアニメーションカーブ")]
	public AnimationCurve _SerialEatSp03JumpGhostAnimCurve;

	//特殊連続食い飛び上がりパラメータ
	[AnimTagSeparator(tagSeparator="特殊連続食い飛び上がり（id=4:らせん状に飛び上がる）", serialEatSpId = 4)]
	[Tag(tagName="Default",Comment="パックマンアニメーションカーブ")]
	public AnimationCurve _SerialEatSp04JumpAnimCurve;
	/// <summary>
	/// Special id 4, labelled as a spiral jump, has every field of ids 0 through 3. It also adds
	/// _SerialEatSp04GhostDegree and _SerialEatSp04GhostDiffHeight between the spread range and the
	/// min/max pair.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの演出時間(フレーム)")]
	public float _SerialEatSp04JumpTimePacman;
	/// <summary>
	/// Post-eat wait for id 4.
	/// </summary>
	[Tag(tagName="Default",Comment="連続食い後、着地前の待ち時間")]
	public float _SerialEatSp04WaitAfterEatTimePacman;
	[Tag(tagName="Default",Comment="パックマン着地の演出時間(フレーム)")]
	public float _SerialEatSp04LandingTimePacman;
	/// <summary>
	/// Height for id 4. Per its label, _SerialEatSp04GhostDiffHeight adds a per-placement offset on
	/// top of this.
	/// </summary>
	[Tag(tagName="Default",Comment="到達高度")]
	public float _SerialEatSp04JumpHeight;
	/// <summary>
	/// Rate value that works with _SerialEatSp04SpeedUpPacman.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの速度割合")]
	public float _SerialEatSp04PacmanSpeedRate;
	[Tag(tagName="Default",Comment="パックマンの速度変化カーブ")]
	public AnimationCurve _SerialEatSp04SpeedUpPacman;
	/// <summary>
	/// Spread range for id 4.
	/// </summary>
	[Tag(tagName="Default",Comment="分散範囲")]
	public float _SerialEatSp04JumpRange;
	/// <summary>
	/// The angular step between placed ghosts, found only in the spiral block. Read as degrees, a
	/// value of 30 gives 360 / 30 = 12 placements per full turn.
	/// </summary>
	[Tag(tagName="Default",Comment="この角度毎に配置する")]
	public float _SerialEatSp04GhostDegree;
	/// <summary>
	/// The height offset applied per placement alongside the angular step, found only in id 4. With
	/// an angle of 30 and an offset of 0.5, one full turn of 12 placements would climb 6 units.
	/// </summary>
	[Tag(tagName="Default",Comment="配置する際にずらす高さ")]
	public float _SerialEatSp04GhostDiffHeight;
	/// <summary>
	/// Min/max frame pair for id 4.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _SerialEatSp04JumpTimeMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _SerialEatSp04JumpTimeMax;
	/// <summary>
	/// Ghost curve for id 4.
	/// </summary>
	[Tag(tagName="Default",Comment="ゴーストアニメーションカーブ")]
	public AnimationCurve _SerialEatSp04JumpGhostAnimCurve;

	// ----------------------------
	
	//マップ関連パラメータ

	
	//小面更新マップ間隔
	[AnimTagSeparator(tagSeparator="【マップ関連】")]
	[Tag(tagName="Default",Comment="小面更新のマップ間隔")]
	public float _sameMapDistance;
	
	//小面更新マップ移動にかかる時間
	[Tag(tagName="Default",Comment="小面更新のマップ移動時間（フレーム）")]
	public float _sameMapMoveTime;
	
	//マップの移動アニメーションカーブ
	[Tag(tagName="Default",Comment="通常小面更新のマップ移動曲線")]
	public AnimationCurve _sameStageMapTransAnimCurve1;
	
	//マップの移動アニメーションカーブ
	[Tag(tagName="Default",Comment="【未使用】反転小面更新のマップ移動曲線【未使用】")]
	public AnimationCurve _sameStageRevMapTransAnimCurve2;
	
	//フェードアウトアニメーションカーブ'
	[Tag(tagName="Default",Comment="小面更時のフェードアウト曲線")]
	public AnimationCurve _sameStageFadeoutAnimCurve;
	
	//フェードアウトアニメーション時間
	[Tag(tagName="Default",Comment="小面更時のフェードアウト時間")]
	public float _sameStageFadeoutAnimTime;

	//フェードインアニメーションカーブ'
	[Tag(tagName="Default",Comment="小面更時のフェードイン曲線")]
	public AnimationCurve _sameStageFadeinAnimCurve;
	
	//フェードインアニメーション時間
	[Tag(tagName="Default",Comment="小面更時のフェードイン時間")]
	public float _sameStageFadeinAnimTime;

	//しきい値操作アニメーションカーブ
	[Tag(tagName="Default",Comment="小面更時のbloomThreshold操作曲線")]
	public AnimationCurve _sameStageThresholdAnimCurve;
	
	//ブルーム強度操作アニメーションカーブ
	[Tag(tagName="Default",Comment="小面更時のbloomIntensity操作曲線")]
	public AnimationCurve _sameStageIntensityAnimCurve;

	//使用するデータのID
	[Tag(tagName="Default",Comment="使用する大面更新のデータID")]
	public int _moveOtherMapDataId;
	
	//マップデータテーブル
	[Tag(tagName="Default",Comment="大面更新のパラメータ")]
	public MoveOtherMapData[] _otherStageMapDataTbl;


	//小面更新地震
	//振動幅最小値
	[AnimTagSeparator(tagSeparator="小面更新時のマップ振動パラメータ")]
	[Tag(Comment="マップ振動最小値")]
	public float _sameStageTransMapVibWidthMin;
	//振動幅最大値
	[Tag(Comment="マップ振動最大値")]
	public float _sameStageTransMapVibWidthMax;
	//振動幅減算値
	[Tag(Comment="マップ振動減算値")]
	public float _sameStageTransMapVibWidthDec;
	//振動レベル
	[Tag(Comment="マップ振動レベル")]
	public int _sameStageTransMapVibQuakeLevel;
	//振動時間
	[Tag(Comment="マップ振動スピード(大きいほど遅い)")]
	public float _sameStageTransMapVibQuakeinterval;
	//振動持続時間
	[Tag(Comment="マップ振動持続時間(大きいほど早く消える)")]
	public float _sameStageTransMapVibQuakeweakenSpeed;
	
	//通常小面更新用マップ揺れアニメーションカーブ
	[Tag(tagName="Default",Comment="マップアニメーションカーブ")]
	public AnimationCurve _sameStageTransMapAnimCurve;
	
	//通常小面更新用マップ揺れ角度幅
	[Tag(tagName="Default",Comment="マップ角度(X軸)")]
	public float _sameStageTransMapRotX;
	
	//小面更新用マップ揺れアニメーションにかかる時間
	[Tag(tagName="Default",Comment="アニメーションフレーム数")]
	public float _sameStageTransMapRotTime;
	
	// ----------------------------
	
	//ゴースト関連パラメータ
	//通常小面更新用パラメータ
	
	//通常小面更新ゴーストはける演出用カーブ
	[AnimTagSeparator(tagSeparator="通常小面更新で画面外へはける演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _sameStageTransAnimCurveExit;
	//通常小面更新ゴーストはける演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _sameStageTransAnimHeightExit;
	/// <summary>
	/// The normal same-stage ghost effects come in three groups: exit, enter and stay. Each group
	/// has a curve, a height and a min/max frame pair. This is the lower end of the exit pair.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _sameStageTransAnimTimeExitMin;
	/// <summary>
	/// Upper end of the exit pair. It must not fall below _sameStageTransAnimTimeExitMin.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _sameStageTransAnimTimeExitMax;
	
	//通常小面更新ゴースト外から着地する演出用カーブ
	[AnimTagSeparator(tagSeparator="通常小面更新で画面外から着地する演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _sameStageTransAnimCurveEnter;
	//通常小面更新ゴースト外から着地する演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _sameStageTransAnimHeightEnter;
	/// <summary>
	/// Lower end of the enter pair, for ghosts landing from off screen. It is separate from the
	/// exit pair, so the two phases can take different times.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _sameStageTransAnimTimeEnterMin;
	/// <summary>
	/// Upper end of the enter pair.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _sameStageTransAnimTimeEnterMax;
	
	//通常小面更新ゴースト内にとどまる演出用カーブ
	[AnimTagSeparator(tagSeparator="通常小面更新で画面内にとどまる演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _sameStageTransAnimCurveStay;
	//通常小面更新ゴースト内にとどまる演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _sameStageTransAnimHeightStay;
	/// <summary>
	/// Lower end of the stay pair, for ghosts that remain on screen during the same-stage change.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _sameStageTransAnimTimeStayMin;
	/// <summary>
	/// Upper end of the stay pair.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _sameStageTransAnimTimeStayMax;
	
	//ゴースト関連パラメータ
	//反転小面更新用パラメータ
	//******【未使用】通常は使わない******//
	//【未使用】反転小面更新ゴーストはける演出用カーブ
	[AnimTagSeparator(tagSeparator="【未使用】反転小面更新で画面外へはける演出【未使用】")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _sameStageTransRevAnimCurveExit;
	//【未使用】反転小面更新ゴーストはける演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _sameStageTransRevAnimHeightExit;
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _sameStageTransRevAnimTimeExitMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _sameStageTransRevAnimTimeExitMax;
	
	//反転小面更新ゴースト外から着地する演出用カーブ
	[AnimTagSeparator(tagSeparator="【未使用】反転小面更新で画面外から着地する演出【未使用】")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _sameStageTransRevAnimCurveEnter;
	//反転小面更新ゴースト外から着地する演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _sameStageTransRevAnimHeightEnter;
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _sameStageTransRevAnimTimeEnterMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _sameStageTransRevAnimTimeEnterMax;
	
	//反転小面更新ゴースト内にとどまる演出用カーブ
	[AnimTagSeparator(tagSeparator="【未使用】反転小面更新で画面内にとどまる演出【未使用】")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _sameStageTransRevAnimCurveStay;
	//反転小面更新ゴースト内にとどまる演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _sameStageTransRevAnimHeightStay;
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _sameStageTransRevAnimTimeStayMin;
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _sameStageTransRevAnimTimeStayMax;

	// -----------
	//大面更新
	//通常大面更新用パラメータ
	//通常大面更新ゴーストはける演出用カーブ
	[AnimTagSeparator(tagSeparator="通常大面更新で画面外へはける演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _otherStageTransAnimCurveExit;
	//通常大面更新ゴーストはける演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _otherStageTransAnimHeightExit;
	/// <summary>
	/// The other-stage exit, enter and stay groups mirror the same-stage ones field for field, with
	/// their own values. This is the lower frame bound for exit.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _otherStageTransAnimTimeExitMin;
	/// <summary>
	/// Upper frame bound for the other-stage exit.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _otherStageTransAnimTimeExitMax;
	
	//通常大面更新ゴースト外から着地する演出用カーブ
	[AnimTagSeparator(tagSeparator="通常大面更新で画面外から着地する演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _otherStageTransAnimCurveEnter;
	//通常大面更新ゴースト外から着地する演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _otherStageTransAnimHeightEnter;
	/// <summary>
	/// Lower frame bound for the other-stage enter.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _otherStageTransAnimTimeEnterMin;
	/// <summary>
	/// Upper frame bound for the other-stage enter.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _otherStageTransAnimTimeEnterMax;
	
	//通常大面更新ゴースト内にとどまる演出用カーブ
	[AnimTagSeparator(tagSeparator="通常大面更新で画面内にとどまる演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _otherStageTransAnimCurveStay;
	//通常大面更新ゴースト内にとどまる演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _otherStageTransAnimHeightStay;
	/// <summary>
	/// Lower frame bound for the other-stage stay. The stay height above has a companion
	/// multiplier, _otherStageTransAnimHeightStayRate, declared near the end of the class with a
	/// default of 1.0.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _otherStageTransAnimTimeStayMin;
	/// <summary>
	/// Upper frame bound for the other-stage stay.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _otherStageTransAnimTimeStayMax;
	
	//大面更新
	//反転大面更新用パラメータ
	//反転大面更新ゴーストはける演出用カーブ
	[AnimTagSeparator(tagSeparator="反転大面更新で画面外へはける演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _otherStageTransRevAnimCurveExit;
	//反転大面更新ゴーストはける演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _otherStageTransRevAnimHeightExit;
	/// <summary>
	/// The reversed other-stage groups repeat the exit, enter and stay shape once more with their
	/// own values. This is the lower frame bound for exit.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _otherStageTransRevAnimTimeExitMin;
	/// <summary>
	/// Upper frame bound for the reversed exit.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _otherStageTransRevAnimTimeExitMax;
	
	//反転大面更新ゴースト外から着地する演出用カーブ
	[AnimTagSeparator(tagSeparator="反転大面更新で画面外から着地する演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _otherStageTransRevAnimCurveEnter;
	//反転大面更新ゴースト外から着地する演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _otherStageTransRevAnimHeightEnter;
	/// <summary>
	/// Lower frame bound for the reversed enter.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _otherStageTransRevAnimTimeEnterMin;
	/// <summary>
	/// Upper frame bound for the reversed enter.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _otherStageTransRevAnimTimeEnterMax;
	
	//反転大面更新ゴースト内にとどまる演出用カーブ
	[AnimTagSeparator(tagSeparator="反転大面更新で画面内にとどまる演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _otherStageTransRevAnimCurveStay;
	//反転大面更新ゴースト内にとどまる演出用パラメータ
	[Tag(tagName="Default",Comment="到達高度")]
	public float _otherStageTransRevAnimHeightStay;
	/// <summary>
	/// Lower frame bound for the reversed stay. Its height also has a multiplier,
	/// _otherStageTransRevAnimHeightStayRate, declared near the end with a default of 1.0.
	/// </summary>
	[Tag(tagName="Default",Comment="最小時間(フレーム)")]
	public float _otherStageTransRevAnimTimeStayMin;
	/// <summary>
	/// Upper frame bound for the reversed stay.
	/// </summary>
	[Tag(tagName="Default",Comment="最大時間(フレーム)")]
	public float _otherStageTransRevAnimTimeStayMax;
	//------------//

	//反転面更新用パラメータ
	[AnimTagSeparator(tagSeparator="反転面更新でのボス移動演出")]
	[Tag(tagName="Default",Comment="アニメーションカーブ")]
	public AnimationCurve _stageTransRevAnimCurveBoss;
	/// <summary>
	/// The boss movement during a reversed stage change uses one curve with this distance, a
	/// duration, a lead-in time and a maze-destroy moment, all counted in frames.
	/// </summary>
	[Tag(tagName="Default",Comment="最大距離")]
	public float _stageTransRevAnimDistanceBoss;
	/// <summary>
	/// Length of the boss move in frames, as a float.
	/// </summary>
	[Tag(tagName="Default",Comment="時間(フレーム)")]
	public float _stageTransRevAnimTimeBoss;
	/// <summary>
	/// Frames spent blending into the move. It is kept apart from _stageTransRevAnimTimeBoss, so
	/// the blend and the move can be tuned separately.
	/// </summary>
	[Tag(tagName="Default",Comment="移動演出への遷移時間(フレーム)")]
	public float _stageTransRevAnimTransTimeBoss;
	/// <summary>
	/// The frame at which the maze is destroyed during this move. Its label gives no other
	/// reference point, so a value beyond _stageTransRevAnimTimeBoss may never be reached within
	/// the move.
	/// </summary>
	[Tag(tagName="Default",Comment="メイズ破壊タイミング(フレーム)")]
	public float _stageTransRevDestroyMazeTimeBoss;
	//------------//
	
	// ----------------------------
	//ボス演出
	//待機演出
	[AnimTagSeparator(tagSeparator="ボス待機演出")]
	[Tag(tagName="Default",Comment="待機移動カーブ(X方向)")]
	public AnimationCurve _BossWaitCurveX;
	/// <summary>
	/// The X and Y wait curves each pair with a distance: _BossWaitCurveX with _BossWaitMoveX and
	/// _BossWaitCurveY with _BossWaitMoveY, so the two axes can differ in both shape and size.
	/// </summary>
	[Tag(tagName="Default",Comment="待機移動カーブ(Y方向)")]
	public AnimationCurve _BossWaitCurveY;
	/// <summary>
	/// X distance for the waiting motion, which works with _BossWaitCurveX.
	/// </summary>
	[Tag(tagName="Default",Comment="待機移動距離(X方向)")]
	public float _BossWaitMoveX;
	/// <summary>
	/// Y distance for the waiting motion, which works with _BossWaitCurveY.
	/// </summary>
	[Tag(tagName="Default",Comment="待機移動距離(Y方向)")]
	public float _BossWaitMoveY;
	/// <summary>
	/// A separate waiting distance, kept apart from the per-axis X and Y values.
	/// </summary>
	[Tag(tagName="Default",Comment="待機距離")]
	public float _BossWaitDistance;
	/// <summary>
	/// Loop length of the waiting motion. The boss timings are typed int, unlike the float frame
	/// times elsewhere, so only whole frames can be entered.
	/// </summary>
	[Tag(tagName="Default",Comment="待機ループ時間")]
	public int _BossWaitLoopTime;
	/// <summary>
	/// Whole-frame time to blend into the waiting state.
	/// </summary>
	[Tag(tagName="Default",Comment="待機演出への遷移時間")]
	public int _BossWaitTransTime;
	//------------//
	
	//攻撃1演出
	[AnimTagSeparator(tagSeparator="ボスメイズ攻撃(1回目)演出")]
	[Tag(tagName="Default",Comment="攻撃移動カーブ(Z方向)")]
	public AnimationCurve _BossAttack1Curve;
	/// <summary>
	/// Distance for the first maze attack, which works with the Z-axis _BossAttack1Curve above.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃距離")]
	public float _BossAttack1Distance;
	/// <summary>
	/// Duration of the first attack in whole frames.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃時間")]
	public int _BossAttack1Time;
	/// <summary>
	/// Lead-in to the first attack. It is separate from _BossAttack1Time, so the blend and the
	/// strike can be tuned apart.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃演出への遷移時間")]
	public int _BossAttack1TransTime;
	//------------//
	
	//攻撃2演出
	[AnimTagSeparator(tagSeparator="ボスメイズ攻撃(2回目)演出")]
	[Tag(tagName="Default",Comment="攻撃移動カーブ(Z方向)")]
	public AnimationCurve _BossAttack2Curve;
	/// <summary>
	/// The second attack repeats the first one's shape with its own values. Changing one leaves the
	/// other unchanged.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃距離")]
	public float _BossAttack2Distance;
	/// <summary>
	/// Duration of the second attack in whole frames.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃時間")]
	public int _BossAttack2Time;
	/// <summary>
	/// Lead-in to the second attack.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃演出への遷移時間")]
	public int _BossAttack2TransTime;
	//------------//
	
	//破壊演出
	[AnimTagSeparator(tagSeparator="ボスメイズ破壊演出")]
	[Tag(tagName="Default",Comment="攻撃前移動カーブ(Z方向)")]
	public AnimationCurve _BossDestroyCurve;
	/// <summary>
	/// The destroy effect splits into a phase before the attack and a phase after it. Each phase
	/// has its own Z curve and whole-frame duration, and both share _BossDestroyDistance.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃前時間")]
	public int _BossDestroyTime;
	/// <summary>
	/// Z-axis curve for the phase after the attack. It is independent of _BossDestroyCurve.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃後移動カーブ(Z方向)")]
	public AnimationCurve _BossDestroyAfterCurve;
	/// <summary>
	/// Length of the phase after the attack, in whole frames.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃後時間")]
	public int _BossDestroyAfterTime;
	/// <summary>
	/// The single distance used by both the before and after phases.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃距離")]
	public float _BossDestroyDistance;
	/// <summary>
	/// Lead-in frames to the destroy effect.
	/// </summary>
	[Tag(tagName="Default",Comment="攻撃演出への遷移時間")]
	public int _BossDestroyTransTime;
	/// <summary>
	/// Unlike _stageTransRevDestroyMazeTimeBoss, this moment is counted from time-up per its label,
	/// not from the start of a move.
	/// </summary>
	[Tag(tagName="Default",Comment="メイズ破壊タイミング(タイムアップからの相対フレーム時間)")]
	public int _BossDestroyMazeTime;
	//------------//

	//登場演出
	[AnimTagSeparator(tagSeparator="ボス登場演出")]
	[Tag(tagName="Default",Comment="出現位置(Z方向)")]
	public float _BossAppearDistance;
	/// <summary>
	/// Whole frames to wait once the boss appears.
	/// </summary>
	[Tag(tagName="Default",Comment="出現時の待ち時間(フレーム)")]
	public int _BossAppearWaitTime;
	/// <summary>
	/// Spread range for where minions appear before they combine into the boss.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの出現位置の分散範囲")]
	public float _BossAppearBossMinionAppearRange;
	/// <summary>
	/// The base combine time, which _BossAppearBossCombineTimeCurve scales.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流時間(フレーム)")]
	public int _BossAppearBossCombineTime;
	/// <summary>
	/// Per its label, 1.0 on this curve stands for the last minion's combine time. With
	/// _BossAppearBossCombineTime at 40, a curve value of 0.5 would mean 20 frames.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流時間の変化カーブ(1.0=最後のミニオンの合流時間)")]
	public AnimationCurve _BossAppearBossCombineTimeCurve;
	/// <summary>
	/// Curve over the distance from start to end point for a combining minion.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流移動カーブ(始点から終点までの距離)")]
	public AnimationCurve _BossAppearBossCombineCurve;
	/// <summary>
	/// Pause after the minions have combined, before the squeeze.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の待ち時間(フレーム)")]
	public int _BossAppearBossCombineWaitTime;
	/// <summary>
	/// The squeeze runs over this many frames, shaped by _BossAppearBossCombineCompressCurve.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の収縮時間(フレーム)")]
	public int _BossAppearBossCombineCompressTime;
	/// <summary>
	/// Target scale of the squeeze. It is a plain float, so a value above 1 would enlarge rather
	/// than shrink.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の収縮スケール")]
	public float _BossAppearBossCombineCompressScale;
	/// <summary>
	/// Curve shaping the squeeze scale over _BossAppearBossCombineCompressTime.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の収縮スケールのカーブ")]
	public AnimationCurve _BossAppearBossCombineCompressCurve;
	/// <summary>
	/// The expansion after the squeeze takes this many frames and is shaped by the curve below.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの収縮後の拡大時間(フレーム)")]
	public int _BossAppearBossCombineExpansionTime;
	/// <summary>
	/// Curve shaping the expansion scale.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの収縮後の拡大スケールのカーブ")]
	public AnimationCurve _BossAppearBossCombineExpansionCurve;
	/// <summary>
	/// Wait before the approach. Per the later labels, it counts toward the cap on the countdown
	/// timings below.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス接近前の待機時間(フレーム)")]
	public int _BossAppearBossCombineExpansionWaitTime;
	/// <summary>
	/// Length of the approach. Together with the wait above, it forms the cap that several labels
	/// give for the countdown fields.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス接近時間(フレーム)")]
	public int _BossAppearBossApproachTime;
	/// <summary>
	/// Z-axis curve for the approach.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス接近カーブ(Z方向)")]
	public AnimationCurve _BossAppearBossApproachCurve;
	/// <summary>
	/// Height from which the escape effect starts.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの出現高さ")]
	public float _BossAppearPacEscapeHeight;
	/// <summary>
	/// Duration of the off-screen entrance.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの画面外からの出現時間(フレーム)")]
	public int _BossAppearPacEscapeTime;
	/// <summary>
	/// Counted backwards from the end of the demo and capped at approach plus wait. With an
	/// approach of 60 and a wait of 30, values up to 90 fit, and nothing here enforces that cap.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの画面外からの出現開始時間(デモ終了の何フレーム前か[上限=ボス接近+待機時間])")]
	public int _BossAppearPacEscapeStartTime;
	/// <summary>
	/// Duration of the maze move, whose start is set by _BossAppearMazeMoveStartTime.
	/// </summary>
	[Tag(tagName="Default",Comment="メイズ移動時間(フレーム)")]
	public int _BossAppearMazeMoveTime;
	/// <summary>
	/// Another countdown from the demo's end, under the same approach-plus-wait cap.
	/// </summary>
	[Tag(tagName="Default",Comment="メイズ移動開始時間(デモ終了の何フレーム前か[上限=ボス接近+待機時間])")]
	public int _BossAppearMazeMoveStartTime;
	/// <summary>
	/// Countdown value, where a larger number means earlier. For READY to show before GO!, this
	/// value must exceed _BossAppearShowGoTime.
	/// </summary>
	[Tag(tagName="Default",Comment="READY表示開始時間(デモ終了の何フレーム前か[上限=ボス接近+待機時間])")]
	public int _BossAppearShowReadyTime;
	/// <summary>
	/// Countdown value for GO!, under the same cap. It should be smaller than
	/// _BossAppearShowReadyTime.
	/// </summary>
	[Tag(tagName="Default",Comment="GO!表示開始時間(デモ終了の何フレーム前か[上限=ボス接近+待機時間])")]
	public int _BossAppearShowGoTime;
	/// <summary>
	/// Camera offset from the boss, not a world position. It goes with
	/// _BossAppearBossMinionAppearCameraPers.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス登場演出開始時のカメラ位置(ボスとの相対座標)")]
	public Vector3 _BossAppearBossMinionAppearCameraPos;
	/// <summary>
	/// Per its label, the camera's field of view at the start of the appearance.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス登場演出開始時のカメラ画角")]
	public float _BossAppearBossMinionAppearCameraPers;
	/// <summary>
	/// Camera offset and field of view for the combine stage. _BossAppearBossCombineCameraTime sets
	/// the frames taken to move there.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流時のカメラ位置(ボスとの相対座標)")]
	public Vector3 _BossAppearBossCombineCameraPos;
	[Tag(tagName="Default",Comment="ボスミニオンの合流時のカメラ画角")]
	public float _BossAppearBossCombineCameraPers;
	/// <summary>
	/// Float frame count, unlike the int boss times around it, so fractional values can be saved.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流時のカメラへの遷移時間(フレーム)")]
	public float _BossAppearBossCombineCameraTime;
	/// <summary>
	/// Camera offset from the boss for the squeeze stage.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の収縮時のカメラ位置(ボスとの相対座標)")]
	public Vector3 _BossAppearBossCombineCompressCameraPos;
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の収縮時のカメラ画角")]
	public float _BossAppearBossCombineCompressCameraPers;
	/// <summary>
	/// Frames taken to move the camera to the squeeze framing.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの合流後の収縮時のカメラへの遷移時間(フレーム)")]
	public float _BossAppearBossCombineCompressCameraTime;
	/// <summary>
	/// Frames taken to hand control back to the game camera at the end of the appearance.
	/// </summary>
	[Tag(tagName="Default",Comment="ゲームカメラへの遷移時間(フレーム)")]
	public float _BossAppearGameCameraTime;
	//------------//

	//退場演出
	[Tag(tagName="Default",Comment="メイズがはける時間(フレーム)")]
	[AnimTagSeparator(tagSeparator="ボス退場演出")]
	public int _BossExitMazeMoveTime;
	/// <summary>
	/// Per its label, all clone characters have appeared within this span.
	/// </summary>
	[Tag(tagName="Default",Comment="全分身パックマンが出現するまでの時間(フレーム)")]
	public int _BossExitPacMinionAppearIntervalTime;
	/// <summary>
	/// Time each clone spends moving in as it appears.
	/// </summary>
	[Tag(tagName="Default",Comment="分身パックマンの出現移動時間(フレーム)")]
	public int _BossExitPacMinionAppearMoveTime;
	/// <summary>
	/// Spread range for where clones appear.
	/// </summary>
	[Tag(tagName="Default",Comment="分身パックマンの出現位置の分散範囲")]
	public float _BossExitPacMinionAppearRange;
	/// <summary>
	/// Curve over the distance from start to end point for a clone's entry.
	/// </summary>
	[Tag(tagName="Default",Comment="分身パックマンの出現移動カーブ(始点から終点までの距離)")]
	public AnimationCurve _BossExitPacMinionAppearMoveCurve;
	/// <summary>
	/// Wait before the attack on the boss.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのボス攻撃待機時間(フレーム)")]
	public int _BossExitPacMinionAttackWaitTime;
	/// <summary>
	/// Duration of that attack.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのボス攻撃時間(フレーム)")]
	public int _BossExitPacMinionAttackTime;
	/// <summary>
	/// Curve shaping the attack movement.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのボス攻撃移動カーブ")]
	public AnimationCurve _BossExitPacMinionAttackMoveCurve;
	/// <summary>
	/// Target distance from the boss. Typed int, so only whole units can be entered.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのボス攻撃ターゲット距離(ボスからの距離)")]
	public int _BossExitPacMinionAttackTgtDistance;
	/// <summary>
	/// Frames taken to return after the attack.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのボス攻撃戻り時間(フレーム)")]
	public int _BossExitPacMinionAttackReturnTime;
	/// <summary>
	/// Curve shaping the return movement.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのボス攻撃戻り移動カーブ")]
	public AnimationCurve _BossExitPacMinionAttackReturnMoveCurve;
	/// <summary>
	/// The distance at which the boss starts its exit.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの退場開始距離")]
	public float _BossExitBossStartDistance;
	/// <summary>
	/// Curve for the boss's move to that start point.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの退場開始位置への移動カーブ(始点から終点までの距離)")]
	public AnimationCurve _BossExitBossStartMoveCurve;
	/// <summary>
	/// Squeeze time before the burst, typed float where most boss times are int.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散前の収縮時間")]
	public float _BossExitBossCompressTime;
	/// <summary>
	/// Target scale of the squeeze before the burst.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散前の収縮スケール")]
	public float _BossExitBossCompressScale;
	/// <summary>
	/// Curve shaping that squeeze.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散前の収縮スケールのカーブ")]
	public AnimationCurve _BossExitBossCompressCurve;
	/// <summary>
	/// Duration of the minion burst.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの爆散時間")]
	public int _BossExitBossMinionExplosionTime;
	/// <summary>
	/// Curve giving the position ratio of minions as they scatter.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの爆散位置割合カーブ")]
	public AnimationCurve _BossExitBossMinionExplosionRateCurve;
	/// <summary>
	/// Scatter range as an int.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンの爆散範囲")]
	public int _BossExitBossMinionExplosionRange;
	/// <summary>
	/// Spiral radius, angle step and Z step for placing minions to be eaten, all typed int. With a
	/// step of 30, one turn holds 12 placements.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンのらせん配置半径")]
	public int _BossExitBossMinionEatPlaceRadius;
	/// <summary>
	/// Angle step between minions on the spiral.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンのらせん配置間隔(角度)")]
	public int _BossExitBossMinionEatPlaceDegree;
	/// <summary>
	/// Z step between successive spiral placements.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオンのらせん配置間隔(Z)")]
	public int _BossExitBossMinionEatPlaceDiffZ;
	/// <summary>
	/// The whole-spiral radius and angle, separate from the per-minion spiral values above.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオン全体のらせん配置半径")]
	public int _BossExitBossMinionEatPlaceWholeRadius;
	/// <summary>
	/// Angle step for the whole spiral.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスミニオン全体のらせん配置間隔(角度)")]
	public int _BossExitBossMinionEatPlaceWholeDegree;
	//★2★以上の全滅式で、ボスミニオン内の全体のらせんをグループに分割して配置し、分離して捕食案内する処理で使用
	[Tag(tagName="Default",Comment="ボスミニオンの数")]
	public int _BossExitBossMinionNum;
	//★2★以上の全滅式で使用
	[Tag(tagName="Default",Comment="ボスミニオンの仮想トレイン数")]
	public int _BossExitBossMinionTrainNum;
	/// <summary>
	/// Eating speed rate. It works with _BossExitPacEatSpeedRateCurve, as in the serial-eat speed
	/// pairs.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの捕食速度割合")]
	public float _BossExitPacEatSpeedRate;
	/// <summary>
	/// Curve applied with _BossExitPacEatSpeedRate.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの捕食速度割合のカーブ")]
	public AnimationCurve _BossExitPacEatSpeedRateCurve;
	/// <summary>
	/// Base time for judging a perfect eat.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンのパーフェクト食いの基準時間(フレーム)")]
	public int _BossExitPacPerfectEatBaseTime;
	/// <summary>
	/// Counted from the start of the music, not from the start of the exit effect, per its label.
	/// </summary>
	[Tag(tagName="Default",Comment="クリア表示開始時間(BGM開始からの経過フレーム)")]
	public int _BossExitShowClearTime;
	/// <summary>
	/// Wait after the clear display for the three-star case. _BossExitClearWaitTime2 covers the
	/// one- and two-star cases.
	/// </summary>
	[Tag(tagName="Default",Comment="クリア表示後の待機時間[★★★用](フレーム)")]
	public int _BossExitClearWaitTime;
	/// <summary>
	/// Wait after the clear display for the one- and two-star cases.
	/// </summary>
	[Tag(tagName="Default",Comment="クリア表示後の待機時間[★1,★2用](フレーム)")]
	public int _BossExitClearWaitTime2;
	/// <summary>
	/// The frame from which skipping is accepted during the clear display. Its label applies it to
	/// the three-star case.
	/// </summary>
	[Tag(tagName="Default",Comment="クリア表示中のスキップ受付開始時間[★★★用](フレーム)")]
	public int _BossExitClearEnableSkipTime;
	/// <summary>
	/// Tunnel speed curve up to the clear display. It works with _BossExitClearTunnelMaxSpeed.
	/// </summary>
	[Tag(tagName="Default",Comment="トンネル速度曲線(クリア表示開始まで)")]
	public AnimationCurve _BossExitClearTunnelSpeedCurve;
	/// <summary>
	/// Top speed of the tunnel.
	/// </summary>
	[Tag(tagName="Default",Comment="トンネル最大速度")]
	public float _BossExitClearTunnelMaxSpeed;
	/// <summary>
	/// Duration of the fly-away.
	/// </summary>
	[Tag(tagName="Default",Comment="飛び去る時間(フレーム)")]
	public int _BossExitFlyAwayTime;
	/// <summary>
	/// Z distance of the fly-away, typed int.
	/// </summary>
	[Tag(tagName="Default",Comment="飛び去る距離(Z)")]
	public int _BossExitFlyAwayDistance;
	/// <summary>
	/// Curve shaping the fly-away movement.
	/// </summary>
	[Tag(tagName="Default",Comment="飛び去る移動カーブ")]
	public AnimationCurve _BossExitFlyAwayCurve;
	/// <summary>
	/// XY range of the fly-away, which spreads it sideways alongside the Z distance.
	/// </summary>
	[Tag(tagName="Default",Comment="飛び去る範囲(XY)")]
	public float _BossExitFlyAwayRange;
	/// <summary>
	/// The frame from which skipping is accepted during the fly-away.
	/// </summary>
	[Tag(tagName="Default",Comment="飛び去り中のスキップ受付開始時間(フレーム)")]
	public int _BossExitFlyAwayEnableSkipTime;
	/// <summary>
	/// Two orbit radii for the clones: this one and a nearer one in
	/// _BossExitPacMinionEndOrbitRadius2.
	/// </summary>
	[Tag(tagName="Default",Comment="分身パックマンの周回半径")]
	public float _BossExitPacMinionEndOrbitRadius;
	/// <summary>
	/// The nearer orbit radius.
	/// </summary>
	[Tag(tagName="Default",Comment="分身パックマンの周回半径(近距離)")]
	public float _BossExitPacMinionEndOrbitRadius2;
	/// <summary>
	/// Orbit speed as an angle step per tick, read as degrees from the name.
	/// </summary>
	[Tag(tagName="Default",Comment="分身パックマンの周回速度(角速度)")]
	public float _BossExitPacMinionEndOrbitDegree;
	/// <summary>
	/// Camera offsets from here through the explosion framing are measured from the midpoint
	/// between the boss and the player. The eating and end framings below use the player as the
	/// reference instead.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス退場演出開始時のカメラ位置(ボスとパックマンの中間との相対座標)")]
	public Vector3 _BossExitStartCameraPos;
	[Tag(tagName="Default",Comment="ボス退場演出開始時のカメラ画角")]
	public float _BossExitStartCameraPers;
	/// <summary>
	/// Frames taken to move the camera to the starting framing.
	/// </summary>
	[Tag(tagName="Default",Comment="ボス退場演出開始時のカメラへの遷移時間(フレーム)")]
	public float _BossExitStartCameraTime;
	/// <summary>
	/// Camera offset from the midpoint for the squeeze before the burst.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散前の収縮時のカメラ位置(ボスとパックマンの中間との相対座標)")]
	public Vector3 _BossExitBossCompressCameraPos;
	[Tag(tagName="Default",Comment="ボスの爆散前の収縮時のカメラ画角")]
	public float _BossExitBossCompressCameraPers;
	/// <summary>
	/// Frames taken to move the camera to the squeeze framing.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散前の収縮時のカメラへの遷移時間(フレーム)")]
	public float _BossExitBossCompressCameraTime;
	/// <summary>
	/// Camera offset from the midpoint for the burst.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散時のカメラ位置(ボスとパックマンの中間との相対座標)")]
	public Vector3 _BossExitBossExplosionCameraPos;
	[Tag(tagName="Default",Comment="ボスの爆散時のカメラ画角")]
	public float _BossExitBossExplosionCameraPers;
	/// <summary>
	/// Frames taken to move the camera to the burst framing.
	/// </summary>
	[Tag(tagName="Default",Comment="ボスの爆散時のカメラへの遷移時間(フレーム)")]
	public float _BossExitBossExplosionCameraTime;
	/// <summary>
	/// From here on, the reference point switches to the player alone, so reusing a midpoint offset
	/// here would frame a different spot.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの捕食時のカメラ位置(パックマンとの相対座標)")]
	public Vector3 _BossExitPacEatCameraPos;
	[Tag(tagName="Default",Comment="パックマンの捕食時のカメラ画角")]
	public float _BossExitPacEatCameraPers;
	/// <summary>
	/// Frames taken to move the camera to the eating framing.
	/// </summary>
	[Tag(tagName="Default",Comment="パックマンの捕食時のカメラへの遷移時間(フレーム)")]
	public float _BossExitPacEatCameraTime;
	/// <summary>
	/// Final camera offset from the player.
	/// </summary>
	[Tag(tagName="Default",Comment="終了時のカメラ位置(パックマンとの相対座標)")]
	public Vector3 _BossExitEndCameraPos;
	[Tag(tagName="Default",Comment="終了時のカメラ画角")]
	public float _BossExitEndCameraPers;
	/// <summary>
	/// Frames taken to move the camera to the final framing.
	/// </summary>
	[Tag(tagName="Default",Comment="終了時のカメラへの遷移時間(フレーム)")]
	public float _BossExitEndCameraTime;
	//------------//
		

	// ----------------------------
	//パックマン専用演出パラメータ

	//共通
	
	//.ボムジャンプ
	[AnimTagSeparator(tagSeparator="パックマンボムジャンプ演出")]
	[Tag(tagName="Default",Comment="ボムジャンプカーブ")]
	public AnimationCurve _BombJumpPacmanCurve;
	/// <summary>
	/// Unlike the Tag attributes around it, this one sets no tagName.
	/// </summary>
	[Tag(Comment="ボムジャンプの最高高度")]
	public float _BombJumpPacmanHeight;
	/// <summary>
	/// Base movement speed of the bomb jump.
	/// </summary>
	[Tag(Comment="ボムジャンプの移動基準スピード")]
	public float _BombJumpPacmanSpeed;
	/// <summary>
	/// The bomb jump has its own map tilt curve, angle and length, separate from the same-stage map
	/// shake values.
	/// </summary>
	[Tag(tagName="Default",Comment="マップアニメーションカーブ")]
	public AnimationCurve _BombJumpMapAnimCurve;
	/// <summary>
	/// X-axis tilt angle of the map during the bomb jump.
	/// </summary>
	[Tag(tagName="Default",Comment="マップ角度(X軸)")]
	public float _BombJumpMapRotX;
	/// <summary>
	/// Frame count of the map tilt.
	/// </summary>
	[Tag(tagName="Default",Comment="アニメーションフレーム数")]
	public float _BombJumpMapRotTime;
	/// <summary>
	/// Near threshold for choosing a motion. It works with _BombJumpPacmanDistL, so the near value
	/// should stay below the far one.
	/// </summary>
	[Tag(tagName="Default",Comment="ボムジャンプモーション判定距離(近)")]
	public float _BombJumpPacmanDistS;
	/// <summary>
	/// Far threshold for choosing a motion.
	/// </summary>
	[Tag(tagName="Default",Comment="ボムジャンプモーション判定距離(遠)")]
	public float _BombJumpPacmanDistL;
	//------------//

	//.ギミックジャンプ
	[AnimTagSeparator(tagSeparator="パックマンギミックジャンプ演出")]
	[Tag(tagName="Default",Comment="ギミックジャンプカーブ")]
	public AnimationCurve _GimmickJumpPacmanCurve;
	/// <summary>
	/// The gimmick jump repeats the bomb jump's curve, height, speed and near/far thresholds, but
	/// has no map tilt fields.
	/// </summary>
	[Tag(Comment="ギミックジャンプの最高高度")]
	public float _GimmickJumpPacmanHeight;
	/// <summary>
	/// Base movement speed of the gimmick jump.
	/// </summary>
	[Tag(Comment="ギミックジャンプの移動基準スピード")]
	public float _GimmickJumpPacmanSpeed;
	/// <summary>
	/// Near threshold for choosing a motion, which should stay below _GimmickJumpPacmanDistL.
	/// </summary>
	[Tag(tagName="Default",Comment="ギミックジャンプモーション判定距離(近)")]
	public float _GimmickJumpPacmanDistS;
	/// <summary>
	/// Far threshold for choosing a motion.
	/// </summary>
	[Tag(tagName="Default",Comment="ギミックジャンプモーション判定距離(遠)")]
	public float _GimmickJumpPacmanDistL;
	//------------//

	// ----------------------------
	//ミニオン専用演出パラメータ

	//共通
	
	//.トレイン合流ジャンプ
	[AnimTagSeparator(tagSeparator="ミニオンがトレイン合流する演出")]
	[Tag(tagName="Default",Comment="トレイン合流ジャンプカーブ")]
	public AnimationCurve _MergeTrainJumpMinionCurve;
	/// <summary>
	/// The train-merge jump has only a curve, this height and a speed, and no near or far
	/// thresholds.
	/// </summary>
	[Tag(Comment="トレイン合流ジャンプの最高高度")]
	public float _MergeTrainJumpMinionHeight;
	/// <summary>
	/// Base movement speed of the merge jump.
	/// </summary>
	[Tag(Comment="トレイン合流ジャンプの移動基準スピード")]
	public float _MergeTrainJumpMinionSpeed;
	//------------//

	// ----------------------------
	//ゴースト専用演出パラメータ

	//共通
	
	//.怒り演出
	[AnimTagSeparator(tagSeparator="ゴーストが怒る演出")]
	[Tag(tagName="Default",Comment="ゴースト怒りジャンプカーブ")]
	public AnimationCurve _AngryJumpGhostCurve;
	/// <summary>
	/// The angry-ghost group has just a curve and this height, with no time or speed field.
	/// </summary>
	[Tag(Comment="ゴースト怒りジャンプの最高高度")]
	public float _AngryJumpGhostHeight;
	//------------//

	// ----------------------------
	
	// 演出パラメータ
	
	//1UPアイテム着地演出カーブ
	[AnimTagSeparator(tagSeparator="1UPアイテムが画面外から着地する演出")]
	[Tag(tagName="Default",Comment="1UPアイテム出現カーブ")]
	public AnimationCurve _1UPAppearCurve;
	
	//1UPアイテム着地演出高度
	[Tag(tagName="Default",Comment="1UPアイテム出現高度")]
	public float _1UPAppearHeight;
	
	//1UPアイテム着地演出時間
	[Tag(tagName="Default",Comment="1UPアイテム出現時間")]
	public float _1UPAppearTime;
	
	//ボムアイテム着地演出用パラメータ
	//ボムアイテム着地演出カーブ
	[AnimTagSeparator(tagSeparator="ボムアイテムがパックマンに降ってくる演出")]
	[Tag(tagName="Default",Comment="ボムアイテム出現カーブ")]
	public AnimationCurve _BombItemAppearCurve;
	
	//ボムアイテム着地演出高度
	[Tag(tagName="Default",Comment="ボムアイテム出現高度")]
	public float _BombItemAppearHeight;
	
	//ボムアイテム着地演出時間
	[Tag(tagName="Default",Comment="ボムアイテム出現時間")]
	public float _BombItemAppearTime;
	// ----------------------------	
	//連続食い表示
	
	//通常連続食い表示ゴーストモデル表示倍率
	[AnimTagSeparator(tagSeparator="連続食い共通", serialEatId = 0)]
	[Tag(tagName="Default",Comment="通常連続食いゴーストモデルの表示倍率")]
	public float _SerialEatMinionsScale = 1.0f;
	
	//特殊連続食い表示ゴーストモデル表示倍率
	[Tag(tagName="Default",Comment="特殊連続食いゴーストモデルの表示倍率")]
	public float _SerialEatSpMinionsScale = 1.0f;
	
	//通常大面更新ゴースト内にとどまる演出用パラメータ追加倍率
	[Tag(tagName="Default",Comment="ゴーストの到達高度倍率")]
	public float _otherStageTransAnimHeightStayRate = 1.0f;
	
	//反転大面更新ゴースト内にとどまる演出用パラメータ追加倍率
	[Tag(tagName="Default",Comment="ゴーストの到達高度倍率")]
	public float _otherStageTransRevAnimHeightStayRate = 1.0f;
	
	//フロアの透明度
	[AnimTagSeparator(tagSeparator="フロアの透明度")]
	[Tag(tagName="Default",Comment="通常面のフロアの透明度")]
	[Range (0.0f, 1.0f)]
	public float _FloorBaseAlphaRate = 1.0f;
	
	//フロアの透明度
	[Range (0.0f, 1.0f)]
	[Tag(tagName="Default",Comment="ボス面のフロアの透明度")]
	public float _FloorBaseAlphaRateBoss = 1.0f;
	

	//エフェクト
	//ブレーキの速度（大）
	[AnimTagSeparator(tagSeparator="エフェクト")]
	[Tag(tagName="Default",Comment="ブレーキ(大)速度")]
	public float _EffectBrakeLSpeed = 0.25f;
	
	//ブレーキの速度（中）
	[Tag(tagName="Default",Comment="ブレーキ(中)速度")]
	public float _EffectBrakeMSpeed = 0.15f;
	
	//火花の速度（大）
	[Tag(tagName="Default",Comment="壁火花(大)速度")]
	public float _EffectSparkLSpeed = 0.25f;
	
	//火花の速度（中）
	[Tag(tagName="Default",Comment="壁火花(中)速度")]
	public float _EffectSparkMSpeed = 0.15f;
	
	//連続食い軌跡の減衰率
	[Tag(tagName="Default",Comment="連続食い軌跡減衰率")]
	public float _EffectTrailEndRate = 0.85f;
	// ----------------------------
}
