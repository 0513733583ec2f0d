/*
 * Shows the fruits collected during play as a counter text plus rows of fruit icons on the canvas.
 * GetFruit projects a world pickup point into canvas space and spawns an icon there; Update then
 * slides that icon a fixed step per frame toward a placeholder child at the end of the newest grid
 * group, reparents it into the group and recounts. In score attack a group holds one icon per
 * character sprite, after which a new group is stacked and older ones are offset and darkened.
 * Otherwise a separate grid of outline frames sized to the quota shows slots still to fill. The
 * grids are built only once both the prefab and the character assets are loaded, in either order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static DisplayGame;
using PCE2;

/// <summary>
/// フルーツ表示クラス.
/// </summary>
public class GetFruitDisplay : IngameGUIDisplay {
	/// <summary>
	/// Column count used for time attack fruit grids and for the outline grid.
	/// </summary>
	private static readonly int _oneLineFruitNum = 20;
	/// <summary>
	/// Canvas units the flying fruit moves per Update on one axis.
	/// </summary>
	private static readonly float _fruitMoveSpeed = 15.0f;
	/// <summary>
	/// Tint an older score attack group ends at after being pushed back.
	/// </summary>
	private static readonly Color _darkGray = new Color( 0.5f, 0.5f, 0.5f, 1.0f );
	/// <summary>
	/// Offset per step between stacked groups; a group N steps behind the newest sits N times this
	/// from the prefab position.
	/// </summary>
	private static readonly Vector3 _moveGroupMoment = new Vector3( -10.0f,  10.0f, 0.0f );
	/// <summary>
	/// Frames the push-back animation lasts after a new group receives its first fruit.
	/// </summary>
	private static readonly int _maxMoveGroupCount = 20;
	/// <summary>
	/// Frames the boss fade takes; the counter runs from this value down to zero.
	/// </summary>
	private static readonly int _maxAlphaCounter = 30;

	/// <summary>
	/// フルーツ数表示テキスト.
	/// </summary>
	private Text _numText;

	/// <summary>
	/// キャラカメラ.
	/// </summary>
	private Camera _charaCamera;

	/// <summary>
	/// フルーツグリッドレイアウトグループリスト.
	/// </summary>
	private List< GridLayoutGroup > _fruitsGridLayoutGroupList;

	/// <summary>
	/// フルーツリスト.
	/// </summary>
	private List< Image > _fruitList;

	/// <summary>
	/// フルーツ輪郭リスト.
	/// </summary>
	private List< Image > _outlineList;

	/// <summary>
	/// スプライト配列.
	/// </summary>
	private Sprite[] _sprites;

	/// <summary>
	/// フルーツ生成プレハブ.
	/// </summary>
	private Image _fruitPrefab;

	/// <summary>
	/// フルーツ.
	/// </summary>
	private GridLayoutGroup _fruits;

	/// <summary>
	/// プレハブ矩形トランスフォーム.
	/// </summary>
	private RectTransform _prefabRectTransform;

	/// <summary>
	/// アイテム自身の矩形トランスフォーム.
	/// </summary>
	private RectTransform _selfRectTransform;

	/// <summary>
	/// 親矩形トランスフォーム.
	/// </summary>
	private RectTransform _parentRectTransform;

	/// <summary>
	/// フルーツ最後尾位置.
	/// </summary>
	private Vector2 _lastFruitPosition;

	/// <summary>
	/// 飛んでいるフルーツ.
	/// </summary>
	private Image _moveFruit;

	/// <summary>
	/// フルーツ配置用ダミーオブジェクト.
	/// </summary>
	private RectTransform _dummyFruit;

	/// <summary>
	/// 移動中かどうか.
	/// </summary>
	private bool _isMove;

	/// <summary>
	/// 位置を設定できるかどうか.
	/// </summary>
	private bool _canSetLastPosition;

	/// <summary>
	/// グループの位置を移動させるカウンター.
	/// </summary>
	private int _moveGroupCounter;

	/// <summary>
	/// グループをスライドするか.
	/// </summary>
	private bool _isSlideGroup;

	/// <summary>
	/// スコアアタックかどうか.
	/// </summary>
	private bool _isScoreAttack;

	/// <summary>
	/// タイムアタックでの取得フルーツ個数.
	/// </summary>
	private int _timeAttackQuota;

	/// <summary>
	/// タイムアタック時の枠フルーツ.
	/// </summary>
	private GridLayoutGroup _outlines;

	/// <summary>
	/// 枠フルーツ矩形トランスフォーム.
	/// </summary>
	private RectTransform _outlinesRectTransform;

	/// <summary>
	/// タイムアタック時のフルーツスプライト.
	/// </summary>
	private Sprite _timeAttackFruit;

	/// <summary>
	/// 枠スプライト.
	/// </summary>
	private Sprite _outlineSprite;

	/// <summary>
	/// 表示用アルファカウンター
	/// </summary>
	private int _alphaCounter;

	/// <summary>
	/// アルファカウンターを減らすかどうか.
	/// </summary>
	private bool _isDecrAlphaCounter;

	/// <summary>
	/// UIタイプ.
	/// </summary>
	private UIType _uiType;

	/// <summary>
	/// ポーズ状態かどうか.
	/// </summary>
	private bool _isPause;

	/// <summary>
	/// 前回のフルーツ数.
	/// </summary>
	private int _beforeNum;

	/// <summary>
	/// 前回の割り当てられたフルーツ数.
	/// </summary>
	private int _beforeQuota;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public GetFruitDisplay( MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll, UIType uiType ) : base( mono, canvas, controll ) {
		// For TimeAttackByScore nothing else is set up, so every other method begins with the same
		// check to avoid touching the unset fields.
		_uiType = uiType;
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		_charaCamera = SingletonMonoBehaviour< BellaZaSet >.Instance.FindCamera( BellaZaSet.CameraLabel.CHARA );
		_prefabRectTransform = null;
		_selfRectTransform = FindComponentInObject< RectTransform >( "GetFruitDisplay" );
		_parentRectTransform = _selfRectTransform.parent.GetComponent< RectTransform >();
		_numText = _selfRectTransform.GetComponentInChildren< Text >();
		_numText.font = Singleton< FontManager >.Instance.GetFont( PCE2.Font.FontList.PACSTER_t );
		// The text gets its own copy of the material so map text effects do not change the shared
		// asset; OnDestroy destroys this copy.
		_numText.material = Object.Instantiate( _numText.material );
		_fruitsGridLayoutGroupList = new List< GridLayoutGroup >();
		_fruitList = new List< Image >();
		_outlineList = new List< Image >();
		_lastFruitPosition = Vector2.zero;
		_isMove = false;
		_canSetLastPosition = false;
		_moveGroupCounter = 0;
		_isSlideGroup = false;
		_isScoreAttack = uiType == UIType.ScoreAttack;
		if( _isScoreAttack ) {
			_numText.text = "00";
		} else {
			// Outside score attack the text is "count/quota", both padded to two digits, e.g.
			// "00/05".
			_timeAttackQuota = _controll.FruitQuota;
			_numText.text = "00/" + _timeAttackQuota.ToString( "D2" );
		}
		TextExtension.RequestCharacters( _numText, _numText.text, _numText.font.fontSize );
		_alphaCounter = _maxAlphaCounter;
		_isDecrAlphaCounter = false;
		_isPause = false;
		// -1 can never equal a real count, so the first Update always writes the text.
		_beforeNum = -1;
		_beforeQuota = -1;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update() {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		if( _isPause ) {
			return;
		}
		// The display is drawn only while prefab, character and map assets are all loaded.
		SetIsDraw( IsLoadedPrefab && IsLoadedCharaAssets && IsLoadedMapAssets );
		if( !_isScoreAttack && IsLoadedCharaAssets && IsLoadedPrefab ) {
			_timeAttackQuota = _controll.FruitQuota;
			// A raised quota adds outline frames; a lowered one destroys the surplus from the end
			// of the list, with their copied materials.
			if( _timeAttackQuota > _outlines.transform.childCount ) {
				GenerateOutlines();
			} else if( _timeAttackQuota < _outlineList.Count ) {
				for( int j = _outlineList.Count - 1; j >= _timeAttackQuota; j-- ) {
					Object.Destroy( _outlineList[ j ].material );
					Object.Destroy( _outlineList[ j ].gameObject );
					_outlineList.RemoveAt( j );
				}
			}
			// In boss mode the fade starts once the first group holds at least as many fruits as
			// there are outline frames (its child count minus the placeholder).
			_isDecrAlphaCounter = ( _uiType == UIType.Boss ) && !( _fruitsGridLayoutGroupList[ 0 ].transform.childCount - 1 < _outlines.transform.childCount );
			if( _isDecrAlphaCounter && _alphaCounter > 0 ) {
				_alphaCounter--;
			}
		}
		// While _isSlideGroup is false the newest group is skipped and stays at the prefab
		// position; once true every group is placed, the newest at zero offset and each older one
		// a further step of _moveGroupMoment back.
		for( int i = _fruitsGridLayoutGroupList.Count - 1 + ( _isSlideGroup ? 1 : 0 ), j = 0; j < i; j++ ) {
			// While _moveGroupCounter is above zero, an extra offset grows from zero (counter 20)
			// toward a full step as the counter falls. With the counter at 10 this is (-5, 5, 0).
			_fruitsGridLayoutGroupList[ j ].GetComponent< RectTransform >().anchoredPosition3D = _prefabRectTransform.anchoredPosition3D + _moveGroupMoment * ( i - j - 1 ) + ( _moveGroupCounter > 0 ? Vector3.Lerp( _moveGroupMoment, Vector3.zero, ( float )_moveGroupCounter / ( float )_maxMoveGroupCount ) : Vector3.zero );
		}
		if( _moveGroupCounter > 0 ) {
			_moveGroupCounter--;
			// Takes the group just behind the newest, or the only group, and fades its fruits from
			// white toward _darkGray as the counter falls.
			GridLayoutGroup lastGridLayoutGroup = _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 - ( _fruitsGridLayoutGroupList.Count > 1 ? 1 : 0 ) ];
			// The loop stops before the last child because the placeholder is always kept last.
			for( int j = lastGridLayoutGroup.transform.childCount - 1, i = 0; i < j; i++ ) {
				Image image = lastGridLayoutGroup.transform.GetChild( i ).GetComponent< Image >();
				image.color = Color.Lerp( _darkGray, Color.white, ( float )_moveGroupCounter / ( float )_maxMoveGroupCount );
			}
			if( _moveGroupCounter <= 0 ) {
				_isSlideGroup = true;
			}
		}
		// The target is read here, on the Update after GetFruit, from the placeholder's position
		// inside the newest group shifted into the display's own coordinates (half the display
		// width left, half its height up).
		if( _canSetLastPosition ) {
			RectTransform lastGridLayoutGroupRectTran = _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].GetComponent< RectTransform >();
			_lastFruitPosition = _dummyFruit.anchoredPosition + lastGridLayoutGroupRectTran.anchoredPosition + new Vector2( -_selfRectTransform.sizeDelta.x / 2.0f, _selfRectTransform.sizeDelta.y / 2.0f );
			_isMove = true;
			_canSetLastPosition = false;
		}
		// Each group has one placeholder child, so the fruit count is the sum of child counts
		// minus one per group.
		int num = 0;
		for( int j = _fruitsGridLayoutGroupList.Count, i = 0; i < j; i++ ) {
			num += _fruitsGridLayoutGroupList[ i ].transform.childCount - 1;
		}
		if( _isMove ) {
			RectTransform moveFruitRectTran = _moveFruit.rectTransform;
			Vector2 moveFruitPosition = _lastFruitPosition - moveFruitRectTran.anchoredPosition;
			// Y is corrected before X, stepping _fruitMoveSpeed per frame and snapping when less
			// than a step remains. Example: from y 100 to target y 130 the fruit goes to 115, then
			// 130, and only then starts moving on x.
			if( moveFruitPosition.y > 0.0f + Mathf.Epsilon ) {
				float sumPos = moveFruitPosition.y - _fruitMoveSpeed;
				sumPos = sumPos < 0.0f ? _lastFruitPosition.y : moveFruitRectTran.anchoredPosition.y + _fruitMoveSpeed;
				moveFruitRectTran.anchoredPosition = new Vector2( moveFruitRectTran.anchoredPosition.x, sumPos );
			} else if( moveFruitPosition.y < 0.0f - Mathf.Epsilon ) {
				float sumPos = moveFruitPosition.y + _fruitMoveSpeed;
				sumPos = sumPos > 0.0f ? _lastFruitPosition.y : moveFruitRectTran.anchoredPosition.y - _fruitMoveSpeed;
				moveFruitRectTran.anchoredPosition = new Vector2( moveFruitRectTran.anchoredPosition.x, sumPos );
			} else if( moveFruitPosition.x > 0.0f + Mathf.Epsilon ) {
				float sumPos = moveFruitPosition.x - _fruitMoveSpeed;
				sumPos = sumPos < 0.0f ? _lastFruitPosition.x : moveFruitRectTran.anchoredPosition.x + _fruitMoveSpeed;
				moveFruitRectTran.anchoredPosition = new Vector2( sumPos, moveFruitRectTran.anchoredPosition.y );
			} else if( moveFruitPosition.x < 0.0f - Mathf.Epsilon ) {
				float sumPos = moveFruitPosition.x + _fruitMoveSpeed;
				sumPos = sumPos > 0.0f ? _lastFruitPosition.x : moveFruitRectTran.anchoredPosition.x - _fruitMoveSpeed;
				moveFruitRectTran.anchoredPosition = new Vector2( sumPos, moveFruitRectTran.anchoredPosition.y );
			} else  {
				// Arrival: the fruit joins the newest group, gets its own material copy, and the
				// placeholder is moved back to the end so the next target lands after it.
				_moveFruit.rectTransform.SetParent( _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform );
				_moveFruit.material = Object.Instantiate( _moveFruit.material );
				_fruitList.Add( _moveFruit );
				_dummyFruit.SetAsLastSibling();
				// A full score attack group has one fruit per sprite plus the placeholder; once
				// full a new group is created and stays unplaced until the push-back finishes.
				if( _isScoreAttack && _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform.childCount >= _sprites.Length + 1 ) {
					GenerateGridLayoutGroup();
					_isSlideGroup = false;
				}
				_isMove = false;
			}
		}
		// The text is rebuilt only when the count or quota changed, e.g. 7 of 10 gives "07/10".
		if( _beforeNum != num || ( !_isScoreAttack && _beforeQuota != _timeAttackQuota ) ) {
			_numText.text  = num.ToString( "D2" ) + ( _isScoreAttack ? string.Empty : "/" + _timeAttackQuota.ToString( "D2" ) );
			_beforeNum = num;
			_beforeQuota = _timeAttackQuota;
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy() {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		// Fruits, outlines and the text each use instantiated material copies, which are destroyed
		// here along with their objects.
		RemoveGridLayoutGroup();
		RemoveOutlines();
		Object.Destroy( _numText.material );
	}

	/// <summary>
	/// Sets the alpha all object.
	/// </summary>
	public override void SetAlphaAllObject( float alpha, bool toEnable ) {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		// Boss fade factor: 1 at counter 30, 0.5 at 15, 0 at 0; it scales every alpha passed in.
		float alphaCounter = Mathf.Lerp( 0.0f, 1.0f, ( float )_alphaCounter / ( float )_maxAlphaCounter );
		for( int i = 0; i < _fruitList.Count; i++ ) {
			// Enabling is withheld while the boss fade is active so the fade cannot be undone.
			SetAlpha< Image >( _fruitList[ i ], ( alpha * alphaCounter ), ( toEnable && !_isDecrAlphaCounter ) );
		}
		for( int i = 0; i < _outlineList.Count; i++ ) {
			SetAlpha< Image >( _outlineList[ i ], ( alpha * alphaCounter ), ( toEnable && !_isDecrAlphaCounter ) );
		}
		SetAlpha< Text >( _numText, alpha * alphaCounter, ( toEnable && !_isDecrAlphaCounter ) );
	}

	/// <summary>
	/// フルーツ取得時にメソッドを呼ぶ.
	/// </summary>
	/// <param name="position">取得時の位置.</param>
	public void GetFruit( Vector3 position ) {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		// A second-or-later group still holding only its placeholder is about to receive its first
		// fruit, which starts the push-back animation.
		if( _fruitsGridLayoutGroupList.Count >= 2 && _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform.childCount <= 1 ) {
			_moveGroupCounter = _maxMoveGroupCount;
		}
		// A fruit still flying or waiting for its target is placed into the newest group at once,
		// with the same steps as arrival in Update, so only one fruit is ever in flight.
		if( _isMove || _canSetLastPosition ) {
			_moveFruit.rectTransform.SetParent( _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform );
			_moveFruit.material = Object.Instantiate( _moveFruit.material );
			_fruitList.Add( _moveFruit );
			_dummyFruit.SetAsLastSibling();
			if( _isScoreAttack && _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform.childCount >= _sprites.Length + 1 ) {
				GenerateGridLayoutGroup();
				_isSlideGroup = false;
			}
		}
		_moveFruit = Object.Instantiate( _fruitPrefab );
		_moveFruit.enabled = true;
		_moveFruit.rectTransform.SetParent( _selfRectTransform );
		_moveFruit.rectTransform.localScale = Vector3.one;
		// In score attack the sprite index is the number of fruits already in the newest group,
		// wrapped by the sprite count, so each group cycles through the character's icons in
		// order.
		_moveFruit.sprite = ( _isScoreAttack ? _sprites[ ( _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform.childCount - 1 ) % _sprites.Length ] : _timeAttackFruit );
		_moveFruit.color = Color.white;
		_moveFruit.name = "MoveFruit";
		Vector3 viewportPosition = _charaCamera.WorldToViewportPoint( position );
		// Viewport coordinates (0 to 1) are scaled to the parent size, shifted to be centred, then
		// made relative to this display. Example: viewport x 0.75 with parent width 800 gives 600
		// - 400 = 200, minus the display's own x.
		_moveFruit.rectTransform.anchoredPosition3D = new Vector3( viewportPosition.x * _parentRectTransform.sizeDelta.x - _parentRectTransform.sizeDelta.x / 2.0f - _selfRectTransform.anchoredPosition.x, viewportPosition.y * _parentRectTransform.sizeDelta.y - _parentRectTransform.sizeDelta.y / 2.0f - _selfRectTransform.anchoredPosition.y, 0.0f );
		_canSetLastPosition = true;
	}

	/// <summary>
	/// Pause this instance.
	/// </summary>
	public void Pause() {
		// While paused Update returns at once, freezing flight, animations and the counter.
		_isPause = true;
	}

	/// <summary>
	/// Resume this instance.
	/// </summary>
	public void Resume() {
		_isPause = false;
	}

	/// <summary>
	/// Sets the isdraw.
	/// </summary>
	/// <param name="isDraw">If set to <c>true</c> is draw.</param>
	protected override void SetIsDraw( bool isDraw ) {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		for( int i = 0; i < _fruitList.Count; i++ ) {
			if( _fruitList[ i ].enabled != isDraw ) {
				_fruitList[ i ].enabled = isDraw;
			}
		}
		if( !_isScoreAttack ) {
			// Outline frames covered by collected fruits are hidden: with 3 fruits in the first
			// group, frames 0 to 2 are disabled and the rest follow isDraw. With no group, -1 lets
			// every frame follow isDraw.
			int num = _fruitsGridLayoutGroupList.Count < 1 ? -1 : _fruitsGridLayoutGroupList[ 0 ].transform.childCount - 1;
			for( int i = 0; i < _outlineList.Count; i++ ) {
				if( i >= num ) {
					if( _outlineList[ i ].enabled != isDraw ) {
						_outlineList[ i ].enabled = isDraw;
					}
				} else if( _outlineList[ i ].enabled ) {
					_outlineList[ i ].enabled = false;
				}
			}
		}
		_numText.enabled = isDraw;
	}

	/// <summary>
	/// Sets the char assets internal.
	/// </summary>
	/// <param name="def">Def.</param>
	protected override void SetCharaAssetsInternal( CharaDependentSettingParam def ) {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		_sprites = def.FruitIcons;
		_timeAttackFruit = def.TimeAttackFruit;
		_outlineSprite = def.TimeAttackFruitOutline;
		// Whichever of the prefab and character assets loads second rebuilds the grids; rebuilding
		// discards every displayed fruit, including one in flight.
		if( IsLoadedPrefab ) {
			if( !_isScoreAttack ) {
				RemoveOutlines();
				GenerateOutlinesBase();
			}
			RemoveGridLayoutGroup();
			GenerateGridLayoutGroup();
		}
	}

	/// <summary>
	/// Sets the map assets internal.
	/// </summary>
	/// <param name="def">Def.</param>
	protected override void SetMapAssetsInternal( MapDependentSettingParam def ) {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		// Earlier effects are cleared first so effects from a previous map do not pile up on the
		// text.
		TextEffectParams.ResetEffect( _numText );
		_numText.color = def.GetFruitType.BaseColor;
		foreach( int i in def.GetFruitType.TextEffectIndices ) {
			def.TextEffects[ i ].SettingEffect( _numText );
		}
	}

	/// <summary>
	/// Sets the prefab internal.
	/// </summary>
	/// <param name="def">Def.</param>
	protected override void SetPrefabInternal( InGameUIPrefabsSettingParam def ) {
		if( _uiType == UIType.TimeAttackByScore ) {
			return;
		}
		_fruitPrefab = def.ImagePrefab;
		_fruits = def.FruitsPrefab;
		_prefabRectTransform = _fruits.GetComponent< RectTransform >();
		// Same rebuild as in SetCharaAssetsInternal, so that either loading order ends with the
		// grids built.
		if( IsLoadedCharaAssets ) {
			if( !_isScoreAttack ) {
				RemoveOutlines();
				GenerateOutlinesBase();
			}
			RemoveGridLayoutGroup();
			GenerateGridLayoutGroup();
		}
	}

	/// <summary>
	/// フルーツのグリッドレイアウトを生成.
	/// </summary>
	private void GenerateGridLayoutGroup() {
		// Each group is a clone of the fruits prefab placed at the prefab's position, size and
		// scale; the clone's first child becomes the placeholder that marks the next fruit slot.
		GridLayoutGroup obj = Object.Instantiate( _fruits );
		obj.transform.SetParent( _selfRectTransform );
		RectTransform objRectTran = obj.GetComponent< RectTransform >();
		objRectTran.anchoredPosition3D = _prefabRectTransform.anchoredPosition3D;
		objRectTran.sizeDelta = _prefabRectTransform.sizeDelta;
		objRectTran.localScale = _prefabRectTransform.localScale;
		_fruitsGridLayoutGroupList.Add( obj );
		_dummyFruit = _fruitsGridLayoutGroupList[ _fruitsGridLayoutGroupList.Count - 1 ].transform.GetChild( 0 ).GetComponent< RectTransform >();
		// Time attack groups are fixed at 20 columns to line up with the outline grid; score
		// attack keeps the prefab's own constraint.
		if( !_isScoreAttack ) {
			obj.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			obj.constraintCount = _oneLineFruitNum;
		}
	}

	/// <summary>
	/// フルーツの枠のベースを生成.
	/// </summary>
	private void GenerateOutlinesBase() {
		GridLayoutGroup obj = Object.Instantiate( _fruits );
		// The outline grid needs no placeholder, so the cloned first child is destroyed.
		Object.Destroy( obj.transform.GetChild( 0 ).gameObject );
		obj.transform.SetParent( _selfRectTransform );
		RectTransform objRectTran = obj.GetComponent< RectTransform >();
		objRectTran.anchoredPosition3D = _prefabRectTransform.anchoredPosition3D;
		objRectTran.sizeDelta = _prefabRectTransform.sizeDelta;
		objRectTran.localScale = _prefabRectTransform.localScale;
		_outlines = obj;
		_outlinesRectTransform = _outlines.GetComponent< RectTransform >();
		obj.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		obj.constraintCount = _oneLineFruitNum;
		GenerateOutlines();
	}

	/// <summary>
	/// フルーツの枠を生成.
	/// </summary>
	private void GenerateOutlines() {
		if( _outlines == null ) {
			return;
		}
		// The bound is recomputed each pass while the child count grows; Update calls this again
		// on later frames as long as the quota still exceeds the child count.
		for( int i = 0; i < _timeAttackQuota - _outlines.transform.childCount; i++ ) {
			Image obj = Object.Instantiate( _fruitPrefab );
			obj.material = Object.Instantiate( obj.material );
			obj.rectTransform.SetParent( _outlinesRectTransform );
			obj.sprite = _outlineSprite;
			obj.enabled = true;
			obj.rectTransform.localScale = Vector3.one;
			obj.rectTransform.anchoredPosition3D = Vector3.zero;
			_outlineList.Add( obj );
		}
	}

	/// <summary>
	/// フルーツグリッドレイアウトを破棄.
	/// </summary>
	private void RemoveGridLayoutGroup() {
		// A fruit in flight or awaiting its target is not in _fruitList yet, so it is destroyed
		// separately here.
		if( _isMove || _canSetLastPosition ) {
			Object.Destroy( _moveFruit.gameObject );
			_isMove = false;
			_canSetLastPosition = false;
		}
		for( int i = 0; i < _fruitList.Count; i++ ) {
			Object.Destroy( _fruitList[ i ].material );
			Object.Destroy( _fruitList[ i ].gameObject );
		}
		_fruitList.Clear();
		for( int i = 0; i < _fruitsGridLayoutGroupList.Count; i++ ) {
			GridLayoutGroup gridLayoutGroup = _fruitsGridLayoutGroupList[ i ];
			// Destroying every child also removes the placeholder that belongs to each group.
			for( int j = 0; j < gridLayoutGroup.transform.childCount; j++ ) {
				Object.Destroy( gridLayoutGroup.transform.GetChild( j ).gameObject );
			}
			Object.Destroy( gridLayoutGroup.gameObject );
		}
		_fruitsGridLayoutGroupList.Clear();
	}

	/// <summary>
	/// フルーツの枠グリッドを破棄.
	/// </summary>
	private void RemoveOutlines() {
		if( _outlines == null ) {
			return;
		}
		// Each outline frame owns a material copy made in GenerateOutlines, destroyed together
		// with its object.
		for( int i = 0; i < _outlineList.Count; i++ ) {
			Object.Destroy( _outlineList[ i ].material );
			Object.Destroy( _outlineList[ i ].gameObject );
		}
		_outlineList.Clear();
		Object.Destroy( _outlines.gameObject );
	}
}
