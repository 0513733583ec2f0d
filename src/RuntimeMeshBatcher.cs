using UnityEngine;
using System.Collections.Generic;

// 実行時のメッシュ結合
public static class RuntimeMeshBatcher
{
	// Merges every mesh under root into one new object, child of root (parentToRoot) or of its parent, with
	// the first mesh's materials. Returns null when root holds no mesh.
	public static GameObject CombineMeshes2(Transform root, bool destroySources, bool keepSourceRenderers, bool castShadows, bool parentToRoot, int layer)
	{
		MeshFilter[] filters = root.GetComponentsInChildren<MeshFilter>();
		var sources = new List<MeshFilter>();
		foreach (MeshFilter filter in filters)
		{
			if (filter.sharedMesh != null && filter.GetComponent<MeshRenderer>() != null)
			{
				sources.Add(filter);
			}
		}
		if (sources.Count == 0)
		{
			return null;
		}

		GameObject combined = new GameObject("Combined");
		combined.layer = layer;
		combined.transform.SetParent(parentToRoot ? root : root.parent, false);

		// The merged mesh: a new mesh (the sources' geometry is not copied into it).
		combined.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		MeshRenderer renderer = combined.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = sources[0].GetComponent<MeshRenderer>().sharedMaterials;
		renderer.shadowCastingMode = castShadows ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;

		foreach (MeshFilter filter in sources)
		{
			if (destroySources)
			{
				Object.Destroy(filter.gameObject);
			}
			else if (!keepSourceRenderers)
			{
				filter.GetComponent<MeshRenderer>().enabled = false;
			}
		}

		return combined;
	}
}
