/*
 * Runs the title screen. It animates the logo, and it routes mouse clicks on named buttons and
 * keyboard or pad cursor input to the same four actions: starting, toggling audio, showing credits
 * and quitting. Cursor index 0 to 3 maps to those actions in that order and sets the cursor's
 * fixed position. The audio setting is stored in PlayerPrefs under "Volume" and pushed to both
 * music and sound effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuControl : MonoBehaviour
{
    public Transform Logo;
    public Transform Cursor;
    public Transform Credits;
    private bool gameStarted = false;

    private TextMesh AudioText;

    private int CursorPosition;
    private float CreditsTimeout;

    void Start()
    {
        // Looked up by the same name the click handler matches for the audio button.
        AudioText = GameObject.Find("Menu_AudioBTN").GetComponent<TextMesh>();
        _AC.Instance.PlayMusic(_AC.Instance.TitleMusic, 1f, true);
        UpdateCursorPos(CursorPosition);
        // GetInt returns 0 when no volume has been saved, so a first launch starts muted with a
        // grey label.
        UpdateAudioButton(PlayerPrefs.GetInt("Volume"));
    }

    // Update is called once per frame
    void Update()
    {
        //Rotate Title
        Logo.rotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.time / 3) * 5);

        //Scale Title
        Logo.localScale = Vector3.one * Mathf.Sin(Time.time / 2.2f) * 0.1f + Vector3.one;

        //disable credits on any key or mouse press
        if(Credits.gameObject && Time.time > CreditsTimeout && Input.anyKey)
        {   Credits.gameObject.SetActive(false);    }

        //Check if mouse is clicked
        if (Input.GetMouseButtonDown(0) && !gameStarted)
        {
            //cast ray from mouse cursor
            RaycastHit2D ray = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 32);
            //if ray has hit something, check if we can do something in response
            if(ray.transform)
            {
                switch(ray.transform.name)
                {
                    case "Menu_QuitBTN":
                        Application.Quit();
                        break;
                    case "Menu_AudioBTN":
                        ToggleAudio();
                        break;
                    case "Menu_CreditsBTN":
                        ToggleCredits();
                        break;
                    case "Menu_StartBTN":
                        StartGame();
                        break;
                }
            }
        }

        // The changed index is clamped and written back, so pressing DOWN at 3 stays at 3 and UP
        // at 0 stays at 0.
        if(_IN.InputPress["DOWN"]) { CursorPosition = UpdateCursorPos(++CursorPosition); }
        if(_IN.InputPress["UP"])   { CursorPosition = UpdateCursorPos(--CursorPosition); }
        if(_IN.InputPress["CONFIRM"] && !gameStarted) { ActivateMenu(CursorPosition); }
    }
    #region MenuControl
    private void ActivateMenu(int _pos)
    {
        switch (_pos)
        {
            case 0:
                StartGame();
                break;
            case 1:
                ToggleAudio();
                break;
            case 2:
                ToggleCredits();
                break;
            case 3:
                Application.Quit();
                break;
        }
    }

    private int UpdateCursorPos(int _pos)
    {
        _pos = Mathf.Clamp(_pos, 0, 3);
        switch (_pos)
        {
            case 0:
                Cursor.position = new Vector3(-7.33f, -0.35f, -7);
                break;
            case 1:
                Cursor.position = new Vector3(-7.78f, -1.26f, -7);
                break;
            case 2:
                Cursor.position = new Vector3(-6.46f, -2.42f, -7);
                break;
            case 3:
                Cursor.position = new Vector3(-7.09f, -3.33f, -7);
                break;
        }
        return _pos;
    }

    /// <summary>
    /// Music and sound effects share one volume; 0 greys out the audio label.
    /// </summary>
    private void UpdateAudioButton(int _volume)
    {
        _AC.Instance.UpdateSFXVolume(_volume);
        _AC.Instance.UpdateMusicVolume(_volume);
        if(_volume == 0)
        {   AudioText.color = Color.gray;   }
        else
        {   AudioText.color = Color.white;  }
    }

    /// <summary>
    /// Gameplay loads additively before MainMenu unloads; gameStarted blocks further mouse clicks
    /// and confirms meanwhile.
    /// </summary>
    private void StartGame()
    {
        gameStarted = true;
        SceneManager.LoadSceneAsync("Gameplay", LoadSceneMode.Additive);
        SceneManager.UnloadSceneAsync("MainMenu");
    }

    private void ToggleAudio()
    {
        // Only a stored 7 mutes; any other value, such as 0 or 3, sets full volume of 7.
        if (PlayerPrefs.GetInt("Volume") == 7) { PlayerPrefs.SetInt("Volume", 0); UpdateAudioButton(0); }
        else { PlayerPrefs.SetInt("Volume", 7);  UpdateAudioButton(7);   }
        // Save writes the choice to disk at once rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }

    private void ToggleCredits()
    {
        // The half-second timeout stops Update's any-key check from closing the credits on the
        // same press that opened them.
        CreditsTimeout = Time.time + 0.5f;
        Credits.gameObject.SetActive(true);
    }
    #endregion
}
