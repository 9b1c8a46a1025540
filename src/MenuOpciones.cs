/*
 * Drives the options menu: on Start it loads the saved full-screen, resolution, frame-rate and
 * vsync choices from PlayerPrefs into the controls and the engine. Its public handlers write each
 * change back under the same keys. The "FPS" key written here is the one Fps reads each frame for
 * the target frame rate. Turning vsync on dims and locks the frame-rate controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuOpciones : MonoBehaviour
{
    [Header("Toggles")]
    [SerializeField]
    private Toggle PantallaCompletaT;
    [SerializeField]
    private Toggle VSyncT;

    [Header("TextMeshPro")]
    [SerializeField]
    private TextMeshProUGUI ValueST;
    [SerializeField]
    private TextMeshProUGUI FpsT;

    [Header("Dropdown")]
    [SerializeField]
    private TMP_Dropdown resolucionD;

    [Header("Slider")]
    [SerializeField]
    private Slider FrameRateS;

    [Header("Images")]
    [SerializeField]
    private Image[] FpsSI;

    [Header("Otros")]
    [SerializeField]
    private float AlphaDisabled;

    private Resolution[] Resoluciones;


    /// <summary>
    /// Only the first instance becomes Instance; later copies destroy their GameObject.
    /// RevisarOpciones reaches CambiarResolucion through this property.
    /// </summary>
    private static MenuOpciones instance;
    public static MenuOpciones Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        RevisarPantallaCompleta();
        RevisarResoluciones();
        RevisarFrameRate();
        RevisarVSync();

    }

#region PantallaCompleta
    private void RevisarPantallaCompleta()
    {
             
        // A stored 0 or a missing key means windowed; only 1 turns full screen on, and any other
        // value changes nothing.
        if (PlayerPrefs.GetInt("FullScreen", 0) == 0)
        {
        PantallaCompletaT.isOn = false;
        Screen.fullScreen = false;
    }
        else if (PlayerPrefs.GetInt("FullScreen", 0) == 1)
        {
        PantallaCompletaT.isOn = true;
        Screen.fullScreen = true;
    }
}
    
    public void PantallaCompleta(bool active){

        Screen.fullScreen = active;

        if(!active){
            PlayerPrefs.SetInt("FullScreen", 0);
        }
        else if(active){
            PlayerPrefs.SetInt("FullScreen", 1);
        }
    }
#endregion

    public void Volver(){
        Transición.Instance.LoadScene(0);
    }
#region Resoluciones
    /// <summary>
    /// Lists every supported resolution as "width x height" and pre-selects the one matching the
    /// current screen when in full screen, then replaces that choice with the saved "Resolucion"
    /// index.
    /// </summary>
    private void RevisarResoluciones()
    {
        Resoluciones = Screen.resolutions;
        resolucionD.ClearOptions();
        List<string> opciones = new List<string>();
        int resolucionTemporal = 0;

        for (int i = 0; i < Resoluciones.Length; i++)
        {
            string Resolucion = Resoluciones[i].width.ToString() + " x " + Resoluciones[i].height.ToString();
            opciones.Add(Resolucion);

            if (Screen.fullScreen)
            {
                if (Resoluciones[i].width == Screen.currentResolution.width)
                {
                    if (Resoluciones[i].height == Screen.currentResolution.height)
                    {
                        resolucionTemporal = i;
                    }
                }
            }


        }

        resolucionD.AddOptions(opciones);
        resolucionD.SetValueWithoutNotify(resolucionTemporal);
        resolucionD.RefreshShownValue();
        // Unlike SetValueWithoutNotify above, assigning value notifies the dropdown's listeners
        // when it changes the selection.
        resolucionD.value = PlayerPrefs.GetInt("Resolucion", 0);
    }

    /// <summary>
    /// The index must be a position in Resoluciones, which RevisarResoluciones fills; the current
    /// full-screen state is kept.
    /// </summary>
    public void CambiarResolucion(int Resolucion)
    {
        PlayerPrefs.SetInt("Resolucion", Resolucion);
        Resolution resolucion = Resoluciones[Resolucion];
        Screen.SetResolution(resolucion.width, resolucion.height, Screen.fullScreen);
    }

#endregion

#region FrameRate
    private void RevisarFrameRate(){   
        FrameRateS.value = PlayerPrefs.GetInt("FPS", 60);
}

    /// <summary>
    /// Stores the slider's value as an integer and shows it, with 0 shown as ILIMITADOS; 59.6 is
    /// stored as 59 because the cast truncates.
    /// </summary>
    public void CambiarFrameRate(){
        PlayerPrefs.SetInt("FPS", (int)FrameRateS.value);
        int ValueText = PlayerPrefs.GetInt("FPS", 60);

        if(ValueText == 0){
            ValueST.text = "ILIMITADOS";
        }
        else if(ValueText != 0){
            ValueST.text = PlayerPrefs.GetInt("FPS", 60).ToString();
        }
    }
#endregion

#region VSync
    /// <summary>
    /// A missing or 0 key means off. Vsync is set here and again in VSync, which also greys the
    /// frame-rate controls to match.
    /// </summary>
    private void RevisarVSync()
    {
        if (PlayerPrefs.GetInt("VSync", 0) == 0)
        {
            QualitySettings.vSyncCount = 0;
            VSync(false);
            VSyncT.isOn = false;
        }
        else if (PlayerPrefs.GetInt("VSync") == 1)
        {
            QualitySettings.vSyncCount = 1;
            VSync(true);
            VSyncT.isOn = true;
        }
    }

    /// <summary>
    /// Unity ignores targetFrameRate while vSyncCount is non-zero. So turning vsync on fades the
    /// frame-rate label, value and slider images to AlphaDisabled and locks the slider; turning it
    /// off restores full opacity.
    /// </summary>
    public void VSync(bool active){
        if(active){
            PlayerPrefs.SetInt("VSync", 1);
            QualitySettings.vSyncCount = 1;

            FpsT.color = DisabledColor(FpsT.color);
            ValueST.color = DisabledColor(ValueST.color); 

            for (int x = 0; x < FpsSI.Length; x++){
                Image FpsI = FpsSI[x];
                FpsI.color = DisabledColor(FpsI.color);       
            }
            
            FrameRateS.interactable = false;
        }

        if(!active){
            PlayerPrefs.SetInt("VSync", 0);  
            QualitySettings.vSyncCount = 0;

            FpsT.color = EnabledColor(FpsT.color);
            ValueST.color = EnabledColor(ValueST.color);

            for (int x = 0; x < FpsSI.Length; x++){
                Image FpsI = FpsSI[x];
                FpsI.color = EnabledColor(FpsI.color);       
            }

            FrameRateS.interactable = true;
        }
}

    /// <summary>
    /// Keeps the colour's RGB and replaces only the alpha.
    /// </summary>
    private Color DisabledColor(Color TextColor){
            return new Color(TextColor.r,TextColor.g,TextColor.b, AlphaDisabled);
     }
    private Color EnabledColor(Color TextColor){
            return new Color(TextColor.r,TextColor.g,TextColor.b, 1f);
     }
    #endregion
}
