/*
 * Spawns tetromino prefabs at this object's position and chooses the next piece's index one spawn
 * ahead, so a preview can show that piece before it appears.
 */
using UnityEngine;

public class GenerarTetratominos : MonoBehaviour
{
    public GameObject[] tetratominos;
    private int siguiente;
    private static GenerarTetratominos instance;
    public static GenerarTetratominos Instance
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
        // A new run spawns again after the game over that stopped spawning.
        LogicaTetrominos.generarTetratominos = true;
        PrimerTetratomino();
    }

    void PrimerTetratomino(){
        Instantiate(tetratominos[Random.Range(0,tetratominos.Length)], transform.position, Quaternion.identity);
        siguiente = Random.Range (0, tetratominos.Length);
    }
    /// <summary>
    /// Spawns the piece chosen at the previous spawn, then draws the one after it; LogicaTetrominos
    /// calls this when a piece lands.
    /// </summary>
    public void NuevoTetratomino(){
        Instantiate(tetratominos[siguiente], transform.position, Quaternion.identity);
        siguiente = Random.Range (0, tetratominos.Length);
    }

    /// <summary>
    /// Maps the pending index to a letter, so the prefab array must be ordered T, I, O, J, L, S, Z;
    /// an index past 6 yields null.
    /// </summary>
    public string CalcularPieza(){
            switch(siguiente){
                case 0:  return "T";
                case 1:  return "I";
                case 2:  return "O";
                case 3:  return "J";
                case 4:  return "L";
                case 5:  return "S";
                case 6:  return "Z"; 
                default: return null;     
            }
    }
}
