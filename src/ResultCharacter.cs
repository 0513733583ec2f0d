/*
 * A character object used for the result display. The constructor builds a state controller that
 * starts in StateResultCharaNormal and points back to this character, so states reach it through
 * CharaObj. Update runs the base update and then the states. SetupModel registers a model class
 * with CharacterModelManager, chosen by the type stored through SetModelType. Each StorePosToModel
 * applies the layer set by SetModelLayer and drives the ghost walk direction or the Pacman frame
 * from position and direction.
 */
using PCE2;
using UnityEngine;

/// <summary>
/// リザルト演出用のキャラクタークラス
/// </summary>
public class ResultCharacter : CharacterObject
{
    protected ResultCharaStateController _stateController = null;
    private PCE2.CharacterModel.ModelList _modelType;
    private int _modelLayer = 0;

    /// <summary>
    /// キャラクターの生成
    /// </summary>
    public ResultCharacter( int id ) : base(id)
    {
        // ステートコントローラーの作成
        _stateController = new ResultCharaStateController( typeof(StateResultCharaNormal) );
        // Without this link, CharaObj in the states would return null.
        _stateController.SetCharacter( this );
        IsOnTheMap = false;
        CurrDir = Direction.DIR.RIGHT;
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~ResultCharacter()
    {
    }

    /// <summary>
    /// 更新（CharaBase.Updateをオーバーライド）
    /// </summary>
    public override void Update()
    {
        // The base update runs before the state controller in every frame.
        base.Update();

        _stateController.Update();
    }

    /// <summary>
    /// 終了処理（CharaBase.Termをオーバーライド）
    /// </summary>
    public override void Term()
    {
        base.Term();
    }

    /// <summary> 
    /// メッセージの通知（CharacterObject.Notifyをオーバーライド）
    /// </summary>
    public override int Notify(PCE2.NotifyMessage msg, int param)
    {
        // No message has a case, so every message falls through and 0 is returned.
        switch( msg ) {
        default:
            break;
        }

        return 0;
    }

    /// <summary>
    /// ObjTypeの取得
    /// </summary>
    public override PCE2.Define.ObjType GetObjType()
    {
        return PCE2.Define.ObjType.Result;
    }

    /// <summary>
    /// マージンの取得
    /// </summary>
    public override float GetOffsetMargin()
    {
        return 0.0f;
    }

    /// <summary>
    /// モデルの生成
    /// </summary>
    public override void SetupModel()
    {
        switch( _modelType )
        {
        // All four ghosts and their Train variants share GhostModel.
        case PCE2.CharacterModel.ModelList.Akabei:
        case PCE2.CharacterModel.ModelList.Aosuke:
        case PCE2.CharacterModel.ModelList.Pinky:
        case PCE2.CharacterModel.ModelList.Guzuta:
        case PCE2.CharacterModel.ModelList.AkabeiTrain:
        case PCE2.CharacterModel.ModelList.AosukeTrain:
        case PCE2.CharacterModel.ModelList.PinkyTrain:
        case PCE2.CharacterModel.ModelList.GuzutaTrain:
            _model = Singleton<CharacterModelManager>.Instance.Register<GhostModel>(_objId, _modelType, this);
            break;

        case PCE2.CharacterModel.ModelList.ItemBomb:
            _model = Singleton<CharacterModelManager>.Instance.Register<BombModel>(_objId, _modelType, this);
            break;
        case PCE2.CharacterModel.ModelList.ItemGhost:
            _model = Singleton<CharacterModelManager>.Instance.Register<ItemModel>(_objId, _modelType, this);
            break;

        // Pacman and any type not listed above get PacmanModel.
        case PCE2.CharacterModel.ModelList.Pacman:
        default:
            _model = Singleton<CharacterModelManager>.Instance.Register<PacmanModel>(_objId, _modelType, this);
            break;
        }

        // Starts in 2D mode, the same mode StateResultCharaNormal.Init sets.
        SetModelMode2D();
    }

    /// <summary>
    /// モデルに座標を反映
    /// </summary>
    protected override void StorePosToModel()
    {
        base.StorePosToModel();

        // _model stays null until SetupModel registers one.
        if( _model != null ){
            // レイヤーの設定
            if (_model.Model.layer != _modelLayer) {
                _model.Model.layer = _modelLayer;
                // Passing true includes inactive children, so hidden parts also get the new layer.
                foreach (Renderer r in _model.Model.transform.GetComponentsInChildren<Renderer>(true)) {
                    if (r.gameObject != null) {
                        r.gameObject.layer = _modelLayer;
                    }
                }
            }

            // 個別更新
            GhostModel ghostModel = _model as GhostModel;
            if( ghostModel != null ){
                // Forces any other ghost model state back to Normal on each position update.
                if( ghostModel.State != PCE2.GhostModel.ModelState.Normal ){
                    ghostModel.SetState( PCE2.GhostModel.ModelState.Normal );
                }
                ghostModel.SetWalkDir( CurrDir );
            }

            PacmanModel pacmanModel = _model as PacmanModel;
            if( pacmanModel != null ) {
                // The pattern index comes from the position along the facing axis; see
                // GetWalkPattern.
                pacmanModel.SetWalkPattern( GetWalkPattern() );
            }

            ItemModel itemModel = _model as ItemModel;
            if( itemModel != null ) {
                // 移動しないので何もしない
            }

            BombModel bombModel = _model as BombModel;
            if( bombModel != null ) {
                // 移動しないので何もしない
            }
        }
    }

    /// <summary>
    /// モデルタイプの定義
    /// </summary>
    public void SetModelType( PCE2.CharacterModel.ModelList modelType )
    {
        _modelType = modelType;
    }

    /// <summary>
    /// モデルレイヤーの設定
    /// </summary>
    public void SetModelLayer( string layerStr )
    {
        // Unity's NameToLayer gives -1 for an unknown layer name, and that value is stored as it
        // is.
        _modelLayer = LayerMask.NameToLayer(layerStr);
    }

    /// <summary>
    /// Scales the coordinate on the facing axis by 4, so each unit has four steps, and maps the
    /// step to a frame index of 2, 1, 0 or 1. For example, facing RIGHT at x = 1.3: (int)5.2 = 5, 5
    /// % 4 = 1, 3 - 1 = 2, giving index 0. Facing LEFT at the same x, the pattern is 1, giving
    /// index 1. UP and RIGHT count the steps in reverse order.
    /// </summary>
    private int GetWalkPattern()
    {
        int curIdx = 0;
        int pattern = 0;
        switch( CurrDir )
        {
        case Direction.DIR.UP:    pattern = 3-(Mathf.Abs((int)(Pos.y * 4))%4);    break;
        case Direction.DIR.RIGHT: pattern = 3-(Mathf.Abs((int)(Pos.x * 4))%4);    break;
        case Direction.DIR.DOWN:  pattern = Mathf.Abs((int)(Pos.y * 4))%4;        break;
        case Direction.DIR.LEFT:  pattern = Mathf.Abs((int)(Pos.x * 4))%4;        break;
        }

        switch (pattern) {
        case 0:   // とじて(小)
            curIdx = 2;
            break;
        case 1:
        case 3:
            curIdx = 1;
            break;
        case 2:  // とじて
            curIdx = 0;
            break;
        }
        return curIdx;
    }

    public ResultCharaStateController StateCtrl { get { return this._stateController; } }
    public PCE2.ResultCharaState CurrState { get { return this.StateCtrl.CurrState; } }
}
