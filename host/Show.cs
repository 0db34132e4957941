// What the player would see: the scene, the active screen under "UI Root", and the texts of the
// popup and the loader when they show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Show
{
    public static string ActiveScreen()
    {
        GameObject root = GameObject.Find("UI Root");
        if (root == null)
            return null;
        foreach (Transform child in root.transform)
            if (child.gameObject.activeSelf && child.GetComponent<IamPanel>() != null)
                return child.name;
        return null;
    }

    /// <summary>The label texts of the popup, or null when it is hidden.</summary>
    public static string Popup()
    {
        return Texts(Object.FindObjectOfType<PopupController>());
    }

    /// <summary>The label texts of the loader, or null when it is hidden.</summary>
    public static string Loader()
    {
        return Texts(Object.FindObjectOfType<LoadingController>());
    }

    static string Texts(Component shown)
    {
        if (shown == null || !shown.gameObject.activeInHierarchy)
            return null;
        IEnumerable<string> texts = shown.GetComponentsInChildren<UILabel>()
            .Select(label => label.text).Where(text => !string.IsNullOrEmpty(text));
        return string.Join(" | ", texts);
    }

    public static string Text()
    {
        return "scene: " + SceneManager.GetActiveScene().name + "\n"
            + "screen: " + ActiveScreen() + "\n"
            + "popup: " + (Popup() ?? "-") + "\n"
            + "loader: " + (Loader() ?? "-");
    }
}
