/*
 * Holds the run's score, cleared lines and level, which LogicaTetrominos updates, and redraws them
 * as text every frame. It also shows a preview of the next piece, rebuilt only when CambiarPieza
 * is set. That happens on Awake and when each landing piece has spawned the next one, so the
 * letter read from GenerarTetratominos is already the upcoming piece.
 */
using TMPro;
using UnityEngine;

public class UI : MonoBehaviour
{
    [HideInInspector]
    public int Score;
    [HideInInspector]
    public int Lineas;
    [HideInInspector]
    public int NivelDificultad;

    [SerializeField]
    private Transform[] SpawnPiezas;

    [SerializeField]
    private TextMeshProUGUI ScoreT;
    [SerializeField]
    private TextMeshProUGUI LineasT;
    [SerializeField]
    private TextMeshProUGUI NivelT;

    GameObject Pieza;

    /// <summary>
    /// Starts true so the first frame builds a preview; it is reset to false once a preview has
    /// been placed.
    /// </summary>
    [HideInInspector]
    public bool CambiarPieza = true;

    private static UI instance;
    public static UI Instance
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
        // Set again here, outside the singleton check, so a fresh scene starts with a preview
        // request.
        CambiarPieza = true;
    }

    private void Update()
    {
        ActualizarT();
        CambiarPiezas();
    }

    private void ActualizarT()
    {
        ScoreT.text = Score.ToString();
        LineasT.text = Lineas.ToString();
        NivelT.text = NivelDificultad.ToString();
    }

    /// <summary>
    /// Destroying the old preview before instantiating keeps a single preview object at a time.
    /// </summary>
    private void CambiarPiezas(){

        // Read every frame, but used only when a rebuild is requested.
        string letra = GenerarTetratominos.Instance.CalcularPieza();

        if (CambiarPieza){

            // Each letter loads the Resources prefab named after it and places it at the
            // SpawnPiezas slot with the index GenerarTetratominos uses, T at 0 through Z at 6,
            // replacing the previous preview. A null letter matches no case, so the request stays
            // pending until the next frame.
            switch(letra){

                case "T":
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    // Resources.Load resolves the name at run time, so a prefab that is renamed or
                    // moved out of a Resources folder fails only when this case runs.
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino T 1"), SpawnPiezas[0].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
                case "I":
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino I 1"), SpawnPiezas[1].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
                case "O":              
					try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino O 1"), SpawnPiezas[2].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
                case "J":                  
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino J 1"), SpawnPiezas[3].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
                case "L":
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino L 1"), SpawnPiezas[4].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
                case "S":               
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino S 1"), SpawnPiezas[5].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
                case "Z":
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch(System.Exception)
                        {
                            throw;
                        }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino Z 1"), SpawnPiezas[6].position, Quaternion.identity);
                    CambiarPieza = false;
                    break;
            }
           
        }
    }

}
