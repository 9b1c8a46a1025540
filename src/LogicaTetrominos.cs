/*
 * Drives one falling tetromino: it shifts and rotates the piece from arrow or WASD input and drops
 * it one cell per time interval. On landing it freezes the piece, spawns the next one and records
 * its blocks in a board shared by every piece. It then clears full rows and updates the score,
 * line count and level kept on UI. Each move is applied first and undone if limites reports a
 * collision, and nothing moves while MenuPausa reports a pause.
 */
using UnityEngine;

public class LogicaTetrominos : MonoBehaviour
{
    [SerializeField]
    private Vector3 puntoRotacion;
    [SerializeField]
    private string Figura;
    public float tiempoCaida = 0.8f;
    private float tiempoAnterior;
    /// <summary>
    /// The board is 10 columns by 18 rows, with cells 0..9 by 0..17, addressed by rounded world
    /// coordinates.
    /// </summary>
    public static int alto = 18;
    public static int ancho = 10;
    public static bool generarTetratominos = true;
    /// <summary>
    /// Static, so every piece instance reads and writes the same board; a landed piece's child
    /// blocks stay here after its script is disabled.
    /// </summary>
    private static Transform[,] grid = new Transform[ancho, alto];

    void Update()
    {
        MoveLeft();
        MoveRight();
        Rotar();
        AumentarVelocidadCaida();
        AumentarNivelDificultad();
        AumentarDificultad();
    }

    void MoveLeft()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow)||Input.GetKeyDown(KeyCode.A))
        {
            if(MenuPausa.Instance.juegoPausado == false){
                transform.position += new Vector3(-1, 0, 0);
                if (limites() == false){
                    transform.position += new Vector3(1, 0, 0);
                }
            }
        }
    }

    void MoveRight()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            if(MenuPausa.Instance.juegoPausado == false){
            transform.position += new Vector3(1, 0, 0);
                if (limites() == false){
                    transform.position += new Vector3(-1, 0, 0);
                }
            }
            
        }
    }

    void Rotar()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            if(MenuPausa.Instance.juegoPausado == false){
                // Rotating a point about itself leaves it in place, so turning back 90 degrees
                // around the same pivot restores the earlier pose when the turned piece collides.
                transform.RotateAround(transform.TransformPoint(puntoRotacion), new Vector3(0,0,1), -90);
                if (limites() == false){
                    transform.RotateAround(transform.TransformPoint(puntoRotacion), new Vector3(0,0,1), 90);
                }
        }
    }
}
    void AumentarVelocidadCaida(){
        if (MenuPausa.Instance.juegoPausado == false){
            // Holding Down or S shortens the interval twentyfold: at 0.8 s the piece drops every
            // 0.04 s.
            if (Time.time - tiempoAnterior > ((Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.S)) ? tiempoCaida/20 : tiempoCaida))
            {
                transform.position += new Vector3(0, -1, 0);
                // A blocked downward step means the piece has landed. It is moved back up and,
                // while spawning is allowed, disabled so its Update stops; the next piece is
                // spawned, this piece's blocks are written to the grid before rows are checked,
                // and UI is told to refresh the preview.
                if (limites() == false){
                    transform.position += new Vector3(0, 1, 0);
                    if(generarTetratominos == true){
                        this.enabled = false;
                        GenerarTetratominos.Instance.NuevoTetratomino(); 
                        AñadirAlGrid();
                        RevisarLineas();
                        UI.Instance.CambiarPieza = true;
                    }
                }

            // The timer restarts only after a drop attempt, so each interval is measured from the
            // last step.
            tiempoAnterior = Time.time;
            }
        }
    }

#region Score
    /// <summary>
    /// Records each child block in the grid by its rounded position, since rotation leaves
    /// floating-point drift, then adds a fixed score by the piece's Figura letter, for example 4
    /// for T and 10 for S.
    /// </summary>
    void AñadirAlGrid(){
        foreach (Transform hijo in transform){
            int Posx = Mathf.RoundToInt(hijo.transform.position.x);
            int Posy = Mathf.RoundToInt(hijo.transform.position.y);

            grid[Posx, Posy] = hijo;

            // The first block resting in row 17 or higher resets the run and reloads the scene once.
            if (Posy >= 17 && generarTetratominos){
                    UI.Instance.Score = 0;
                    tiempoCaida = 0.8f;
                    UI.Instance.NivelDificultad = 0;
                    generarTetratominos = false;
                    Transición.Instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            }
        }
        switch(Figura){
        
            case "T": 
            UI.Instance.Score +=4;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

            case "O": 
            UI.Instance.Score +=5;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

            case "I": 
            UI.Instance.Score +=5;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

            case "J": 
            UI.Instance.Score +=7;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

            case "L": 
            UI.Instance.Score +=8;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

            case "S": 
            UI.Instance.Score +=10;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

            case "Z": 
            UI.Instance.Score +=2;
            Debug.Log("Score: " + UI.Instance.Score);
            break;

        }
    }
#endregion

    /// <summary>
    /// Returns false as soon as any block lies outside columns 0..9 or rows 0..17 or sits on an
    /// occupied cell; a piece with no children returns true.
    /// </summary>
    bool limites(){
        foreach (Transform hijo in transform){
            int Posx = Mathf.RoundToInt(hijo.transform.position.x);
            int Posy = Mathf.RoundToInt(hijo.transform.position.y);

            if (Posx < 0 || Posx >= ancho || Posy < 0 || Posy >= alto){
                return false;
            }

            if (grid[Posx, Posy] != null) {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Scans from the top row down; after a row is cleared and the rows above it shift, row i holds
    /// the former row i+1, which was already found incomplete.
    /// </summary>
    void RevisarLineas(){
        for(int i = alto - 1; i >= 0 ; i--){
            if (TieneLinea(i)){
                BorrarLinea(i);
                BajarLinea(i);           
            }
        }
    }

    /// <summary>
    /// Besides testing the row, a full row adds 100 points and one line to UI, so calling this also
    /// counts the line.
    /// </summary>
    bool TieneLinea(int i){
        for(int j = 0; j < ancho; j++){
            if(grid[j,i] == null){
                return false;
            }
        }
        UI.Instance.Score +=100;
        UI.Instance.Lineas ++;
        Debug.Log("Score: " + UI.Instance.Score + " Lineas: " + UI.Instance.Lineas);
        return true;
    }

    void BorrarLinea(int i){
        for(int j = 0; j < ancho; j++){
            Destroy(grid[j, i].gameObject);
            grid[j, i] = null;
        }
    }

    /// <summary>
    /// Row i is empty after BorrarLinea, so starting at i shifts only the rows above it down by
    /// one, in both the grid and world position; clearing row 4 moves row 5 to row 4, row 6 to row
    /// 5, and so on.
    /// </summary>
    void BajarLinea(int i){
        for(int y = i; y < alto; y++){
            for(int j = 0; j < ancho; j++){
                if (grid[j, y] != null){
                grid[j, y-1] = grid[j,y];
                grid[j, y] = null;
                grid[j, y-1].transform.position -= new Vector3(0,1,0);
                }
            }
        }
    }
   
    /// <summary>
    /// Maps the cleared-line total to a level from 1 to 12 using widening bands: 3..6 lines give 1
    /// and 10 lines give 2. Under 3 lines the level is left as it was.
    /// </summary>
    void AumentarNivelDificultad(){
        int lineas = UI.Instance.Lineas;
        
        if (lineas < 3){
            return;
        }
        else if (lineas < 7){
            UI.Instance.NivelDificultad = 1;
        }
        else if (lineas < 12){
            UI.Instance.NivelDificultad = 2;
        }
        else if (lineas < 18){
            UI.Instance.NivelDificultad = 3;
        }
        else if (lineas < 25){
            UI.Instance.NivelDificultad = 4;
        }
        else if (lineas < 33){
            UI.Instance.NivelDificultad = 5;
        }
        else if (lineas < 42){
            UI.Instance.NivelDificultad = 6;
        }
        else if (lineas < 52){
            UI.Instance.NivelDificultad = 7;
        }
        else if (lineas < 63){
            UI.Instance.NivelDificultad = 8;
        }
        else if (lineas < 75){
            UI.Instance.NivelDificultad = 9;
        }
        else if (lineas < 88){
            UI.Instance.NivelDificultad = 10;
        }
        else if (lineas < 102){
            UI.Instance.NivelDificultad = 11;
        }
        else{
            UI.Instance.NivelDificultad = 12;
        }
            
    }
    /// <summary>
    /// Sets the fall interval from the level, 0.05 s shorter per level, from 0.75 s at level 1 down
    /// to 0.2 s at level 12; level 0 or any other value leaves tiempoCaida unchanged.
    /// </summary>
    void AumentarDificultad(){

    switch(UI.Instance.NivelDificultad){
        case 1:
            tiempoCaida = 0.75f;
            Debug.Log(tiempoCaida);
            break;
        case 2:
            tiempoCaida = 0.7f;
            Debug.Log(tiempoCaida);
            break;
        case 3:
            tiempoCaida = 0.65f;
            Debug.Log(tiempoCaida);
            break;
        case 4:
            tiempoCaida = 0.6f;
            Debug.Log(tiempoCaida);
            break;
        case 5:
            tiempoCaida = 0.55f;
            Debug.Log(tiempoCaida);
            break;
        case 6:
            tiempoCaida = 0.5f;
            Debug.Log(tiempoCaida);
            break;
        case 7:
            tiempoCaida = 0.45f;
            Debug.Log(tiempoCaida);
            break;
        case 8:
            tiempoCaida = 0.4f;
            Debug.Log(tiempoCaida);
            break;
        case 9:
            tiempoCaida = 0.35f;
            Debug.Log(tiempoCaida);
            break;
        case 10:
            tiempoCaida = 0.3f;
            Debug.Log(tiempoCaida);
            break;
        case 11:
            tiempoCaida = 0.25f;
            Debug.Log(tiempoCaida);
            break;
        case 12:
            tiempoCaida = 0.2f;
            Debug.Log(tiempoCaida);
            break;
        }
    }

}
