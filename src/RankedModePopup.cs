/*
 * Popup whose buttons either close it, or open the store tab centred on panel index 2 and then
 * close it.
 */
using UnityEngine;

public class RankedModePopup : MonoBehaviour
{
    public void ViewInStore()
    {
        StoreScreenController.centeredPanelIndex = 2;
        MenuUIController.Instance.ActivateStoreTab();
        Close();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        GameObject.Destroy(this.gameObject);
    }
}
