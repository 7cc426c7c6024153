/*
 * Boot-scene script that hides the cursor, unloads any loaded Gameplay or MainMenu scene, applies
 * the saved volume (defaulting to 7) and starts the title music. The first key press, or
 * DEVSkipMenu at start, removes the welcome text, loads the next scene additively and destroys
 * this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global : MonoBehaviour
{
    //Skip the main screen stuff
    public bool DEVSkipMenu = false;

    void Start()
    {
        Cursor.visible = false;

        //Close out of the game scene is open
        if (SceneManager.GetSceneByName("Gameplay").isLoaded)
        {
            SceneManager.UnloadSceneAsync("Gameplay");
        }

        if (SceneManager.GetSceneByName("MainMenu").isLoaded)
        {
            SceneManager.UnloadSceneAsync("MainMenu");
        }

        //Music volume settngs
        if (!PlayerPrefs.HasKey("Volume"))
        {
            PlayerPrefs.SetInt("Volume", 7);
        }
        _AC.Instance.UpdateSFXVolume(PlayerPrefs.GetInt("Volume"));
        _AC.Instance.UpdateMusicVolume(PlayerPrefs.GetInt("Volume"));
        _AC.Instance.PlayMusic(_AC.Instance.TitleMusic, 1f, true);

        if(DEVSkipMenu)
        {
            Destroy(GameObject.Find("WelcomeText"));
            // Skipping loads Gameplay directly instead of MainMenu.
            SceneManager.LoadSceneAsync("Gameplay", LoadSceneMode.Additive);
            Destroy(gameObject);
        }
    }

    void Update()
    {
        //Start the game
        if(Input.anyKeyDown)
        {
            Destroy(GameObject.Find("WelcomeText"));
            SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
            // Destroying this object stops Update from loading the menu a second time.
            Destroy(gameObject);
        }
    }
}
