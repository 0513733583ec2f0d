/*
 * Script events that each change one named value in the ScriptVM when acceptData runs. Five of
 * them increment a counter, DecRemainingPacmanEvent decrements Remaining, and the two Set events
 * write the number given to their constructor into Remaining or Stock.
 */
namespace XMLScript {
    public class NextStageEvent : Event {
        public NextStageEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("GameStage");
        }
    }

    public class ScoreDownEvent : Event {
        public ScoreDownEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("ScoreDown");
        }
    }

    public class Score500Event : Event {
        public Score500Event()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("Score500");
        }
    }

    public class SetRemainingPacmanEvent : Event {
        int remaining;
        /// <summary>
        /// The count is fixed at construction, so every acceptData writes the same value, not a
        /// change to the current one.
        /// </summary>
        public SetRemainingPacmanEvent(int _remaining)
            : base() {
            remaining = _remaining;
        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("Remaining", remaining);
        }
    }

    public class DecRemainingPacmanEvent : Event {
        public DecRemainingPacmanEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.decrimentValue("Remaining");
        }
    }

    public class SetStockCountEvent : Event {
        int stock;
        public SetStockCountEvent(int _stock)
            : base() {
            stock = _stock;
        }

        public override void acceptData(ScriptVM vm) {
            vm.setValue("Stock", stock);
        }
    }

    public class IncTrainLengthEvent : Event {
        public IncTrainLengthEvent()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("TrainLength");
        }
    }

    public class IndicatorTimeOut : Event {
        public IndicatorTimeOut()
            : base() {
        }

        public override void acceptData(ScriptVM vm) {
            vm.incrimentValue("IndicatorTimeOut");
        }
    }
}
