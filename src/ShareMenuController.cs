/*
 * Builds the main menu and starts the game scene. Awake reuses an existing SylaVio.Common or
 * instantiates commonGO, takes an ISaveHandler from its children, and wires the "gamePlayButton".
 * With no saves the game scene loads at once; otherwise a panel offers continue, new game or
 * cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShareMenuController : MonoBehaviour
{
    public GameObject commonGO;
    public GameObject mainGO;
    public GameObject continueGO;
    public GameObject loadingGO;

    public string gameSceneName;

    private ISaveHandler saveHandler;

    private GameObject continuePanel;

    // Use this for initialization
    void Awake()
    {
        var common = FindObjectOfType<SylaVio.Common>();
        if (common == null)
        {
            common = Instantiate(commonGO).GetComponent<SylaVio.Common>();
            common.name = "common";
        }

        saveHandler = common.transform.GetComponentInChildren(typeof(ISaveHandler)) as ISaveHandler;
        var mainMenuPanel = Instantiate(mainGO, transform);
        var gameplayButton = mainMenuPanel.transform.Find("gamePlayButton").GetComponent<Button>();
        gameplayButton.onClick.AddListener(StartGameHandler);
    }

    private void StartGameHandler()
    {
        if (!saveHandler.isContainSaves())
        {
            LoadScene(gameSceneName);
            return;
        }

        continuePanel = Instantiate(continueGO, transform);
        var continueButton = continuePanel.transform.Find("continueButton").GetComponent<Button>();
        var newGameButton = continuePanel.transform.Find("newGameButton").GetComponent<Button>();
        var cancelButton = continuePanel.transform.Find("cancelButton").GetComponent<Button>();

        continueButton.onClick.AddListener(() => {
            LoadScene(gameSceneName);
        });

        newGameButton.onClick.AddListener(() => {
            // Saves are removed before the load so the new scene starts without them.
            saveHandler.RemoveSaves();
            LoadScene(gameSceneName);
        });

        cancelButton.onClick.AddListener(() => {
            // Only the panel closes; the main menu stays usable for another attempt.
            Destroy(continuePanel);
        });

    }

    public void LoadScene(string name)
    {
        StartCoroutine(LoadingSceneCoroutine(name));
    }

    IEnumerator LoadingSceneCoroutine(string sceneName)
    {
        // Parented to this menu so it sits over the current UI until the scene changes.
        Instantiate(loadingGO, transform);
        // Waiting for the frame end lets the loading object draw before the synchronous
        // SceneManager.LoadScene call.
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene(sceneName);
    }
}
