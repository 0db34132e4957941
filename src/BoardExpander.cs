/*
 * Zooms the game board in and out. ExpandBoard scales the board up with a tween, turns on
 * scrolling and springs the scroll panel toward a chosen point. ContractBoard plays the tween
 * back, shows the game message again and springs the panel to its stored rest position. Zoom
 * switches between the two, and m_IsBoardExpanded records which state is current.
 */
using MivoNor.Utils;
using UnityEngine;
using System.Collections;

public class BoardExpander : MonoBehaviour {

	public TweenScale boardTween;
	public UIScrollView boardScroll;
	public TweenPosition scrollTween;
	public GameObject gameMessage;
	public TweenScale gameMessageTween;
	public GamePlayManager gameplayManager;

	
	bool m_IsBoardExpanded = false;
	Vector3 m_ScrollResetPosition = Vector3.zero;
	Vector3 m_ScrollMovePosition = Vector3.zero;
	/// <summary>
	/// Scale targets taken from the tween on enable; the double one is twice the normal, so (1,1,1)
	/// gives (2,2,2).
	/// </summary>
	Vector3 m_NormalMagnificationVector;
	Vector3 m_DoubleMagnificationVector;
	
	void OnEnable()
	{
		// Must run before ContractBoard, which springs the panel back to the reset position stored
		// here.
		StoreInitialValues();
		ContractBoard();
	}
	
	private void StoreInitialValues()
	{
		m_ScrollResetPosition = boardScroll.transform.localPosition;
		
		// A pinch leaves the doubled scale in the tween, so the scale taken on an earlier enable
		// goes back first.
		if (!m_NormalMagnificationVector.Equals(Vector3.zero)) boardTween.to = m_NormalMagnificationVector;
		m_NormalMagnificationVector = boardTween.to;
		m_DoubleMagnificationVector = boardTween.to * 2;
	}
	
	public void Zoom(Vector3 pos, bool fromTilePlacement = false)
	{
		if (m_IsBoardExpanded)
		{
			// A call from tile placement never shrinks an expanded board.
			if (!fromTilePlacement)
			{
				ContractBoard();
			}
		}
		else
		{
			ExpandBoard(pos);
		}
	}
	
	public void ExpandBoard(Vector3 pos, bool isPinch = false)
	{
		boardScroll.enabled = true;
		
		m_IsBoardExpanded = true;
		if (isPinch)
		{
			boardTween.to = m_DoubleMagnificationVector;
		}
		else
		{
			boardTween.to = m_NormalMagnificationVector;
		}
		boardTween.PlayForward();
		
		gameMessage.SetActive(false);
		
		// The point is taken into the scroll panel's local space and negated, so the panel moves
		// opposite to it; each board size then clamps that target to its own fixed range.
		Vector3 relativePosition = (boardScroll.transform.InverseTransformPoint(pos) * -1);
		Vector3 newPos = Vector3.zero;

		if (gameplayManager.currentGame.boardSize == "15x15")
		{
			newPos = new Vector3(Mathf.Clamp(relativePosition.x, -103, 104), Mathf.Clamp(relativePosition.y, 17, 128), 0);
		}
		else
		{
			newPos = new Vector3(Mathf.Clamp(relativePosition.x, -95, 161), Mathf.Clamp(relativePosition.y, -470, -5), 0);
		}
		
		SpringPanel.Begin(boardScroll.gameObject, newPos, 20);
	}
	
	
	public void ContractBoard()
	{
		m_IsBoardExpanded = false;
		gameMessage.SetActive(true);
		gameMessageTween.ResetToBeginning();
		gameMessageTween.PlayForward();
		boardTween.PlayReverse();
		boardScroll.enabled = false;
		SpringPanel.Begin(boardScroll.gameObject , m_ScrollResetPosition , 20);
	}
	
	private IEnumerator ResetBoardPosition()
	{
		yield return new WaitForEndOfFrame();
		boardScroll.ResetPosition();
		boardScroll.enabled = false;
	}
}
