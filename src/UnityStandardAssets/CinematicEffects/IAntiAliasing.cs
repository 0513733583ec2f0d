/*
 * Contract for an anti-aliasing technique that is enabled with its owning AntiAliasing and then
 * driven by per-camera culling and render callbacks.
 */
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public interface IAntiAliasing
	{
		void OnEnable(AntiAliasing owner);
		void OnDisable();

		void OnPreCull(Camera camera);
		void OnPostRender(Camera camera);
		void OnRenderImage(Camera camera, RenderTexture source, RenderTexture destination);
	}
}
