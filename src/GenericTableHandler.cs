/*
 * Pooled scroll for an NGUI UITable whose items can differ in height. Setup matches the grid
 * version, with an option to anchor each item's left and right edges to the scroll view so it
 * stretches to full width. It also remembers the first and last created items as topGameObject and
 * bottomGameObject. Vertical recycling places the moved item against the current edge item using
 * per-type heights from itemPrefabHeight, then updates the edge references. Horizontal recycling
 * does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class GenericTableHandler : AbstractUpdateScroll
{
	public GameObject itemPrefab;
	/// <summary>
	/// Heights are indexed by each item's ScrollItemPositionTracker.prefabType, so every prefabType
	/// in use needs an entry here.
	/// </summary>
	public int[] itemPrefabHeight;
	public Vector3 startPosition;
	public int offset;
	public int poolSize;
	public int listSize;
    private IManipulateItemsInScroll mainUiHandler;
    GameObject topGameObject;
    GameObject bottomGameObject;
	bool isUpdatingList = false;
	public List<GameObject> itemList=new List<GameObject>();

    public void InstantiateScroll(int listSize,IManipulateItemsInScroll manager,bool _IsReuseAllowed = false, bool stretch = false)
	{
		this.listSize = listSize;
        this.mainUiHandler = manager;
        if (transform.childCount > 0)
			ReuseScrollElements(stretch);
		else
			StartCoroutine(CreateScrollElements(stretch));
	}

	void ReuseScrollElements(bool stretch)
	{
		int totalItemCount = transform.childCount;
		topElement = 0;
		bottomElement = listSize < poolSize ? listSize - 1 : poolSize - 1;

        if (totalItemCount > listSize)
        {
            int k = (listSize - 1) > 0 ? (listSize - 1) : 0;
            for (int i = k; i < totalItemCount; i++)
            {
                Debug.Log(" i is " + i);
                NGUITools.Destroy(transform.GetChild(k));
                itemList.RemoveAt(k);
            }
        }

		for (int i=0;i<listSize;i++)
        {
            if ((itemList.Count < poolSize)||(itemList.Count>i))
            {
                GameObject go;
                if (itemList.Count >= (i + 1))
                    go = itemList[i];
                else
                {
                    go = NGUITools.AddChild(gameObject, itemPrefab);
                    itemList.Add(go);
                }

                // Anchors the item's left edge to the scroll view's left (relative 0) and its
                // right edge to the view's right (relative 1), with no pixel offset.
                if (stretch)
                {
                    UIWidget widget = go.GetComponent<UIWidget>();
                    widget.leftAnchor.Set(scrollView.transform, 0.0f, 0);
                    widget.rightAnchor.Set(scrollView.transform, 1.0f, 0);
                }

                go.GetComponent<ScrollItemPositionTracker>().scrollHandler = this;
                go.GetComponent<ScrollItemPositionTracker>().panel = uiPanel;
                mainUiHandler.PopulateScrollItemWithData(go, i);
                NGUITools.SetActive(go, true);
                // Item 0 becomes the top edge, and each later item overwrites bottomGameObject,
                // which therefore ends as the last pooled item.
                if (i==0)
                    topGameObject = go;
                else
                    bottomGameObject = go;
            }
			else
            {
				break;
            }
		}

        ResetWidgetPosition();
        scrollView.ResetPosition();

	}

    IEnumerator CreateScrollElements(bool stretch)
    {
        int totalItemCount = transform.childCount;
        topElement = 0;
        bottomElement = listSize < poolSize ? listSize - 1 : poolSize - 1;

        for (int i = 0; i < totalItemCount; i++)
        {
            NGUITools.Destroy(transform.GetChild(0));
            itemList.Clear();
        }

		for (int i=0;i<listSize;i++)
		{
            if(itemList.Count < poolSize)
            {
                GameObject go = NGUITools.AddChild(gameObject, itemPrefab);
                go.GetComponent<ScrollItemPositionTracker>().scrollHandler = this;
                go.GetComponent<ScrollItemPositionTracker>().panel = uiPanel;

                if (stretch)
                {
                    UIWidget widget = go.GetComponent<UIWidget>();
                    widget.leftAnchor.Set(scrollView.transform, 0.0f, 0);
                    widget.rightAnchor.Set(scrollView.transform, 1.0f, 0);
                }

                mainUiHandler.PopulateScrollItemWithData(go,i);
			    NGUITools.SetActive(go,true);
                itemList.Add(go);
                if (i == 0)
                    topGameObject = go;
                else
                    bottomGameObject = go;
            }
		}

        ResetWidgetPosition();
        scrollView.ResetPosition();

        yield return null;
	}

	void ResetWidgetPosition()
	{
        GetComponent<UITable>().Reposition();
        // Besides the immediate Reposition, setting repositionNow asks the table to lay out again
        // on its next update.
        GetComponent<UITable>().repositionNow = true;
    }

    public override IEnumerator UpdateVerticalItems(GameObject obj, int itemNumber, bool IsMovementUpward)
	{
		if (isUpdatingList)
			yield return null;

		isUpdatingList = true;
		if (IsMovementUpward && listSize > (itemNumber + poolSize)) //item moved up
		{
            // Stacks obj below the current bottom item at y = bottom y - half bottom height - half
            // obj height - offset. For example, -300 with heights 100 and 80 and offset 10 gives
            // -300-50-40-10 = -400. Each height is halved with integer division.
            float topY = bottomGameObject.transform.localPosition.y;
            float offsetY = itemPrefabHeight[bottomGameObject.GetComponent<ScrollItemPositionTracker>().prefabType] / 2;

            topElement = itemNumber + 1;
            bottomElement = itemNumber + poolSize;
            mainUiHandler.PopulateScrollItemWithData(obj, (bottomElement));
            // prefabType is read after PopulateScrollItemWithData, so any type that call sets for
            // the new index decides the placement height.
            int prefabType = obj.GetComponent<ScrollItemPositionTracker>().prefabType;

            obj.transform.localPosition = new Vector3(startPosition.x, topY - offsetY - itemPrefabHeight[prefabType] / 2 - offset, 0);

            bottomGameObject = obj;
            // The new top edge is found by child name, so a child named item_<topElement> must
            // exist, or .gameObject throws.
            topGameObject = transform.Find("item_" + topElement).gameObject;

            if (listSize - 1 == (itemNumber + poolSize))
            {
                mainUiHandler.LoadNextPage();
            }
        }
		else if (!IsMovementUpward && (itemNumber - poolSize) >= 0) //item moved down
        {
            // Mirror of the upward case: obj goes above the current top item by the same
            // half-height sum plus offset, and it becomes the new top edge.
            float bottomY = topGameObject.transform.localPosition.y;
            float offsetY = itemPrefabHeight[topGameObject.GetComponent<ScrollItemPositionTracker>().prefabType] / 2;

            topElement = itemNumber - poolSize;
            bottomElement = itemNumber - 1;
            mainUiHandler.PopulateScrollItemWithData(obj, (topElement));

            int prefabType = obj.GetComponent<ScrollItemPositionTracker>().prefabType;
			obj.transform.localPosition = new Vector3(startPosition.x, bottomY + offsetY + itemPrefabHeight[prefabType] / 2 + offset, 0);
            topGameObject = obj;
            bottomGameObject = transform.Find("item_" + bottomElement).gameObject;
        }
		isUpdatingList = false;
	}

    public override IEnumerator UpdateHorizontalItems(GameObject obj, int itemNumber, bool IsMovementRight)
    {
        // The table has no horizontal recycling, so the coroutine ends immediately.
        yield break;
    }

    public void ClearGrid()
    {
        int totalItemCount = transform.childCount;
        for (int i = 0; i < totalItemCount; i++)
        {
            NGUITools.Destroy(transform.GetChild(0));
        }
        itemList.Clear();
        listSize = 0;
    }
}
