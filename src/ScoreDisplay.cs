/*
 * Drives the in-game score or time readout and the end-of-run result sequence. Update rebuilds the
 * number only when the record changes: scores get separators, and time records are treated as
 * frames at 60 per second. It also moves the label down by a shake counter. ScoreAttackResult
 * freezes the record through NotifyResultIn, slides the label and darkens a panel, then runs
 * AddScore twice to count life and shot-stock bonuses into _resultRecord, and ends with a
 * new-record effect. The constructor clones each material it changes, and OnDestroy destroys those
 * clones and restores the physics step that the effect changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using PCE2.Font;
using PCE2.Define;
public class ScoreDisplay : IngameGUIDisplay {
	/// <summary>
	/// Shake count set on each bonus award. The label drops 5 units per count, so up to 25 units,
	/// and ScoreAttackResult lowers the count by one per frame.
	/// </summary>
	private static readonly int _maxShakeScoreCount = 5;

	/// <summary>
	/// Target of the label slide. The label is placed left of it by half the number's width.
	/// </summary>
	private static readonly Vector2 _scoreMovePoint				= Vector2.right * 105.0f + Vector2.up * 20.0f;
	/// <summary>
	/// Bonus images fly here in AddScore and count as arrived once they are within 150 units.
	/// </summary>
	private static readonly Vector2 _zenkiAndShotstockMovePoint	= _scoreMovePoint + Vector2.left * 80.0f + Vector2.down * 40.0f;
	/// <summary>
	/// Base of the "New" label, shifted right by half the number's width so that it sits past the
	/// digits.
	/// </summary>
	private static readonly Vector2 _newPoint					= Vector2.left * 110.0f + Vector2.up * 30.0f;

	/// <summary>
	/// Digit and separator widths used to centre the number. For example, 12345 has 5 digits and
	/// (5-1)/3 = 1 separator, so the shift is 5*34/2 + 12.5/2 = 91.25 units.
	/// </summary>
	public static readonly float _numWidth		= 34.0f;
	public static readonly float _dotWidth		= 12.5f;

	private UnityEngine.UI.Text _scoreText;
	private UnityEngine.UI.Text _numText;
	private UnityEngine.UI.Text _newText;
	private UnityEngine.UI.Image _rankImage;
	private UnityEngine.UI.Image _blackPanel;

	private ParticleSystem[] _fireworks;

	private DisplayGame.UIType _uiType;
	private Sprite[] _rankSprites;
	private SoundManager.SEHandle _fireworksSEHandle;
	private int _shakeScoreCounter;

	private uint _resultRecord;
	private bool _isResultIn;
	private Vector2 _nowBaseScorePosition;
	private Vector2 _scoreObjectMovePoint;

	private Image _cacheImage;
	private Text _addScoreText;
	private bool _isDrawRank;

	private float _baseFixedTimestep;
	private int _beforeRecord;

	public ScoreDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll, DisplayGame.UIType uiType, Sprite[] rankSprites, UnityEngine.Canvas mainBackCanvas)
		:base(mono, canvas, controll) {
		//フォント
		var pacsterT30Font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_30);
		var pacsterT60Font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_60);

		_scoreText = FindComponentInObject<UnityEngine.UI.Text>("ScoreDisplay");
		_scoreText.font = pacsterT30Font;
		// Each text and image gets its own material copy so that colour changes do not reach
		// shared assets. OnDestroy destroys these copies.
		_scoreText.material = Object.Instantiate(_scoreText.material);

		_numText = FindComponentInObject<UnityEngine.UI.Text>("ScoreDisplay", "Num");
		_numText.font = pacsterT60Font;
		_numText.material = Object.Instantiate(_numText.material);

		_newText = FindComponentInObject<UnityEngine.UI.Text>("ScoreDisplay", "New");
		_newText.font = pacsterT60Font;
		_newText.material = Object.Instantiate(_newText.material);

		_rankImage = FindComponentInObject<Image>("ScoreDisplay", "Rank");
		_rankImage.material = Object.Instantiate(_rankImage.material);

		// The panel sits on another canvas and starts enabled and black. ScoreAttackResult ramps
		// its material colour.
		_blackPanel = mainBackCanvas.transform.FindChild("BlackPanel").GetComponent<Image>();
		_blackPanel.material = UnityEngine.Object.Instantiate(_blackPanel.material);
		_blackPanel.color = Color.black;
		_blackPanel.enabled = true;

		var fireworks = FindComponentInObject<RectTransform>("Fireworks");
		_fireworks = new ParticleSystem[fireworks.childCount];
		for(int i = 0; i < _fireworks.Length; i++) {
			_fireworks[i] = fireworks.GetChild(i).GetComponent<ParticleSystem>();

			var emission = _fireworks[i].emission;
			emission.enabled = false;

			// Systems run with emission off, so the result effects only toggle emission to start
			// and stop the fireworks.
			_fireworks[i].Play();
		}

		_uiType = uiType;
		switch(_uiType) {
		case DisplayGame.UIType.ScoreAttack:
		case DisplayGame.UIType.TimeAttackByScore:
			_scoreText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_UPUI_01Score);
			break;
		case DisplayGame.UIType.TimeAttack:
		case DisplayGame.UIType.Boss:
			_scoreText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.Game_UPUI_03Time);
			break;
		}

		_rankSprites = rankSprites;
		_isDrawRank = false;
		if(_isDrawRank) {
			_rankImage.sprite = _rankSprites[(int)PlayRank.None];
		}

		_shakeScoreCounter = 0;

		_resultRecord = 0;
		_isResultIn = false;
		_nowBaseScorePosition = _scoreText.rectTransform.anchoredPosition;

		_cacheImage = null;
		_addScoreText = null;

		// Saved so that OnDestroy and the result effect can restore the physics step after it is
		// set to 0.02.
		_baseFixedTimestep = Time.fixedDeltaTime;

		//表記異常の整合用
		_beforeRecord = -1;

		_fireworksSEHandle = null;
	}

	public override void Update() {
		// SetIsDraw reads _isDrawRank before the line below recomputes it, so rank visibility
		// follows the previous Update's value.
		SetIsDraw(IsLoadedMapAssets && IsLoadedPrefab);

		//ランク表示
		_isDrawRank = (_controll.NowRank != PlayRank.None) &&
						!(Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK && Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice());

		// The number text is rebuilt only when the shown record differs from _beforeRecord, which
		// avoids formatting a string every frame.
		switch(_uiType) {
		case DisplayGame.UIType.ScoreAttack:
		case DisplayGame.UIType.TimeAttackByScore:
			// After NotifyResultIn, the frozen _resultRecord is shown, and AddScore keeps raising
			// it.
			if(_isResultIn) {
				if(_beforeRecord != (int)_resultRecord) {
					_numText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber((int)_resultRecord);
					_beforeRecord = (int)_resultRecord;
				}
			}else {
				if(_beforeRecord != (int)_controll.NowRecord) {
					_numText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber((int)_controll.NowRecord);
					_beforeRecord = (int)_controll.NowRecord;
				}
			}
			break;
		case DisplayGame.UIType.TimeAttack:
		case DisplayGame.UIType.Boss:
			if(_beforeRecord != (int)_controll.NowRecord) {
				// Frames at 60 per second. For example, 3725 frames gives sec 62, so "01:02.", and
				// 5/60*100 truncates to "08".
				var frame = (int)_controll.NowRecord;
				var sec = frame / 60;
				_numText.text = (sec / 60).ToString("D2") + ":" + (sec % 60).ToString("D2") + "." + ((int)((frame % 60 / 60.0f) * 100.0f)).ToString("D2");

				_beforeRecord = (int)_controll.NowRecord;
			}
			break;
		}

		// The shake offset is applied to the current base, which the result slide and AddScore
		// keep updating.
		_scoreText.rectTransform.anchoredPosition = _nowBaseScorePosition + Vector2.down * (float)(_shakeScoreCounter) * 5.0f;

		if(_isDrawRank) {
			// Once the result is in, the rank is recomputed from the result record, so bonus
			// points can raise it.
			_rankImage.sprite = _isResultIn ? _rankSprites[(int)GameFramework.Instance.GetGamePlayInfo().GetTuningParamCource().GetScoreAttackRank((int)_resultRecord)] : _rankSprites[(int)_controll.NowRank];
		}
	}

	public override void SetAlphaAllObject(float alpha, bool toEnable) {
		SetAlpha(_scoreText, alpha, toEnable);
		SetAlpha(_numText, alpha, toEnable);
		SetAlpha(_rankImage, alpha, toEnable);

		// The "New" label and the black panel are passed to SetAlpha only on fade-outs.
		if(toEnable == false) {
			SetAlpha(_newText, alpha, toEnable);

			SetAlpha(_blackPanel, alpha, toEnable);
		}
	}

	public override void OnDestroy() {
		// Restores the physics step in case destruction interrupts the new-record effect, which
		// sets it to 0.02.
		Time.fixedDeltaTime = _baseFixedTimestep;

		DestroyAddScoreText();

		// The cached image comes from Pop in AddScore. Both its object and its material are
		// destroyed.
		if(_cacheImage != null) {
			Object.Destroy(_cacheImage.material);
			Object.Destroy(_cacheImage.gameObject);
			_cacheImage = null;
		}

		Object.Destroy(_scoreText.material);
		Object.Destroy(_numText.material);
		Object.Destroy(_rankImage.material);
		Object.Destroy(_newText.material);

		Object.Destroy(_blackPanel.material);
	}

	protected override void SetIsDraw(bool isDraw) {
		_scoreText.enabled = isDraw;
		_numText.enabled = isDraw;
		// The rank image also needs _isDrawRank, which Update keeps false in score-attack
		// practice.
		_rankImage.enabled = isDraw && _isDrawRank;

		_newText.enabled = isDraw;
	}

	protected override void SetMapAssetsInternal(MapDependentSettingParam def) {
		TextEffectParams.ResetEffect(_scoreText);
		TextEffectParams.ResetEffect(_numText);

		_scoreText.color = def.ScoreType.BaseColor;
		_numText.color = def.ScoreType.BaseColor;
		// Effects listed by index in the map's score type go on both texts, after ResetEffect has
		// cleared earlier ones.
		foreach(var index in def.ScoreType.TextEffectIndices) {
			def.TextEffects[index].SettingEffect(_scoreText);
			def.TextEffects[index].SettingEffect(_numText);
		}

		//一応設定する
		if(IsLoadedPrefab) {
			// Whichever of map assets and prefab loads second sets this colour: the number colour
			// at zero alpha, hidden until AddScore shows it.
			_addScoreText.color = new Color(_numText.color.r, _numText.color.g, _numText.color.b, 0.0f);
		}
	}

	protected override void SetPrefabInternal(InGameUIPrefabsSettingParam def) {
		// Loading the prefab again replaces the earlier bonus text.
		DestroyAddScoreText();

		//フォント
		var pacsterT60Font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t_60);

		_addScoreText = Object.Instantiate(def.TextPrefab);
		_addScoreText.font = pacsterT60Font;
		_addScoreText.enabled = true;
		// The bonus text sits under the label's parent at the label's position. AddScore later
		// moves it above _scoreMovePoint.
		_addScoreText.rectTransform.SetParent(_scoreText.rectTransform.parent);
		_addScoreText.rectTransform.anchoredPosition3D = _scoreText.rectTransform.anchoredPosition3D;
		_addScoreText.rectTransform.localScale = def.TextPrefab.rectTransform.localScale;
		_addScoreText.fontSize = 60;
		_addScoreText.color = (IsLoadedMapAssets) ?
								new Color(_numText.color.r, _numText.color.g, _numText.color.b, 0.0f) :
								Color.clear;
		_addScoreText.material = Resources.Load<Material>("UI_Additive");
	}

	private void DestroyAddScoreText() {
		if(_addScoreText != null) {
			Object.Destroy(_addScoreText.gameObject);
			_addScoreText = null;
		}
	}

	/// <summary>
	/// Freezes the record so that further play no longer changes the shown number. AddScore adds
	/// bonuses to this copy.
	/// </summary>
	private void NotifyResultIn() {
		_isResultIn = true;
		_resultRecord = _controll.NowRecord;
		_numText.text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber((int)_resultRecord);
	}

	/// <summary>
	/// endNotify and justShotFireworksNotify may be null.
	/// </summary>
	public IEnumerator ScoreAttackResult(ZankiDisplay zankiDisplay, ShotStockDisplay shotStockDisplay, HiScoreDisplay hiScoreDisplay, System.Action endNotify, System.Action justShotFireworksNotify, bool isTimeUp) {
		NotifyResultIn();
		zankiDisplay.NotifyResultIn();
		shotStockDisplay.NotifyResultIn();

		yield return new WaitForSeconds(1.0f);

		int counter = 120;
		var firstPosition = _scoreText.rectTransform.anchoredPosition;
		var scoreDigit = _resultRecord.ToString().Length;
		// Half the number's width, so the digits end up centred on _scoreMovePoint.
		var numSlide = Vector2.left * ((scoreDigit * _numWidth / 2.0f) + (((scoreDigit - 1) / 3) * _dotWidth / 2.0f));

		float alpha = 0;
		while(counter > 0) {
			// Sine easing over 120 frames, fast at first and slow at the target.
			_scoreText.rectTransform.anchoredPosition = Vector2.Lerp(firstPosition, _scoreMovePoint + numSlide, Mathf.Sin((120 - counter) / 120.0f * Mathf.PI / 2.0f));
			_nowBaseScorePosition = _scoreText.rectTransform.anchoredPosition;

			// Alpha gains 0.5/60 per frame, so it reaches 1 after the 120 frames.
			alpha += 0.5f / 60;
			_blackPanel.material.SetColor("_Color",  Color.black * alpha);
			
			yield return null;
			counter--;
		}
		_scoreText.rectTransform.anchoredPosition = _scoreMovePoint + numSlide;
		_scoreObjectMovePoint = _scoreText.rectTransform.anchoredPosition + Vector2.down * 20.0f + Vector2.left * 60.0f;

		_nowBaseScorePosition = _scoreText.rectTransform.anchoredPosition;

		_blackPanel.material.SetColor("_Color",  Color.black * 1.0f);

		// Practice runs end after the slide, with no bonuses and no new-record effect.
		if(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice()) {
			yield return new WaitForSeconds(3.0f);
			if(endNotify != null) {
				endNotify();
			}
			yield break;
		}

		if(isTimeUp) {
			yield return new WaitForSeconds(0.5f);

			//かぞえる
			bool isEnd = false;
			// The life bonus comes first, with isThroughFirstMove true, so its first award needs
			// no flying image. endNotify sets isEnd.
			_mono.StartCoroutine(AddScore(() => zankiDisplay.ResultZankiNum, (addImage) => zankiDisplay.PopZanki(addImage), () => isEnd = true, CommonSETagEnum.CommonSETag.Add_Stock, (addCounter) => SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetZankiBonusScore(addCounter), true));
			while(isEnd == false) {
				// While counting, the shake decays one step per frame, and each award resets it to
				// 5.
				_shakeScoreCounter -= _shakeScoreCounter > 0 ? 1 : 0;
				yield return null;
			}
			// Clears any leftover shake in the same frame, before the next pass.
			while(_shakeScoreCounter > 0) {
				_shakeScoreCounter -= 1;
			}

			isEnd = false;
			_mono.StartCoroutine(AddScore(() => shotStockDisplay.ResultShotStockNum, (addImage) => shotStockDisplay.PopShotStock(addImage), () => isEnd = true, CommonSETagEnum.CommonSETag.Add_Bomb, (addCounter) => SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetBombStockBonusScore(addCounter), false));
			while(isEnd == false) {
				_shakeScoreCounter -= _shakeScoreCounter > 0 ? 1 : 0;
				yield return null;
			}
			while(_shakeScoreCounter > 0) {
				_shakeScoreCounter -= 1;
			}
		}

		bool isShotFireworks = false;
		PlayRank nowRank = GameFramework.Instance.GetGamePlayInfo().GetTuningParamCource().GetScoreAttackRank((int)_resultRecord);
		// A new record needs the final score to beat the best record and the rank from that score
		// to lie below None.
		if(_resultRecord > _controll.BestRecord && nowRank >= 0 && nowRank < PlayRank.None) {
			scoreDigit = _resultRecord.ToString().Length;
			var endPosition = _newPoint + Vector2.right * ((scoreDigit * _numWidth / 2.0f) + (((scoreDigit - 1) / 3) * _dotWidth / 2.0f));
			int appearCounter = 20;
			var startPosition = endPosition + Vector2.up * 20.0f;
			var startSize = Vector3.one * 1.5f;
			while(appearCounter > 0) {
				// The ratio falls from 1 to 0.05 over 20 frames, fading the label in while it
				// slides 20 units down. The end values are then set exactly.
				var newAppearRatio = appearCounter / 20.0f;
				_newText.materialForRendering.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(1.0f, 0.0f, newAppearRatio)));
				_newText.rectTransform.anchoredPosition = Vector2.Lerp(endPosition, startPosition, newAppearRatio);

				yield return null;
				appearCounter--;
			}
			_newText.materialForRendering.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			_newText.rectTransform.anchoredPosition = endPosition;

			yield return null;//1フレームのみ表示

			// Moves these out to the label's parent so that the scaling below does not apply to
			// them.
			_numText.rectTransform.SetParent(_scoreText.rectTransform.parent);
			_newText.rectTransform.SetParent(_scoreText.rectTransform.parent);
			_rankImage.rectTransform.SetParent(_scoreText.rectTransform.parent);

			appearCounter = 20;
			_scoreText.text = "HiScore";
			while(appearCounter > 0) {
				// Scale goes from 1.5 toward 1 over 20 frames. The last frame gives 1.025.
				_scoreText.rectTransform.localScale = Vector3.Lerp(Vector3.one, startSize, appearCounter / 20.0f);

				yield return null;
				appearCounter--;
			}

			_newText.rectTransform.localScale = Vector3.one;

			//演出！
			Time.fixedDeltaTime = 0.02f;

			yield return null;

			hiScoreDisplay.FallDown();
			//紙吹雪のエミッターをONにして10秒待ち
			if(isTimeUp) {
				// Fireworks run only on time-up. isShotFireworks then skips the 3-second wait
				// below.
				isShotFireworks = true;
				foreach(var firework in _fireworks) {
					var emission = firework.emission;
					emission.enabled = true;
				}

				//花火SE
				_fireworksSEHandle = SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Result_Fireworks1);

				if(justShotFireworksNotify != null) {
					justShotFireworksNotify();
				}

				// StopFireworks can end this early by cutting emission and fading the SE handle
				// stored above.
				yield return new WaitForSeconds(10.5f);

				foreach(var firework in _fireworks) {
					var emission = firework.emission;
					emission.enabled = false;
				}
			}

			hiScoreDisplay.StopFallDown();
			Time.fixedDeltaTime = _baseFixedTimestep;
		}
		
		if(isShotFireworks == false) {
			yield return new WaitForSeconds(3.0f);
		}

		if(endNotify != null) {
			endNotify();
		}
	}

	/// <summary>
	/// Same fireworks as the new-record effect, but the SE handle is not kept, so StopFireworks
	/// cannot fade it. endNotify must be non-null.
	/// </summary>
	public IEnumerator BossBattleRecordUpgradeEffect(HiScoreDisplay hiScoreDisplay, System.Action endNotify) {
		hiScoreDisplay.FallDown();

		//紙吹雪のエミッターをONにして10秒待ち
		foreach(var firework in _fireworks) {
			var emission = firework.emission;
			emission.enabled = true;
		}

		SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Result_Fireworks1);

		yield return new WaitForSeconds(10.5f);

		foreach(var firework in _fireworks) {
			var emission = firework.emission;
			emission.enabled = false;
		}
		hiScoreDisplay.StopFallDown();

		endNotify();
	}

	/// <summary>
	/// Already emitted particles still finish. The handle is cleared whether or not it was set.
	/// </summary>
	public void StopFireworks() {
		foreach(var firework in _fireworks) {
			var emission = firework.emission;
			emission.enabled = false;
		}

		if(_fireworksSEHandle != null) {
			SoundManager.Instance.FadeOut(ref _fireworksSEHandle, 120);
		}
		_fireworksSEHandle = null;
	}

	/// <summary>
	/// Awards one bonus per remaining item, flying each popped image to
	/// _zenkiAndShotstockMovePoint. GetScore receives the number of awards made so far. endNotify
	/// runs once nothing is left and the bonus text has faded.
	/// </summary>
	private IEnumerator AddScore(System.Func<int> GetResultNum, System.Func<Image, Image> Pop, System.Action endNotify, CommonSETagEnum.CommonSETag addSETag, System.Func<int, int> GetScore, bool isThroughFirstMove = false) {
			int countInterval = 20;
			int intervalCounter = 0;

			int addScoreDisableCounter = 0;
			int addCounter = 0;

			bool isThroughMove = false;

			while(true) {
				//後処理
				if(addScoreDisableCounter > 0) {
					addScoreDisableCounter--;
					// Alpha is counter/10 clamped, so the bonus text stays opaque for 20 of its 30
					// frames and fades over the last 10.
					_addScoreText.color = new Color(_addScoreText.color.r, _addScoreText.color.g, _addScoreText.color.b, Mathf.Clamp01(addScoreDisableCounter / 10.0f));
				}

				//インターバル消化
				if(intervalCounter > 0) {
					intervalCounter--;
					if(intervalCounter <= 0) {
						// Each finished interval halves the next one, down to a floor of one
						// frame: 20, 10, 5, 2, 1, 1.
						countInterval = (int)(countInterval * (1.0f - ((intervalCounter == 20) ? 0.8f : 0.5f)));
						if(countInterval < 1) {
							countInterval = 1;
						}
					}

					yield return null;
					continue;
				}

				//イメージが有る場合、飛ばす
				if(isThroughMove || (_cacheImage != null && _cacheImage.enabled == true)) {
					bool isDisable = false;
					if(isThroughMove) {
						isDisable = true;
					}else {
						// Distance is checked before this frame's move of up to 150 units, so an
						// image within range lands on the point and is awarded.
						if(Vector2.Distance(_cacheImage.rectTransform.anchoredPosition, _zenkiAndShotstockMovePoint) <= 150.0f) {
							isDisable = true;
						}

						_cacheImage.rectTransform.anchoredPosition = Vector2.MoveTowards(_cacheImage.rectTransform.anchoredPosition, _zenkiAndShotstockMovePoint, 150.0f);
						yield return null;
					}

					if(isDisable == true) {
						// Adds to the frozen record, which Update shows, then recentres the label
						// for the new digit count.
						int score = GetScore(addCounter);
						_addScoreText.text = "+" + score;
						_addScoreText.color = new Color(_addScoreText.color.r, _addScoreText.color.g, _addScoreText.color.b, 1.0f);
						_addScoreText.rectTransform.anchoredPosition = _scoreMovePoint + Vector2.up * 20.0f;

						SoundManager.Instance.Play(addSETag);
						_resultRecord += (uint)score;
						var scoreDigit = _resultRecord.ToString().Length;
						var numSlide = Vector2.left * ((scoreDigit * _numWidth / 2.0f) + (((scoreDigit - 1) / 3) * _dotWidth / 2.0f));
						_scoreText.rectTransform.anchoredPosition = _scoreMovePoint + numSlide;
						_nowBaseScorePosition = _scoreText.rectTransform.anchoredPosition;

						addScoreDisableCounter = 30;
						addCounter++;

						// A direct award clears isThroughMove, and an image award hides the image
						// so that the next pass pops another.
						if(isThroughMove == false) {
							_cacheImage.enabled = false;
						} else {
							isThroughMove = false;
						}
						intervalCounter = countInterval;

						_shakeScoreCounter = _maxShakeScoreCount;
					}

					continue;
				}

				//イメージがない場合、インターバルを設定しイメージを取得、表示
				var nowResultZankiNum = GetResultNum();
				// Makes the next pass award once directly, without popping an image or checking
				// the remaining count.
				if(isThroughFirstMove) {
					isThroughMove = true;
					isThroughFirstMove = false;

					yield return null;
					continue;
				} else {
					if(nowResultZankiNum > 0) {
						// Pop receives the previous image and returns the one to fly.
						_cacheImage = Pop(_cacheImage);
						_cacheImage.enabled = true;

						yield return null;
						continue;
					}

					// With nothing left, waits for the bonus text fade before ending.
					if(addScoreDisableCounter > 0) {
						yield return null;
						continue;
					}

					break;
				}
			}

			endNotify();
		}


}
