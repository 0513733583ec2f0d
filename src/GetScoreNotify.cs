/*
 * Shows floating score popups when the player eats esa, ghosts, air ghosts or fruit, or gets a
 * bonus. Esa and ghost kinds use pooled prefab components (CookieScore, GhostScore and the air
 * variants), which are reused once inactive. Fruit and bonus use ScoreItemBase items, each
 * wrapping a cloned UI Text under the given RectTransform. Each Notify method checks the
 * loaded-prefab callback, then reuses or creates a popup and initializes it with score, position
 * and color. The constructor must run first because it sets the static camera and material the
 * items read; the owner then calls Update every frame and OnDestroy at teardown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using PCE2.Font;

public class GetScoreNotify {
	/// <summary>
	/// Every Notify method checks this gate first; while it returns false, notifications are
	/// dropped, not queued.
	/// </summary>
	private Func<bool> _getIsLoadedPrefab;
	private RectTransform _myRectTransform;
	private Text _textPrefab;
	private Vector2 _canvasSize;

	/// <summary>
	/// These pools only grow: entries are reused when hidden and are destroyed only in OnDestroy.
	/// </summary>
	private List<CookieScore> _eat3DEsaScoreList;
	private List<GhostScore> _eat3DGhostScoreList;
	private List<AirGhostScore> _eat3DAirGhostScoreList;
	private List<SpecialAirGhostScore> _eat3DSpecialAirGhostScoreList;
	private List<ScoreItemBase> _eatFruitScoreList;
	private List<ScoreItemBase> _getBonusScoreList;
	/// <summary>
	/// Counts Update calls since construction and is handed to ScoreItemBase.Generate as its seed.
	/// </summary>
	private int _randomSeed;

	/// <summary>
	/// Score of the previous esa popup, handed to the next CookieScore.Initialize.
	/// </summary>
	private int _lastEatEsaScore;
	private Color[] _esaScoreColorPattern;

	/// <summary>
	/// Life lengths in frames and the fade-out windows at their ends. NotifyEatFruit and
	/// NotifyGetBonus both read the fruit pair, so changing it changes both.
	/// </summary>
	private const int _maxEsaScoreCount = 60;
	private const int _maxGhostScoreCount = 60;
	private const int _maxAirSerialEatGhostScoreCount = 90;
	private const int _maxFruitScoreCount = 45;
	private const int _maxStartDisableEsaScoreCount = 30;
	private const int _maxStartDisableGhostScoreCount = 10;
	private const int _maxStartDisableAirSerialEatGhostScoreCount = 60;
	private const int _maxStartDisableFruitScoreCount = 15;
	public static bool _bEsaScore3DText = true;

	/// <summary>
	/// These are static, so the most recently constructed notifier sets the camera and additive
	/// material used by every ScoreItemBase item.
	/// </summary>
	static private Camera _charaCamera;
	static private Material _additive;

	public GetScoreNotify(Func<bool> getIsLoadedPrefab, RectTransform myRect, Vector2 canvasSize) {
		_getIsLoadedPrefab = getIsLoadedPrefab;
		_myRectTransform = myRect;
		_canvasSize = canvasSize;

		_eat3DEsaScoreList = new List<CookieScore>();
		_eat3DGhostScoreList = new List<GhostScore>();
		_eat3DAirGhostScoreList = new List<AirGhostScore>();
		_eat3DSpecialAirGhostScoreList = new List<SpecialAirGhostScore>();
		_eatFruitScoreList = new List<ScoreItemBase>();
		_getBonusScoreList = new List<ScoreItemBase>();

		_randomSeed = 0;

		_charaCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
		_additive = Resources.Load<Material>("UI_Additive");

		_lastEatEsaScore = 0;
	}

	public void Update() {
		int count;
		
		// Every pool is updated each frame, hidden entries included; GhostScore._Update and
		// ScoreItemBase.Update return at once for hidden ones.
		count = _eat3DEsaScoreList.Count;
		for (int i = 0; i < count; i++) {
			_eat3DEsaScoreList[i]._Update();
		}

		count = _eat3DGhostScoreList.Count;
		for (int i = 0; i < count; i++) {
			_eat3DGhostScoreList[i]._Update();
		}
		
		count = _eat3DAirGhostScoreList.Count;
		for (int i = 0; i < count; i++) {
			_eat3DAirGhostScoreList[i]._Update();
		}
		
		count = _eat3DSpecialAirGhostScoreList.Count;
		for (int i = 0; i < count; i++) {
			_eat3DSpecialAirGhostScoreList[i]._Update();
		}
		
		count = _eatFruitScoreList.Count;
		for (int i = 0; i < count; i++) {
			_eatFruitScoreList[i].Update();
		}

		count = _getBonusScoreList.Count;
		for (int i = 0; i < count; i++) {
			_getBonusScoreList[i].Update();
		}

		_randomSeed++;
	}

	public void OnDestroy() {
		// Destroying the GameObject takes the component with it. Fruit and bonus items go through
		// ScoreItemBase.OnDestroy instead, which also frees their material copies.
		foreach (var s in _eat3DEsaScoreList) {
			UnityEngine.GameObject.Destroy(s.gameObject);
		}

		foreach (var s in _eat3DGhostScoreList) {
			UnityEngine.GameObject.Destroy(s.gameObject);
		}

		foreach (var s in _eat3DAirGhostScoreList) {
			UnityEngine.GameObject.Destroy(s.gameObject);
		}

		foreach (var s in _eat3DSpecialAirGhostScoreList) {
			UnityEngine.GameObject.Destroy(s.gameObject);
		}

		foreach (var s in _eatFruitScoreList) {
			s.OnDestroy();
		}

		foreach (var s in _getBonusScoreList) {
			s.OnDestroy();
		}
	}

	public void SetTextPrefab(Text textPrefab) {
		_textPrefab = textPrefab;
	}

	public void NotifyEatEsa(int score, Vector3 position, int count, MapDependentSettingParam def) {
		if (!_getIsLoadedPrefab()) {
			return;
		}

		// An inactive instance is free for reuse. Only when none is free is a new one created from
		// the prefab and parented under the holder; if the prefab is missing, the popup is
		// skipped.
		var cookieScore = _eat3DEsaScoreList.Find(s => !s.gameObject.activeSelf);
		if (cookieScore == null) {
			var prefab = Singleton<UIResource>.Instance.CookieScorePrefab;
			if (prefab == null) {
				return;
			}
			cookieScore = UnityEngine.Object.Instantiate(prefab);
			cookieScore.SetToHolder();
			_eat3DEsaScoreList.Add(cookieScore);
		}

		// Scores at or above the tuning maximum take pattern entry 0; lower ones pick by hundreds,
		// capped at the last entry. With 4 entries, 250 gives 250/100 = 2 and 900 gives min(9, 3)
		// = 3.
		Color color = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam()._ScoreCookieMax <= score
			? def.EatEsaScoreColorPattern[0]
			: def.EatEsaScoreColorPattern[Mathf.Min(score / 100, def.EatEsaScoreColorPattern.Length - 1)];
		cookieScore.Initialize(score, position, _lastEatEsaScore, color);
		_lastEatEsaScore = score;
	}

	public void NotifyEatGhost(int score, Vector3 position, int count, MapDependentSettingParam def) {
		if (!_getIsLoadedPrefab()) {
			return;
		}

		// Popups already on screen are pushed up before the new one is placed. A reused hidden
		// instance gets no push because its life is spent, and Initialize clears the push anyway.
		foreach (var s in _eat3DGhostScoreList) {
			s.Slide();
		}

		var ghostScore = _eat3DGhostScoreList.Find(s => !s.gameObject.activeSelf);
		if (ghostScore == null) {
			var prefab = Singleton<UIResource>.Instance.GhostScorePrefab;
			if (prefab == null) {
				return;
			}
			ghostScore = UnityEngine.Object.Instantiate(prefab);
			ghostScore.SetToHolder();
			_eat3DGhostScoreList.Add(ghostScore);
		}

		// Hue falls 7.2 degrees per chain count from 160. Count 0 gives 160, count 5 gives 124,
		// and count 25 gives -20, which GenerateHSVColor wraps to 340.
		Color color = ScoreItemBase.GenerateHSVColor(-(float)count / 50f * 360f + 160f, 200f, 255f, 255f);
		// The prefab's scale is passed rather than the instance's, because GhostScore.Initialize
		// overwrites localScale with a distance-based multiple and reading the reused instance
		// would compound it. Count goes into the lastScore parameter.
		ghostScore.Initialize(score, position, Singleton<UIResource>.Instance.GhostScorePrefab.transform.localScale, count, color);
	}

	/// <summary>
	/// Uses the same push, pool and hue scheme as NotifyEatGhost, with the air ghost prefab and
	/// pool.
	/// </summary>
	public void NotifyEatAirGhost(int score, Vector3 position, int count, MapDependentSettingParam def) {
		if (!_getIsLoadedPrefab()) {
			return;
		}

		foreach (var s in _eat3DAirGhostScoreList) {
			s.Slide();
		}

		var airGhostScore = _eat3DAirGhostScoreList.Find(s => !s.gameObject.activeSelf);
		if (airGhostScore == null) {
			var prefab = Singleton<UIResource>.Instance.AirGhostScorePrefab;
			if (prefab == null) {
				return;
			}
			airGhostScore = UnityEngine.Object.Instantiate(prefab);
			airGhostScore.SetToHolder();
			_eat3DAirGhostScoreList.Add(airGhostScore);
		}

		Color color = ScoreItemBase.GenerateHSVColor(-(float)count / 50f * 360f + 160f, 200f, 255f, 255f);
		airGhostScore.Initialize(score, position, Singleton<UIResource>.Instance.AirGhostScorePrefab.transform.localScale, count, color);
	}

	/// <summary>
	/// Uses the same push, pool and hue scheme as NotifyEatGhost, with the special air ghost prefab
	/// and pool.
	/// </summary>
	public void NotifyEatSpecialAirGhost(int score, Vector3 position, int count, MapDependentSettingParam def) {
		if (!_getIsLoadedPrefab()) {
			return;
		}

		foreach (var s in _eat3DSpecialAirGhostScoreList) {
			s.Slide();
		}

		var specialAirGhostScore = _eat3DSpecialAirGhostScoreList.Find(s => !s.gameObject.activeSelf);
		if (specialAirGhostScore == null) {
			var prefab = Singleton<UIResource>.Instance.SpecialAirGhostScorePrefab;
			if (prefab == null) {
				return;
			}
			specialAirGhostScore = UnityEngine.Object.Instantiate(prefab);
			specialAirGhostScore.SetToHolder();
			_eat3DSpecialAirGhostScoreList.Add(specialAirGhostScore);
		}

		Color color = ScoreItemBase.GenerateHSVColor(-(float)count / 50f * 360f + 160f, 200f, 255f, 255f);
		specialAirGhostScore.Initialize(score, position, Singleton<UIResource>.Instance.SpecialAirGhostScorePrefab.transform.localScale, count, color);
	}

	public void NotifyEatFruit(int score, Vector3 position, MapDependentSettingParam def) {
		if (!_getIsLoadedPrefab()) {
			return;
		}

		// Fruit text lives 45 frames and fades over its last 15. Hue 160 at full saturation and
		// value 170 gives min 0, green 170 and blue 40/60 of 170, about (0, 0.667, 0.444) in RGB.
		ScoreItemBase.Generate<EatFruitScore>(new ScoreItemBase.GenerateParams() {
			list = _eatFruitScoreList,
			myRectTransform = _myRectTransform,
			textPrefab = _textPrefab,
			canvasSize = _canvasSize,
			score = score,
			position = position,
			maxCount = _maxFruitScoreCount,
			disableStartCount = _maxStartDisableFruitScoreCount,
			fontSize = 84,
			color = ScoreItemBase.GenerateHSVColor(160f, 255f, 170f, 255f),
		}, _randomSeed);
	}

	public void NotifyGetBonus(int score, Vector3 position, MapDependentSettingParam def) {
		if (!_getIsLoadedPrefab()) {
			return;
		}

		// Bonus reuses the fruit life and fade lengths with larger text. Hue 60, saturation 100
		// and value 170 give min 103.3, so RGB is about (0.667, 0.667, 0.405).
		ScoreItemBase.Generate<GetBonusScore>(new ScoreItemBase.GenerateParams() {
			list = _getBonusScoreList,
			myRectTransform = _myRectTransform,
			textPrefab = _textPrefab,
			canvasSize = _canvasSize,
			score = score,
			position = position,
			maxCount = _maxFruitScoreCount,
			disableStartCount = _maxStartDisableFruitScoreCount,
			fontSize = 140,
			color = ScoreItemBase.GenerateHSVColor(60f, 100f, 170f, 255f),
		}, _randomSeed);
	}

	/// <summary>
	/// Hops up and back during its first 20 frames and fades in over its first 10, then fades out
	/// like the base class.
	/// </summary>
	private class EatEsaScore : ScoreItemBase {
		private const int _delayDrawCount = 10;
		private const int _moveCount = 20;
		private const float _maxMoveYMoment = 50f;

		private Vector2 _startPosition;
		private int _delayDrawCountInverse;
		private bool _isTop;

		/// <summary>
		/// Runs only when the Text is first created, so the layer change carries over to every
		/// reuse.
		/// </summary>
		protected override void GenerateInternal(int randomSeed) {
			_textInstance.gameObject.layer = LayerMask.NameToLayer("LowUI");
			_textInstance.enabled = false;
			_textInstance.enabled = true;
		}

		protected override void UpdateInternal() {
			// Frames elapsed since Generate, because _counter starts at maxCount and counts down.
			// At 10 elapsed frames the sine is 1 and the text sits 50 above its start; by 20 it is
			// back at the start.
			var moveCount = _params.maxCount - _counter;
			if (moveCount <= _moveCount) {
				_textInstance.rectTransform.anchoredPosition = _startPosition + Vector2.up * Mathf.Sin(Mathf.PI * ((float)moveCount / _moveCount)) * _maxMoveYMoment;
			}
		}

		protected override void Initialize(int randomSeed) {
			// Generate calls SettingPosition before Initialize, so this captures the projected
			// spot as the base of the hop.
			_startPosition = _textInstance.rectTransform.anchoredPosition;
			_delayDrawCountInverse = _params.maxCount - _delayDrawCount;
		}

		protected override void AlphaSetting() {
			// The fade-out window is checked first. The other branch fades in: alpha is 0 at
			// _counter = maxCount and reaches 1 once _counter drops to maxCount - 10.
			if (_counter <= _params.disableStartCount) {
				_textInstance.material.SetColor("_Color", new Color(_params.color.r, _params.color.g, _params.color.b, _counter / (float)_params.disableStartCount));
			} else if (_counter >= _delayDrawCountInverse) {
				_textInstance.material.SetColor("_Color", new Color(_params.color.r, _params.color.g, _params.color.b, 1 - (_counter - _delayDrawCountInverse) / (float)_delayDrawCount));
			}
		}
	}
	/// <summary>
	/// Flies from a fixed anchor along a parabola, moving right and deeper by the same amount while
	/// rising; Slide adds extra travel.
	/// </summary>
	private class EatGhostScore : ScoreItemBase {
		private static readonly Vector3 _defaultTargetPosition = new Vector3(200, -100, 0);
		private static readonly int _maxAddZFrameCount = 5;
		
		private static readonly float _highestPositionZ = 1000f;
		private static readonly float _addZOfOneCount = _highestPositionZ / 100;
		private static readonly float _addZOfAddOneCount = _highestPositionZ / 50;

		private static readonly float _expectMoveY = 500;

		/// <summary>
		/// With peak depth 1000 and expected rise 500 this is 2000, so moveY peaks at exactly 500
		/// when moveZ reaches 1000.
		/// </summary>
		private static readonly float _adjustYValue = (Mathf.Pow(_highestPositionZ, 2) / _expectMoveY);

		private int _addZFrameCounter;
		private float _addMoveMoment;

		protected override void Initialize(int randomSeed) {
			// Replaces the projected position that Generate set, so the eat position has no effect
			// on this kind.
			_textInstance.rectTransform.anchoredPosition3D = _defaultTargetPosition;
			_addZFrameCounter = 0;
			_addMoveMoment = 0f;
		}

		protected override void UpdateInternal() {
			if (_addZFrameCounter > 0) {
				// Queued frames are spent at ceil(pending / 5) per update, each adding 20 to the
				// travel. Five pending frames cost one per update over five updates; 12 pending
				// spend 3, then 2, and so on.
				int addFrame = ((_addZFrameCounter - 1) / _maxAddZFrameCount) + 1;

				_addMoveMoment += _addZOfAddOneCount * addFrame;
				_addZFrameCounter -= addFrame;
			}

			// Base travel is 10 per elapsed frame. For example, moveZ 500 gives -(500^2)/2000 +
			// 1000^2/2000 = -125 + 500 = 375.
			float moveZ = _addMoveMoment + _addZOfOneCount * (_params.maxCount - _counter);
			float moveY = -Mathf.Pow(moveZ - _highestPositionZ, 2) / _adjustYValue + Mathf.Pow(_highestPositionZ, 2) / _adjustYValue;

			_textInstance.rectTransform.anchoredPosition3D = _defaultTargetPosition + Vector3.right * moveZ + Vector3.up * moveY + Vector3.forward * moveZ;
		}

		/// <summary>
		/// Only popups not yet in their fade window are pushed; each call queues 5 frames of extra
		/// travel.
		/// </summary>
		public void Slide() {
			if (_counter > _params.disableStartCount) {
				_addZFrameCounter += _maxAddZFrameCount;
			}
		}
	}
	/// <summary>
	/// Stays 150 above the projected eat position, re-projected every frame, and fades out on a
	/// squared curve scaled by the color's alpha.
	/// </summary>
	private class SerialEatGhostScore : ScoreItemBase {
		protected override float GeneratePositionY { get { return ANIME_EAT_GHOST_SERIAL_SCORE_Y_OFFSET; } }

		private const float ANIME_EAT_GHOST_SERIAL_SCORE_Y_OFFSET = 150.0f;
		private bool _isRight;
		private float _verticalMoment;
		private float _horizontalMoment;
		private float _zMoment;
		private bool _isTop;

		protected override void Initialize(int randomSeed) {
			_isTop = true;
		}
		
		protected override void UpdateInternal() {
			SettingPosition();
		}

		protected override void AlphaSetting() {
			if (_counter <= _params.disableStartCount) {
				float a = _counter / (float)_params.disableStartCount;
				_textInstance.material.SetColor("_Color", new Color(_params.color.r, _params.color.g, _params.color.b, a * a * _params.color.a));
			}
		}

		public void UnTop() {
			if (_textInstance.enabled && _isTop) {
				_isTop = false;
				// Cuts the remaining life by maxCount minus a quarter of it, once per generation.
				// With maxCount 60 that is 60 - 15 = 45, so a counter of 50 drops to 5, and one of
				// 30 drops to -15, which the next Update treats as expired.
				_counter -= _params.maxCount - _params.maxCount / 4;
			}
		}
	}
	/// <summary>
	/// Uses the same queued-travel parabola as EatGhostScore but with no sideways motion. It starts
	/// from its own anchor and peaks at a rise of 900, so the adjust value is about 1111.1.
	/// </summary>
	private class AirSerialEatGhostScore : ScoreItemBase {
		private static readonly Vector3 _defaultTargetPosition = new Vector3(700, -450, 0);
		private static readonly int _maxAddZFrameCount = 5;

		private static readonly float _highestPositionZ = 1000f;
		private static readonly float _addZOfOneCount = _highestPositionZ / 100;
		private static readonly float _addZOfAddOneCount = _highestPositionZ / 50;

		private static readonly float _expectMoveY = 900;

		private static readonly float _adjustYValue = (Mathf.Pow(_highestPositionZ, 2) / _expectMoveY);

		private int _addZFrameCounter;
		private float _addMoveMoment;

		protected override void Initialize(int randomSeed) {
			_textInstance.rectTransform.anchoredPosition3D = _defaultTargetPosition;
			_addZFrameCounter = 0;
			_addMoveMoment = 0f;
		}

		protected override void UpdateInternal() {
			if (_addZFrameCounter > 0) {
				int addFrame = ((_addZFrameCounter - 1) / _maxAddZFrameCount) + 1;

				_addMoveMoment += _addZOfAddOneCount * addFrame;
				_addZFrameCounter -= addFrame;
			}

			float moveZ = _addMoveMoment + _addZOfOneCount * (_params.maxCount - _counter);
			float moveY = -Mathf.Pow(moveZ - _highestPositionZ, 2) / _adjustYValue + Mathf.Pow(_highestPositionZ, 2) / _adjustYValue;

			_textInstance.rectTransform.anchoredPosition3D = _defaultTargetPosition + Vector3.up * moveY + Vector3.forward * moveZ;
		}

		public void Slide() {
			if (_counter > _params.disableStartCount) {
				_addZFrameCounter += _maxAddZFrameCount;
			}
		}
	}
	private class EatFruitScore : ScoreItemBase {
	}
	private class GetBonusScore : ScoreItemBase {
	}

	/// <summary>
	/// Wraps one pooled UI Text. The Text's enabled flag marks the item as busy, _counter counts
	/// down from maxCount to zero, and subclasses hook in through the virtual members.
	/// </summary>
	private class ScoreItemBase {
		public class GenerateParams {
			public List<ScoreItemBase> list;
			public int score;
			public int fontSize;
			public Vector3 position;
			public Color color;
			public int maxCount;
			public int disableStartCount;

			public RectTransform myRectTransform;
			public Text textPrefab;
			public Vector2 canvasSize;
		}
		
		protected Text _textInstance;
		protected GenerateParams _params;
		protected int _counter;

		protected virtual float GeneratePositionX { get { return 0f; } }
		protected virtual float GeneratePositionY { get { return 0f; } }

		protected virtual void GenerateInternal(int randomSeed) {
		}

		protected virtual void Initialize(int randomSeed) {
		}

		protected virtual void UpdateInternal() {
		}

		protected virtual void AlphaSetting() {
			// With maxCount 45 and fade window 15, alpha holds at the generated color down to
			// counter 16, then goes 15/15, 14/15 and so on to 1/15, and the text hides at 0.
			if (_counter <= _params.disableStartCount) {
				_textInstance.material.SetColor("_Color", new Color(_params.color.r, _params.color.g, _params.color.b, _counter / (float)_params.disableStartCount));
			}
		}

		public static ItemType Generate<ItemType> (GenerateParams generateParams, int randomSeed) where ItemType : ScoreItemBase, new() {
			// A free item is one whose Text is hidden and whose runtime type matches ItemType, so
			// a shared list can hold different kinds.
			var findOfDissableItem = generateParams.list.Find(v => !v._textInstance.enabled && v as ItemType != null);
			bool collectSetting = false;

			if (findOfDissableItem == null) {
				// Each new item gets its own Text clone under the notifier's RectTransform. Only
				// new items get a material copy and a GenerateInternal call below.
				var newTextInstance = UnityEngine.Object.Instantiate(generateParams.textPrefab);
				newTextInstance.font = Singleton<FontManager>.Instance.GetFont(FontList.PACSTER_t);
				newTextInstance.rectTransform.SetParent(generateParams.myRectTransform);

				findOfDissableItem = new ItemType();
				findOfDissableItem._textInstance = newTextInstance;

				generateParams.list.Add(findOfDissableItem);

				collectSetting = true;
			}

			// Keeps maxCount at least 1 and the fade window no longer than the life.
			generateParams.maxCount = Mathf.Max(1, generateParams.maxCount);
			generateParams.disableStartCount = Mathf.Min(generateParams.maxCount, generateParams.disableStartCount);

			findOfDissableItem._params = generateParams;
			findOfDissableItem._counter = generateParams.maxCount;

			var textInstance = findOfDissableItem._textInstance;
			// Making it the last sibling draws the newest popup over older ones under the same
			// parent.
			textInstance.rectTransform.SetAsLastSibling();
			textInstance.text = generateParams.score.ToString();
			textInstance.fontSize = generateParams.fontSize;
			textInstance.enabled = true;
			// UI変更対応 キャッシュ()
			TextExtension.RequestCharacters(textInstance, textInstance.text, textInstance.fontSize);

			if (collectSetting) {
				// The copied material lets each item set its own color without affecting others
				// that share UI_Additive.
				textInstance.material = UnityEngine.Object.Instantiate(_additive);
				findOfDissableItem.GenerateInternal(randomSeed);
				
			}
			// The color is reset on every Generate, so a reused item does not keep the faded alpha
			// from its last run.
			textInstance.material.SetColor("_Color", new Color(generateParams.color.r, generateParams.color.g, generateParams.color.b, generateParams.color.a));

			// Order matters: SettingPosition needs _params, and Initialize runs last so subclasses
			// can read or replace the projected position.
			findOfDissableItem.SettingPosition();
			textInstance.rectTransform.localScale = Vector3.one;
			findOfDissableItem.Initialize(randomSeed);

			return findOfDissableItem as ItemType;
		}

		public void Update() {
			// Hidden items stay idle until Generate revives them.
			if (!_textInstance.enabled) {
				return;
			}

			// The item hides once the counter reaches zero; UpdateInternal still runs on that last
			// frame.
			if (_counter <= 0) {
				_textInstance.enabled = false;
			} else {
				AlphaSetting();
			}
			UpdateInternal();

			_counter--;
		}

		public void OnDestroy() {
			// Frees the per-item material copy together with the Text's GameObject.
			UnityEngine.Object.Destroy(_textInstance.material);
			UnityEngine.Object.Destroy(_textInstance.gameObject);
		}

		protected void SettingPosition() {
			// Viewport coordinates run from 0 to 1 and the canvas is centered. On a 1920-wide
			// canvas, a viewport x of 0.75 gives 0.75 * 1920 - 960 = 480, before the parent offset
			// and the per-kind shift are added.
			Vector3 v = _charaCamera.WorldToViewportPoint(_params.position);
			_textInstance.rectTransform.anchoredPosition3D = new Vector3(
				v.x * _params.canvasSize.x - (_params.canvasSize.x / 2f)
				+ _params.myRectTransform.anchoredPosition.x
				+ GeneratePositionX,
				v.y * _params.canvasSize.y - (_params.canvasSize.y / 2f)
				+ _params.myRectTransform.anchoredPosition.y
				+ GeneratePositionY,
				0f
			);
		}

		/// <summary>
		/// HSVからColorを生成して返す
		/// </summary>
		/// <param name="h">Hue 値の範囲[0.0,360.0)</param>
		/// <param name="s">Saturation 値の範囲[0,255]</param>
		/// <param name="v">Value 値の範囲[0,255]</param>
		/// <param name="a">Alpha 初期値:255</param>
		/// <returns></returns>
		public static Color GenerateHSVColor(float h, float s, float v, float a = 255)
		{
			// Saturation and value are clamped, and hue is wrapped into [0, 360) by whole turns.
			s = Mathf.Clamp(s, 0, 255);
			v = Mathf.Clamp(v, 0, 255);
			while (h >= 360) h -= 360;
			while (h < 0) h += 360;
			h = Mathf.Clamp(h, 0, 360);


			// 無彩色でないか判定
			if (s <= 0)
			{
				return new Color(v / 255, v / 255, v / 255, a / 255);
			}

			// 黒色か判定
			if (v <= 0)
			{
				return new Color(0, 0, 0, a / 255);
			}

			// カラーセグメント毎に処理
			float min = v - (s / 255) * v;
			// s is reused as the chroma, the gap between the largest and smallest channel, so each
			// branch ramps one channel between min and v across its 60-degree segment.
			s = v - min;
			Color rgb;
			if (0 <= h && h < 60)
			{
				rgb = new Color(
					v,
					((h - 0) / (60)) * (s) + min,
					min,
					a
				);
			}
			else if (60 <= h && h < 120)
			{
				rgb = new Color(
					((120 - h) / (60)) * (s) + min,
					v,
					min,
					a
				);
			}
			else if (120 <= h && h < 180)
			{
				rgb = new Color(
					min,
					v,
					((h - 120) / (60)) * (s) + min,
					a
				);
			}
			else if (180 <= h && h < 240)
			{
				rgb = new Color(
					min,
					((240 - h) / (60)) * (s) + min,
					v,
					a
				);
			}
			else if (240 <= h && h < 300)
			{
				rgb = new Color(
					((h - 240) / 60) * (s) + min,
					min,
					v,
					a
				);
			}
			else
			{
				rgb = new Color(
					v,
					min,
					((360 - h) / (60)) * (s) + min,
					a
				);
			}
			// Channels and alpha were built on a 0 to 255 scale, so the whole Color is divided at
			// the end; an input alpha of 255 becomes 1.
			return rgb / 255;
		}
	}
}
