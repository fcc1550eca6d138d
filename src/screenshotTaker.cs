/*
 * Renders the attached camera into an 800x450 off-screen texture, copies it into a readable
 * Texture2D, and can save such a texture as a PNG file; in the "_editor" level the floor object is
 * hidden only while rendering.
 */
using UnityEngine;

public class screenshotTaker : MonoBehaviour
{
	public bool isBreeder;

	public Texture2D TakeScreenShot_()
	{
		return Screenshot();
	}

	private Texture2D Screenshot()
	{
		//hide the floor
		if(Application.loadedLevelName == "_editor")
			GameObject.FindGameObjectWithTag("editorCtr").GetComponent<editorControl>().floorObject.SetActive(false);
			
		Camera camera = GetComponent<Camera>(); 

		int resWidth = 800;
		int resHeight = 450;

		RenderTexture renTex = new RenderTexture(resWidth, resHeight, 32);
		camera.targetTexture = renTex;
		Texture2D image = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);
		camera.Render();
		// ReadPixels copies from the active render texture, so renTex must be made active before
		// it.
		RenderTexture.active = renTex;
		image.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		image.Apply();
		// Detaching the target lets the camera draw to the screen again.
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renTex);
		
		//set the floor back to active
		if(Application.loadedLevelName == "_editor")
			GameObject.FindGameObjectWithTag("editorCtr").GetComponent<editorControl>().floorObject.SetActive(true);

		return image;
	}

	public void SaveScreenshotToFile_(string fileName, Texture2D screen)
	{
		byte[] bytes = screen.EncodeToPNG();
		System.IO.File.WriteAllBytes(fileName, bytes);
	}
}
