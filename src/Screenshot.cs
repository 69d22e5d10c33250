/*
 * Renders a camera into reusable offscreen textures and saves the result as PNG. Capture must run
 * before SaveScreenshotToFile: it rebuilds the textures when the size changes, renders once and
 * restores the camera's own target; saving copies the render texture into the Texture2D, encodes
 * it and writes the bytes.
 */
using UnityEngine;

public class Screenshot
{
	private static RenderTexture ScreenshotRenderTexture;
	private static Texture2D ScreenshotTexture;
	
	
	public static void Capture(int width, int height, Camera camera)
	{
		if(ScreenshotRenderTexture == null || ScreenshotTexture == null || ScreenshotRenderTexture.width != width || ScreenshotRenderTexture.height != height) {
			CreateTextures(width, height);
		}
		
		RenderTexture originalTargetTexture = camera.targetTexture;
		camera.targetTexture = ScreenshotRenderTexture;
		camera.Render();
		camera.targetTexture = originalTargetTexture;
	}
	
	public static void SaveScreenshotToFile(string file)
	{
		if(ScreenshotTexture == null) {
			Debug.Log("Can't save screenshot because ScreenshotTexture has not been created.");
			return;
		}
		
		RenderTexture originalTargetTexture = RenderTexture.active;
		RenderTexture.active = ScreenshotRenderTexture;
		// ReadPixels copies from whichever RenderTexture is active, so the active one is swapped
		// in and then restored.
		ScreenshotTexture.ReadPixels(new Rect(0, 0, ScreenshotRenderTexture.width, ScreenshotRenderTexture.height), 0, 0, false );
		RenderTexture.active = originalTargetTexture;
		
		byte[] buffer = ScreenshotTexture.EncodeToPNG();
		System.IO.File.WriteAllBytes(file, buffer);
	}
	

	private static void CreateTextures(int width, int height)
	{
		// The textures of an earlier size are destroyed so their memory is freed.
		if(ScreenshotRenderTexture != null) {
			Object.Destroy(ScreenshotRenderTexture);
		}
		if(ScreenshotTexture != null) {
			Object.Destroy(ScreenshotTexture);
		}
		
		ScreenshotRenderTexture = new RenderTexture(width, height, 24);
		ScreenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
	}
}
