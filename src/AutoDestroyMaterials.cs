/*
 * Frees renderer materials when their objects are destroyed. In Start, a root instance adds a
 * non-root copy to every object below it that has a Renderer or ParticleSystem. Each copy then
 * destroys its own renderer's materials in OnDestroy.
 */
using UnityEngine;

// 親に設定したときのみ、子が処理する.
// 子では、自分自身の Materials の破棄しかしない.
// 親では、子に IsRoot を false にして追加、その後 Start を実施.
public class AutoDestroyMaterials : MonoBehaviour {
  [System.NonSerialized]
  public bool IsRoot = true;

  void Start() {
    if (IsRoot) {
      Renderer[] renderers = GetComponentsInChildren<Renderer>();
      foreach (Renderer renderer in renderers) {
        // IsRoot is set right after AddComponent and before the copy's Start runs, which stops the
        // copy from spreading further. GetComponentsInChildren also returns the root's own object.
        renderer.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
      }
      ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
      foreach (ParticleSystem particle in particles) {
        particle.gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
      }
    }
  }

  void OnDestroy() {
    Renderer renderer = GetComponent<Renderer>();

    if (renderer != null && renderer.materials != null) {
      foreach (Material material in renderer.materials) {
        DestroyImmediate(material);
      }
    }
  }
}
