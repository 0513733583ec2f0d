/*
 * Defines the abstract contract for sending achievement events. A caller first passes a
 * GaltaRio.SystemEvent to init, which stores it in systemEvent for subclasses to use. It then
 * calls SendAchievement with one EventID value and gets a bool back.
 */
using PCE2.Utility;
using PCE2.Define;
using PCE2PlatformUtil;
using GaltaRio;

namespace MisaRel
{
    public abstract class BaseAchievement
    {
        //イベントIDの列挙型
        public enum EventID
        {
            /// <summary>
            /// Dummy is the first member, so its underlying value is 0. The members after it are
            /// numbered in declaration order, so inserting or reordering members shifts every later
            /// value.
            /// </summary>
            Dummy,
            Tutorial1,
            Tutorial2,
            Adventure1,         //アドベンチャー１章クリア
            Adventure3,         //アドベンチャー３章クリア
            Adventure5,         //アドベンチャー５章クリア
            AdventureALL,       //アドベンチャー全クリ
            ScoreAttackSingleTrain1,    //スコアアタック【一人でトレーン】1位
            ScoreAttackSingleTrain2,    //スコアアタック【一人でトレーン】2位
            ScoreAttackSingleTrain3,    //スコアアタック【一人でトレーン】3位
            ScoreAttackSingleTrain4,    //スコアアタック【一人でトレーン】4位
            ScoreAttackMain1,           //スコアアタック【本編】1位
            ScoreAttackMain2,           //スコアアタック【本編】2位
            ScoreAttackMain3,           //スコアアタック【本編】3位
            ScoreAttackMain4,           //スコアアタック【本編】4位
            ScoreAttackHell1,           //スコアアタック【大逆襲】1位
            ScoreAttackHell2,           //スコアアタック【大逆襲】2位
            ScoreAttackHell3,           //スコアアタック【大逆襲】3位
            ScoreAttackHell4,           //スコアアタック【大逆襲】4位
        }

        protected GaltaRio.SystemEvent systemEvent;

        //初期化
        public virtual void init(GaltaRio.SystemEvent _systemEvent)
        {
            systemEvent = _systemEvent;
        }

        #region 送信関数
        //実績を送信
        public abstract bool SendAchievement(EventID eventID);
        #endregion
    }
}
