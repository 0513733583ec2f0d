/*
 * Runs a minion (bone) character that follows a parent boss. Callers set its parent, index, total,
 * pivot count, color and leader flag; SetupModel then picks a GhostModel variant from the color
 * and leader flag. A train count splits the index into a train index (index mod count) and a ghost
 * index within the train (index div count). Those two values drive IsMobTrain and the scatter
 * positions computed on each eat. GetTargetPos uses the index itself to pick one of the parent
 * model's pivots. Eaten counts the eat and stores a new SerialEatPos, or else hides or deletes the
 * minion. StorePosToModel pushes the frozen state and visibility to the model.
 */
using UnityEngine;
using PCE2;
using PCE2.CharacterModel;

/// <summary>
/// BOSSのキャラクター情報を管理するクラスです。
/// </summary>
public class BossMinionsCharacter : BossCharacterBase
{
    private GhostCharacterBase.ColorType _colorType;

    private BossCharacter _parentBossCharacter = null;
    private int _total = 0;
    private int _pivotCount;
    private int _index = -1;
    private int _eatCount = 0;

    public Vector3 _serialEatBasePos = Vector3.zero;
    

    /// <summary>
    /// コンストラクタです
    /// </summary>
    public BossMinionsCharacter( int id ) : base(id)
    {
        // Uses StateBossBase as the controller's type argument and a table holding only the
        // appearance, exit, wait and end states. The first state requested is kGameWait.
        _stateController = new BossStateController(typeof(StateBossBase));
        _stateController.SetupStateTable(_StateTable, false);
        _stateController.SetNextState(BossState.kGameWait);
        _stateController.SetCharacter(this);

        //外部からセットする 初期値 false
        this.IsIjike = false;
        //外部からセットする 初期値 false
        this.IsLeader = false;
        //外部からセットする 初期値 false
        this.IsDelEatTarget = false;
        //外部からセットする 初期値 false
        this.IsEnableEat = false;
        //外部からセットする 初期値 true
        this.IsShowModel = true;
    }

    /// <summary>
    /// ステートテーブル
    /// </summary>
    static private readonly BossStatePair[] _StateTable =
    {
        // ステートと処理の組み合わせ
        new BossStatePair (BossState.kBossAppearance, new BossStateParam (typeof(StateBossAppearanceMinion), BSAtr.None)),
        new BossStatePair (BossState.kBossExit, new BossStateParam (typeof(StateBossExitMinion), BSAtr.None)),
        new BossStatePair (BossState.kGameWait, new BossStateParam (typeof(StateBossGameWait), BSAtr.None)),
        new BossStatePair (BossState.kGameEnd, new BossStateParam (typeof(StateBossGameEnd), BSAtr.None)),
    };

    /// <summary>
    /// デストラクタです
    /// </summary>
    ~BossMinionsCharacter()
    {
    }

    /// <summary>
    /// 更新処理です
    /// </summary>
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 種別を返します。
    /// </summary>
    public override PCE2.Define.ObjType GetObjType()
    {
        return PCE2.Define.ObjType.BossMinions;
    }

    /// <summary>
    /// モデル生成処理です
    /// </summary>
    public override void SetupModel()
    {
        // モデルの生成を行います
        CharacterModelBase tmp = Singleton<CharacterModelManager>.Instance.Register<GhostModel>( _objId, GetModelType(), null, 0, 0 );
        // The model registered just above comes from GetModelType, which reads _colorType and
        // IsLeader. SetColorType and IsLeader must therefore be set before SetupModel runs.
        _model = tmp as GhostModel;

        // モデルの初期設定
        _model.SetMode( PCE2.CharacterModel.CharaMode.Mode3D );
    }

    /// <summary>
    /// モデル破棄処理です
    /// </summary>
    public override void ReleaseModel()
    {
        // モデルの破棄を行います
        if( _model != null )
        {
            // _model is cleared first, and the model is unregistered only when one was held, so a
            // second ReleaseModel call does nothing.
            _model = null;

            Singleton<CharacterModelManager>.Instance.Unregister( _objId );
        }
    }


    /// <summary>
    /// モデルに位置の情報を登録する。
    /// </summary>
    protected override void StorePosToModel()
    {
        base.StorePosToModel();
		
        // 骨と本体でモデルが違うので差分をここで処理
        GhostModel model = _model as GhostModel;
        if( model != null )
        {
            // 凍結状態
            if (IsIjike)
            {
                // The frozen or normal state is set again on every call, based on IsIjike.
                model.SetState(PCE2.GhostModel.ModelState.Ijike);
            }
            else
            {
                model.SetState(PCE2.GhostModel.ModelState.Normal);
            }
            // SetMode is called only when the wanted visibility differs from the model's current
            // visibility, so the mode is not set again on every update.
            if (IsShowModel != model.IsVisible)
            {
                model.SetMode( IsShowModel ? CharaMode.Mode3D : CharaMode.ModeHide);
            }
        }
    }

    /// <summary>
    /// 通知を受け取る。
    /// </summary>
    public override int Notify( PCE2.NotifyMessage msg, int param = 0 )
    {
        int ret = base.Notify( msg, param );

        return ret;
    }

    /// <summary>
    /// 親ボスを設定します
    /// </summary>
    public void SetParentBossCharacter( BossCharacter boss )
    {
        _parentBossCharacter = boss;
    }

    /// <summary>
    /// インデックスを設定
    /// </summary>
    public void SetIndex( int index )
    {
        _index = index;
    }

    /// <summary>
    /// トータルを設定
    /// </summary>
    public void SetTotalCount( int count )
    {
        _total = count;
    }

    /// <summary>
    /// ピボット数を設定
    /// </summary>
    public void SetPivotCount( int count )
    {
        _pivotCount = count;
    }

    /// <summary>
    /// ピボット数を返す
    /// </summary>
    public int GetPivotCount()
    {
        return _pivotCount;
    }

    /// <summary>
    /// 骨の番号を返す
    /// </summary>
    public int GetIndex()
    {
        return _index;
    }

    /// <summary>
    /// 先頭のわからせグループからのインデックスを返す
    /// </summary>
    public int GetTrainIndex(int trainCount)
    {
        // An unindexed minion returns -1, which IsMobTrain then compares with PlayInfo.Zanki.
        if (_index < 0)
        {
            return -1;
        }
        // Example: index 7 with trainCount 3 gives train index 1, and GetTrainGhostIndex gives 7/3
        // = 2.
        return _index % trainCount;
    }

    /// <summary>
    /// 同じ色のボス骨の中でのインデックスを返す
    /// </summary>
    public int GetTrainGhostIndex(int trainCount)
    {
        if (_index < 0)
        {
            return 0;
        }
        return _index / trainCount;
    }
    /// <summary>
    /// 同じ色のボス骨の数を返す
    /// </summary>
    public int GetTrainGhostNum(int trainCount)
    {
        // Rounds up to ceil(total/trainCount). Example: total 10 and trainCount 3 give (10+2)/3 =
        // 4.
        return (_total+(trainCount-1)) / trainCount;
    }

    /// <summary>
    /// わからせか判定
    /// </summary>
    public bool IsMobTrain(int trainCount)
    {
        // Train indexes at or above PlayInfo.Zanki count as mob trains. With Zanki 2, train
        // indexes 0 and 1 give false, and 2 and above give true.
        if (GetTrainIndex(trainCount) >= PlayInfo.Zanki)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 色を設定
    /// </summary>
    public void SetColorType( GhostCharacterBase.ColorType colorType )
    {
        _colorType = colorType;
    }

    /// <summary>
    /// モデルタイプリスト上の対応する番号を返す
    /// </summary>
    protected PCE2.CharacterModel.ModelList GetModelType()
    {
        switch (_colorType)
        {
        // Leaders get the main model of their color and the others get the Train variant. Any
        // unlisted color falls back to AkabeiTrain.
        case GhostCharacterBase.ColorType.kAkabei:	return (IsLeader ? PCE2.CharacterModel.ModelList.Akabei : PCE2.CharacterModel.ModelList.AkabeiTrain);
        case GhostCharacterBase.ColorType.kPinky: return (IsLeader ? PCE2.CharacterModel.ModelList.Pinky : PCE2.CharacterModel.ModelList.PinkyTrain);
        case GhostCharacterBase.ColorType.kAosuke: return (IsLeader ? PCE2.CharacterModel.ModelList.Aosuke : PCE2.CharacterModel.ModelList.AosukeTrain);
        case GhostCharacterBase.ColorType.kGuzuta: return (IsLeader ? PCE2.CharacterModel.ModelList.Guzuta : PCE2.CharacterModel.ModelList.GuzutaTrain);
        default: break;
        }
        return PCE2.CharacterModel.ModelList.AkabeiTrain;
    }

    /// <summary>
    /// ターゲットのローカル位置を返す
    /// </summary>
    public Vector3 GetTargetPos(float scale = 1.0f)
    {
        // Stays Vector3.zero when there is no parent or no index, when the parent's model is not a
        // BossModel, or when the pivot is null.
        Vector3 pos = Vector3.zero;
        if (_parentBossCharacter != null)
        {
            if (_index >= 0 )
            {
                BossModel model = _parentBossCharacter.Model as BossModel;
                if (model != null)
                {
                    // The index is clamped to 0.._pivotCount−1, so minions beyond the last pivot
                    // share it. This needs _pivotCount to be at least 1 and no larger than the
                    // pivot list.
                    GameObject pivot = model.GetPivotList()[Mathf.Clamp(_index, 0, _pivotCount - 1)];
                    if( pivot != null )
                    {
                        // Uses the pivot's local position, not its world position, multiplied by
                        // the caller's scale.
                        pos = pivot.transform.localPosition * scale;
                    }
                }
            }
        }
        return pos;
    }

    /// <summary>
    /// 連続食いの際の拡散ポジション変更
    /// </summary>
    public Vector3 GetSerialEatPos( int eatType )
    {
        AnimationSettingParam	setting = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

        int total = PlayInfo.GetBossMinionTrainNum();
        // Step along the scatter circle. Each eat advances it by the number of ghosts per train.
        // Example: 12 minions in 4 trains give 3 ghosts each. Index 6 has ghost index 1, so after
        // the first eat count = 3·1 + 1 = 4.
        int count = GetTrainGhostNum(total) * _eatCount + GetTrainGhostIndex(total);
        int index = GetTrainIndex( total );
        float range = (float)setting._BossExitBossMinionEatPlaceWholeRadius;//設定したサークル半径　基準位置（半径）

        //角度である程度分散した位置をだす　設定ベース
        float ghostAddRange = (float)setting._BossExitBossMinionEatPlaceRadius;	//左右別れの後　加算　半径
        Vector3 offsetPos = GetPositionGap((float)setting._BossExitBossMinionEatPlaceRadius);

        float offsetRate = 0.25f;
        float deltaRate = 0.5f;
        // The first train member stays close to where it was: half the radius, ±0.1 random rate
        // and no sine swing. The other members use ±0.25 and a 0.5 swing.
        if( index == 0 ){//一匹目は元いた場所からあまり動かさない
            ghostAddRange *= 0.5f;
            offsetRate = 0.1f;
            deltaRate = 0.0f;
        }
            
        // The left and right points are consecutive steps around a circle of the whole radius, and
        // each step also moves back by DiffZ. Example: a 30° step with count 2 puts the left point
        // at 60° and the right at 90°, i.e. (0.5r, 0.87r) and (0, r).
        float degreeLeft = setting._BossExitBossMinionEatPlaceWholeDegree * Mathf.Deg2Rad * count                  ;       //分散角度左側
        float degreeRight = setting._BossExitBossMinionEatPlaceWholeDegree * Mathf.Deg2Rad * (count+1);       //分散角度 右側
        Vector3 circlePosLeft = new Vector3(		//位置とサイズ
            Mathf.Cos(degreeLeft) * range,
            Mathf.Sin(degreeLeft) * range,
            _serialEatBasePos.z + count * (float)setting._BossExitBossMinionEatPlaceDiffZ	//奥行きはここで分散                                                
                );

        Vector3 circlePosRight = new Vector3(		//位置とサイズ
            Mathf.Cos(degreeRight) * range,
            Mathf.Sin(degreeRight) * range,
            _serialEatBasePos.z + (count+1) * (float)setting._BossExitBossMinionEatPlaceDiffZ	//奥行きはここで分散                                                
                );

        Vector3 resultEndPos = Vector3.zero;
        //自分の持ちグループ内での左右同期を出す
        float degreeCount = index * ( 360.0f / Mathf.Max(1, total-1) ) * Mathf.Deg2Rad;
        //断続の停止位置を見極める　60度離れると設定
        float degreeResult = setting._BossExitBossMinionEatPlaceDegree * Mathf.Deg2Rad * ((index % 2 == 0) ? 1.0f : -1.0f);

        // Angle on the local disc. Train members are spaced 360/(trains−1) degrees apart (4 trains
        // give 120° per index). A per-eat turn is added whose sign alternates with index parity,
        // plus up to half a turn step of randomness. The radius then becomes base·(1 +
        // sin(angle)·deltaRate + random rate).
        float degreeRandom = degreeCount + degreeResult*count + degreeResult * Random.Range(-0.5f, 0.5f);

        //若干バラバラにしておく
        offsetRate = Random.Range( -offsetRate, offsetRate );

        //半径を足す
        ghostAddRange = ghostAddRange + ghostAddRange * Mathf.Sin(degreeRandom % (Mathf.PI * 2.0f)) * deltaRate + ghostAddRange * offsetRate;
        //座標を決める
        resultEndPos.x = Mathf.Cos(degreeRandom) * ghostAddRange;
        resultEndPos.y = Mathf.Sin(degreeRandom) * ghostAddRange;
        
        //回転行列を市区
        Quaternion q = Quaternion.identity;
        // Turns the disc's +Z axis onto the direction from the left point to the right point, so
        // the scatter disc lies across the path instead of in the XY plane.
        q.SetFromToRotation(Vector3.forward, circlePosRight - circlePosLeft);//ここで終わった位置の角度を持ってきておく

        //各目標地点を回転させる
        //通常の骨と同じように回転して左右で動かす
        resultEndPos = q * resultEndPos;

        // The final point is the left circle point plus the rotated disc offset plus the
        // GetPositionGap jitter.
        Vector3 resultPos = circlePosLeft + resultEndPos + offsetPos;

        return resultPos;
    }

    /// <summary>
    /// 拡散 + 拡散半径の半値の振れ幅付け
    /// </summary>
    private Vector3 GetPositionGap(float ghostSpread)
    {

        // Works in hundredths: one Random.value is scaled by 100, 200 and 300, taken modulo the
        // spread, and then shifted down by half the spread. Example: spread 1.0 and value 0.25
        // give 25, 50 and 75, so the gap is (−0.25, 0, 0.25). All three axes follow the same
        // random draw.
        int intSpread = (int)(ghostSpread * 100);
        float value = Random.value;
        float halfSpread = ghostSpread * 0.5f;

        int randNumX = (int)(value * 100) % intSpread;
        int randNumY = (int)(value * 200) % intSpread;
        int randNumZ = (int)(value * 300) % intSpread;

        Vector3 posGap = Vector3.zero;
        posGap.x = randNumX * 0.01f - halfSpread;
        posGap.y = randNumY * 0.01f - halfSpread;
        posGap.z = randNumZ * 0.01f - halfSpread;

        return posGap;
    }

    /// <summary>
    /// 食べられた時の処理
    /// </summary>
    public void Eaten(bool deleteObj = false)
    {
        //骨データがない場合のボスは消えてしまう
        if( _index < 0 )
        {
            // A minion without an index is deleted instead of being scattered.
            RequestDelete();
            return;
        }

        // deleteObj only hides the model through IsShowModel and does not count as an eat.
        // Otherwise the eat count is raised before GetSerialEatPos runs, because that method reads
        // the count.
        if (deleteObj)
        {
            // 消さずに透明にする..
            IsShowModel = false;
            return;
        }

        //デモ用にパクツを数えておく
        _eatCount++;

        //SerialEatPos を決める
        SerialEatPos = GetSerialEatPos(0);
    }
    public BossCharacter ParentBoss
    {
        get{ return _parentBossCharacter; }
    }
    public int EatCount
    {
        get { return _eatCount; }
    }

    /// <summary>
    /// 骨の先頭か
    /// </summary>
    public bool IsLeader
    {
        get; set;
    }
    /// <summary>
    /// 骨は凍結状態
    /// </summary>
    public bool IsIjike
    {
        get; set;
    }
    /// <summary>
    /// 食べられている状態か
    /// </summary>
    public bool IsDelEatTarget
    {
        get; set;
    }
    /// <summary>
    /// ゴーストと当たっているか
    /// </summary>
    public bool IsEnableEat
    {
        get; set;
    }
    /// <summary>
    /// 食べられたあとの位置
    /// </summary>
    public Vector3 SerialEatPos
    {
        get; set;
    }
    /// <summary>
    /// モデルの表示を無効にする
    /// </summary>
    public bool IsShowModel
    {
        get; set;
    }
}
