/*
 * Recycles a fixed pool of item objects under an NGUI UIGrid, so a long list scrolls with at most
 * poolSize live items. InstantiateScroll stores the list size and the IManipulateItemsInScroll
 * callback, then either reuses existing children or builds new ones. Both paths fill item i
 * through PopulateScrollItemWithData and point each item's ScrollItemPositionTracker back to this
 * handler. After that, UpdateVerticalItems and UpdateHorizontalItems re-bind one item to the index
 * at the far end of the window, shift it by the pool's total span, and move topElement and
 * bottomElement with it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class GenericGridHandler : AbstractUpdateScroll
{
	public GameObject itemPrefab;
	public Vector3 startPosition;
	public int offset;
	public int poolSize;
    public bool isUpdatingList = false;
    public int listSize;
    private int CalculatedOffset;
    private IManipulateItemsInScroll mainUiHandler;
	public List<GameObject> itemList = new List<GameObject>();

	void OnEnable()
	{
		// Total span of the pool, e.g. offset 100 with poolSize 10 gives 1000. It is computed on
		// enable, so a later change to offset or poolSize needs a re-enable to take effect.
		CalculatedOffset = offset * poolSize;
	}

    public void InstantiateScroll(int listSize, IManipulateItemsInScroll manager,bool deletePreviousPrefabs = false)
	{
        // Does nothing while the object is inactive, because a coroutine cannot be started on an
        // inactive GameObject.
        if(gameObject.activeInHierarchy)
        {
            this.listSize = listSize;
            this.mainUiHandler = manager;

            ResetWidgetPosition();
            if (transform.childCount > 0)
                ReuseScrollElements();
            else
                StartCoroutine(CreateScrollElements());
        }
	}

	void ReuseScrollElements()
	{
		int totalItemCount = transform.childCount;
		topElement =  0;
		// The window starts at index 0 and covers min(listSize, poolSize) items. A listSize of 0
		// gives bottomElement -1.
		if (listSize < poolSize)
			bottomElement = listSize - 1;
		else
			bottomElement = poolSize - 1;
        // Removes surplus items from index k onward, deleting itemList[k] on each pass. If
        // itemList mirrors 8 children and listSize is 5, then k is 4, four removals leave 4 items,
        // and the loop below adds the fifth.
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

		for (int i = 0; i < listSize; i++)
        {
            // Continues while the pool still has room or an existing item can be reused at index
            // i. Otherwise the pool is full and the rest of the list is reached only through
            // recycling.
            if ((itemList.Count < poolSize) || (itemList.Count > i))
            {
                GameObject go;
                if (itemList.Count >= (i + 1))
                    go = itemList[i];
                else
                {
                    go = NGUITools.AddChild(gameObject, itemPrefab);
                    itemList.Add(go);
                }

                go.GetComponent<ScrollItemPositionTracker>().scrollHandler = this;
                go.GetComponent<ScrollItemPositionTracker>().panel = uiPanel;
                mainUiHandler.PopulateScrollItemWithData(go, i);
                NGUITools.SetActive(go, true);
            }
            else
            {
                break;
            }
		}
        ResetWidgetPosition();
        scrollView.ResetPosition();
        // ResetView is invoked by its name string, so renaming that method silently breaks this
        // delayed call.
        Invoke("ResetView", 1);
    }

    private void ResetView()
    {
        ResetWidgetPosition();
        scrollView.ResetPosition();
    }

    void ResetWidgetPosition()
    {
        GetComponent<UIGrid>().Reposition();
    }
		

	IEnumerator CreateScrollElements()
	{
        Debug.Log("CreateScrollElements");

        int totalItemCount = transform.childCount;
		topElement = 0;
		if (listSize < poolSize)
			bottomElement = listSize - 1;
		else
			bottomElement = poolSize - 1;

		for (int i = 0; i < totalItemCount; i++)
        {
			NGUITools.Destroy(transform.GetChild(0));
            itemList.Clear();
		}

		for (int i = 0; i < listSize; i++)
        {
            if (itemList.Count < poolSize)
            {
                GameObject go = NGUITools.AddChild(gameObject, itemPrefab);
                go.GetComponent<ScrollItemPositionTracker>().scrollHandler = this;
                go.GetComponent<ScrollItemPositionTracker>().panel = uiPanel;
                mainUiHandler.PopulateScrollItemWithData(go, i);
                NGUITools.SetActive(go, true);
                itemList.Add(go);
            }
		}

        ResetView();
        Debug.Log("ResetView called");
        yield return null;
	}



	public override IEnumerator UpdateVerticalItems(GameObject obj, int itemNumber, bool IsMovementUpward)
	{
        if (isUpdatingList)
            yield return null;

        isUpdatingList = true;

        // Example with listSize 30, poolSize 10 and itemNumber 5: the window becomes 6..15, obj
        // shows item 15, and obj moves down by the span to sit below the others.
        if (IsMovementUpward && listSize > (itemNumber + poolSize)) //item moved up
		{

            topElement = itemNumber + 1;
            bottomElement = itemNumber + poolSize;
            mainUiHandler.PopulateScrollItemWithData(obj, bottomElement);
			obj.transform.localPosition += new Vector3(0, -CalculatedOffset,0);
            // When the re-bound index is the last one, e.g. itemNumber 19 with listSize 30, the
            // next page is requested.
            if (listSize - 1 == (itemNumber + poolSize))
            {
                mainUiHandler.LoadNextPage();
            }
        }
		else if (!IsMovementUpward && (itemNumber - poolSize) >= 0) //item moved down
		{
            topElement = itemNumber - poolSize;
            bottomElement = itemNumber - 1;
            mainUiHandler.PopulateScrollItemWithData(obj, (itemNumber - poolSize));
			obj.transform.localPosition += new Vector3(0, CalculatedOffset,0);
        }
        isUpdatingList = false;
    }

    public override IEnumerator UpdateHorizontalItems(GameObject obj, int itemNumber, bool IsMovementRight)
    {
        if (isUpdatingList)
            yield return null;

        isUpdatingList = true;
        // Mirrors the vertical logic with the directions swapped: moving right re-binds the index
        // poolSize before it and shifts the item left by the span.
        if (IsMovementRight && (itemNumber - poolSize) >= 0) //item moved right
        {
            topElement = itemNumber - poolSize;
            bottomElement = itemNumber - 1;
            mainUiHandler.PopulateScrollItemWithData(obj, (itemNumber - poolSize));
            obj.transform.localPosition += new Vector3(-CalculatedOffset, 0, 0);
        }
        else if (!IsMovementRight && listSize > (itemNumber + poolSize)) //item moved left
        {
            topElement = itemNumber + 1;
            bottomElement = itemNumber + poolSize;
            mainUiHandler.PopulateScrollItemWithData(obj, itemNumber + poolSize);
            obj.transform.localPosition += new Vector3(CalculatedOffset, 0, 0);
        }

        isUpdatingList = false;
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
