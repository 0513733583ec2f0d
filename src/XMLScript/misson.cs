/*
 * Mission goals here are ordered chains of condition steps, checked against one shared table of
 * named integer counters. Game code fills that table by passing Event objects to
 * ScriptVM.sendEvent, and each event sets, increments or decrements one or more keys.
 * MissionGoal.Init clears every step and starts the first one. Repeated MissionGoal.Check calls
 * then evaluate the current step: 0 keeps waiting, a positive value advances to and starts the
 * next step, and a negative value ends the goal as failed. Keys are matched by exact string, so an
 * Event and the Expression that reads it must spell the key the same way.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace XMLScript {
    /// <summary>
    /// Base for one mission step. Its public fields, and any public fields of a subclass, are what
    /// XmlSerializer reads from mission XML. messageIDString holds the text shown for the step and
    /// hintString holds its hint.
    /// </summary>
    public abstract class Expression {
        public string MessageID = null;
        public string HintID = null;
        protected string messageIDString = null;
        protected string hintString = null;

        /// <summary>
        /// base.ToString() here calls object.ToString without virtual dispatch, so the default
        /// message is the runtime type's full name, e.g. "XMLScript.CheckPosition". Subclass
        /// constructors run after this one and may overwrite it with fixed fallback text.
        /// </summary>
        public Expression() {
            messageIDString = base.ToString();
        }

        /// <summary>
        /// Returns the current display text; MissionGoal.GetString shows the active step through
        /// this.
        /// </summary>
        public override string ToString() {
            return messageIDString;
        }

        /// <summary>
        /// Null unless Start ran with a non-empty HintID, in which case it is the empty string.
        /// </summary>
        public string GetHintString() {
            return hintString;
        }

        /// <summary>
        /// MissionGoal.Check calls this repeatedly while the step is current. 0 means keep waiting,
        /// a positive value means passed and a negative value means failed.
        /// </summary>
        public abstract int Check(ScriptVM vm);
        /// <summary>
        /// With a MessageID set, replaces the message with its localized text. A lookup that
        /// returns null or empty gives the ID followed by a not-found notice, so a missing entry
        /// shows on screen. With no MessageID, the constructor's text is kept. Subclasses that show
        /// live counts override this.
        /// </summary>
        protected virtual void onInitMessage() {
            if (MessageID != null && MessageID != string.Empty) {
                var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
                string str = manager.GetText(MessageID);
                if (str != null && str != string.Empty) {
                    messageIDString = str;
                } else {
                    messageIDString = MessageID + " の文字列が見つかりません";
                }
            }
        }

        /// <summary>
        /// Called when this step becomes current, after Clear has run for the whole goal. A
        /// non-empty HintID only logs a deprecation notice and sets the hint to empty. MissionGoal
        /// resolves its own HintID separately.
        /// </summary>
        public virtual void Start(ScriptVM vm) {
            onInitMessage();
            if (HintID != null && HintID != string.Empty) {
                UnityEngine.Debug.Log("deprecated HintID @Expression");
                hintString = string.Empty;
            }
        }
        /// <summary>
        /// Called when a step finishes, on pass or fail, before any next step starts; the base does
        /// nothing.
        /// </summary>
        public virtual void End(ScriptVM vm) { }
        /// <summary>
        /// MissionGoal.Init calls this on every step of a goal, so subclasses reset their counters
        /// here and then call base to rebuild the message.
        /// </summary>
        public virtual void Clear() {
            onInitMessage();
        }

        /// <summary>
        /// Builds a numeric character reference for a single digit, e.g. n = 3 gives
        /// "&amp;#xF003;". Values outside 0 to 9 give an empty string; without that check, n = 12
        /// would format as "&amp;#xF0012;", a longer and different code point.
        /// </summary>
        protected string getGaiji(int n) {
            if (n < 0) {
                return string.Empty;
            } else if (n > 9) {
                return string.Empty;
            }

            string str = string.Format("&#xF00{0:D};", n);
            return str;
        }
    }

    /// <summary>
    /// Passes once the "GaugeMax" key is positive and fails if it is negative. GaugeMaxEvent sets
    /// the key to 1.
    /// </summary>
    public class GaugeMax : Expression {
        public GaugeMax() {
            messageIDString = "ゲージを満タンにしよう";
        }

        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("GaugeMax");
            if (n > 0) {
                return 1;
            } else if (n < 0) {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Uses the same three-way test as GaugeMax on the "EatFruit" flag. EatFruitEvent sets that
    /// flag to 1 instead of counting, so several fruits read the same as one.
    /// </summary>
    public class EatFruit : Expression {
        public EatFruit() {
            messageIDString = "フルーツを食べるんだ";
        }

        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("EatFruit");
            if (n > 0) {
                return 1;
            } else if (n < 0) {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Compares the landing counter with a target taken at Start instead of counting landings
    /// itself.
    /// </summary>
    public class JumpCheck : Expression {
        int landingCount = 0;
        public JumpCheck() {
            messageIDString = "ジャンプしよう";
        }

        public override void Clear() {
            landingCount = 0;
            base.Clear();
        }

        /// <summary>
        /// Passes when LandingCounter equals the target stored by Start exactly; eating fruit
        /// before that fails. The test is equality, not "at least", so a LandingCounter already
        /// past the target keeps waiting.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int c = vm.checkValue("LandingCounter");
            if (landingCount == c) {
                return 1;
            }
            int n = vm.checkValue("EatFruit");
            if (n > 0) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The target is JumpUpCounter + 1, read when the step starts. E.g. JumpUpCounter 4 gives
        /// landingCount 5, and the step passes when LandingCounter reaches 5.
        /// </summary>
        public override void Start(ScriptVM vm) {
            base.Start(vm);
            int c = vm.checkValue("JumpUpCounter");
            landingCount = c + 1;
        }
    }

    /// <summary>
    /// Returns the raw AngryGhost count, so any positive count advances the goal and zero keeps
    /// waiting. A fruit already eaten fails first, even if a ghost is angry in the same check.
    /// </summary>
    public class MakeGhostAngry : Expression {
        public MakeGhostAngry() {
            messageIDString = "ゴーストおこらせてみよう";
        }

        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("AngryGhost");
            int eatFruit = vm.checkValue("EatFruit");

            if (eatFruit > 0) {
                return -1;
            }
            return n;
        }
    }

    /// <summary>
    /// Same shape as MakeGhostAngry, reading the TouchAngryGhost count instead.
    /// </summary>
    public class TouchAngryGhost : Expression {
        public TouchAngryGhost() {
            messageIDString = "おこゴーストにさわると…";
        }

        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("TouchAngryGhost");
            int eatFruit = vm.checkValue("EatFruit");

            if (eatFruit > 0) {
                return -1;
            }

            return n;
        }
    }

    /// <summary>
    /// Count is the number of ghost touches required: 3 unless the constructor or XML sets it.
    /// </summary>
    public class TouchGhost : Expression {
        public int Count = 3;
        int currentCount = 0;


        public TouchGhost() { }
        public TouchGhost(int ct) {
            Count = ct;
            currentCount = 0;
        }

        public override void Clear() {
            currentCount = 0;
            base.Clear();
        }

        /// <summary>
        /// Rebuilds the message with both the required count and the remainder. E.g. Count 3 after
        /// one touch passes "3" and "2", each wrapped in emphasize tags, to the localized text, or
        /// puts 2 into the built-in text.
        /// </summary>
        protected override void onInitMessage() {
            if (MessageID != null && MessageID != string.Empty) {
                var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

                String[] arg = new String[]{
                    "<emphasize>" + Count.ToString() + "</emphasize>",
                    "<emphasize>" + (Count - currentCount).ToString() + "</emphasize>"
                };
                messageIDString = manager.GetText(MessageID, arg);
            } else {
                messageIDString = string.Format("あと{0}回さわってみよう", (Count - currentCount));
            }
        }

        /// <summary>
        /// Reads the touch total and refreshes the remaining-count message on every call. It fails
        /// if any ghost has become angry, and otherwise passes once TouchGhostCount reaches Count.
        /// TouchGhostCount is absolute, not measured from Start, so earlier touches in the same VM
        /// also count.
        /// </summary>
        public override int Check(ScriptVM vm) {
            currentCount = vm.checkValue("TouchGhostCount");
            onInitMessage();
            int n = vm.checkValue("AngryGhost");
            if (n != 0) {
                return -1;
            } else if (currentCount < Count) {
                return 0;
            }
            return 1;
        }
    }

    /// <summary>
    /// Check always returns 0, so a goal that reaches this step stays on it.
    /// </summary>
    public class CheckPosition : Expression {
        public CheckPosition() { }

        public override int Check(ScriptVM vm) {
            return 0;
        }
    }

    /// <summary>
    /// Passes when SleepingGhostCount is 0. That includes a key that was never set, because
    /// checkValue returns 0 for missing keys.
    /// </summary>
    public class CheckSleepGhostCount : Expression {
        public CheckSleepGhostCount() {
            messageIDString = "ゴーストのカウントが0になったら";
        }

        public override int Check(ScriptVM vm) {
            if (vm.checkValue("SleepingGhostCount") == 0) {
                return 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Passes once a sleeping ghost wakes after the step starts.
    /// </summary>
    public class AwakeGhost : Expression {
        int sleepingCount = 0;
        public AwakeGhost() {

        }

        public override void Clear() {
            sleepingCount = 0;
            base.Clear();
        }

        /// <summary>
        /// Passes when the current SleepingGhostCount is below the value stored at Start, e.g. 3 at
        /// Start and 2 now.
        /// </summary>
        public override int Check(ScriptVM vm) {
            if (sleepingCount > vm.checkValue("SleepingGhostCount")) {
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Takes a snapshot of the sleeping count and throws if it is 0. SetSleepingGhostEvent or
        /// SleepingGhostEvent must raise the count before this step becomes current; otherwise the
        /// exception comes out of Init or out of the previous step's Check.
        /// </summary>
        public override void Start(ScriptVM vm) {
            base.Start(vm);
            sleepingCount = vm.checkValue("SleepingGhostCount");
            if (sleepingCount == 0) {
                throw new Exception("No Sleeping Ghost");
            }
        }
    }

    /// <summary>
    /// Passes once PowerUpCounter rises above the value taken at Start; it never fails.
    /// </summary>
    public class EatPowerUp : Expression {
        int powerUpCount = 0;
        public EatPowerUp() {

        }

        public override void Clear() {
            powerUpCount = 0;
            base.Clear();
        }

        public override int Check(ScriptVM vm) {
            if (powerUpCount < vm.checkValue("PowerUpCounter")) {
                return 1;
            }
            return 0;
        }

        public override void Start(ScriptVM vm) {
            base.Start(vm);

            powerUpCount = vm.checkValue("PowerUpCounter");
        }
    }

    /// <summary>
    /// On the first power-up after Start, passes only if no ghosts are sleeping and fails
    /// otherwise.
    /// </summary>
    public class EatPowerUpWithCheckMinions : Expression {
        int powerUpCount = 0;
        public EatPowerUpWithCheckMinions() {

        }

        public override void Clear() {
            powerUpCount = 0;
            base.Clear();
        }

        public override int Check(ScriptVM vm) {
            if (powerUpCount < vm.checkValue("PowerUpCounter")) {
                return vm.checkValue("SleepingGhostCount") == 0 ? 1 : -1;
            }
            return 0;
        }

        public override void Start(ScriptVM vm) {
            base.Start(vm);

            powerUpCount = vm.checkValue("PowerUpCounter");
        }
    }

    public class EatAfraidGhost : Expression {
        int eatGhost = 0;
        public EatAfraidGhost() {

        }

        public override void Clear() {
            eatGhost = 0;
            base.Clear();
        }

        /// <summary>
        /// Success is tested before failure, so eating a ghost in the same check where
        /// IndicatorTimeOut or EatFruit turns positive still passes. The baseline count comes from
        /// Start.
        /// </summary>
        public override int Check(ScriptVM vm) {
            if (eatGhost < vm.checkValue("EatAfraidGhost")) {
                return 1;
            }

            int timeOut = vm.checkValue("IndicatorTimeOut");
            int n = vm.checkValue("EatFruit");
            if (timeOut > 0 || n > 0) {
                return -1;
            }

            return 0;
        }

        public override void Start(ScriptVM vm) {
            base.Start(vm);

            eatGhost = vm.checkValue("EatAfraidGhost");
        }
    }

    /// <summary>
    /// LeaderCount counts down because EatTrainLeaderEvent decrements it. The step passes once
    /// LeaderCount falls below the value seen at Start, e.g. 4 at Start and 3 now.
    /// </summary>
    public class EatTrainLeader : Expression {
        int eatLeaderCount = 0;
        public string comment = "ゴーストトレインのリーダーを食べろ";
        public EatTrainLeader() {

        }

        public override void Clear() {
            eatLeaderCount = 0;
            base.Clear();
        }

        public override int Check(ScriptVM vm) {
            if (eatLeaderCount > vm.checkValue("LeaderCount")) {
                return 1;
            }
            int timeOut = vm.checkValue("IndicatorTimeOut");
            int n = vm.checkValue("EatFruit");
            if (timeOut > 0 || n > 0) {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Takes a snapshot of LeaderCount. A count of 0 throws, and the exception comes out of
        /// MissionGoal.Init or Check, so SetTrainLeaderCountEvent has to run first.
        /// </summary>
        public override void Start(ScriptVM vm) {
            base.Start(vm);
            eatLeaderCount = vm.checkValue("LeaderCount");
            if (eatLeaderCount == 0) {
                //トレインが帰宅したあとにスタートを呼んでいる
                throw new Exception("LeaderCount Initialize Exception");
            }
        }
    }

    /// <summary>
    /// Passes when LeaderCount equals LastCount. LastCount defaults to 0, so by default every
    /// leader must be eaten. The public comment field is serialized like the other public fields.
    /// </summary>
    public class EatTrainLeader2 : Expression {
        public int LastCount;
        int eatLeaderCount = 0;
        public string comment = "ゴーストトレインのリーダーを「すべて」食べろ「（残りn匹）」/LastCountを指定すると残りLastCountで成功します。";
        public EatTrainLeader2() {
            LastCount = 0;
        }

        /// <summary>
        /// The argument sets LastCount, so EatTrainLeader2(1) passes when one leader remains.
        /// </summary>
        public EatTrainLeader2(int count) {
            LastCount = count;
        }

        public override void Clear() {
            eatLeaderCount = 0;
            base.Clear();
        }

        /// <summary>
        /// Refreshes the remaining-leader message from LeaderCount on every call, then tests for
        /// success before the timeout and fruit failures.
        /// </summary>
        public override int Check(ScriptVM vm) {
            eatLeaderCount = vm.checkValue("LeaderCount");
            onInitMessage();

            if (LastCount == eatLeaderCount) {
                return 1;
            }

            int timeOut = vm.checkValue("IndicatorTimeOut");
            int n = vm.checkValue("EatFruit");
            if (timeOut > 0 || n > 0) {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// LeaderCount is read before base.Start so the message built there shows the current value
        /// and not the previous one.
        /// </summary>
        public override void Start(ScriptVM vm) {
            eatLeaderCount = vm.checkValue("LeaderCount");
            base.Start(vm);
        }

        /// <summary>
        /// The single argument is the LeaderCount last read by Start or Check.
        /// </summary>
        protected override void onInitMessage() {
            if (MessageID != null && MessageID != string.Empty) {
                var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
                String[] arg = new String[] { "<emphasize>" + eatLeaderCount.ToString() + "</emphasize>" };
                messageIDString = manager.GetText(MessageID, arg);
            } else {
                messageIDString = string.Format("ゴーストトレインのリーダーを「すべて」食べろ「（残り{0}匹）」", eatLeaderCount);
            }
        }
    }

    /// <summary>
    /// Requires Count leaders to be eaten, measured from the LeaderCount seen at Start.
    /// </summary>
    public class EatTrainLeader3 : Expression {
        public int Count;
        int firstCount = 0;
        int restCount = 0;
        public string comment = string.Empty;
        public EatTrainLeader3() { }

        /// <summary>
        /// Sets restCount to Count so the message shows the full target before Start.
        /// </summary>
        public override void Clear() {
            restCount = Count;
            base.Clear();
        }

        /// <summary>
        /// E.g. Count 2 and firstCount 4 at Start: LeaderCount 3 gives restCount 1, and LeaderCount
        /// 2 gives 0, which passes. Only a restCount of exactly 0 passes.
        /// </summary>
        public override int Check(ScriptVM vm) {
            restCount = Count - (firstCount - vm.checkValue("LeaderCount"));
            onInitMessage();

            if (restCount == 0) {
                return 1;
            }

            int timeOut = vm.checkValue("IndicatorTimeOut");
            int n = vm.checkValue("EatFruit");
            if (timeOut > 0 || n > 0) {
                return -1;
            }
            
            return 0;
        }

        /// <summary>
        /// firstCount must be set here, before any Check, because Check measures from it. The
        /// message is built here and again inside base.Start.
        /// </summary>
        public override void Start(ScriptVM vm) {
            restCount = Count;
            firstCount = vm.checkValue("LeaderCount");
            onInitMessage();
            base.Start(vm);
        }

        protected override void onInitMessage() {
            if (MessageID != null && MessageID != string.Empty) {
                var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
                String[] arg = new String[] { "<emphasize>" + restCount.ToString() + "</emphasize>" };
                messageIDString = manager.GetText(MessageID, arg);
            } else {
                messageIDString = string.Format("ゴーストトレインのリーダーを{0}匹食べろ「（残り{1}匹）」", Count, restCount);
            }
        }
    }

    /// <summary>
    /// ItemGhostCount item ghosts must be eaten, 2 by default. Check reads "EatItemGhsotCount", the
    /// key EatItemGhostEvent increments, and the two spellings must stay identical.
    /// </summary>
    public class EatItemGhost : Expression {
        public int ItemGhostCount;
        int eatItemGhost = 0;
        public EatItemGhost() {
            ItemGhostCount = 2;
        }

        public EatItemGhost(int count) {
            ItemGhostCount = count;
        }

        public override void Clear() {
            eatItemGhost = ItemGhostCount;
            base.Clear();
        }

        /// <summary>
        /// eatItemGhost holds the number still to eat. E.g. ItemGhostCount 2 with one eaten gives 1
        /// and waits; two or more eaten gives 0 or less and passes. The count is absolute, not
        /// measured from Start, and this step never fails.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int ecount = vm.checkValue("EatItemGhsotCount");
            eatItemGhost = ItemGhostCount - ecount;
            if (eatItemGhost > 0) {
                return 0;
            }
            return 1;
        }

        public override void Start(ScriptVM vm) {
            eatItemGhost = ItemGhostCount;
            base.Start(vm);
        }

        protected override void onInitMessage() {
            if (MessageID != null && MessageID != string.Empty) {
                var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
                String[] arg = new String[] { "<emphasize>" + eatItemGhost.ToString() + "</emphasize>" };
                messageIDString = manager.GetText(MessageID, arg);
            } else {
                messageIDString = string.Format("Itemゴーストをたべろ「（残り{0}匹）」", eatItemGhost);
            }
        }
    }

    /// <summary>
    /// Mirrors the BossMazeRest key, which SetBossMazeRestEvent sets and BossMazeClearEvent
    /// decrements.
    /// </summary>
    public class BossMazeRest: Expression {
        int bossMazeRest = 0;

        public BossMazeRest() {

        }

        protected override void onInitMessage() {
            if (MessageID != null && MessageID != string.Empty) {
                var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
                String[] arg = new String[] { "<emphasize>" + bossMazeRest.ToString() + "</emphasize>" };
                messageIDString = manager.GetText(MessageID, arg);
            } else {
                messageIDString = string.Format("bossの面をクリアしろ「（残り{0}匹）」", bossMazeRest);
            }
        }

        public override void Clear() {
            bossMazeRest = 0;
            base.Clear();
        }

        /// <summary>
        /// Rebuilds the message only when the remaining value changes, so the text lookup is not
        /// repeated every call. Passes when the remainder is 0 or less.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int val = vm.checkValue("BossMazeRest");
            if (bossMazeRest != val) {
                bossMazeRest = val;
                onInitMessage();
            }

            if (bossMazeRest > 0) {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// The value must be set before Start or it throws. It is read before base.Start so the
        /// first message shows it.
        /// </summary>
        public override void Start(ScriptVM vm) {
            bossMazeRest = vm.checkValue("BossMazeRest");
            if (bossMazeRest == 0) {
                throw new Exception("BossMazeRest Initialize Exception");
            }
            base.Start(vm);
        }
    }

    /// <summary>
    /// Passes once any super power cookie has been eaten, as counted by the SuperPowerCookie key.
    /// </summary>
    public class EatSuperPowerCoockie : Expression {
        public EatSuperPowerCoockie() {

        }

        public override int Check(ScriptVM vm) {
            int val = vm.checkValue("SuperPowerCookie");
            if (val != 0) {
                return 1;
            }

            return 0;
        }
    }

    public class EatFruitWithBrake : Expression {
        public string comment = "ブレーキを一度でも使用してフルーツを食べると成功。ブレーキを使用しないでフルーツを食べると失敗。";
        public EatFruitWithBrake() {

        }


        /// <summary>
        /// Eating fruit passes if Brake was used at any earlier point and fails otherwise. Before
        /// any fruit, touching a ghost fails. Both keys are absolute counts in the VM.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("EatFruit");
            if (n > 0) {
                int b = vm.checkValue("Brake");
                if (b > 0) {
                    return 1;
                } else {
                    return -1;
                }
            } else {
                int touch = vm.checkValue("TouchGhostCount");
                if (touch > 0) {
                    return -1;
                }
            }
            return 0;
        }
    }

    public class EatFruitWithSpark : Expression {
        public string comment = "火花を出したら成功。火花を出さずにフルーツを食べると失敗";
        public EatFruitWithSpark() {

        }

        /// <summary>
        /// Spark is checked first, so a spark passes even if fruit was eaten in the same check.
        /// Fruit before any spark fails.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("Spark");
            if (n > 0) {
                return 1;
            } else {
                int n2 = vm.checkValue("EatFruit");
                if (n2 > 0) {
                    return -1;
                }
            }
            return 0;
        }
    }

    public class NextStageWithoutScoreDown : Expression {
        public string comment = "スコアが下がると失敗（ミスした場合/食べ残しで面更新）、失敗せずにステージ更新で成功。";
        public NextStageWithoutScoreDown() {

        }

        /// <summary>
        /// ScoreDown is tested before GameStage, so if both are positive in the same check the step
        /// fails.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("ScoreDown");
            if (n > 0) {
                return -1;
            } else {
                int n2 = vm.checkValue("GameStage");
                if (n2 > 0) {
                    return 1;
                }
            }
            return 0;
        }
    }

    public class Reach500WithoutScoreDown : Expression {
        public string comment = "スコアが下がると失敗（ミスした場合/食べ残しで面更新）、クッキースコアが500点になったら成功。";
        public Reach500WithoutScoreDown() {

        }

        /// <summary>
        /// Same order as NextStageWithoutScoreDown, with Score500 as the success key.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("ScoreDown");
            if (n > 0) {
                return -1;
            } else {
                int n2 = vm.checkValue("Score500");
                if (n2 > 0) {
                    return 1;
                }
            }
            return 0;
        }
    }


    public class CheckStock : Expression {
        public int Stock = 0;
        public CheckStock() {

        }

        /// <summary>
        /// Passes when the Stock key equals the configured Stock exactly; eating a super power
        /// cookie before that fails. With the default Stock of 0, an unset key passes at once.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("Stock");
            if (n == Stock) {
                return 1;
            } else {
                int n2 = vm.checkValue("SuperPowerCookie");
                if (n2 > 0) {
                    return -1;
                }
            }
            return 0;
        }

        public override void Start(ScriptVM vm) {
            base.Start(vm);
            onInitMessage();
        }
    }

    public class EatSuperPowerCoockieWithStock : Expression {
        public int Stock = 0;
        public EatSuperPowerCoockieWithStock() {

        }
        public EatSuperPowerCoockieWithStock(int num) {
            Stock = num;
        }

        /// <summary>
        /// Checks stock only once a super power cookie is eaten. Stock below the required number
        /// fails; at or above it passes.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int c = vm.checkValue("SuperPowerCookie");
            if (c > 0) {
                int n = vm.checkValue("Stock");
                if (n < Stock) {
                    return -1;
                }
                return 1;
            }
            return 0;
        }

        public override void Start(ScriptVM vm) {
            base.Start(vm);
            onInitMessage();
        }
    }

    public class EatSuperPowerCoockieWithRemaining: Expression {
        public int Remaining = 0;
        int rest = 0;
        public EatSuperPowerCoockieWithRemaining() {

        }
        public EatSuperPowerCoockieWithRemaining(int num) {
            Remaining = num;
        }

        /// <summary>
        /// rest is Remaining plus the VM's Remaining value, e.g. Remaining 3 and a key value of -3
        /// gives 0, which passes. If rest is still positive when a cookie is eaten, the step fails.
        /// </summary>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("Remaining");
            rest = Remaining + n;
            onInitMessage();

            if (rest <= 0) {
                return 1;
            }

            int c = vm.checkValue("SuperPowerCookie");
            if (c > 0) {
                return -1;
            }
            return 0;
        }

        public override void Start(ScriptVM vm) {
            base.Start(vm);
            rest =  Remaining;
            onInitMessage();
        }
    }

    /// <summary>
    /// Check always returns 0, so a goal stays on this step.
    /// </summary>
    public class CheckCookiePoint : Expression {
        public CheckCookiePoint() {

        }

        public override int Check(ScriptVM vm) {
            return 0;
        }
    }

    /// <summary>
    /// Check always returns 0, so a goal stays on this step.
    /// </summary>
    public class EatChainGhost : Expression {
        public EatChainGhost() {

        }

        public override int Check(ScriptVM vm) {
            return 0;
        }
    }

    public class BomIncrease : Expression {
        public BomIncrease() {

        }

        /// <summary>
        /// 課題を評価
        /// </summary>
        /// <returns>
        /// 0...未完了
        /// 1...達成
        /// -1...失敗
        /// </returns>
        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("IncreaseBom");
            if (n > 0) {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Uses the absolute PowerUpCounter, not a snapshot, so any power-up earlier in the VM's life
    /// triggers the sleeping-ghost test at the first check.
    /// </summary>
    public class CheckSleepGhostCountWhenPowerUp : Expression {
        public CheckSleepGhostCountWhenPowerUp() {

        }

        public override int Check(ScriptVM vm) {
            if (vm.checkValue("PowerUpCounter") > 0) {
                if (vm.checkValue("SleepingGhostCount") == 0) {
                    return 1;
                }
                return -1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Passes only when the TrainLength key equals the configured length exactly; it never fails.
    /// </summary>
    public class TrainGhostCount : Expression {
        public int TrainLength;
        public TrainGhostCount() {
            TrainLength = 47;
        }

        public TrainGhostCount(int length) {
            TrainLength = length;
        }

        public override int Check(ScriptVM vm) {
            int n = vm.checkValue("TrainLength");
            if(n == TrainLength) {
                return 1;
            }

            return 0;
        }
    }



    /// <summary>
    /// Holds every counter, keyed by name. One instance is shared by the steps and events of a run.
    /// The class has no way to remove or clear keys, so values carry over between goals that share
    /// an instance.
    /// </summary>
    public class ScriptVM {
        Dictionary<string, int> dict;

        public ScriptVM() {
            dict = new Dictionary<string, int>();
        }

        /// <summary>
        /// Missing keys read as 0, which is why steps treat an unset counter as nothing having
        /// happened yet.
        /// </summary>
        public int checkValue(string key) {
            if (dict.ContainsKey(key)) {
                return dict[key];
            }
            return 0;
        }

        /// <summary>
        /// Overwrites an existing key or adds a new one.
        /// </summary>
        public void setValue(string key, int value) {
            if (dict.ContainsKey(key)) {
                dict[key] = value;
            } else {
                dict.Add(key, value);
            }
        }

        /// <summary>
        /// Starts from 0 when the key is missing, so the first call stores 1.
        /// </summary>
        public void incrimentValue(string key) {
            int n = checkValue(key);
            setValue(key, n + 1);
        }

        /// <summary>
        /// Starts from 0 when the key is missing, so the first call stores -1.
        /// </summary>
        public void decrimentValue(string key) {
            int n = checkValue(key);
            setValue(key, n - 1);
        }

        /// <summary>
        /// Each Event decides in acceptData which keys it writes; the VM only forwards itself.
        /// </summary>
        public void sendEvent(Event evt) {
            evt.acceptData(this);
        }
    }

    /// <summary>
    /// One mission: an ordered array of Expressions worked through one at a time. Public fields
    /// form the XML shape; titleString and hintString hold resolved text and are not public fields.
    /// </summary>
    public class MissionGoal {
        public int ID;
        public string Label;
        public string Title;
        public string HintID;
        string titleString;
        string hintString;
        int index;
        public Expression[] Expressions;



        /// <summary>
        /// Cache behind MyTypes, filled on first use.
        /// </summary>
        static Type[] _MyTypes = null;
        public MissionGoal() {

        }
        /// <summary>
        /// Title is set to empty so Init falls back to the default title text.
        /// </summary>
        public MissionGoal(int num, string n, Expression[] e) {
            ID = num;
            Label = n;
            Expressions = e;
            Title = string.Empty;
        }

        public string GetTitleString() {
            return titleString;
        }

        /// <summary>
        /// The position of the current step. It becomes the negative failure result after a failed
        /// step, and Expressions.Length after every step passes. XmlIgnore keeps it out of XML.
        /// </summary>
        [XmlIgnore]
        public int Index {
            get {
                return index;
            }
            private set {
                index = value;
            }
        }

        /// <summary>
        /// Must run before Check, and again to restart a goal. Resolves title and hint through the
        /// language manager, with not-found and default fallbacks. Then it resets Index, clears
        /// every step and starts only the first. An empty Expressions array makes Expressions[0]
        /// throw, and a first step whose Start throws stops Init there.
        /// </summary>
        public void Init(ScriptVM vm) {
            var manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
            if (Title != null && Title != string.Empty) {
                string str = manager.GetText(Title);
                if (str != null && str != string.Empty) {
                    titleString = str;
                } else {
                    titleString = Title + " の文字列が見つかりません";
                }
            } else {
                titleString = "無名タイトル";
            }

            if (HintID != null && HintID != string.Empty) {
                string hint = manager.GetText(HintID);
                if (hint != null && hint != string.Empty) {
                    hintString = hint;
                } else {
                    hintString = HintID + " の文字列が見つかりません";
                }
            } else {
                hintString = string.Empty;
            }

            Index = 0;
            foreach (Expression expr in Expressions) {
                expr.Clear();
            }

            Expressions[Index].Start(vm);
        }

        /// <summary>
        /// Returns empty once the goal has failed or finished, since Index is then negative or past
        /// the end.
        /// </summary>
        public string GetString() {
            if (Index < 0) {
                return string.Empty;
            }
            if (Index < Expressions.Length) {

                return Expressions[Index].ToString();
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Null until Init has run.
        /// </summary>
        public string GetHint() {
            return hintString;
        }

        /// <summary>
        /// A step result of 0 ends this call with 0. Any nonzero result calls End. A negative
        /// result is stored in Index and returned, so every later call returns -1 from the first
        /// test. A positive result advances Index, starts the next step and loops, so that step is
        /// checked in the same call. E.g. with two steps both already met, one call passes both and
        /// returns 2, the array length.
        /// </summary>
        public int Check(ScriptVM vm) {
            if (Index < 0) {
                return -1;
            }

            if (Index < Expressions.Length) {
                while (true) {
                    int ret = Expressions[Index].Check(vm);
                    if (ret == 0) {
                        return ret;
                    }
                    Expressions[Index].End(vm);

                    if (ret < 0) {
                        Index = ret;
                        return ret;
                    }

                    Index++;

                    if (Index < Expressions.Length) {
                        Expressions[Index].Start(vm);
                    } else {
                        break;
                    }
                }
            }
            return Index;
        }



        /// <summary>
        /// Each call builds fresh step objects, so every built-in goal starts with zeroed step
        /// state.
        /// </summary>
        public static MissionGoal[] CreateMissionGoals() {
            MissionGoal[] mg = {
                new MissionGoal(0, "stage01",new Expression[] {
                        new GaugeMax(),
                        new EatFruit()
                }),

                new MissionGoal(1, "stage02", new Expression[] {
                    new MakeGhostAngry(),
                        new TouchAngryGhost(),
                }),

                new MissionGoal(2, "stage03", new Expression[] {
                    new TouchGhost(3),
                }),

                new MissionGoal(3, "stage04", new Expression[] {
                        new JumpCheck(),
                }),
 
                new MissionGoal(4, "stage05", new Expression[] {
                        new GaugeMax(),
                        new JumpCheck()
                }),

                new MissionGoal(5, "stage06", new Expression[] {
                        new AwakeGhost(),
                    new CheckSleepGhostCount(),
                }),
 
                new MissionGoal(6, "stage07", new Expression[] {
                        new GaugeMax(),
                        new EatPowerUp(),
                }),
 
                new MissionGoal(7, "stage08", new Expression[] {
                        new EatAfraidGhost(),
                }),

                new MissionGoal(9, "stage09", new Expression[] {
                        new CheckSleepGhostCount(),
                        new EatTrainLeader()
                }),
 
                new MissionGoal(10, "stage10", new Expression[] {
                        new EatTrainLeader2(),
                }),

                new MissionGoal(11, "stage11", new Expression[] {
                        new GaugeMax(),
                        new EatItemGhost(2),
                }),

                new MissionGoal(12, "stage12", new Expression[] {
                    new BossMazeRest(),
                    new EatSuperPowerCoockie()
                })
            };

            return mg;
        }

        /// <summary>
        /// Training goals, built the same way; XMLSaveTest writes these to disk.
        /// </summary>
        public static MissionGoal[] CreateTrainingMissions() {
            MissionGoal[] mt = {
                new MissionGoal(13,"Training01",new Expression[]{
                    new MakeGhostAngry()
                }),
                new MissionGoal(14,"Training02",new Expression[]{
                    new EatFruitWithBrake(),
                    new EatFruit(),
                }),
                new MissionGoal(15,"Training03",new Expression[]{
                    new EatFruitWithSpark()
                }),
                new MissionGoal(16,"Training04",new Expression[]{
                    new BomIncrease()
                }),
                new MissionGoal(17,"Training05",new Expression[]{
                    new EatTrainLeader2(1),
                    new EatTrainLeader(),
                }),
                new MissionGoal(18,"Training06",new Expression[]{
                    new NextStageWithoutScoreDown(),
                }),
                new MissionGoal(19,"Training07",new Expression[]{
                    new EatSuperPowerCoockieWithRemaining(),
                    new EatSuperPowerCoockie(),
                })
            };
            return mt;
        }


        /// <summary>
        /// Runs each built-in goal on one shared VM, polling Check until the goal leaves 0.
        /// </summary>
        public static void IterateTest() {
            MissionGoal[] mg = CreateMissionGoals();

            ScriptVM vm = new ScriptVM();

            foreach (MissionGoal mission in mg) {
                mission.Init(vm);
                int i = 0;
                while (i == 0) {
                    i = mission.Check(vm);
                }
            }
        }

        /// <summary>
        /// Extra types passed to every XmlSerializer here. XmlSerializer can only write or read a
        /// derived step inside Expressions if its type appears in this list, so each new step class
        /// must be added.
        /// </summary>
        private static Type[] MyTypes {
            get {
                if (_MyTypes == null) {
                    _MyTypes = new Type[] {
                        typeof(GaugeMax),
                        typeof(EatFruit),
                        typeof(MakeGhostAngry),
                        typeof(TouchAngryGhost),
                        typeof(TouchGhost),
                        typeof(JumpCheck),
                        typeof(CheckPosition),
                        typeof(CheckSleepGhostCount),
                        typeof(AwakeGhost),
                        typeof(EatPowerUp),
                        typeof(EatAfraidGhost),
                        typeof(EatTrainLeader),
                        typeof(EatTrainLeader2),
                        typeof(EatTrainLeader3),
                        typeof(EatItemGhost),
                        typeof(BossMazeRest),
                        typeof(EatSuperPowerCoockie),
                        typeof(EatFruitWithBrake),
                        typeof(EatFruitWithSpark),
                        typeof(NextStageWithoutScoreDown),
                        typeof(Reach500WithoutScoreDown),
                        typeof(EatSuperPowerCoockieWithRemaining),
                        typeof(CheckCookiePoint),
                        typeof(EatChainGhost),
                        typeof(BomIncrease),
                        typeof(CheckSleepGhostCountWhenPowerUp),
                        typeof(CheckStock),
                        typeof(EatSuperPowerCoockieWithStock),
                        typeof(EatPowerUpWithCheckMinions),
                        typeof(TrainGhostCount),
                        typeof(Expression),
                    };
                }

                return _MyTypes;
            }
        }

        /// <summary>
        /// Writes the training goals to testxml.xml in the current directory, replacing any
        /// existing file.
        /// </summary>
        public static void XMLSaveTest() {
            MissionGoal[] mg = CreateTrainingMissions();

            var serializer = new XmlSerializer(typeof(MissionGoal[]), MyTypes);

            using (var stream = new System.IO.FileStream("testxml.xml", System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                serializer.Serialize(stream, mg);
            }
        }

        /// <summary>
        /// Deserializes the goal array from the bytes of the tutorial text asset. The reader has a
        /// null XmlResolver, so external references are not fetched. Any error is logged and
        /// rethrown with throw;, which keeps the original stack trace.
        /// </summary>
        public static MissionGoal[] XMLLoadTest() {
            try {
                var asset = SingletonMonoBehaviour<Framework>.Instance.getTutorialTextAsset();

                var serializer = new XmlSerializer(typeof(MissionGoal[]), MyTypes);
                using (var stream = new System.IO.MemoryStream(asset.bytes))
                using (var reader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null })) {
                    return serializer.Deserialize(reader) as MissionGoal[];
                }
            } catch (Exception e) {
                UnityEngine.Debug.Log(e.ToString());
                throw;
            }

        }

        /// <summary>
        /// Entry point that returns the goals loaded by XMLLoadTest.
        /// </summary>
        public static MissionGoal[] XMLAssetLoad() {
            return XMLLoadTest();
        }

    }

    /// <summary>
    /// Base for game-side notifications. Each subclass writes its effect into a ScriptVM in
    /// acceptData, which ScriptVM.sendEvent calls.
    /// </summary>
    public abstract class Event{
        protected Event() { }

        public abstract void acceptData(ScriptVM vm);
    }
    /// <summary>
    /// Sets the key instead of incrementing it, so repeated events leave it at 1.
    /// </summary>
    public class GaugeMaxEvent : Event {
        public GaugeMaxEvent()
            : base() {

        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("GaugeMax", 1);
        }
    }

    public class EatFruitEvent : Event {
        public EatFruitEvent()
            : base() {

        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("EatFruit", 1);
        }
    }

    /// <summary>
    /// jumpType chooses which of the two counters JumpCheck compares gets incremented.
    /// </summary>
    public class JumpEvent : Event {
        public enum Jump {
            JumpUp,
            Landing,
        }
        public Jump jumpType;
        public JumpEvent(Jump _type)
            : base() {
            jumpType = _type;
        }

        public override void acceptData(ScriptVM vm) {
            if (jumpType == Jump.JumpUp) {
                vm.incrimentValue("JumpUpCounter");
            } else {
                vm.incrimentValue("LandingCounter");
            }
        }
    }

    /// <summary>
    /// Increments the absolute touch total that TouchGhost and EatFruitWithBrake read.
    /// </summary>
    public class GhostTouchEvent : Event {
        public GhostTouchEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("TouchGhostCount");
        }
    }

    public class MakeGhostAngryEvent : Event {
        public MakeGhostAngryEvent()
            : base() {

        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("AngryGhost");
        }
    }

    public class TouchAngryGhostEvent: Event {
        public TouchAngryGhostEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("TouchAngryGhost");
        }
    }

    /// <summary>
    /// Overwrites both coordinate keys on every event.
    /// </summary>
    public class PositionEvent : Event {
        public int x, y;
        public PositionEvent()
            : base() {

        }
        public PositionEvent(int _x, int _y)
            : base() {
            x = _x;
            y = _y;
        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("PositionX", x);
            vm.setValue("PositionY", y);
        }
    }


    /// <summary>
    /// Sets the absolute count. The default constructor leaves sleepingCount at 0, so
    /// AwakeGhost.Start would throw if it ran next.
    /// </summary>
    public class SetSleepingGhostEvent : Event {
        public int sleepingCount;
        public SetSleepingGhostEvent()
            : base() {
        }

        public SetSleepingGhostEvent(int _sleepingCount )
            : base() {
            sleepingCount = _sleepingCount;
        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("SleepingGhostCount", sleepingCount);
        }
    }

    /// <summary>
    /// Sleep counts up and AWake counts down, so the key tracks how many ghosts are sleeping.
    /// </summary>
    public class SleepingGhostEvent : Event {
        public enum SleepingState {
            Sleep,
            AWake, 
        };
        SleepingState state;

        public SleepingGhostEvent(SleepingState _state)
            : base() {
            state = _state;
        }
        public override void acceptData(ScriptVM vm) {
            if (state == SleepingState.Sleep) {
                vm.incrimentValue("SleepingGhostCount");
            } else {
                vm.decrimentValue("SleepingGhostCount");
            }
        }
    }

    public class EatPowerUpEvent : Event {
        public EatPowerUpEvent()
            : base() {
        }
        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("PowerUpCounter");
        }
    }



    public class EatAfraidGhostEvent : Event {
        public EatAfraidGhostEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("EatAfraidGhost");
        }
    }

    /// <summary>
    /// Sets the absolute leader count that the train-leader steps count down from; the default
    /// constructor uses 4.
    /// </summary>
    public class SetTrainLeaderCountEvent : Event {
        int count;
        public SetTrainLeaderCountEvent()
            : base() {
            count = 4;
        }

        public SetTrainLeaderCountEvent(int n)
            : base() {
            count = n;
        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("LeaderCount", count);
        }
    }

    /// <summary>
    /// Each eaten leader lowers LeaderCount by one, which is why the leader steps compare against a
    /// higher starting value.
    /// </summary>
    public class EatTrainLeaderEvent : Event {
        public EatTrainLeaderEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.decrimentValue("LeaderCount");
        }
    }

    public class EatTrainBodyGhostEvent : Event {
        public EatTrainBodyGhostEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("EatBodyCount");
        }
    }

    /// <summary>
    /// Keeps the lowest speed seen, with 0 meaning unset, e.g. speeds 5, 3, 7 leave 5, 3, 3. A
    /// speed of 0 is stored, but the next event replaces it because 0 reads as unset.
    /// </summary>
    public class TrainSpeedEvent : Event {
        int speed;
        public TrainSpeedEvent() : base() {

        }
        public TrainSpeedEvent(int _speed) : base() {
            speed = _speed;
        }

        public override void acceptData(ScriptVM vm) {
            int min = vm.checkValue("TrainMinSpeed");
            if (min == 0) {
                vm.setValue("TrainMinSpeed", speed);
            } else {
                if (speed < min) {
                    vm.setValue("TrainMinSpeed", speed);
                }
            }
        }
    }

    /// <summary>
    /// Must use the same key spelling that EatItemGhost.Check reads.
    /// </summary>
    public class EatItemGhostEvent : Event {
        public EatItemGhostEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("EatItemGhsotCount");
        }
    }

    /// <summary>
    /// The default constructor leaves mazeRest at 0, which would make BossMazeRest.Start throw if
    /// it ran next.
    /// </summary>
    public class SetBossMazeRestEvent : Event {
        int mazeRest;
        public SetBossMazeRestEvent()
            : base() {
        }

        public SetBossMazeRestEvent(int rest)
            : base() {
            mazeRest = rest;
        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("BossMazeRest", mazeRest);
        }
    }

    /// <summary>
    /// Each cleared maze lowers the remainder that BossMazeRest counts toward 0.
    /// </summary>
    public class BossMazeClearEvent : Event {
        public BossMazeClearEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.decrimentValue("BossMazeRest");
        }
    }

    /// <summary>
    /// Counted by the steps that test SuperPowerCookie for a positive value.
    /// </summary>
    public class EatSuperPowerCoockieEvent : Event {
        public EatSuperPowerCoockieEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("SuperPowerCookie");
        }
    }

    public class FlickGhostEvent : Event {
        public FlickGhostEvent() {

        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("FlickGhost");
        }
    }

    /// <summary>
    /// EatFruitWithBrake only needs this count to be positive by the time fruit is eaten.
    /// </summary>
    public class BrakeEvent : Event {
        public BrakeEvent() { }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("Brake");
        }
    }

    /// <summary>
    /// EatFruitWithSpark passes as soon as this count turns positive.
    /// </summary>
    public class SparkEvent : Event {
        public SparkEvent() { }
        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("Spark");
        }
    }

    /// <summary>
    /// BomIncrease passes as soon as this count turns positive.
    /// </summary>
    public class IncreaseBomEvent : Event {
        public IncreaseBomEvent() { }
        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("IncreaseBom");
        }
    }
}
