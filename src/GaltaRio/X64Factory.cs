/*
 * Creates a new load or save object on every call, each bound to the shared x64manager in
 * PlatformManageObject; Init does nothing.
 */
namespace GaltaRio {
    public class X64Factory:PlatformFactory {
        public X64Factory():base() {

        }

        public void Init() {
        }

        public ASyncLoadIF CreateAsyncLoad() {
            return new X64ASyncLoadImpl(PlatformManageObject.x64manager);
        }

        public ASyncSaveIF CreateAsyncSave() {
            return new X64ASyncSaveImpl(PlatformManageObject.x64manager);
        }
    }
}
