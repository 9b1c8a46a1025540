/*
 * Shows a smoothed frame time and frame rate in the top-left corner of the screen, toggled with
 * the Return key. Every frame it also applies the saved "FPS" preference as the target frame rate.
 * The object survives scene loads, and a second copy destroys itself.
 */
using UnityEngine;
using TMPro;


public class Fps : MonoBehaviour
{

    float deltaTime = 0.0f;

    [SerializeField]
    private bool verfps;
    [SerializeField]
    private int Size;
    [SerializeField]
    private Color color;
    [SerializeField]
    private Font fuenteDeText;
    private static int copias;
    /// <summary>
    /// The static counter lets the first copy persist: when a second copy wakes, the count reaches
    /// 2, is put back to 1, and the newcomer is destroyed.
    /// </summary>
    void Awake()
    {
     DontDestroyOnLoad(this.gameObject);
     copias++;
     if (copias == 2){
         copias--;
         Destroy(gameObject);
     }
    }

    private void Update()
    {
        Application.targetFrameRate = PlayerPrefs.GetInt("FPS", 60);

        // Moves the average 10% toward each new frame time: a 0.016 s average and a 0.026 s frame
        // give 0.017 s.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        
        if(Input.GetKeyDown(KeyCode.Return)){
            cambiarbool();
        }
    }

     void OnGUI()
    {
         if(verfps){ 
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h * 3 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 3 / Size;
            style.font = fuenteDeText;
            style.fontStyle = FontStyle.Bold;
            style.normal.textColor = color;

            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }

    public void cambiarbool(){
        if (verfps == false){
            verfps = true;
        }
        else{
            verfps = false;
        }
    }
}
