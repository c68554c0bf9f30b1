/*
 * Sets one color on a sprite renderer and on every SpriteRenderer below its GameObject, inactive
 * ones included.
 */
using UnityEngine;

public static class SpriteRendererExtension {

	public static void SetColorWithChildren(this SpriteRenderer sRenderer, Color c)
	{
		SpriteRenderer[] spriteRenderers = sRenderer.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer spriteRenderer in spriteRenderers)
		{
			spriteRenderer.color = c;
		}
	}
}
