/*
 * Checks the frame-rate text and how the camera fits the screen's aspect: a 4:3 screen gets a
 * larger orthographic size under ScaleAndCrop and ScaleToFit, a wider screen keeps 5, and
 * StretchToFill sets the aspect to the virtual 16:9.
 */
using UnityEngine;
using Xunit;

public class DisplayTests : World
{
	[Fact]
	public void FpsReadsTheFrameRateOfTheLastInterval ()
	{
		for ( int i = 0; i < 60; i++ )
			Engine.Frame (0.02f);
		Assert.Equal ("FPS: 50.00", Find<GUIText> ("FPS").text);
	}

	[Fact]
	public void ScaleAndCropWidensTheWorldMenuOnANarrowerScreen ()
	{
		UnityEngine.Screen.SetResolution (960, 720, true);
		Application.LoadLevel ("MenuWorlds");
		Engine.Run (0.1f);
		// 5 × (16/9) ÷ (4/3) ≈ 6.667, so the size grows by the ratio of the virtual aspect to the
		// real one.
		Assert.Equal (5 * 16 / 9f / (4 / 3f), Camera.main.orthographicSize, 3);
	}

	static Camera Fix (ScaleMode mode, int width)
	{
		UnityEngine.Screen.SetResolution (width, 720, true);
		Camera camera = new GameObject ("Camera").AddComponent<Camera> ();
		FixResolution fix = camera.gameObject.AddComponent<FixResolution> ();
		Scenes.Set (fix, "virtualAspectRatio", 16 / 9f);
		Scenes.Set (fix, "scaleMode", mode);
		Engine.Frame ();
		return camera;
	}

	[Fact]
	public void ScaleToFitWidensOnlyNarrowerScreensAndStretchToFillSetsTheAspect ()
	{
		Assert.Equal (5, Fix (ScaleMode.ScaleToFit, 1920).orthographicSize);
		Assert.Equal (5 * 16 / 9f / (4 / 3f), Fix (ScaleMode.ScaleToFit, 960).orthographicSize, 3);
		Assert.Equal (16 / 9f, Fix (ScaleMode.StretchToFill, 960).aspect);
	}
}
