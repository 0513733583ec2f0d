/*
 * Loads a font asset bundle and a fixed list of font assets asynchronously, keeps the fonts
 * delivered by the load callback, and hands them out by enum index. Load requests the bundle and
 * the assets, and IsLoaded polls both. GetFont reads the stored array. RequestCharactersInTexture
 * asks the fonts to render in advance the text entries listed in TextExtension.CharacterList.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using PCE2.Define;

public class FontManager : Singleton<FontManager>
{
    private LoadAssetBundleDefine m_Define = null;
    private LoadAssetDefine m_Asset = null;
    private Font[] m_List = null;

    /// <summary>
    /// Reused across calls; the builder and the size map are cleared before each use.
    /// </summary>
    private StringBuilder m_sb = new StringBuilder();
    private Dictionary<int, List<string>> m_sizeStringList = new Dictionary<int,List<string>>();

    /// <summary>
    /// Asset names requested from the font bundle; OnLoadAsset stores whatever fonts come back.
    /// </summary>
    private static readonly string[] LoadAssetList =
    {
        "NorthRiver_2",
        "PACSTER_96",
        "DF-HeiSeiGothic-W5",
        "DF-HeiSeiGothic-W7",
        "NorthRiver",
        "NorthRiver_t",
        "PACSTER_t_300",
        "PACSTER",
        "PACSTER_t",
        "DF-HeiSeiGothic-W5_2",
        "PACSTER_2",
        "PACSTER_t_30",
        "PACSTER_t_60",
        "NorthRiver_40",
        "NorthRiver_48",
        "NorthRiver_t_48",
        "PACSTER_Title",
        "NorthRiver_Hint",
        "PACSTER_34",
        "PACSTER_56",
        "PACSTER_50",
        "PACSTER_65",
    };
    /// <summary>
    /// フォントをロード
    /// </summary>
    public void Load()
    {
        // A second Load is ignored while either define is still set.
        if (m_Define != null || m_Asset != null)
        {
            return;
        }

        m_Define = null;
        m_Asset = null;

        m_Define = new LoadAssetBundleDefine(AssetBundleConstans.FontAssetBundleName);
        m_Asset = new LoadAssetDefine(OnLoadAsset, AssetBundleConstans.FontAssetBundleName, LoadAssetList);

        ResourcesManager.Instance.LoadAssetBundle(m_Define);
        ResourcesManager.Instance.LoadAssetAsync(m_Asset, false);
    }

    /// <summary>
    /// フォントをアンロード
    /// </summary>
    public void Unload()
    {
        ResourcesManager.Instance.UnloadAssetBundle(m_Define);

        // m_Define is kept, so IsUnloaded can still report on the bundle.
        m_Asset.Release();
        m_Asset = null;
    }

    /// <summary>
    /// フォントがロード済みかどうか
    /// </summary>
    public bool IsLoaded()
    {
        return m_Define.IsDone && m_Asset.IsDone;
    }

    /// <summary>
    /// フォントが開放済みかどうか
    /// </summary>
    public bool IsUnloaded()
    {
        return m_Define.IsUnloaded;
    }

    /// <summary>
    /// フォントの取得
    /// </summary>
    /// <param name="iFont">フォントリスト</param>
    /// <returns>取得したフォント</returns>
    public Font GetFont(PCE2.Font.FontList iFont)
    {
        if (!HasFontData())
        {
            return null;
        }

        // The enum's integer value indexes the array from OnLoadAsset, so FontList order must
        // match that array's order.
        return m_List[(int)iFont];
    }

    /// <summary>
    /// ロード完了後のフォントのデータ
    /// </summary>
    /// <param name="iDef">アセットデータ</param>
    private void OnLoadAsset(LoadAssetData iDef)
    {
        m_List = iDef.GetAssets<Font>();
    }

    /// <summary>
    /// フォントのデータがあるかどうか
    /// </summary>
    /// <returns>データがあればtrue</returns>
    public bool HasFontData()
    {
        return (m_List != null);
    }

    /// <summary>
    /// フォントテクスチャの文字を生成する
    /// </summary>
    public void RequestCharactersInTexture()
    {
        if(!HasFontData())
        {
            return;
        }

        var strList = TextExtension.CharacterList;

        // This flag is static readonly false, so only the else branch below runs.
        if (REQUEST_CHARACTERS_LATE)
        {
            foreach (var data in m_List)
            {
                // Only dynamic fonts can build glyphs on request, so other fonts are skipped.
                if (data.dynamic == false)
                {
                    continue;
                }

                // Cleared per font, so sizes collected for the previous font do not carry over.
                m_sizeStringList.Clear();

                // リストから同じフォントの文字列とサイズ情報を格納
                foreach (var text in strList)
                {
                    if (text.FontType == data)
                    {
                        if (!m_sizeStringList.ContainsKey(text.FontSize))
                        {
                            m_sizeStringList.Add(text.FontSize, new List<string>());
                        }
                        m_sizeStringList[text.FontSize].Add(text.Text);
                    }
                }

                // フォントサイズごとにテクスチャを生成
                foreach (var sizedic in m_sizeStringList)
                {
                    m_sb.Length = 0;
                    
                    // フォントサイズごとの文字列リストを結合し、
                    // 文字が重複したものは取り除く
                    foreach (var str in sizedic.Value)
                    {
                        m_sb.Append(str);
                    }
                    // Example: "AB" and "BC" at size 20 join to "ABBC" and reduce to "ABC", giving
                    // one request for size 20.
                    var str2 = new string(m_sb.ToString().ToCharArray().Distinct().ToArray());

                    // テクスチャを生成リクエスト
                    data.RequestCharactersInTexture(str2, sizedic.Key);
                }
            }
        }
        else
        {
            foreach (var font in m_List)
            {
                foreach (var text in strList)
                {
                    // Each matching entry is requested separately at its own size, with no merging
                    // or removal of duplicates.
                    if (text.FontType == font)
                    {
                        font.RequestCharactersInTexture(text.Text, text.FontSize);
                    }
                }
            }
        }
    }

    public static readonly bool REQUEST_CHARACTERS_LATE = false;
}
