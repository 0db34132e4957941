/*
 * Scales a texture to cover the target size while keeping its aspect ratio, crops the excess
 * evenly from both sides, and samples with bilinear filtering into a new texture.
 */
using UnityEngine;

public class TextureTools {

	public static Texture2D ResampleAndCrop( Texture2D source, int targetWidth, int targetHeight)
	{
		int sourceWidth = source.width; 
		int sourceHeight = source.height;
		float sourceAspect = (float)sourceWidth / sourceHeight;
		float targetAspect = (float)targetWidth / targetHeight;
		int xOffset = 0;
		int yOffset = 0;
		float factor = 1;

		// Example: 400x200 to 100x100 gives aspects 2 and 1, factor 0.5 and xOffset 100, so target
		// column x reads source column 100 + 2x, covering the middle 200 columns.
		if( sourceAspect > targetAspect ) {	// source image is wider
			factor = (float)targetHeight / sourceHeight;
			xOffset = (int)((sourceWidth-sourceHeight*targetAspect) * 0.5f);
		} else {	// source image is taller
			factor = (float)targetWidth / sourceWidth;
			yOffset = (int) ((sourceHeight - sourceWidth / targetAspect) * 0.5f);
		}

		
		// GetPixels32 requires the source texture to be readable.
		Color32[] sourcePixels = source.GetPixels32(); 
		Color32[] targetPixels = new Color32[ targetWidth * targetHeight ];
		
		for( int y = 0; y < targetHeight; y++ )
		{
			for( int x = 0; x < targetWidth; x++ )
			{
				// Clamping keeps both the floor and the ceiling indices inside the source array.
				Vector2 p = new Vector2(Mathf.Clamp(xOffset + x / factor, 0, sourceWidth - 1), Mathf.Clamp(yOffset +y / factor, 0, sourceHeight - 1));
				Color32 p1 = sourcePixels[Mathf.FloorToInt(p.x) + sourceWidth * Mathf.FloorToInt(p.y)];
				Color32 p2 = sourcePixels[Mathf.FloorToInt(p.x) + sourceWidth * Mathf.CeilToInt (p.y)];
				Color32 p3 = sourcePixels[Mathf.CeilToInt (p.x) + sourceWidth * Mathf.FloorToInt (p.y)];
				Color32 p4 = sourcePixels[Mathf.CeilToInt (p.x ) + sourceWidth * Mathf.CeilToInt (p.y)];
				// The fractional parts of the source position weight the four neighbouring pixels.
				Vector2 f = new Vector2(Mathf.Repeat(p.x, 1), Mathf.Repeat(p.y, 1));

				// Calculate the texel; == bilinear filtering
				targetPixels[x + y * targetWidth] = Color.Lerp(Color.Lerp(p1, p2, f.y), Color.Lerp(p3, p4, f.y), f.x);
			}
		}
		
		Texture2D tex = new Texture2D(targetWidth, targetHeight); // recreate the Texture and set the Changed Values
		tex.SetPixels32(targetPixels);
		tex.Apply(true);
		return tex;
	}

}
