/*
 * Collects debug-only switches in one editor asset. It covers shortcut boot into score attack,
 * adventure or tutorial with course, skin, camera and BGM IDs, along with display toggles,
 * gameplay cheats, camera marker and rotation, data-loading modes and log level. DebugTagSeparator
 * headings group the tagged fields for the settings UI. Field initializers set the values a new
 * asset starts with: -1 for every skin, camera, BGM and auto-eat ID, and true for full unlock,
 * asset-bundle simulation, both runtime build switches and map conversion skipping.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds a DebugSetting entry under Settings in the Create menu, and order 1 sets its position in
/// that menu.
/// </summary>
[CreateAssetMenu(fileName = "DebugSetting", menuName = "Settings/DebugSetting", order = 1)]
public class DebugSetting : ScriptableObject
{
    /// <summary>
    /// Chooses which camera point gets a marker. None = 0 is the value a new asset starts with,
    /// because _displayCameraMarker has no initializer.
    /// </summary>
    public enum DisplayCameraMarker
    {
        None = 0,
        LookAt,
        MoveToPos,
        Origin,
    }

    /// <summary>
    /// None = 0 means a new asset starts with shortcut mode off, because _ShortCutMode has no
    /// initializer.
    /// </summary>
    public enum ShortCutType
    {
        None = 0,
        ScoreAttack,
        Adventure,
        Tutorial,
    }


    /// <summary>
    /// Only _SaCourceIdList gets an instance here; this constructor creates no instance for the
    /// tutorial or adventure lists.
    /// </summary>
    public DebugSetting()
    {
        _SaCourceIdList = new List<int>();
    }

    public static DebugSetting Get()
    {
        return null;
    }

    //-----------------------------
    // ショートカット機能
    //-----------------------------
    [Tag(tagName = "Default", Comment = "ショートカット機能の選択")]
    [DebugTagSeparator(tagSeparator = "ショートカット機能")]
    public ShortCutType _ShortCutMode;

    /// <summary>
    /// This list holds several course IDs, while _ScoreAttackShortCutCourceId further down is a
    /// separate single-ID field with the same label.
    /// </summary>
    [Tag(tagName = "Default", Comment = "SAショートカット時にプレイするコースID")]
    public List<int> _SaCourceIdList;

    [Tag(tagName = "Default", Comment = "チュートリアルショートカット時にプレイするコースID")]
    public List<int> _TtCourceIdList;

    [Tag(tagName = "Default", Comment = "Advショートカット時にプレイするコースID")]
    public List<int> _AdvCourceIdList;

    /// <summary>
    /// Has no initializer, so a new asset starts at 0 stars.
    /// </summary>
    [Tag(tagName = "Default", Comment = "Advショートカット時の★の数")]
    public int _AdvDifficulty;

    //-----------------------------
    // 表示系
    //-----------------------------
    [Tag(tagName = "Default", Comment = "ポーズダイアログを表示しない")]
    [DebugTagSeparator(tagSeparator = "表示の有効化・無効化")]
    public bool _NotDisplayPauseDialog;

    [Tag(tagName = "Default", Comment = "最背景のムービーを表示しない")]
    public bool _NotDisplaySkyboxMovie;

    [Tag(tagName = "Default", Comment = "トンネルを表示しない")]
    public bool _NotDisplayTunnel;

    [Tag(tagName = "Default", Comment = "ロゴモードをスキップする")]
    public bool _SkipBootLogoMode;

    [Tag(tagName = "Default", Comment = "ボス演出をスキップしない")]
    public bool _NotSkipBossDemo;

    [Tag(tagName = "Default", Comment = "「q」クッキーを検証用モデルで表示")]
    public bool _IsShowTestModelForExCookie;

    //-----------------------------
    // ゲーム機能の有効化・無効化
    //-----------------------------
    [DebugTagSeparator(tagSeparator = "ゲーム機能の有効化・無効化")]
    [Tag(tagName = "Default", Comment = "無敵")]
    public bool _IsInvincible;

    [Tag(tagName = "Default", Comment = "デバッグ面更新を逆方向にする")]
    public bool _IsReverseDebugMoveMap;

    [Tag(tagName = "Default", Comment = "ミスをしてもクッキースコアが減らない")]
    public bool _IsDisableCookiePenalty;

    [Tag(tagName = "Default", Comment = "次のフルーツでクリア(ボス戦)")]
    public bool _IsAppearSpPowerCookie;

    [Tag(tagName = "Default", Comment = "ボス攻撃時に1UPが大量に降ってくる(ボス戦)")]
    public bool _IsAppear1Up;

    [Tag(tagName = "Default", Comment = "クリア時の★の数(ボス戦)")]
    public int _BossGoalVal;

    [Tag(tagName = "Default", Comment = "カメラのマーカーを表示する")]
    public DisplayCameraMarker _displayCameraMarker;

    [Tag(tagName = "Default", Comment = "処理負荷軽減チェックモード")]
    public bool _IsFast;

    [Tag(tagName = "Default", Comment = "床面の色を更新しない")]
    public bool _IsNoUpdateFloor;

    [Tag(tagName = "Default", Comment = "デモプレイ記録モード")]
    public bool _IsDemoRecordMode;

    [Tag(tagName = "Default", Comment = "描画にレンダーテクスチャを使う")]
    public bool _IsUseRenderTexture;

    /// <summary>
    /// These are single-ID counterparts of the course lists above, and each starts at 1.
    /// </summary>
    [Tag(tagName = "Default", Comment = "SAショートカット時にプレイするコースID")]
    public int _ScoreAttackShortCutCourceId = 1;

    [Tag(tagName = "Default", Comment = "チュートリアルショートカット時にプレイするコースID")]
    public int _TutorialShortCutCourceId = 1;

    [Tag(tagName = "Default", Comment = "Advショートカット時にプレイするコースID")]
    public int _AdventureShortCutCourceId = 1;

    [Tag(tagName = "Default", Comment = "ショートカット時に選択するMAZEスキンID")]
    public int _mazeSkinId = -1;

    [Tag(tagName = "Default", Comment = "ショートカット時に選択するBGスキンID")]
    public int _bgSkinId = -1;

    [Tag(tagName = "Default", Comment = "ショートカット時に選択するキャラスキンID")]
    public int _charaSkinId = -1;

    [Tag(tagName = "Default", Comment = "ショートカット時に選択するカメラID")]
    public int _cameraId = -1;

    [Tag(tagName = "Default", Comment = "ショートカット時に選択するBGM ID")]
    public int _bgmId = -1;

    [Tag(tagName = "Default", Comment = "コース、スキンの全開放")]
    public bool _IsCourceUnlockAll = true;

    [Tag(tagName = "Default", Comment = "デバッグ用通常自動食い")]
    public int _debugSerialEatNormalId = -1;

    [Tag(tagName = "Default", Comment = "デバッグ用特殊自動食い")]
    public int _debugSerialEatSpecialId = -1;

    //-----------------------------
    // カメラ関係
    //-----------------------------
    [DebugTagSeparator(tagSeparator = "カメラ関係")]
    [Tag(tagName = "Default", Comment = "デバッグカメラの角度")]
    public Vector3 _DebugCameraRot = Vector3.zero;

    //-----------------------------
    // データ読み関係
    //-----------------------------
    [DebugTagSeparator(tagSeparator = "データ読み関係")]
    [Tag(tagName = "Default", Comment = "アセットバンドルをAssetDBから読み込むかどうか")]
    public bool _IsAssetBundleSimulationMode = true;

    [Tag(tagName = "Default", Comment = "ランタイムでキャラクターをビルドするか")]
    public bool _IsRuntimeBuildMode = true;

    [Tag(tagName = "Default", Comment = "ランタイムで外壁を作るか")]
    public bool _IsRuntimeWallBuild = true;

    //-----------------------------
    // その他の設定
    //-----------------------------
    [Tag(tagName = "Default", Comment = "ログレベル")]
    [DebugTagSeparator(tagSeparator = "その他")]
    [EnumFlags]
    public LogLevel _LogLevel = LogLevel.Level0;

    /// <summary>
    /// Starts as true, so a new asset skips map conversion unless this is cleared.
    /// </summary>
    [Tag(tagName = "Default", Comment = "マップをコンバートしない")]
    public bool _IsNoUpdateMap = true;
}
