using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Game : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Forces full-screen 1920x1080 whatever the display.
        Screen.SetResolution(1920, 1080, true);
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Has no effect when running in the Unity editor.
            Application.Quit();
        }
    }
}
