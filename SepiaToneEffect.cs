/*
 * Draws each rendered camera image through the inherited material using
 * ImageEffects.RenderDistortion with fixed arguments.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase
{
	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		ImageEffects.RenderDistortion(base.material, source, destination, 0f, Vector3.zero, 0f, 1);
	}
}
