/*
 * On Awake, gives each renderer material the queue value at the same index; materials or queue
 * entries without a partner are left alone.
 */
using UnityEngine;

/// <summary>
/// RenderQueueの値をInspectorでset/get
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake() {
        Material[] materials = GetComponent<Renderer>().materials;
		
		for (int i = 0; i < materials.Length && i < m_queues.Length; i++) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}
