using UnityEngine;

/// <summary>
/// Logs touch counts and the frame-to-frame change in pinch distance; the camera is not moved here.
/// </summary>
public class PinchZoom : MonoBehaviour {

	public BoxCollider gridCollider;
	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

	void Update()
	{
				if (Input.touchCount == 1) 
				{
						NGUIDebug.Log (" Input.touchCount Single ");
						Debug.Log (" Input.touchCount " + Input.touchCount);
				}
        // If there are two touches on the device...
        if (Input.touchCount == 2 )
        {
                        if (Input.touchCount > 0) 
                        {
								// Only the first touch is tested against the grid bounds, and the
								// result is only logged.
								Vector3 worldpostion = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
								if(gridCollider.bounds.Contains(worldpostion))
								{
									Debug.Log("touch on collider");
								}
						}

						NGUIDebug.Log (" Input.touchCount Double ");
						Debug.Log (" Input.touchCount " + Input.touchCount);
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
						Debug.Log(" deltaMagnitudeDiff "+deltaMagnitudeDiff);
						NGUIDebug.Log(" deltaMagnitudeDiff "+deltaMagnitudeDiff);
				}
	}
}
