/*
 * Common base for the load and save classes; getDataDir always returns an empty string.
 */
using UnityEngine;

namespace GaltaRio {
    public class X64ASyncImplBase : ASyncImplBase {
        protected X64ASyncImplBase():base() {
        }

        protected string getDataDir() {
            return string.Empty;
        }
        public override void Dispose() {
            base.Dispose();
        }
    }
}
