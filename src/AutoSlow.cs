using UnityEngine;

/// <summary>
/// 速度を緩める（スローモーション速度）処理用クラス
/// </summary>
public class AutoSlow {

    public enum SlowSpeedStatus {
        SPEED_SLOW,                                         //加速ボタン押してるでスロースピードを開始する
        SPEED_SLOWING,                                   //スロースピード中多分正直使ってない（スロースピードボタンを押してスロースピードになります）
        SPEED_RECOVER,                                //自動でスロースピードを解除
        SPEED_NOCHANGE,                            //スロースピードしてない
    };

    public enum SlowSpeedType {                    //ボタンでになる 自動で切れるので　使わないかも
        TYPE_AUTOSLOW,                               //自動でスロー
        TYPE_MANUALSLOW,                         //ボタン押してないとスロー
        TYPE_NONE,
    };

    /// スロースピードめの値
    public float _recoverRank;                                              //フレーム毎に戻すスピード
    public float _maxSlowSpeedTime = 180;                        //スロースピードで加速してた場合使用可能な限界時間デフォ３秒
    public float _slowSpeedRecoverTime = 90;                   //スロースピードから戻る時間
    public float _slowSpeedRate = 0.2f;                             //スロースピードでライエンスがマルパクしたあとのスピード
    public float _sSlowSpeedRate = 0.2f;
    public float _normalGhostSlowSpeedRate = 0.2f;        
    public float _sNormalGhostSlowSpeedRate = 0.2f;            
    public float _msst;                                                               //使用可能なスロー時間を覚えてる変数
    private bool _key_record = false;                                       //ボタンを押してるか記録してる変数
    public SlowSpeedStatus _status = SlowSpeedStatus.SPEED_NOCHANGE;                     //自動加速の状態を保持する変数
    public SlowSpeedType _type = SlowSpeedType.TYPE_NONE;                                //自動加速の状態を保持する変数

    /// <summary>
    /// 自動スロー開始（デバックの時だけ使ってくれれば多分大丈夫）
    /// </summary>
    /// <param name="slowSpeed"></param>
    /// <returns></returns>
    public void EnterSpeedSlow(float slowSpeed) {
        if (_status != SlowSpeedStatus.SPEED_SLOW
                                && _status != SlowSpeedStatus.SPEED_SLOWING 
                                && _msst > 0) {
            _status = SlowSpeedStatus.SPEED_SLOW;
            _type = SlowSpeedType.TYPE_AUTOSLOW;
            _slowSpeedRate = slowSpeed;
        }
    }

    /// <summary>
    /// ステータス・スピードスロー状態を返す
    /// </summary>
    /// <returns></returns>
    public SlowSpeedStatus GetStatus() {
        return _status;
    }

    /// <summary>
    /// ステータス・スピードスロー状態を返す
    /// </summary>
    /// <returns></returns>
    public SlowSpeedType GetSlowType() {
        return _type;
    }

    public AutoSlow() {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public void Reset(GameTuningParam tuParam) {
        _maxSlowSpeedTime = tuParam._pacmanSlowSpeedTime;
        _slowSpeedRecoverTime = tuParam._pacmanSlowSpeedRecoverTime;
        _slowSpeedRate = tuParam._pacmanSlowSpeedRate;
        _normalGhostSlowSpeedRate = tuParam._normalGhostSlowSpeedRate;

        _sSlowSpeedRate = _slowSpeedRate;

        _recoverRank = _maxSlowSpeedTime / _slowSpeedRecoverTime;
        _msst = _maxSlowSpeedTime;
        _status = SlowSpeedStatus.SPEED_NOCHANGE;
        _type = SlowSpeedType.TYPE_NONE;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update(float speedRateBase) {
        bool _key = false;

        //スロースピードを使用出来るかと使用した記録を残す

        switch (_status) {
            //何もしてない状態の時は何もしない
            //スロースピード実行した場合更新していく
            case SlowSpeedStatus.SPEED_SLOW:
                _status = SlowSpeedStatus.SPEED_SLOWING;
                _sSlowSpeedRate = _slowSpeedRate;
                _sNormalGhostSlowSpeedRate = _normalGhostSlowSpeedRate;
                
                _key_record = false; // trueだと、加速ボタン押してからスロースピードが使用できる（計測されない）
                _msst = _msst > 0 ? _msst -= 1 : 0;
                break;
            case SlowSpeedStatus.SPEED_SLOWING:
                _msst = _msst > 0 ? _msst -= 1 : 0;
                if (!_key) {
                    if (_type == SlowSpeedType.TYPE_MANUALSLOW) {
                        _status = SlowSpeedStatus.SPEED_RECOVER;
                    }
                }
                break;
            //ボタンを話しててスロースピード使っているか計測
            //使った場合スピードを回復させていく
            case SlowSpeedStatus.SPEED_RECOVER:
                // 上級者プレイ解放によって不具合が発生しやすい（movedPosRateが小数点になるため）
                // のでEnterframe毎ではなくて、UPdater前に読む
                _msst = ((_msst + _recoverRank) >= _maxSlowSpeedTime)
                        ? _maxSlowSpeedTime : _msst + _recoverRank;

#if UNITY_EDITOR
                if ((_msst < 0.0f) || (_msst > 180.0f)) { // 180に固定しているとパラメータ設定の意味がなくなるか・・・
                    Debug.LogWarning("TMPSTOP ... msst is out of 0-180 range:" + _msst);
                }
#endif

                _sSlowSpeedRate = speedRateBase * (_slowSpeedRate + (1.0f - _slowSpeedRate) * (_msst / _maxSlowSpeedTime));
                _sNormalGhostSlowSpeedRate = speedRateBase 
                    * (_normalGhostSlowSpeedRate + (1.0f - _normalGhostSlowSpeedRate) * (_msst / _maxSlowSpeedTime));

#if UNITY_EDITOR
                if (_sSlowSpeedRate > speedRateBase) {
                    Debug.LogWarning("have higher speed than speedRateBase!!! "
                          + _sSlowSpeedRate + ">" + speedRateBase);
                }
                // 初期はGameTuningParamサイトしていないことに注意（使っているは正しい）
                if (_msst > _maxSlowSpeedTime) {
                    Debug.LogWarning("TMPSTOP: exceed max slow speed time...:" + _msst +">" + _maxSlowSpeedTime);
                }


#endif

                break;
        }

        //スローの値が最大を超えてたら戻る処理を行う
        if (_status != SlowSpeedStatus.SPEED_NOCHANGE && _msst >= _maxSlowSpeedTime) {
            _status = SlowSpeedStatus.SPEED_NOCHANGE;
            _type = SlowSpeedType.TYPE_NONE;
        }

        //ボタンを押してて尚且つスピードスローをしていない場合スピードスローを行う
        if (_status != SlowSpeedStatus.SPEED_SLOW
            && _status != SlowSpeedStatus.SPEED_SLOWING && _msst > 0 && _key && !_key_record) {
            _status = SlowSpeedStatus.SPEED_SLOW;
            _type = SlowSpeedType.TYPE_MANUALSLOW;
        }

        //リカバリーに今の記録が残っているやつが値をくれれば
        //スピードを残った記録を増やすだけでOK
        if (_status != SlowSpeedStatus.SPEED_RECOVER && _msst == 0) {
            _status = SlowSpeedStatus.SPEED_RECOVER;
        }

        _key_record = _key;
    }
}
