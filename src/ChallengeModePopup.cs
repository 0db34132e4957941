using UnityEngine;

public class ChallengeModePopup : MonoBehaviour
{
    public void ViewInStore()
    {
        // Set before the tab opens so the store centres on panel 3.
        StoreScreenController.centeredPanelIndex = 3;
        MenuUIController.Instance.ActivateStoreTab();
        Close();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        GameObject.Destroy(this.gameObject);
    }
}
