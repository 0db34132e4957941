/*
 * Base for pooled scroll lists: subclasses keep the visible index window in topElement and
 * bottomElement, and re-bind one item per reported movement.
 */
using System.Collections;
using UnityEngine;


public abstract class AbstractUpdateScroll : MonoBehaviour
{
    public int topElement;
	public int bottomElement;
	public UIScrollView scrollView;
    public UIPanel uiPanel;

    public abstract IEnumerator UpdateVerticalItems(GameObject obj, int itemNumber, bool IsMovementUpward);
    public abstract IEnumerator UpdateHorizontalItems(GameObject obj, int itemNumber, bool IsMovementRight);
}
