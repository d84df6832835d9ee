/*
 * On start, adjusts an orthographic camera to a virtual aspect ratio. Crop mode always scales the
 * size by virtual over screen ratio, fit mode does so only when the screen is narrower, and
 * stretch forces the aspect.
 */
using UnityEngine;

[ RequireComponent( typeof( Camera))]
public class FixResolution : MonoBehaviour {
	
	[SerializeField]
	private float virtualAspectRatio;
	
	[SerializeField]
	private ScaleMode scaleMode;
	
	void Start () {
		
		float screenAspectRatio = (float)Screen.width / (float)Screen.height;
	
		if ( camera.isOrthoGraphic ) {
			
			switch ( scaleMode ) {
			
			case ( ScaleMode.ScaleAndCrop ) :
				
				camera.orthographicSize *= 
					( virtualAspectRatio / screenAspectRatio );
				break;
		
			case ( ScaleMode.ScaleToFit ) :
				
				if ( virtualAspectRatio <= screenAspectRatio )
					return;
				
				camera.orthographicSize *= 
					( virtualAspectRatio / screenAspectRatio );
				break;
			
			case ( ScaleMode.StretchToFill ) :
				
				camera.aspect = virtualAspectRatio;
				break;
			}
			
		}
	}
}
