/*
 * Pause menu: Escape freezes time, shows the cursor and turns off both MouseLook components, and
 * OnGUI then draws a centered window whose buttons resume, reload the current level or quit.
 * Resume reverses every step of the pause.
 */
using UnityEngine;

[System.Serializable]
public partial class Menu : MonoBehaviour
{
    public GUISkin skin;
    public GameObject player;
    public GameObject playerCamera;
    internal Rect windowRect;
    internal bool shouldShowMenu;

    public void Start()
    {
        shouldShowMenu = false;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Time.timeScale = 0; // Freeze game
            Screen.showCursor = true;
            shouldShowMenu = true;
            EnableCameraLook(false);
        }
    }

    public void Resume()
    {
        Time.timeScale = 1; // Unfreeze game
        Screen.showCursor = false;
        shouldShowMenu = false;
        EnableCameraLook(true);
    }

    /// <summary>
    /// Both objects must carry a MouseLook component, since each lookup is cast and dereferenced
    /// directly.
    /// </summary>
    void EnableCameraLook(bool enable)
    {
        ((Behaviour)player.GetComponent("MouseLook")).enabled = enable;
        ((Behaviour)playerCamera.GetComponent("MouseLook")).enabled = enable;
    }

    public void OnGUI()
    {
        if (!shouldShowMenu) return;

        float windowWidth = 300;
        float windowHeight = 280;

        // Center the window
        float windowX = (Screen.width - windowWidth) / 2;
        float windowY = (Screen.height - windowHeight) / 2;

        Rect windowRectLocal = new Rect(windowX, windowY, windowWidth, windowHeight);
        GUI.skin = skin;
        windowRect = GUI.Window(1, windowRectLocal, WindowFunc, string.Empty);
    }

    public void WindowFunc(int windowID)
    {
        GUILayout.BeginVertical();
        // Pushes the buttons 55 pixels down inside the window.
        GUILayout.Space(55);

        if (GUILayout.Button("Resume"))
            Resume();

        if (GUILayout.Button("Restart"))
        {
            // Resume first restores the time scale to 1; otherwise the reloaded level would start
            // frozen.
            Resume();
            Application.LoadLevel(Application.loadedLevelName);
        }

        if (GUILayout.Button("Quit"))
            Application.Quit();

        GUILayout.EndVertical();
    }
}
