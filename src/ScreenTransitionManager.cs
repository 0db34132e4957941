/*
 * Switches between UI screens, each a panel that is a child of "UI Root", carries an IamPanel
 * component and is identified by its GameObject name. listOfAllThePanels caches those panels; when
 * a named screen is not among them, a prefab with the same name is instantiated under the root and
 * the cache is rebuilt. GotoNextScreen and GotoPreviousScreen keep the static CurrentScreen name
 * and the PreviousScreens history in step with each move, while moveToScreen only hides, destroys
 * and shows panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MivoNor.Utils;

public class ScreenTransitionManager : MonoBehaviour
{

    private Transform uiRoot;
    public static string[] StartingScreenName = { ScreenPrefabNames.LoadingScreen, ScreenPrefabNames.GamesScreen };
    public static string CurrentScreen = ScreenPrefabNames.LoadingScreen;
    public static Stack<string> PreviousScreens = new Stack<string>();
    public List<GameObject> listOfAllThePanels = new List<GameObject>();
    public List<GameObject> listOfPanelPrefabs;
    public static ScreenTransitionManager screenTransitionManager;
    public Transform myUIRoot;

    void Awake()
    {
        // Static handle set on Awake; each later instance replaces it.
        screenTransitionManager = this;
    }

    // Use this for initialization
    void Start()
    {
        uiRoot = GameObject.Find("UI Root").transform;
        // Chosen by the loaded scene's build index: 0 opens the loading screen and 1 the games
        // screen; the array has no entry for other indexes.
        RefreshPanels(StartingScreenName[Application.loadedLevel], false);
    }

    /// <summary>
    /// Rescans the root's children to rebuild the cache, then, unless overlay is true, activates
    /// only the panel whose name equals name and deactivates the rest; with overlay the other
    /// panels stay as they are.
    /// </summary>
    public void RefreshPanels(string name, bool overlay = false)
    {
        bool foundPanel = false;

        listOfAllThePanels.Clear();

        for (int i = 0; i < uiRoot.childCount; i++)
        {
            if (uiRoot.GetChild(i).GetComponent<IamPanel>())
            {
                listOfAllThePanels.Add(uiRoot.GetChild(i).gameObject);
            }
        }

        //remove any other panel from the list
        if (overlay)
            return;

        for (int i = 0; i < listOfAllThePanels.Count; i++)
        {
            if (!listOfAllThePanels[i].name.Equals(name))
            {
                listOfAllThePanels[i].SetActive(false);
            }
            else
            {
                listOfAllThePanels[i].SetActive(true);
                foundPanel = true;
            }
        }

        // A missing panel is created from the prefab list, which calls back here, so the second
        // scan can match it by name.
        if (!foundPanel)
        {
            CheckPrefabsListForScreen(name);
        }
    }

    public void moveToScreen(string NextScreen, bool deleteCurrent = false, bool overlay = false)
    {
        bool foundScreen = false;
        bool foundCurrentScreen = false;

        // In overlay mode the outgoing panel stays visible under the new one.
        if (!overlay)
        {
            for (int i = 0; i < listOfAllThePanels.Count; i++)
            {
                if (listOfAllThePanels[i].name.Equals(CurrentScreen))
                {
                    foundCurrentScreen = true;
                    listOfAllThePanels[i].SetActive(false);
                    break;
                }
            }
        }

        // The current panel is destroyed and dropped from the cache so later name searches skip
        // it.
        if (deleteCurrent)
        {
            for (int i = 0; i < listOfAllThePanels.Count; i++)
            {
                if (listOfAllThePanels[i].name.Equals(CurrentScreen))
                {

                    NGUITools.Destroy(listOfAllThePanels[i].gameObject);
                    listOfAllThePanels.Remove(listOfAllThePanels[i].gameObject);
                    break;
                }
            }
        }

        for (int i = 0; i < listOfAllThePanels.Count; i++)
        {
            if (listOfAllThePanels[i].name.Equals(NextScreen))
            {
                listOfAllThePanels[i].SetActive(true);
                foundScreen = true;
                break;
            }
        }
        // With no panel and no prefab of that name, the method returns before unloading assets.
        if (!foundScreen)
            if (!CheckPrefabsListForScreen(NextScreen, overlay))
                return;


        // Releases assets no longer referenced, such as those only a destroyed panel used.
        Resources.UnloadUnusedAssets();

    }

    private bool CheckPrefabsListForScreen(string nextScreen, bool overlay = false)
    {
        for (int pre = 0; pre < listOfPanelPrefabs.Count; pre++)
        {
            if (listOfPanelPrefabs[pre].name == nextScreen)
            {
                GameObject screen = Instantiate(listOfPanelPrefabs[pre]) as GameObject;
                screen.transform.SetParent(GameObject.Find("UI Root").transform);
                // Instantiate appends "(Clone)" to the name; restoring the prefab's name is what
                // lets the name comparisons find this panel.
                screen.name = listOfPanelPrefabs[pre].name;
                // SetParent keeps world scale by default, so under a scaled root the local scale
                // would differ; it is reset to one.
                screen.transform.localScale = Vector3.one;
                RefreshPanels(nextScreen, overlay);
                return true;
            }
        }
        return false;
    }

    public void GotoNextScreen(string screenName, bool destryScreen = false, bool overWriteScreen = false, bool overlay = false)
    {
        MonoSingleton<AdsManager>.Instance.ShowAds();
        // Only when overWriteScreen is true can GotoPreviousScreen return to the screen being
        // left.
        if (overWriteScreen)
            PreviousScreens.Push(CurrentScreen);
        moveToScreen(screenName, destryScreen, overlay);
        // Set after the move because moveToScreen uses the old CurrentScreen to find the panel to
        // hide or destroy.
        CurrentScreen = screenName;
    }

    public void GotoPreviousScreen(bool destryScreen = false)
    {
        if (PreviousScreens != null && PreviousScreens.Count > 0)
        {
            string preScreen = PreviousScreens.Pop();
            moveToScreen(preScreen, destryScreen);
            CurrentScreen = preScreen;
        }
        else
        {
            // With an empty history the current panel is destroyed, and CurrentScreen keeps its
            // name.
            for (int i = 0; i < listOfAllThePanels.Count; i++)
            {
                if (listOfAllThePanels[i].name.Equals(CurrentScreen))
                {
                    Debug.Log("Destroying screen 1");
                    NGUITools.Destroy(listOfAllThePanels[i].gameObject);
                    listOfAllThePanels.Remove(listOfAllThePanels[i].gameObject);
                    break;
                }
            }
        }
    }
}
