// Stand-in for UnityEngine.EventSystems (Unity can't be had here): the UI base behaviour and the pointer handler
// interfaces. No pointer is tracked: the start's input script clicks an object by its path (Pointer.Click).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData { }

    public static class Pointer
    {
        // A press and release over the object at that path: enter, down, up, click and exit go each to the nearest
        // object up from it that handles them, as the event system sends them. False if no object is there.
        public static bool Click(string path)
        {
            var go = GameObject.Find(path);
            if (go == null) return false;
            var data = new PointerEventData();
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            return true;
        }

        static void Send<T>(GameObject go, System.Action<T> call) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                bool any = false;
                foreach (var c in t.gameObject.GetComponents<Component>())
                {
                    var handler = c as T;
                    var b = c as Behaviour;
                    if (handler == null || (b != null && !b.enabled)) continue;
                    call(handler);
                    any = true;
                }
                if (any) return;
            }
        }
    }
}
