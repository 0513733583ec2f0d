/*
 * A ScriptableObject of camera settings that other code reads through public fields. These include
 * boss-sequence camera ids, debug and normal camera poses, map slant tables, auto-eat camera
 * presets, title and transition timings, and camera prefabs. Each field carries a Tag attribute
 * with a display comment. The first field of each block also has a CameraTagSeparator attribute
 * holding that block's heading. The auto-eat blocks additionally set serialEatId to 0 through 4,
 * while all other separators keep the constructor's -1.
 */
using UnityEngine;
using PCE2;

/// <summary>
/// カメラ設定パラメータ
/// </summary>
[CreateAssetMenu]
public class CameraSettingParam : ScriptableObject
{
	/// <summary>
	/// カメラ移動タイプ
	/// </summary>
	public enum CameraMoveType
	{
		/// <summary>
		/// Starts at 0 so the following members take 1 to 4 in order. Unity stores enum fields as
		/// integers, so inserting or reordering members changes the meaning of values already saved
		/// in assets.
		/// </summary>
		MOVE_IN_CLOSER = 0, //移動カメラ（近づく）
		MOVE_TO_POSITION, //移動カメラ（絶対座標へ移動）
		MOVE_TO_RELATIVE_POS, //移動カメラ（相対位置へ移動）
		ROTATE, //回転カメラ
		ROTATE_AND_CLOSER, //回転カメラ（近づく）
	}

	/// <summary>
	/// カメラ位置のタイプ
	/// </summary>
	public enum CameraPosType
	{
		/// <summary>
		/// Explicit 0 start, so PACMAN_RELATIVE is 1 and PACMAN_RELATIVE2 is 2. Saved assets hold
		/// these numbers, not the names.
		/// </summary>
		POSITION = 0,   // カメラ移動位置が絶対位置
		PACMAN_RELATIVE,// カメラ移動位置がパックマンからの相対位置
		PACMAN_RELATIVE2,// カメラ移動位置がパックマンからの相対位置、かつ（のXZ座標を除く）
	}

	/// <summary>
	/// 注視点のタイプ
	/// </summary>
	public enum LookAtType : int
	{
		/// <summary>
		/// Declared with an int base; values run from POSITION = 0 to INIT_TARGET_POS = 4 in
		/// declaration order.
		/// </summary>
		POSITION = 0,   //  注視点が絶対位置
		PACMAN,         //  注視点がパックマンからの相対位置
		AVERAGE_POS,    // カメラ移動位置がミッション敵２匹の位置
		AVERAGE_POS2,   // カメラ移動位置がミッション敵２匹の位置(特殊）
		INIT_TARGET_POS,// カメラ移動位置がミッション敵の位置
	}

	/// <summary>
	/// The separator here heads the block of camera combination ids used for the boss appearance
	/// and defeat sequences. All of these ids default to 0.
	/// </summary>
	[Tag(tagName = "Default", Comment = "ボス登場演出カメラ1")]
	[CameraTagSeparator(tagSeparator = "使用するカメラの組み合わせId")]
	public int _bossAppearanceCamId1 = 0;
	[Tag(tagName = "Default", Comment = "ボス登場演出カメラ2")]
	public int _bossAppearanceCamId2 = 0;
	[Tag(tagName = "Default", Comment = "ボス登場演出カメラ3")]
	public int _bossAppearanceCamId3 = 0;
	[Tag(tagName = "Default", Comment = "ボス登場演出カメラ4")]
	public int _bossAppearanceCamId4 = 0;
	[Tag(tagName = "Default", Comment = "ボス登場演出カメラ5")]
	public int _bossAppearanceCamId5 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラ前半1")]
	public int _bossExit1stCamId1 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラ前半2")]
	public int _bossExit1stCamId2 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラ前半3")]
	public int _bossExit1stCamId3 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラ前半4")]
	public int _bossExit1stCamId4 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラパーフェクト勝利1")]
	public int _bossExitPerfectCamId1 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラパーフェクト勝利2")]
	public int _bossExitPerfectCamId2 = 0;
	[Tag(tagName = "Default", Comment = "ボスやられカメラ通常勝利2")]
	public int _bossExitNormalCamId2 = 0;

	/// <summary>
	/// Debug camera block: an enable flag plus a position, look-at point and view angle for that
	/// camera.
	/// </summary>
	[Tag(tagName = "Default", Comment = "デバッグカメラを有効にする")]
	[CameraTagSeparator(tagSeparator = "デバッグカメラ")]
	public bool _isEnableDebugCamera;
	[Tag(tagName = "Default", Comment = "カメラ位置")]
	public Vector3 _debugCamPos;
	[Tag(tagName = "Default", Comment = "カメラ注視点")]
	public Vector3 _debugCamLookAt;
	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _debugCamViewPers;

	/// <summary>
	/// Normal camera block, with the same three values as the debug block: position, look-at point
	/// and view angle.
	/// </summary>
	[Tag(tagName = "Default", Comment = "カメラ位置")]
	[CameraTagSeparator(tagSeparator = "通常カメラ")]
	public Vector3 _normalCamPos;
	[Tag(tagName = "Default", Comment = "カメラ注視点")]
	public Vector3 _normalCamLookAt;
	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _normalCamViewPers;

	/// <summary>
	/// Attribute order does not matter in C#, so the separator can sit above the ordinary comment
	/// line. It applies to the same field as the Tag attribute.
	/// </summary>
	[CameraTagSeparator(tagSeparator = "マップ斜め配置データ")]
	// マップの斜め配置データ
	[Tag(tagName = "Default", Comment = "マップの斜め配置パラメータ")]
	public SlantData[] _slantDataTbl;
	// 2Dキャラの傾きパラメータ
	[Tag(tagName = "Default", Comment = "2Dキャラの傾きパラメータ")]
	public Slant2dCharaData[] _slant2dCharaDataTbl;

	/// <summary>
	/// Enable flag paired with the AnimationCurve on the next field; the same flag-and-curve
	/// pattern is used for the size setting below.
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更新時の画角変更を有効とするか？")]
	public bool _isEnableMoveMapViewPers;
	[Tag(tagName = "Default", Comment = "大面更新時の画角")]
	public AnimationCurve _moveMapViewPers;

	[Tag(tagName = "Default", Comment = "大面更新時のサイズ変更を有効とするか？")]
	public bool _isEnableMoveMapSize;
	[Tag(tagName = "Default", Comment = "大面更新時のサイズ")]
	public AnimationCurve _moveMapSize;

	/// <summary>
	/// Z rotation for 2D characters on two specific cameras (4 and 5), kept separately for the
	/// Pac-Mania skin and for all other skins.
	/// </summary>
	[Tag(tagName = "Default", Comment = "CAMERA4のパックマニアスキン")]
	[CameraTagSeparator(tagSeparator = "特定カメラの2DキャラZ回転角度")]
	public float _slantCharaRotPacmaniaZ4;

	[Tag(tagName = "Default", Comment = "CAMERA5のパックマニアスキン")]
	public float _slantCharaRotPacmaniaZ5;

	[Tag(tagName = "Default", Comment = "CAMERA4のその他スキン")]
	public float _slantCharaRotZ4 = 0.0f;

	[Tag(tagName = "Default", Comment = "CAMERA5のその他スキン")]
	public float _slantCharaRotZ5 = 0.0f;

	/// <summary>
	/// Verification block: a switch plus world position and rotation shift amounts.
	/// </summary>
	[Tag(tagName = "Default", Comment = "こちらを使用する")]
	[CameraTagSeparator(tagSeparator = "シフト量【検証用】")]
	public bool _isUseWorldTestLocationRotation;

	[Tag(tagName = "Default", Comment = "ワールド座標シフト量")]
	public Vector3 _worldTestLocation;

	[Tag(tagName = "Default", Comment = "ワールド回転シフト量")]
	public Vector3 _worldTestRotation;

	/// <summary>
	/// When perspective is turned off, the next field supplies the camera size, which defaults to
	/// 18.
	/// </summary>
	[Tag(tagName = "Default", Comment = "カメラのパースを無効化する")]
	public bool _isDisablePerspectiveCamera = false;

	[Tag(tagName = "Default", Comment = "カメラのパース無効化時のサイズ")]
	public float _disablePerspectiveCameraSize = 18.0f;

	/// <summary>
	/// Multiplier for character jump height during the map change.
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更新時のキャラジャンプ高度倍率")]
	public float _moveOtherMapJumpRatio;

	/// <summary>
	/// serialEatId = 0 links this block to auto-eat camera id 0. The blocks that follow use ids 1
	/// to 4, and each pairs with its own set of fields ending in the same digit.
	/// </summary>
	[Tag(tagName = "Default", Comment = "原点からのカメラ相対位置")]
	[CameraTagSeparator(tagSeparator = "通常0: 自動食い演出カメラ （試作版通常自動食い）", serialEatId = 0)]
	public Vector3 _autoEatCamOffsetPos0;

	[Tag(tagName = "Default", Comment = "加算するカメラ角度")]
	public Vector3 _autoEatCamOffsetRot0;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _autoEatCamViewPers0;

	/// <summary>
	/// Table of per-entry presets. Each element has its own id, offset position, added rotation and
	/// view angle, matching the fields of blocks 0 to 3.
	/// </summary>
	[Tag(tagName = "Default", Comment = "通常連続食いカメラパラメータ")]
	public NormalSerialEatCameraData[] _autoEatCamTbl;

	[Tag(tagName = "Default", Comment = "原点からのカメラ相対位置")]
	[CameraTagSeparator(tagSeparator = "特殊1:自動食い演出カメラ （id=1:試作版特殊自動食い）", serialEatId = 1)]
	public Vector3 _autoEatCamOffsetPos1;

	[Tag(tagName = "Default", Comment = "加算するカメラ角度")]
	public Vector3 _autoEatCamOffsetRot1;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _autoEatCamViewPers1;

	[Tag(tagName = "Default", Comment = "原点からのカメラ相対位置")]
	[CameraTagSeparator(tagSeparator = "特殊2:自動食い演出カメラ （id=2:原点上空からの見おろし）", serialEatId = 2)]
	public Vector3 _autoEatCamOffsetPos2;

	[Tag(tagName = "Default", Comment = "加算するカメラ角度")]
	public Vector3 _autoEatCamOffsetRot2;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _autoEatCamViewPers2;

	/// <summary>
	/// Unlike ids 0 to 2, whose offsets the tag comments give from the origin, id 3's offset is
	/// given from Pac-Man's XY position.
	/// </summary>
	[Tag(tagName = "Default", Comment = "パックマンXY座標からのカメラ相対位置")]
	[CameraTagSeparator(tagSeparator = "特殊3:自動食い演出カメラ （id=3:パックマン上空からの見おろし）", serialEatId = 3)]
	public Vector3 _autoEatCamOffsetPos3;

	[Tag(tagName = "Default", Comment = "加算するカメラ角度")]
	public Vector3 _autoEatCamOffsetRot3;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _autoEatCamViewPers3;

	/// <summary>
	/// Id 4 is set by hand rather than by offsets. It defines target points for position and
	/// look-at, each with a curve and a duration that the tag comments give in frames, plus a view
	/// angle with its own curve and duration.
	/// </summary>
	[Tag(tagName = "Default", Comment = "カメラ移動先目標地点")]
	[CameraTagSeparator(tagSeparator = "特殊4:自動食い演出カメラ （id=4:移動情報マニュアル設定）", serialEatId = 4)]
	public Vector3 _autoEatCamPos4;

	[Tag(tagName = "Default", Comment = "カメラ移動曲線")]
	public AnimationCurve _autoEatCamPosCurve4;

	[Tag(tagName = "Default", Comment = "カメラ移動に要するフレーム数")]
	public float _autoEatCamTransTime4;

	[Tag(tagName = "Default", Comment = "注視点移動先目標地点")]
	public Vector3 _autoEatCamLookAtPos4;

	[Tag(tagName = "Default", Comment = "注視点移動曲線")]
	public AnimationCurve _autoEatCamLookAtPosCurve4;

	[Tag(tagName = "Default", Comment = "注視点移動に要するフレーム数")]
	public float _autoEatCamLookAtPosTransTime4;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _autoEatCamViewPers4;

	[Tag(tagName = "Default", Comment = "カメラ画角変更曲線")]
	public AnimationCurve _autoEatCamViewPersCurve4;

	[Tag(tagName = "Default", Comment = "カメラ画角変更に要するフレーム数")]
	public float _autoEatCamViewPersTime4;

	/// <summary>
	/// Distance, curve and frame count for moving the camera closer during continuous eating under
	/// id 4.
	/// </summary>
	[Tag(tagName = "Default", Comment = "連続食い中に近づく距離")]
	public float _autoEatCamApproachDist4;

	[Tag(tagName = "Default", Comment = "連続食い中に近づく移動曲線")]
	public AnimationCurve _autoEatCamApproachCurve4;

	[Tag(tagName = "Default", Comment = "連続食い中に近づくフレーム数")]
	public float _autoEatCamApproachTime4;
	
	/// <summary>
	/// Landing-time counterparts of the movement, look-at and view-angle curves above, each with
	/// its own frame count.
	/// </summary>
	[Tag(tagName = "Default", Comment = "カメラ移動曲線（着地時）")]
	public AnimationCurve _autoEatCamLandingPosCurve4;

	[Tag(tagName = "Default", Comment = "カメラ移動に要するフレーム数（着地時）")]
	public float _autoEatCamLandingTransTime4;

	[Tag(tagName = "Default", Comment = "注視点移動曲線（着地時）")]
	public AnimationCurve _autoEatCamLandingLookAtPosCurve4;

	[Tag(tagName = "Default", Comment = "注視点移動に要するフレーム数（着地時）")]
	public float _autoEatCamLandingLookAtPosTransTime4;

	[Tag(tagName = "Default", Comment = "カメラ画角変更曲線（着地時）")]
	public AnimationCurve _autoEatCamLandingViewPersCurve4;

	[Tag(tagName = "Default", Comment = "カメラ画角変更に要するフレーム数（着地時）")]
	public float _autoEatCamLandingViewPersTime4;

	// カメラ組み合わせ情報
	[Tag(tagName = "Default", Comment = "カメラ組み合わせ情報")]
	[CameraTagSeparator(tagSeparator = "カメラのデータ")]
	public CameraSetData[] _cameraSetDataTbl;

	// カメラデータテーブル
	[Tag(tagName = "Default", Comment = "カメラデータテーブル")]
	public CameraData[] _cameraDataTbl;

	/// <summary>
	/// Title camera block: position, rotation and view angle, plus the time taken to transition to
	/// it.
	/// </summary>
	[Tag(tagName = "Default", Comment = "カメラ位置")]
	[CameraTagSeparator(tagSeparator = "プレビュー版タイトルカメラ")]
	public Vector3 _titleCamPos;

	[Tag(tagName = "Default", Comment = "カメラ姿勢")]
	public Vector3 _titleCamRot;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _titleCamViewPers;

	[Tag(tagName = "Default", Comment = "カメラ遷移時間")]
	public float _titleCamTransTime;

	//デバッグ用
	[Tag(tagName = "Default", Comment = "カメラ極座標(RSV)")]
	[CameraTagSeparator(tagSeparator = "通常カメラ(デバッグ用)")]
	public Vector3 _debugNormalCamSphericalCoord;

	/// <summary>
	/// Part of the debug normal-camera block that starts one field above. The position and rotation
	/// two fields below are marked display-only in their tag comments.
	/// </summary>
	[Tag(tagName = "Default", Comment = "カメラ注視位置")]
	public Vector3 _debugNormalCamLookAtPos;

	[Tag(tagName = "Default", Comment = "カメラ画角")]
	public float _debugNormalCamViewPers;

	[Tag(tagName = "Default", Comment = "カメラ有効フラグ")]
	public bool _debugNormalEnable;

	[Tag(tagName = "Default", Comment = "カメラ位置(表示のみ)")]
	public Vector3 _debugNormalCamPos;

	[Tag(tagName = "Default", Comment = "カメラ姿勢(表示のみ)")]
	public Vector3 _debugNormalCamRot;

	// 遷移演出パラメータ
	[Tag(tagName = "Default", Comment = "Easing時間")]
	[CameraTagSeparator(tagSeparator = "カメラ遷移パラメータ")]
	public float _transitionEasingTime;

	/// <summary>
	/// The transition block splits its time into an easing duration (the field above) and a linear
	/// duration (this field).
	/// </summary>
	[Tag(tagName = "Default", Comment = "Linear時間")]
	public float _transitionLinearTime;

	/// <summary>
	/// メイズ用カメラ
	/// </summary>
	[Tag(tagName = "Default", Comment = "メイズ用カメラ")]
	[SerializeField]
	[CameraTagSeparator(tagSeparator = "プレファブ")]
	public GameObject _mazeCameraPrefab;

	/// <summary>
	/// キャラ用カメラ
	/// </summary>
	[Tag(tagName = "Default", Comment = "キャラ用カメラ")]
    [SerializeField]
	public GameObject _charaCameraPrefab;

	/// <summary>
	/// BG用カメラ
	/// </summary>
	[Tag(tagName = "Default", Comment = "BG用カメラ")]
    [SerializeField]
	public GameObject _bgCameraPrefab;

	/// <summary>
	/// オフスクリーンボス用カメラ
	/// </summary>
	[Tag(tagName = "Default", Comment = "オフスクリーンボス用カメラ")]
	[SerializeField]
	public GameObject _offScreenBossCameraPrefab;

	/// <summary>
	/// オフスクリーン床用カメラ
	/// </summary>
	[Tag(tagName = "Default", Comment = "オフスクリーン床用カメラ")]
	[SerializeField]
	public GameObject _offScreenFloorCameraPrefab;

	/// <summary>
	/// オフスクリーンメイズ用カメラ
	/// </summary>
	[Tag(tagName = "Default", Comment = "オフスクリーンメイズ用カメラ")]
	[SerializeField]
	public GameObject _offScreenMazeCameraPrefab;
}
