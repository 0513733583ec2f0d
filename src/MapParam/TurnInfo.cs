using UnityEngine;

namespace MapParam {
    /// <summary> 曲がった記録 </summary>
    public struct TurnInfo {
        public Direction.DIR _dir;       // 曲がった後の向き
        public Vector2 _blockPos;        // 曲がったブロック
        public uint _time;               // 曲がった時間 (GamePlayInfo.GetProgressTime, frames)
        public Direction.DIR _prevDir;   // 曲がる前の向き

        public TurnInfo( Direction.DIR dir, Vector2 blockPos, uint time, Direction.DIR prevDir ) {
            _dir = dir;
            _blockPos = blockPos;
            _time = time;
            _prevDir = prevDir;
        }

        // A timer that restarted below _time counts as long ago.
        public uint GetElapsedTime( uint now ) {
            return now >= _time ? now - _time : uint.MaxValue;
        }

        // No turn recorded: no block matches.
        public void Reset() {
            _dir = Direction.DIR.NOTHING;
            _blockPos = new Vector2( -1.0f, -1.0f );
            _time = 0;
            _prevDir = Direction.DIR.NOTHING;
        }
    }
}
