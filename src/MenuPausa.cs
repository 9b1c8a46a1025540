/*
 * Toggles a pause menu with Escape. Pausing raises juegoPausado at once, which stops piece
 * movement, then plays the menu's enter animation and freezes time after TiempoEspera. Resuming
 * restores time first so the exit animation and its wait can run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuPausa : MonoBehaviour
{

    [SerializeField]
    private GameObject menuPausa;
    [SerializeField]
    private Animator AniPausa;

    private static MenuPausa instance;
    public static MenuPausa Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    private float TiempoEspera = 0.45f;

    [HideInInspector]
    public bool juegoPausado;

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
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (juegoPausado)
            {
                Reanudar();
            }
            else
            {
                Pausar();
            }
        }
    }

    public void Reanudar()
    {
         // Stops a pending PausarC, so its delayed timeScale of 0 cannot freeze the game after
         // resuming.
         StopAllCoroutines();
         StartCoroutine(ReanudarC());
    }

    IEnumerator ReanudarC()
    {
        // WaitForSeconds counts scaled time, so with timeScale still 0 the wait below would never
        // end.
        Time.timeScale = 1f;

        AniPausa.SetBool("Enter", false);
        AniPausa.SetBool("Exit", true);

        yield return new WaitForSeconds(TiempoEspera);

        juegoPausado = false;

        menuPausa.SetActive(false);
    }

    public void Pausar()
    {
         StartCoroutine(PausarC());
    }
    
    IEnumerator PausarC()
    {
        juegoPausado = true;
        menuPausa.SetActive(true);


        AniPausa.SetBool("Enter", true);
        AniPausa.SetBool("Exit", false);

        yield return new WaitForSeconds(TiempoEspera);
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Keeps juegoPausado true so pieces ignore input while the scene transition runs, and restores
    /// normal time before the transition starts.
    /// </summary>
    public void Restart(){
        StopAllCoroutines();
        juegoPausado = true;
        Time.timeScale = 1f;
        Transición.Instance.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    public void Salir(){
        StopAllCoroutines();
        juegoPausado = true;
        Time.timeScale = 1f;
        Transición.Instance.TransisionSalir();
    }
}
