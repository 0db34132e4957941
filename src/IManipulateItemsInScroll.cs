/*
 * Contract for filling a scroll item object by index and requesting another page.
 */
using UnityEngine;

public interface IManipulateItemsInScroll {
  
	void PopulateScrollItemWithData(GameObject obj, int index);

	void LoadNextPage();
}
