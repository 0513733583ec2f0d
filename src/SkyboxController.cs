using System;
using UnityEngine;
/// <summary>
/// Base for a sky whose playback, menu behaviour and power-up state the caller drives.
/// </summary>
public abstract class SkyboxController
{
    /// <summary>
    /// 再生開始
    /// </summary>
    /// <param name="isLoop">ループ再生のフラグ</param>
    public abstract void Play(bool isLoop);

    /// <summary>
    /// 一時停止
    /// </summary>
    public abstract void Pause();

    /// <summary>
    /// 再開
    /// </summary>
    public abstract void Resume();

    /// <summary>
    /// meshdataの入れ替え
    /// </summary>
    public abstract void MazeUpdate();

    /// <summary>
    /// メニュー画面ごとの挙動
    /// </summary>
    public abstract void MenuSwitching(int menuID);

    /// <summary>
    /// パワーアップ状態に設定する
    /// </summary>
    public abstract void SetIsPowerup(bool isPowerup);

    /// <summary>
    /// 迷路の床の色を取得する
    /// </summary>
    public abstract Color NowMazeFloorColor { get; }

    /// <summary>
    /// 演出終了時に行うアクション
    /// </summary>
    public abstract void ParameterReset();

    /// <summary>
    /// Write-only; the value is handed to SetEndMovieAction, where each subclass decides how to
    /// store it.
    /// </summary>
    public Action EndMovieAction { set => this.SetEndMovieAction(value); }

    protected abstract void SetEndMovieAction(Action endMovieAction);
}
