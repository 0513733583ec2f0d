/*
 * Common base for sample content panels. Scene calls Initialize once on each of them.
 */
using UnityEngine;

namespace DORLABEX.Sample {
public abstract class ContentGroupBase : MonoBehaviour {
  public abstract void Initialize();
}
}  // DORLABEX.Sample
