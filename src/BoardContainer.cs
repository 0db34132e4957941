using UnityEngine;

public class BoardContainer : MonoBehaviour {

	public BoardExpander boardExpander;
	public BoxCollider gridCollider;
	bool boardTouched;
	
	private Vector2 boardTouchPosition;

	// Use this for initialization
	void Awake () {
		boardTouched = false;
	}
	
	// called by NGUI on a double click/tap
	void OnDoubleClick()
	{
		// Touch position is turned into a 0..1 viewport fraction and clamped, so a tap at the
		// screen edge still maps to a point on the camera plane.
		Vector3 zoomCenter = UICamera.currentCamera.ViewportToWorldPoint( new Vector3( Mathf.Clamp01(UICamera.currentTouch.pos.x / Screen.width), Mathf.Clamp01(UICamera.currentTouch.pos.y / Screen.height), 0) );
		boardExpander.Zoom( zoomCenter );
	}
	
	// called by NGUI when the mouse/touch is pressed
	void OnPress()
	{
		boardTouched = true;
		// Kept so a later pinch zooms around where the first finger landed rather than around the
		// pinch midpoint.
		boardTouchPosition = UICamera.currentTouch.pos;
	}
	
	// the touch on the board is released
	void OnRelease()
	{
		boardTouched = false;
	}
	
	void Update()
	{
		// if player has 2 fingers down, he is pinching, so zoom the board in or out
		if (Input.touchCount == 2)
		{
			// Pinches that did not start on the board are ignored; boardTouched is only set by
			// OnPress on this collider.
			if (!boardTouched)
				return;
			
			// get the 2 touch components
			Touch touchOne = Input.GetTouch(0);
			Touch touchTwo = Input.GetTouch(1);
			
			// find their last positions
			Vector2 oneLast = (touchOne.position - touchOne.deltaPosition);
			Vector2 twoLast = (touchTwo.position - touchTwo.deltaPosition);

			float lastPinchDistance = (oneLast - twoLast).magnitude;
			float currentPinchDistance = (touchOne.position - touchTwo.position).magnitude;

			// Positive means the fingers moved together this frame; equal distances do nothing.
			float pinchDifference = lastPinchDistance - currentPinchDistance;

			// if the difference is positive, this means we are trying to zoom out, so do that
			if (pinchDifference > 0)
			{
				boardExpander.ContractBoard();
				// Cleared after one zoom step so a single pinch gesture triggers only one expand
				// or contract until the board is pressed again.
				boardTouched = false;
			}
			// else zoom in
			else if (pinchDifference < 0)
			{
				Vector3 zoomCenter = UICamera.currentCamera.ViewportToWorldPoint( new Vector3( Mathf.Clamp01(boardTouchPosition.x / Screen.width), Mathf.Clamp01(boardTouchPosition.y / Screen.height), 0) );
				boardExpander.ExpandBoard( zoomCenter, true );
				boardTouched = false;
			}
		}
		
		// no touch on the board
		if (Input.touchCount == 0)
		{
			// Resets when every finger is lifted, in case OnRelease was not delivered.
			boardTouched = false;
		}
	}
}
