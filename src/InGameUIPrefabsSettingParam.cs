/*
 * Holds three UI prefab references, an Image, a Text and a GridLayoutGroup, which are set in the
 * inspector and can only be read by other code.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// InGameUIで使用するプレハブを、マップごとに設定できるようにするクラス。
/// </summary>
[CreateAssetMenu]
public class InGameUIPrefabsSettingParam : ScriptableObject
{
    /// <summary>
    /// Private serialized fields keep these editable in the inspector; a slot left unassigned reads
    /// back as null through its getter.
    /// </summary>
    [SerializeField] Image _imagePrefab;
    [SerializeField] Text _textPrefab;
    [SerializeField] GridLayoutGroup _fruitsPrefab;

    /// <summary>イメージプレハブのアクセサ</summary>
    public Image ImagePrefab
    {
        get { return _imagePrefab; }
    }
    /// <summary>テキストプレハブのアクセサ</summary>
    public Text TextPrefab
    {
        get { return _textPrefab; }
    }
    /// <summary>フルーツ獲得表示プレハブのアクセサ</summary>
    public GridLayoutGroup FruitsPrefab
    {
        get { return _fruitsPrefab; }
    }
}
