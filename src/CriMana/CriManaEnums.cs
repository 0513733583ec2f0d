using System;

namespace CriMana {

/// <summary>
/// 再生タイプの列挙型。
/// </summary>
public enum CodecType {
	/// <summary>不明</summary>
	Unknown      = 0,
	/// <summary>SofdecPrime(ムービー)用再生タイプ。</summary>
	SofdecPrime  = 1,
	/// <summary>H.264 再生タイプ。</summary>
	H264         = 5,
}

/// <summary>
/// 透過情報の列挙型。
/// </summary>
public enum AlphaType {
	/// <summary>全描画</summary>
	CompoOpaq		= 0,
	/// <summary>アルファ全描画 (8bit)</summary>
	CompoAlphaFull	= 1,
	/// <summary>アルファ３段階 (2bit)</summary>
	CompoAlpha3Step	= 2,
	/// <summary>アルファ (32bit)</summary>
	CompoAlpha32Bit	= 3,
}

/// <summary>
/// イベントポイント情報を示す構造体型。
/// </summary>
public struct EventPoint {
	/// <summary>キューポイント名</summary>
	public IntPtr		cueName;
	/// <summary>キューポイント名のサイズ(バイト数)</summary>
	public uint		cueNameSize;
	/// <summary>タイマカウント</summary>
	public ulong   		time;
	/// <summary>タイマ単位</summary>
	public ulong		tunit;
	/// <summary>タイプ情報</summary>
	public int			type;
	/// <summary>パラメータ文字列</summary>
	public IntPtr		paramString;
	/// <summary>パラメータ文字列のサイズ</summary>
	public uint		paramStringSize;
	/// <summary>コールバック呼び出し回数</summary>
	public uint		cntCallback;
}

/// <summary>
/// 音声ストリーム情報が格納されている構造体。
/// </summary>
public struct AudioInfo {
	/// <summary>サンプリングレート</summary>
	public uint		samplingRate;
	/// <summary>チャンネル数</summary>
	public uint		numChannels;
	/// <summary>トータルのサンプリング数</summary>
	public uint		totalSamples;
}

}
