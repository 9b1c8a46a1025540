/*
 * Moves between scenes behind an animation: LoadScene and TransisionSalir each set the Animator's
 * Transicion bool, then start a coroutine that waits TiempoEspera seconds before loading the scene
 * or quitting. Instance points to the copy that woke first; later copies destroy their own object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene transition: plays the transition animation, waits TiempoEspera, then loads a scene or quits.
/// </summary>
public class Transición : MonoBehaviour
{
    [SerializeField]
    private Animator AniTransicion;

    [SerializeField]
    private float TiempoEspera = 1f;

    private static Transición instance;
    public static Transición Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // An earlier instance that was destroyed compares equal to null, so a copy in a newly
        // loaded scene replaces it.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    public void LoadScene(int escena)
    {
        StartCoroutine(LoadSceneC(escena));
    }

    IEnumerator LoadSceneC(int escena)
    {
        AniTransicion.SetBool("Transicion", true);

        yield return new WaitForSeconds(TiempoEspera);

        SceneManager.LoadScene(escena);
    }

    public void TransisionSalir()
    {
        StartCoroutine(TransisionSalirC());
    }

    IEnumerator TransisionSalirC()
    {
        AniTransicion.SetBool("Transicion", true);

        yield return new WaitForSeconds(TiempoEspera);

        Application.Quit();
    }
}
