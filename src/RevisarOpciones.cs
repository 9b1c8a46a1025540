/*
 * Reapplies the saved full-screen, vsync and resolution preferences on Awake, using the same keys
 * as MenuOpciones; MenuOpciones.Instance must already be assigned to apply the resolution.
 */
using UnityEngine;

public class RevisarOpciones : MonoBehaviour
{
    private void Awake(){
        RevisarPantallaCompleta();
        RevisarVSync();
        MenuOpciones.Instance.CambiarResolucion(PlayerPrefs.GetInt("Resolucion",0));
    }

    private void RevisarPantallaCompleta()
    {
        
        // Only stored values 0 and 1 change anything; other values keep the current settings.
        if (PlayerPrefs.GetInt("FullScreen", 0) == 0){
            Screen.fullScreen = false;
        }
        else if (PlayerPrefs.GetInt("FullScreen", 0) == 1){
            Screen.fullScreen = true;
        }
    }

    private void RevisarVSync()
    {

        if (PlayerPrefs.GetInt("VSync", 0) == 0){
            QualitySettings.vSyncCount = 0;
        }
        else if (PlayerPrefs.GetInt("VSync") == 1){
            QualitySettings.vSyncCount = 1;
        }
    }
}
