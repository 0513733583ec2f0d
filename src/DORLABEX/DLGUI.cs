using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

namespace DORLABEX
{
	/// <summary>
	/// Wraps one UI GameObject and caches its Transform, RectTransform and the standard and custom
	/// UI components found on it, so later calls need no lookups.
	/// </summary>
	public class DLGUI
	{
		public DLGUI (GameObject iGameObject)
		{
			// A null path skips the child search, so the given object itself is wrapped.
			_SetGameObject (iGameObject, null);
		}

		public DLGUI (GameObject iRootObject,string iPath)
		{
			// The path is looked up under the root object; if nothing is found, every cached field
			// stays null and IsValid is false.
			_SetGameObject(iRootObject, iPath);
		}

		public DLGUI (GameObject iRootObject,string iPathFormat,params object[] iPathArgs)
		{
			// The path is built with string.Format first, so a format with "{0}" and the argument
			// 3 searches for a child path ending in "3".
			_SetGameObject(iRootObject, string.Format(iPathFormat,iPathArgs));
		}

		/// <summary>
		/// Left empty so that an instance can only be made through a constructor that resolves a
		/// GameObject.
		/// </summary>
		private DLGUI ()
		{

		}

		/// <summary>
		/// Characters that must not begin a line. When a wrap leaves one of them with no word
		/// pending, it is appended to the end of the previous line instead.
		/// </summary>
		static private char[] mCheckCharList = new char[]
		{
			'、',
			'。',
			'☆',
			'★',
			'！',
			'？',
			'!',
			'?',
			'♪',
			'」',
			'～',
			'ー',
			'・',
			'ァ',
			'ィ',
			'ゥ',
			'ェ',
			'ォ',
			'ッ',
			'ャ',
			'ュ',
			'ョ',
			'ヮ',
			'ヵ',
			'ヶ',
			'ぁ',
			'ぃ',
			'ぅ',
			'ぇ',
			'ぉ',
			'っ',
			'ゃ',
			'ゅ',
			'ょ',
		};

		/// <summary>
		/// Character classes tested in order on the last character before a Japanese line break. A
		/// run of matching characters is moved to the next line as a whole, so an English word or a
		/// number is not split.
		/// </summary>
		static private string[] mRegexMatchCheckList = new string[]
		{
			"[a-zA-Z]",
			"[0-9]",
			"\\p{IsBasicLatin}+",
		};

		///////////////////////////////////////////////////////
		//		Operation GUI
		///////////////////////////////////////////////////////
		public GameObject FindObject(string iObjectPath)
		{
			// Searches by path, so a failed lookup returns null and not a wrapper.
			return GameObject.FindObject(iObjectPath);
		}

		public DLGUI GetGUI(string iObjectPath)
		{
			// A missing object still yields a DLGUI instance, but its IsValid is false; check
			// IsValid before use.
			return new DLGUI(FindObject(iObjectPath));
		}

		public DLGUI GetGUI(string iObjectPathFormat,params object[] iPathArgs)
		{
			return new DLGUI(FindObject(string.Format(iObjectPathFormat, iPathArgs)));
		}

		public void SetAlpha(float iAlpha)
		{
			// Alpha is clamped to the range 0 to 1, so for example 1.5 becomes 1 and -0.2 becomes
			// 0.
			if (iAlpha < 0.0f)
			{
				iAlpha = 0.0f;
			}
			else if (iAlpha > 1.0f)
			{
				iAlpha = 1.0f;
			}

			// GetSafeComponent is used here and in GetAlpha, so the alpha is always read and
			// written through a CanvasGroup on this object.
			GameObject.GetSafeComponent<CanvasGroup>().alpha = iAlpha;
		}

		public float GetAlpha()
		{
			return GameObject.GetSafeComponent<CanvasGroup>().alpha;
		}


		//--------------------------------------------------------------------------
		// Method:  GetRectFromParent
		// Return:  Rect
		// Args  :  
		//	void
		// public:  確保したRectにpositionを足した値を返す
		//--------------------------------------------------------------------------
		public Rect GetRectFromParent()
		{
			// Returns the rect in parent-local space with x and y moved to the top-left corner, so
			// that a caller can compare it directly with positions.
			Rect rect = RectTransform.rect;
			Vector2 center = GetLeftUpVector();
			// Adds the pivot-to-top-left offset to the local position. For example, a position of
			// (100, 50) and an offset of (-40, 20) give x = 60 and y = 70.
			rect.x = GetPositionX() + center.x;
			rect.y = GetPositionY() + center.y;

			return rect;
		}

		//--------------------------------------------------------------------------
		// Method:  GetRectFromRoot
		// Return:  Rect
		// Args  :  
		//	void
		// public:  確保したRectにpositionを足した値を返す
		//--------------------------------------------------------------------------
		public Rect GetRectFromRoot()
		{
			Rect rect = RectTransform.rect;
			Vector2 center = GetLeftUpVector();
			// Same as GetRectFromParent, but the world position is used, so the result is only in
			// world units when the canvas scale is 1.
			rect.x = Transform.position.x + center.x;
			rect.y = Transform.position.y + center.y;
			
			return rect;
		}

		//--------------------------------------------------------------------------
		// Method:  GetLeftUpVector
		// Return:  Vector2
		// Args  :  
		//	void
		// public:  ピボットから左上までのベクトルを返す
		//--------------------------------------------------------------------------
		public Vector2 GetLeftUpVector()
		{
			// Uses the rect size and not sizeDelta, so the result is correct even when the anchors
			// are stretched.
			Vector2 size = GetSize(); 
			Vector2 pivot = RectTransform.pivot;

			//中心点からの長さを求める
			Vector2 center_vector = new Vector2(0.0f, 1.0f) - pivot;

			// For a 200x100 rect with pivot (0.5, 0.5), the offset is (0 - 0.5, 1 - 0.5) scaled by
			// the size, which is (-100, 50).
			return new Vector2(size.x * center_vector.x, size.y * center_vector.y);
		}
		
		//--------------------------------------------------------------------------
		// Method:  IsCollide
		// Return:  bool
		// Args  :  
		//	args1 -> iPosition
		//	args2 -> iCamera
		// public:  iPositionと当たり判定取る
		//--------------------------------------------------------------------------
		public bool IsCollide(Vector2 iPosition,Camera iCamera = null)
		{
			// An element that is missing or inactive never counts as hit, even when the point lies
			// inside its rect.
			if (this.GameObject == null || Active == false)
				return false;

			Vector2 touchPos = Vector2.zero;
			// Converts the screen point into this rect's local space. Pass the canvas camera for a
			// camera-space canvas, or null for an overlay canvas.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				Transform.GetComponent<RectTransform>(),
				iPosition,
				iCamera,
				out touchPos);

			Rect rect = RectTransform.rect;

			// The edges count as inside the rect, so a point exactly on the border still counts as
			// a hit.
			return ((rect.xMin <= touchPos.x)
				 && (rect.yMin <= touchPos.y)
				 && (rect.xMax >= touchPos.x)
				 && (rect.yMax >= touchPos.y));
		}

		//--------------------------------------------------------------------------
		// Method:  SetParent
		// Return:  void
		// Args  :  
		//	args1 -> iParentObject
		//	args2 -> iWorldPositionStays
		// public:  親にセットする
		//--------------------------------------------------------------------------
		public void SetParent(GameObject iParentObject,bool iWorldPositionStays = false)
		{
			GameObject.SetParent(iParentObject, iWorldPositionStays);
		}

		//--------------------------------------------------------------------------
		// Method:  GetParent
		// Return:  DLGUI
		// Args  :  
		//	void
		// public:  親を取得
		//--------------------------------------------------------------------------
		public DLGUI GetParent()
		{
			// A root object has no parent and gets null, not an invalid wrapper.
			return Transform.parent == null
				? null
				: new DLGUI(Transform.parent.gameObject);
		}

		//--------------------------------------------------------------------------
		// Method:  AddChild
		// Return:  void
		// Args  :  
		//	args1 -> iGameObject
		// public:  子にセットする
		//--------------------------------------------------------------------------
		public void AddChild(GameObject iGameObject)
		{
			// worldPositionStays is false, so the child keeps its local layout values relative to
			// this element.
			iGameObject.transform.SetParent(this.Transform, false);
		}

		//--------------------------------------------------------------------------
		// Method:  GetChildren
		// Return:  List<GameObject>
		// Args  :  
		//	void
		// public:  子Objectリストを返す
		//--------------------------------------------------------------------------
		public List<GameObject> GetChildren()
		{
			// Returns a new list on every call; the meaning of the two flags is defined in
			// GetChildren itself.
			return GameObject.GetChildren(false, true);
		}

		//--------------------------------------------------------------------------
		// Method:  RemoveChildren
		// Return:  void
		// Args  :  
		//	void
		// public:  子Objectを削除する
		//--------------------------------------------------------------------------
		public void RemoveChildren()
		{
			GameObject.RemoveChildren(false);
		}

		private void _SetGameObject(GameObject iGameObject,string iPath)
		{
			// Searching first means iGameObject may become null here, so the next check must come
			// after the search.
			if (!string.IsNullOrEmpty (iPath)) 
			{
				iGameObject = iGameObject.FindObject(iPath);
			}
			
			// When the object is null, the instance is left uninitialized instead of throwing an
			// exception, and IsValid reports this.
			if(iGameObject == null)
				return;
			
			this.GameObject = iGameObject;
			this.Transform = iGameObject.transform;
			// This is null when the object has no RectTransform, and every size, scale and rect
			// method depends on it.
			this.RectTransform = iGameObject.GetComponent<RectTransform>();
			
			// The standard and custom components are cached once. Components added to the object
			// later are not seen by this wrapper.
			Components = new BaseUIComponent();
			Components.Initialize(iGameObject);
			
			DLComponents = new CustomUIComponent();
			DLComponents.Initialize (iGameObject);
		}
		
		/// <summary>
		/// AnimationInfo用の引数
		/// </summary>
		public class AnimationInfoArg
		{
			/// <summary>
			/// 各Animationの基準となる時間(秒)
			/// </summary>
			/// <value>The animation time.</value>
			public float AnimationTime = 1.0f;
			/// <summary>
			/// Seconds to wait before the animation starts.
			/// </summary>
			public float DelayTime = 0.0f;
			/// <summary>
			/// When this is left unset, the enum default is used.
			/// </summary>
			public DLEasing.Type Type;
			public DLEasing.InOutType InOutType;
			
			public AnimationInfoArg()
			{
				
			}
			
			public AnimationInfoArg(float iAnimationTime,float iDelayTime = 0.0f)
			{
				this.AnimationTime = iAnimationTime;
				this.DelayTime = iDelayTime;
			}
			
			public AnimationInfoArg(float iAnimationTime,float iDelayTime,DLEasing.Type iType,DLEasing.InOutType iInOutType)
			{
				this.AnimationTime = iAnimationTime;
				this.DelayTime = iDelayTime;
				this.Type = iType;
				this.InOutType = iInOutType;
			}
		}

		/// <summary>
		/// 標準UIコンポーネント
		/// </summary>
		public class BaseUIComponent
		{
			public BaseUIComponent()
			{

			}

			public void Initialize(GameObject iGameObject)
			{
				// Each component reference is null when that component is absent, so calling a
				// setter on a missing component throws.
				this.Text = iGameObject.GetComponent<Text>();
				this.Button = iGameObject.GetComponent<Button>();
				this.Image = iGameObject.GetComponent<Image>();
			}

			public Text Text {get;private set;}
			public Button Button {get;private set;}
			public Image Image {get;private set;}
		}

		/// <summary>
		/// 独自UIコンポーネント
		/// </summary>
		public class CustomUIComponent
		{
			public CustomUIComponent()
			{

			}

			public void Initialize(GameObject iGameObject)
			{
				// These components are cached separately from the standard Unity UI components, so
				// a DLButton and a Unity Button can both be present.
				this.Button = iGameObject.GetComponent<DLButton>();
				this.Toggle = iGameObject.GetComponent<DLToggle>();
				this.ToggleGroup = iGameObject.GetComponent<DLToggleGroup>();
				this.Scroll = iGameObject.GetComponent<DLScroll>();
			}

			public DLButton Button {get;private set;}
			public DLToggle Toggle {get;private set;}
			public DLToggleGroup ToggleGroup {get;private set;}
			public DLScroll Scroll {get;private set;}
		}

		//--------------------------------------------------------------------------
		// Method:  _Animation
		// Return:  AnimationType
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// private: Animationを登録する
		//--------------------------------------------------------------------------
		private AnimationType _Animation<ParamType,AnimationType>(ParamType iFrom,ParamType iTo,AnimationInfoArg iAnimationInfoArg)
		where AnimationType : DLEasingAnimationBase
		{
			// Every call adds a new component, so several animations of the same property can run
			// at the same time and compete with each other.
			AnimationType animation = this._CreateAnimation<AnimationType>(iAnimationInfoArg);
			
			(animation as DLEasingAnimationTypeBase<ParamType>).BeginParam = iFrom;
			(animation as DLEasingAnimationTypeBase<ParamType>).EndParam= iTo;
			
			return animation;
		}

		//--------------------------------------------------------------------------
		// Method:  _AnimationTo
		// Return:  AnimationType
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// private: 現在を始点にしたAnimationを登録する
		//--------------------------------------------------------------------------
		private AnimationType _AnimationTo<ParamType,AnimationType>(ParamType iTo,AnimationInfoArg iAnimationInfoArg)
		where AnimationType : DLEasingAnimationBase
		{
			AnimationType animation = this._CreateAnimation<AnimationType>(iAnimationInfoArg);
			
			// The animation takes its start value from the element's current state before the end
			// value is set. Setting EndParam first would be overwritten by the reset.
			animation.ResetCurrentParameter();
			
			(animation as DLEasingAnimationTypeBase<ParamType>).EndParam = iTo;
			
			return animation;
		}

		//--------------------------------------------------------------------------
		// Method:  _CreateAnimation
		// Return:  AnimationType
		// Args  :  
		//	args1 -> iAnimationInfoArg
		// private: 各アニメーションクラスのcomponentを生成する
		//--------------------------------------------------------------------------
		private AnimationType _CreateAnimation<AnimationType>(AnimationInfoArg iAnimationInfoArg)
		where AnimationType : DLEasingAnimationBase
		{
			// The animation lives as a component on this GameObject, so destroying the object also
			// stops the animation.
			AnimationType animation = GameObject.AddComponent<AnimationType>();

			// The animation is created unpaused, so it starts running from its next update, after
			// DelayTime has passed.
			animation.IsPause = false;
			animation.AnimationTime = iAnimationInfoArg.AnimationTime;
			animation.DelayTime = iAnimationInfoArg.DelayTime;
			animation.Type = iAnimationInfoArg.Type;
			animation.InOutType = iAnimationInfoArg.InOutType;
			// The component removes itself when it finishes, so IsAnim becomes false afterwards.
			animation.EndAnimationTypeProp = DLEasingAnimationBase.EndAnimationType.END_ANIM_DESTROY;

			return animation;
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMove
		// Return:  DLMoveAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Moveアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveAnimation AnimMove(Vector2 iFrom,Vector2 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<Vector2,DLMoveAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMove
		// Return:  DLMoveAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするMoveアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveAnimation AnimMove(Vector2 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<Vector2,DLMoveAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMoveX
		// Return:  DLMoveXAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : MoveXアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveXAnimation AnimMoveX(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLMoveXAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMoveX
		// Return:  DLMoveXAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするMoveXアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveXAnimation AnimMoveX(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLMoveXAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMoveY
		// Return:  DLMoveYAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : MoveYアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveYAnimation AnimMoveY(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLMoveYAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMoveY
		// Return:  DLMoveYAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするMoveYアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveYAnimation AnimMoveY(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLMoveYAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMoveZ
		// Return:  DLMoveZAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : MoveZアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveZAnimation AnimMoveZ(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLMoveZAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimMoveZ
		// Return:  DLMoveZAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするMoveZアニメーションを再生
		//--------------------------------------------------------------------------
		public DLMoveZAnimation AnimMoveZ(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLMoveZAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimScale
		// Return:  DLScaleAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Scaleアニメーションを再生
		//--------------------------------------------------------------------------
		public DLScaleAnimation AnimScale(Vector2 iFrom,Vector2 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<Vector2,DLScaleAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimScale
		// Return:  DLScaleAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするScaleアニメーションを再生
		//--------------------------------------------------------------------------
		public DLScaleAnimation AnimScale(Vector2 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<Vector2,DLScaleAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimScaleX
		// Return:  DLScaleXAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : ScaleXアニメーションを再生
		//--------------------------------------------------------------------------
		public DLScaleXAnimation AnimScaleX(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLScaleXAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimScaleX
		// Return:  DLScaleXAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするScaleXアニメーションを再生
		//--------------------------------------------------------------------------
		public DLScaleXAnimation AnimScaleX(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLScaleXAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimScaleY
		// Return:  DLScaleYAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : ScaleYアニメーションを再生
		//--------------------------------------------------------------------------
		public DLScaleYAnimation AnimScaleY(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLScaleYAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimScaleY
		// Return:  DLScaleYAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするScaleYアニメーションを再生
		//--------------------------------------------------------------------------
		public DLScaleYAnimation AnimScaleY(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLScaleYAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimSize
		// Return:  DLSizeAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Sizeアニメーションを再生
		//--------------------------------------------------------------------------
		public DLSizeAnimation AnimSize(Vector2 iFrom,Vector2 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<Vector2,DLSizeAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimSize
		// Return:  DLSizeAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするSizeアニメーションを再生
		//--------------------------------------------------------------------------
		public DLSizeAnimation AnimSize(Vector2 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<Vector2,DLSizeAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimWidth
		// Return:  DLSizeWAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Widthアニメーションを再生
		//--------------------------------------------------------------------------
		public DLSizeWAnimation AnimWidth(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLSizeWAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimWidth
		// Return:  DLSizeWAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするWidthアニメーションを再生
		//--------------------------------------------------------------------------
		public DLSizeWAnimation AnimWidth(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLSizeWAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimHeight
		// Return:  DLSizeHAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Heightアニメーションを再生
		//--------------------------------------------------------------------------
		public DLSizeHAnimation AnimHeight(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLSizeHAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimHeight
		// Return:  DLSizeHAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするHeightアニメーションを再生
		//--------------------------------------------------------------------------
		public DLSizeHAnimation AnimHeight(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLSizeHAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotate
		// Return:  DLRotateAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Rotateアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateAnimation AnimRotate(Vector3 iFrom,Vector3 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<Vector3,DLRotateAnimation>(iFrom, iTo, iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotate
		// Return:  DLRotateAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするRotateアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateAnimation AnimRotate(Vector3 iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<Vector3,DLRotateAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotateX
		// Return:  DLRotateXAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : RotateXアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateXAnimation AnimRotateX(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLRotateXAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotateX
		// Return:  DLRotateXAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするRotateXアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateXAnimation AnimRotateX(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLRotateXAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotateY
		// Return:  DLRotateYAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : RotateYアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateYAnimation AnimRotateY(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLRotateYAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotateY
		// Return:  DLRotateYAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするRotateYアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateYAnimation AnimRotateY(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLRotateYAnimation>(iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotateZ
		// Return:  DLRotateZAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : RotateZアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateZAnimation AnimRotateZ(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLRotateZAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimRotateZ
		// Return:  DLRotateZAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするRotateZアニメーションを再生
		//--------------------------------------------------------------------------
		public DLRotateZAnimation AnimRotateZ(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLRotateZAnimation>(iTo,iAnimationInfoArg);
		}
		
		
		//--------------------------------------------------------------------------
		// Method:  AnimFade
		// Return:  DLFadeAnimation
		// Args  :  
		//	args1 -> iFrom
		//	args2 -> iTo
		//	args3 -> iAnimationInfoArg
		// public : Fadeアニメーションを再生
		//--------------------------------------------------------------------------
		public DLFadeAnimation AnimFade(float iFrom,float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._Animation<float,DLFadeAnimation>(iFrom,iTo,iAnimationInfoArg);
		}
		
		//--------------------------------------------------------------------------
		// Method:  AnimFade
		// Return:  DLFadeAnimation
		// Args  :  
		//	args1 -> iTo
		//	args2 -> iAnimationInfoArg
		// public : 現在を始点にするFadeアニメーションを再生
		//--------------------------------------------------------------------------
		public DLFadeAnimation AnimFade(float iTo,AnimationInfoArg iAnimationInfoArg)
		{
			return this._AnimationTo<float,DLFadeAnimation>(iTo,iAnimationInfoArg);
		}
		
		// public : ラップしているGameObjectのコンポーネント取得
		public T GetComponent<T>()
		{
			return GameObject.GetComponent<T>();
		}

		/////////////////////////////////////////////////
		//	Anim Util
		/////////////////////////////////////////////////	

		//--------------------------------------------------------------------------
		// Method:  IsAnim
		// Return:  bool
		// Args  :  
		//	void
		// public : DLEasingAnimationBaseをアタッチしているか
		//--------------------------------------------------------------------------
		public bool IsAnim()
		{
			// Paused and finished-but-not-yet-destroyed animations count here as well; use
			// IsPlayAnim to ask only about animations that are playing.
			return GameObject.GetComponents<DLEasingAnimationBase>().Length != 0;
		}

		//--------------------------------------------------------------------------
		// Method:  IsPlayAnim
		// Return:  bool
		// Args  :  
		//	void
		// public : アニメーションを再生中か
		//--------------------------------------------------------------------------
		public bool IsPlayAnim()
		{
			List<DLEasingAnimationBase> animationList = GameObject.GetComponents<DLEasingAnimationBase>().ToList();
			// The component list is re-read on every call, so animations that destroyed themselves
			// no longer count.
			return animationList.Exists (iAnimation => iAnimation.IsPlaying ());
		}

		//--------------------------------------------------------------------------
		// Method:  WaitAnim
		// Return:  IEnumerator
		// Args  :  
		//	void
		// public : アニメーション再生完了待ち
		//--------------------------------------------------------------------------
		public IEnumerator WaitAnim()
		{
			while(IsPlayAnim())
			{
				// Waits one frame per check. It ends at once when nothing is playing, and it only
				// completes when run as a coroutine.
				yield return 0;
			}
		}

		//--------------------------------------------------------------------------
		// Method:  DeleteAllAnim
		// Return:  void
		// Args  :  
		//	void
		// public : 登録しているアニメーションをすべて削除する
		//--------------------------------------------------------------------------
		public void DeleteAllAnim()
		{
			foreach(DLEasingAnimationBase animation in GameObject.GetComponents<DLEasingAnimationBase>())
			{
				// Destroy is deferred to the end of the frame, so IsAnim still returns true until
				// then.
				UnityEngine.Object.Destroy(animation);
			}
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetOnClickEvent
		// Return:  void
		// Args  :  
		//	args1 -> iCallback
		// public : Button押下時のイベントを登録する
		//--------------------------------------------------------------------------
		public void SetOnClickEvent(Action iCallback)
		{
			// Clearing first means there is always only one handler, and a new call replaces the
			// previous one.
			ClearOnClickEvent();
			
			// Requires a Unity Button on this object; when it is missing, Components.Button is
			// null and this throws.
			Components.Button.onClick.AddListener(() => 
            {
				iCallback();
			});
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetOnClickEvent
		// Return:  void
		// Args  :  
		//	args1 -> iCallback
		//	args2 -> iArg
		// public : Button押下時のイベントを登録する
		//--------------------------------------------------------------------------
		public void SetOnClickEvent<ArgType>(Action<ArgType> iCallback,ArgType iArg)
		{
			ClearOnClickEvent();
			
			Components.Button.onClick.AddListener(() => 
            {
				// iArg is captured when the handler is registered, so later changes to the
				// caller's variable are not seen.
				iCallback(iArg);
			});
		}

		//--------------------------------------------------------------------------
		// Method:  ClearOnClickEvent
		// Return:  void
		// Args  :  
		//	void
		// public : Button押下時のイベントを削除する
		//--------------------------------------------------------------------------
		public void ClearOnClickEvent()
		{
			// Replaces the event object, which also drops listeners added through UnityEvent from
			// outside. Persistent listeners set in the Inspector are dropped as well.
			Components.Button.onClick = new Button.ButtonClickedEvent();
		}
		
		/////////////////////////////////////////////////
		//  Util
		/////////////////////////////////////////////////
		
		//--------------------------------------------------------------------------
		// Method:  IsValid
		// Return:  bool
		// Args  :  
		//	void
		// public : GameObjectが設定されているか
		//--------------------------------------------------------------------------
		public bool IsValid
		{
			get
            {
				// This is true only when the constructor found an object. Unity's overloaded null
				// check also treats a destroyed object as invalid.
				return this.GameObject != null;
			} 
			private set
			{
				IsValid = value;
			}
		}
		
		//--------------------------------------------------------------------------
		// Method:  Active
		// Return:  bool
		// Args  :  
		//	args1 -> value
		// public: 
		//--------------------------------------------------------------------------
		public bool Active
		{
			get
			{
				// activeSelf ignores the parents, so this can be true while the element is hidden
				// by an inactive parent.
				return GameObject.activeSelf;
			}
			set
			{
				GameObject.SetActive(value);
			}
		}
		
		//GameObject
		public GameObject GameObject {get;private set;}
		public Transform Transform {get;private set;}
		public RectTransform RectTransform {get;private set;}
		
		//Component
		public BaseUIComponent Components{get;private set;}
		public CustomUIComponent DLComponents{get;private set;}
		
		//--------------------------------------------------------------------------
		// Method:  SetImage
		// Return:  void
		// Args  :  
		//	args1 -> iSprite
		// public: 画像を設定
		//--------------------------------------------------------------------------
		public void SetImage(Sprite iSprite)
		{
			this.Components.Image.sprite = iSprite;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetImage
		// Return:  Sprite
		// Args  :  
		//	void
		// public: 設定されている画像を取得
		//--------------------------------------------------------------------------
		public Sprite GetImage()
		{
			return this.Components.Image.sprite;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetImageColor
		// Return:  void
		// Args  :  
		//	args1 -> iColor
		// public: 画像の色を設定
		//--------------------------------------------------------------------------
		public void SetImageColor(Color iColor)
		{
			this.Components.Image.color = iColor;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetImageColor
		// Return:  Color
		// Args  :  
		//	void
		// public: 設定されている画像の色を取得
		//--------------------------------------------------------------------------
		public Color GetImageColor()
		{
			return this.Components.Image.color;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetPositionX
		// Return:  void
		// Args  :  
		//	args1 -> iPos
		// public: Xの座標を設定
		//--------------------------------------------------------------------------
		public void SetPositionX(float iPos)
		{
			// Keeps the current local y; SetPosition always resets z to 0.
			SetPosition(new Vector2(iPos,this.Transform.localPosition.y));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetPositionY
		// Return:  void
		// Args  :  
		//	args1 -> iPos
		// public: Yの座標を設定
		//--------------------------------------------------------------------------
		public void SetPositionY(float iPos)
		{
			SetPosition(new Vector2(this.Transform.localPosition.x,iPos));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetPosition
		// Return:  void
		// Args  :  
		//	args1 -> x
		//	args2 -> y
		// public: Positionを設定
		//--------------------------------------------------------------------------
		public void SetPosition(float x,float y)
		{
			SetPosition(new Vector2(x,y));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetPosition
		// Return:  void
		// Args  :  
		//	args1 -> iPos
		// public: Positionを設定
		//--------------------------------------------------------------------------
		public void SetPosition(Vector2 iPos)
		{
			Vector3 pos = this.Transform.localPosition;
			pos.x = iPos.x;
			pos.y = iPos.y;
			// z is forced to 0 on every set, which cancels any depth that DLMoveZAnimation has
			// applied.
			pos.z = 0.0f;
			this.Transform.localPosition = pos;
		}

		//--------------------------------------------------------------------------
		// Method:  GetPositionX
		// Return:  float
		// Args  :  
		//	void
		// public: Xの座標を返す
		//--------------------------------------------------------------------------
		public float GetPositionX()
		{
			return GetPosition().x;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetPositionY
		// Return:  float
		// Args  :  
		//	void
		// public: Yの座標を返す
		//--------------------------------------------------------------------------
		public float GetPositionY()
		{
			return GetPosition().y;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetPosition
		// Return:  Vector2
		// Args  :  
		//	void
		// public: Positionを返す
		//--------------------------------------------------------------------------
		public Vector2 GetPosition()
		{
			return new Vector2(this.Transform.localPosition.x,this.Transform.localPosition.y);
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRootPositionX
		// Return:  void
		// Args  :  
		//	args1 -> iPos
		// public: Rootから見ての絶対座標をセットする Xの座標を設定
		//--------------------------------------------------------------------------
		public void SetRootPositionX(float iPos)
		{
			// Uses the world y, so this moves only the x position in world space; z is also reset
			// here.
			SetRootPosition(new Vector2(iPos,this.Transform.position.y));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRootPositionY
		// Return:  void
		// Args  :  
		//	args1 -> iPos
		// public: Rootから見ての絶対座標をセットする Yの座標を設定
		//--------------------------------------------------------------------------
		public void SetRootPositionY(float iPos)
		{
			SetRootPosition(new Vector2(this.Transform.position.x,iPos));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRootPosition
		// Return:  void
		// Args  :  
		//	args1 -> x
		//	args2 -> y
		// public: Rootから見ての絶対座標をセットする Positionを設定
		//--------------------------------------------------------------------------
		public void SetRootPosition(float x,float y)
		{
			SetRootPosition(new Vector2(x,y));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRootPosition
		// Return:  void
		// Args  :  
		//	args1 -> iPos
		// public: Rootから見ての絶対座標をセットする Positionを設定
		//--------------------------------------------------------------------------
		public void SetRootPosition(Vector2 iPos)
		{
			Vector3 pos = this.Transform.position;
			pos.x = iPos.x;
			pos.y = iPos.y;
			pos.z = 0.0f;
			// Writes the world position, so the local result depends on the parent chain and the
			// canvas scale.
			this.Transform.position = pos;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRootPositionX
		// Return:  float
		// Args  :  
		//	void
		// public: Rootから見ての絶対座標 Xの座標を返す
		//--------------------------------------------------------------------------
		public float GetRootPositionX()
		{
			return this.GetRootPosition().x;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRootPositionY
		// Return:  float
		// Args  :  
		//	void
		// public: Rootから見ての絶対座標 Yの座標を返す
		//--------------------------------------------------------------------------
		public float GetRootPositionY()
		{
			return this.GetRootPosition().y;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRootPosition
		// Return:  Vector2
		// Args  :  
		//	void
		// public: Rootから見ての絶対座標を返す
		//--------------------------------------------------------------------------
		public Vector2 GetRootPosition()
		{
			return new Vector2(this.Transform.position.x,this.Transform.position.y);
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRotateX
		// Return:  void
		// Args  :  
		//	args1 -> iDegree
		// public: X回転を設定する
		//--------------------------------------------------------------------------
		public void SetRotateX(float iDegree)
		{
			// Reads the world euler angles, so parent rotation is included; values come back in
			// the range 0 to 360, for example -30 is read as 330.
			Vector3 eulerAngles = this.Transform.eulerAngles;
			eulerAngles.x = iDegree;
			SetRotate(eulerAngles);
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRotateX
		// Return:  float
		// Args  :  
		//	void
		// public: 設定されているX回転値を返す
		//--------------------------------------------------------------------------
		public float GetRotateX()
		{
			return this.GetRotate().x;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRotateY
		// Return:  void
		// Args  :  
		//	args1 -> iDegree
		// public: Y回転を設定する
		//--------------------------------------------------------------------------
		public void SetRotateY(float iDegree)
		{
			Vector3 eulerAngles = this.Transform.eulerAngles;

			eulerAngles.y = iDegree;
			SetRotate(eulerAngles);
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRotateY
		// Return:  float
		// Args  :  
		//	void
		// public: 設定されているY回転値を返す
		//--------------------------------------------------------------------------
		public float GetRotateY()
		{
			return this.GetRotate().y;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRotateZ
		// Return:  void
		// Args  :  
		//	args1 -> iDegree
		// public: Z回転を設定する
		//--------------------------------------------------------------------------
		public void SetRotateZ(float iDegree)
		{
			Vector3 eulerAngles = this.Transform.eulerAngles;
			eulerAngles.z = iDegree;
			SetRotate(eulerAngles);
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRotateZ
		// Return:  float
		// Args  :  
		//	void
		// public: 設定されているZ回転値を返す
		//--------------------------------------------------------------------------
		public float GetRotateZ()
		{
			return this.GetRotate().z;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetRotate
		// Return:  void
		// Args  :  
		//	args1 -> iEulerAngles
		// public: 回転を設定する
		//--------------------------------------------------------------------------
		public void SetRotate(Vector3 iEulerAngles)
		{
			// Sets the world rotation, not the local one, so a rotated parent changes the local
			// result.
			this.Transform.eulerAngles = iEulerAngles;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetRotate
		// Return:  Vector3
		// Args  :  
		//	void
		// public: 設定されている回転値を返す
		//--------------------------------------------------------------------------
		public Vector3 GetRotate()
		{
			return this.Transform.eulerAngles;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetScaleX
		// Return:  void
		// Args  :  
		//	args1 -> iScale
		// public: スケールを設定する
		//--------------------------------------------------------------------------
		public void SetScaleX(float iScale)
		{
			// Scale z is always reset to 1 by SetScale.
			SetScale(new Vector2(iScale,this.RectTransform.localScale.y));
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetScaleX
		// Return:  float
		// Args  :  
		//	void
		// public: 設定されているスケール値を返す
		//--------------------------------------------------------------------------
		public float GetScaleX()
		{
			return this.GetScale().x;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetScaleY
		// Return:  void
		// Args  :  
		//	args1 -> iScale
		// public: スケールを設定する
		//--------------------------------------------------------------------------
		public void SetScaleY(float iScale)
		{
			SetScale(new Vector2(this.RectTransform.localScale.x,iScale));
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetScaleY
		// Return:  float
		// Args  :  
		//	void
		// public: 設定されているスケール値を返す
		//--------------------------------------------------------------------------
		public float GetScaleY()
		{
			return this.GetScale().y;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetScale
		// Return:  void
		// Args  :  
		//	args1 -> iScale
		// public: スケールを設定する
		//--------------------------------------------------------------------------
		public void SetScale(Vector2 iScale)
		{
			RectTransform.localScale = new Vector3(iScale.x,iScale.y,1.0f);
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetScale
		// Return:  Vector2
		// Args  :  
		//	void
		// public: 設定されているスケール値を返す
		//--------------------------------------------------------------------------
		public Vector2 GetScale()
		{
			// The Vector3 is truncated to x and y.
			return RectTransform.localScale;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetWidth
		// Return:  void
		// Args  :  
		//	args1 -> iWidth
		// public: 横幅を設定する
		//--------------------------------------------------------------------------
		public void SetWidth(float iWidth)
		{
			// Writes sizeDelta, but GetWidth reads rect.width. These are equal only when the
			// anchors are not stretched.
			SetSize(new Vector2(iWidth,RectTransform.sizeDelta.y));
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetHeight
		// Return:  void
		// Args  :  
		//	args1 -> iHeight
		// public: 高さを設定する
		//--------------------------------------------------------------------------
		public void SetHeight(float iHeight)
		{
			SetSize(new Vector2(RectTransform.sizeDelta.x,iHeight));
		}

		/// <summary>
		/// サイズを適用する
		/// </summary>
		/// <param name="iSize">I size.</param>
		public void SetSize(Vector2 iSize)
		{
			// With stretched anchors, sizeDelta is added to the anchor span, so the size shown on
			// screen differs from iSize.
			RectTransform.sizeDelta = iSize;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetWidth
		// Return:  float
		// Args  :  
		//	void
		// public: 横幅を返す
		//--------------------------------------------------------------------------
		public float GetWidth()
		{
			return GetSize().x;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetHeight
		// Return:  float
		// Args  :  
		//	void
		// public: 高さを返す
		//--------------------------------------------------------------------------
		public float GetHeight()
		{
			return GetSize().y;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetSize
		// Return:  Vector2
		// Args  :  
		//	void
		// public: 
		//--------------------------------------------------------------------------
		public Vector2 GetSize()
		{
			return new Vector2(RectTransform.rect.width,RectTransform.rect.height);
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetText
		// Return:  void
		// Args  :  
		//	args1 -> iText
		// public: 設定されているテキストスタイルにテキストを登録する
		//--------------------------------------------------------------------------
		public void SetText(string iText)
		{
			// A null input is stored as an empty string, so GetText never returns null after this
			// call.
			this.Components.Text.text = (iText != null) ? iText : string.Empty;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetText
		// Return:  void
		// Args  :  
		//	args1 -> iFormatText
		//	args2 -> iArgs
		// public: 設定されているテキストスタイルにテキストを登録する
		//--------------------------------------------------------------------------
		public void SetText(string iFormatText,params object[] iArgs)
		{
			// This throws when the format refers to more arguments than are given.
			this.Components.Text.text = string.Format(iFormatText,iArgs);
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetText
		// Return:  void
		// Args  :  
		//	args1 -> iIntText
		// public: 設定されているテキストスタイルにテキストを登録する
		//--------------------------------------------------------------------------
		public void SetText(int iIntText)
		{
			this.Components.Text.text = iIntText.ToString();
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetText
		// Return:  string
		// Args  :  
		//	void
		// public: 現在登録されているテキストを返す
		//--------------------------------------------------------------------------
		public string GetText()
		{
			return this.Components.Text.text;
		}
		
		//--------------------------------------------------------------------------
		// Method:  ClearText
		// Return:  void
		// Args  :  
		//	void
		// public: 現在登録されているテキストをクリアする
		//--------------------------------------------------------------------------
		public void ClearText()
		{
			this.Components.Text.text = string.Empty;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetFontSize
		// Return:  void
		// Args  :  
		//	args1 -> iFontSize
		// public: テキストのFontサイズをセットする
		//--------------------------------------------------------------------------
		public void SetFontSize(int iFontSize)
		{
			this.Components.Text.fontSize = iFontSize;
		}
		
		//--------------------------------------------------------------------------
		// Method:  SetTextColor
		// Return:  void
		// Args  :  
		//	args1 -> iColor
		// public: テキストの色を設定
		//--------------------------------------------------------------------------
		public void SetTextColor(Color iColor)
		{
			this.Components.Text.color = iColor;
		}
		
		//--------------------------------------------------------------------------
		// Method:  GetTextColor
		// Return:  Color
		// Args  :  
		//	void
		// public: テキストの色を取得
		//--------------------------------------------------------------------------
		public Color GetTextColor()
		{
			return this.Components.Text.color;
		}

		//--------------------------------------------------------------------------
		// Method:  WrapHorizontalText
		// Return:  void
		// Args  :  
		//	args1 -> iJapaneseFlg
		// public: 横幅を超えない様にテキストに改行を挿入する
		//--------------------------------------------------------------------------
		public void WrapHorizontalText(bool iJapaneseFlg = true)
		{
			// Does nothing when the text already fits or is empty. preferredWidth is measured on
			// the single-line text.
			if (GetWidth() >= this.Components.Text.preferredWidth || GetText().Length == 0)
				return;

			// Overflow is required so that preferredWidth reports the full line width while each
			// candidate is measured, instead of the width after wrapping.
			Components.Text.horizontalOverflow = HorizontalWrapMode.Overflow;

			List<string> arrangedTextList = _WrapHorizontalText(iJapaneseFlg);
			string text = string.Empty;
			arrangedTextList.ForEach(iText => 
			{
				text += (iText + "\n");
			});

			// Trim removes the trailing newline from the join, along with any spaces at the edges.
			SetText(text.Trim());
		}

		//--------------------------------------------------------------------------
		// Method:  _WrapHorizontalText
		// Return:  List<string>
		// Args  :  
		//	args1 -> iJapaneseFlg
		// private: 文字ごとに長さを測り、文字の塊ごとにリストへ追加する
		//--------------------------------------------------------------------------
		private List<string> _WrapHorizontalText(bool iJapaneseFlg)
		{
			// Builds the text one character at a time, calling SetText and measuring
			// preferredWidth on the live Text component. The text on screen changes during the
			// loop and is finally replaced by the caller.
			List<string> arrangedTextList = new List<string>();
			
			float maxWidth = GetWidth();
			string text = GetText();
			string wordText = string.Empty; //単語の塊

			while (text.Length > 0)
			{
				char c = text[0];
				text = text.Remove(0, 1);
				string temporaryText = wordText + c;
				// Each step is a full layout measure, so the cost grows with the text length.
				SetText (temporaryText);
				
				// A space that overflows the line never starts a new line; it is skipped when it
				// lands at the start of a line.
				bool isSpace = temporaryText.Length > 0
								? temporaryText[temporaryText.Length - 1] == ' '
								: false;

				// Breaks only when the line with the new character is wider than the element.
				if (maxWidth < Components.Text.preferredWidth && isSpace == false)
				{
					//折り返しのズレ具合
					int backword = 0;
					int length = wordText.Length;

					//単語の長さを足して最大幅を超えるかどうか
					if (wordText.Length > 0)
					{
						char lastChar = wordText[length - 1];
						//日本語の場合
						if (iJapaneseFlg)
						{
							//開き括弧は次の行へ送る
							if(lastChar == '「')
							{
								// An opening bracket is moved to the next line so that it is not
								// left at the end of a line.
								backword = 1;
							}
							else
							{
								foreach (string checkMatchString in mRegexMatchCheckList)
								{
									//半角英数かそうではないか
									if (System.Text.RegularExpressions.Regex.IsMatch (lastChar.ToString (), checkMatchString))
									{
										backword = 1;
										while(true)
										{
											// When the whole pending line is one run of matching
											// characters, backword is reset to 0 and the line
											// breaks right before the new character.
											if(backword >= length)
											{
												backword = 0;
												break;
											}

											char backChar = wordText[length - backword - 1];

											if(!System.Text.RegularExpressions.Regex.IsMatch(backChar.ToString(),checkMatchString))
											{
												break;
											}

											++backword;
										}
										break;
									}
								}
							}
						}
						//半角英語繰り返し
						else
						{
							while(true)
							{
								// English mode moves the last word back to the next line by
								// scanning for a space. Text without a space is broken at the
								// overflow point.
								char backChar = wordText[length - backword - 1];

								//半角空白
								if (backChar == ' ')
									break;

								++backword;

								if(backword >= length)
								{
									backword = 0;
									break;
								}
							}
						}
					}

					//単語が見つかったので追加
					if (backword > 0)
					{
						// The text before the moved run becomes the finished line. For example,
						// "Hello wor" with backword 3 gives the line "Hello " and carries "wor"
						// forward.
						arrangedTextList.Add(wordText.Remove(length - backword,backword));
						temporaryText = wordText.Substring(length - backword);
						wordText = temporaryText;
					}
					//見つからなかったので文字も単語も無し
					else
					{
						arrangedTextList.Add(wordText);
						wordText = string.Empty;
						temporaryText = string.Empty;
					}

					//文字を追加する
					temporaryText = temporaryText + c;
					// Puts the carried text back into the component, so the next measurement
					// starts from it and not from the overflowing line.
					SetText (wordText);
				}

				//単語が存在しない場合に空白もしくは改行の場合は処理を飛ばす
				if(wordText.Length == 0 && (c == ' ' || c == '\n'))
				{
					continue;
				}
				//単語が存在しない場合、処理を飛ばした文字に記号があれば文字のリストに追加する
				else if(wordText.Length == 0 && arrangedTextList.Count > 0 && Array.Exists(mCheckCharList, checkChar => c == checkChar))
				{
					// A punctuation mark or small kana that would begin a line is joined to the
					// previous line instead, even if that line then overflows slightly.
					arrangedTextList[arrangedTextList.Count-1] += c;
					continue;
				}

				wordText = temporaryText;
			}

			//残っている文字があれば追加
			if (wordText.Length > 0)
			{
				// The final partial line has never overflowed, so it is added as it is.
				arrangedTextList.Add(wordText);
			}

			return arrangedTextList;
		}
	}
}
