using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start, which does the engine's part: builds the scenes and prefabs in code, runs frames from
/// typed lines and prints what the screen shows.
/// </summary>
public static class Juego
{
    public const string Preferencias = "preferencias.txt";
    public const string Letras = "TIOJLSZ";

    // Cells of each piece from its spawn point, as x, y pairs in Letras order, and the point it turns
    // about.
    static readonly int[][] Celdas =
    {
        new[] { -1, 0, 0, 0, 1, 0, 0, -1 },
        new[] { -1, 0, 0, 0, 1, 0, 2, 0 },
        new[] { 0, 0, 1, 0, 0, -1, 1, -1 },
        new[] { -1, 0, -1, -1, 0, -1, 1, -1 },
        new[] { 1, 0, -1, -1, 0, -1, 1, -1 },
        new[] { 0, 0, 1, 0, -1, -1, 0, -1 },
        new[] { -1, 0, 0, 0, 0, -1, 1, -1 },
    };
    static readonly Vector3[] Puntos =
    {
        new Vector3(0, 0, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0, -1, 0),
        new Vector3(0, -1, 0), new Vector3(0, -1, 0), new Vector3(0, -1, 0),
    };
    static readonly Color Blanco = new Color(1, 1, 1, 1);

    // The buttons and controls of the scene shown, by the name typed.
    static readonly Dictionary<string, Action<int>> Acciones = new Dictionary<string, Action<int>>();
    /// <summary>
    /// These are filled by Menu or Partida each time their scene is built, and Pantalla reads them;
    /// after a scene change, the other scene's fields still point at removed objects.
    /// </summary>
    static Toggle pantallaCompletaT, vSyncT;
    static TMP_Dropdown resolucionD;
    static Slider frameRateS;
    static TextMeshProUGUI valueST, fpsT, scoreT, lineasT, nivelT;
    static Image[] fpsSI;
    static GameObject panelPausa;

    public static void Main()
    {
        Iniciar(Preferencias);
        Console.WriteLine(Pantalla());
        string linea;
        // hasQuit is checked before reading, so a Quit raised by a line's frames ends the loop
        // without waiting for more input; end of input also ends it.
        while (!Application.hasQuit && (linea = Console.ReadLine()) != null)
        {
            Ejecutar(linea);
            Console.WriteLine(Pantalla());
        }
    }

    /// <summary>A new run of the program from scene 0, with its options in that file.</summary>
    public static void Iniciar(string preferencias)
    {
        PlayerLoop.Reset(preferencias);
        // The seven movable prefabs, in Letras order, go to the game scene's spawner; the copies
        // made below carry no LogicaTetrominos and are kept only in Resources under their name.
        GameObject[] piezas = Letras.Select((letra, i) => Pieza("Tetromino " + letra, i, true)).ToArray();
        for (int i = 0; i < Letras.Length; i++)
        {
            Pieza("Tetromino " + Letras[i] + " 1", i, false);
        }
        SceneManager.Register(0, Menu);
        SceneManager.Register(1, () => Partida(piezas));
        SceneManager.LoadScene(0);
        // The first frame loads scene 0, the second starts it.
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
    }

    /// <summary>Four blank blocks; the game's prefabs also move by LogicaTetrominos.</summary>
    static GameObject Pieza(string nombre, int i, bool logica)
    {
        GameObject pieza = new GameObject(nombre);
        // c steps over the four x, y pairs; for T (i = 0) the blocks land at (-1, 0), (0, 0), (1,
        // 0) and (0, -1).
        for (int c = 0; c < 8; c += 2)
        {
            Transform bloque = new GameObject("Bloque").transform;
            bloque.position = new Vector3(Celdas[i][c], Celdas[i][c + 1], 0);
            bloque.parent = pieza.transform;
        }
        if (logica)
        {
            // These fields are written after AddComponent has run this prefab's Awake; copies made
            // by Instantiate get them before their own Awake.
            pieza.AddComponent<LogicaTetrominos>().Set("Figura", Letras[i].ToString()).Set("puntoRotacion", Puntos[i]);
        }
        // Register takes the prefab out of the scene roots, so no frame runs its scripts and Celda
        // never sees its blocks.
        Resources.Register(nombre, pieza);
        return pieza;
    }

    static T Nuevo<T>(string nombre) where T : Component, new()
    {
        return new GameObject(nombre).AddComponent<T>();
    }

    static void Transicion()
    {
        // Each scene load removes the previous Transición, which then compares equal to null, so
        // the new one's Awake takes Instance.
        Transición transicion = Nuevo<Transición>("Transición");
        transicion.Set("AniTransicion", transicion.gameObject.AddComponent<Animator>());
    }

    static TextMeshProUGUI Texto(string nombre, string texto)
    {
        TextMeshProUGUI t = Nuevo<TextMeshProUGUI>(nombre);
        t.text = texto;
        t.color = Blanco;
        return t;
    }

    /// <summary>Scene 0: the menu with its options.</summary>
    static void Menu()
    {
        // Cleared so that Ejecutar and the prompt offer only this scene's names.
        Acciones.Clear();
        Transicion();
        Nuevo<Fps>("Fps").Set("Size", 100).Set("color", Blanco);
        pantallaCompletaT = Nuevo<Toggle>("PantallaCompletaT");
        vSyncT = Nuevo<Toggle>("VSyncT");
        resolucionD = Nuevo<TMP_Dropdown>("resolucionD");
        frameRateS = Nuevo<Slider>("FrameRateS");
        frameRateS.value = 60;
        valueST = Texto("ValueST", "60");
        fpsT = Texto("FpsT", "FPS");
        fpsSI = new[] { Nuevo<Image>("Fondo"), Nuevo<Image>("Relleno"), Nuevo<Image>("Handle") };
        foreach (Image imagen in fpsSI)
        {
            imagen.color = Blanco;
        }
        MenuOpciones menu = Nuevo<MenuOpciones>("MenuOpciones").Set("PantallaCompletaT", pantallaCompletaT).Set("VSyncT", vSyncT)
            .Set("resolucionD", resolucionD).Set("FrameRateS", frameRateS).Set("ValueST", valueST).Set("FpsT", fpsT)
            .Set("FpsSI", fpsSI).Set("AlphaDisabled", 0.5f);
        pantallaCompletaT.onValueChanged.AddListener(menu.PantallaCompleta);
        vSyncT.onValueChanged.AddListener(menu.VSync);
        resolucionD.onValueChanged.AddListener(menu.CambiarResolucion);
        frameRateS.onValueChanged.AddListener(valor => menu.CambiarFrameRate());
        // Only 1 turns the toggle on; a bare "VSync" gets 1 from Ejecutar, while "VSync 0" turns
        // it off.
        Acciones["PantallaCompleta"] = valor => pantallaCompletaT.isOn = valor == 1;
        Acciones["VSync"] = valor => vSyncT.isOn = valor == 1;
        Acciones["Resolucion"] = valor => resolucionD.value = valor;
        // A locked slider does not take input.
        Acciones["FrameRate"] = valor => frameRateS.value = frameRateS.interactable ? valor : frameRateS.value;
        // The scene changes only after frames add up to TiempoEspera of scaled time, so a frame
        // count must follow; at 1/60 s a frame, the default one-second wait takes about 60 frames.
        Acciones["Jugar"] = valor => Transición.Instance.LoadScene(1);
        Acciones["Salir"] = valor => Transición.Instance.TransisionSalir();
        Acciones["Volver"] = valor => menu.Volver();
    }

    /// <summary>Scene 1: the game, with the spawner at the top centre of the board and the preview beside it.</summary>
    static void Partida(GameObject[] piezas)
    {
        Acciones.Clear();
        Transicion();
        Nuevo<RevisarOpciones>("RevisarOpciones");
        GenerarTetratominos generador = Nuevo<GenerarTetratominos>("GenerarTetratominos");
        generador.transform.position = new Vector3(4, 17, 0);
        generador.tetratominos = piezas;
        // All seven preview points share the position (13, 15).
        Transform[] spawnPiezas = Letras.Select(letra => new GameObject("Spawn " + letra).transform).ToArray();
        foreach (Transform spawn in spawnPiezas)
        {
            spawn.position = new Vector3(13, 15, 0);
        }
        scoreT = Texto("ScoreT", "0");
        lineasT = Texto("LineasT", "0");
        nivelT = Texto("NivelT", "0");
        Nuevo<UI>("UI").Set("SpawnPiezas", spawnPiezas).Set("ScoreT", scoreT).Set("LineasT", lineasT).Set("NivelT", nivelT);
        panelPausa = new GameObject("menuPausa");
        panelPausa.SetActive(false);
        MenuPausa pausa = Nuevo<MenuPausa>("MenuPausa").Set("menuPausa", panelPausa).Set("AniPausa", panelPausa.AddComponent<Animator>());
        Acciones["Reanudar"] = valor => pausa.Reanudar();
        Acciones["Restart"] = valor => pausa.Restart();
        // In this scene Salir goes to the pause menu, not to Transición's quit.
        Acciones["Salir"] = valor => pausa.Salir();
    }

    /// <summary>
    /// A key name presses it for one frame, or holds it for the frames that follow it; a number runs
    /// frames; a button or control name, with a control's value, acts in one frame.
    /// </summary>
    public static void Ejecutar(string linea)
    {
        string[] palabras = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (palabras.Length == 0)
        {
            return;
        }
        // The second word if it is a number, else 1: "RightArrow 5" holds the key for five frames
        // and "Resolucion 2" picks option 2.
        int valor = palabras.Length > 1 && int.TryParse(palabras[1], out int numero) ? numero : 1;
        // Numbers are tried first because Enum.TryParse also accepts a numeric string, so "3"
        // would otherwise press KeyCode 3.
        if (int.TryParse(palabras[0], out int frames))
        {
            Frames(frames);
        }
        else if (Enum.TryParse(palabras[0], out KeyCode tecla))
        {
            // The key is down before the first frame, so GetKeyDown sees it on that frame only and
            // GetKey sees it on all valor frames.
            Input.SetKey(tecla, true);
            Frames(valor);
            Input.SetKey(tecla, false);
        }
        else if (Acciones.TryGetValue(palabras[0], out Action<int> accion))
        {
            // One frame follows so that Update and the handlers' effects show in the printed
            // screen.
            accion(valor);
            Frames(1);
        }
        else
        {
            Console.WriteLine("No se conoce: " + palabras[0]);
        }
    }

    static void Frames(int cuantos)
    {
        for (int i = 0; i < cuantos && !Application.hasQuit; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>'@' for a block of the falling piece, '#' for any other block, '.' for none.</summary>
    public static char Celda(int x, int y)
    {
        // Only the direct children of each root are checked, by rounded position, so float error
        // from rotation does not hide a block; the first match wins.
        foreach (GameObject raiz in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            foreach (Transform bloque in raiz.transform)
            {
                if (Mathf.RoundToInt(bloque.position.x) == x && Mathf.RoundToInt(bloque.position.y) == y)
                {
                    LogicaTetrominos logica = raiz.GetComponent<LogicaTetrominos>();
                    return logica != null && logica.enabled ? '@' : '#';
                }
            }
        }
        return '.';
    }

    public static string Pantalla()
    {
        StringBuilder pantalla = new StringBuilder();
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            // Rows go from alto - 1 down to 0, so the top of the board prints first; of the 16
            // columns, the one where x equals ancho prints as the border '|' in place of a cell.
            for (int y = LogicaTetrominos.alto - 1; y >= 0; y--)
            {
                pantalla.Append('|');
                for (int x = 0; x < 16; x++)
                {
                    pantalla.Append(x == LogicaTetrominos.ancho ? '|' : Celda(x, y));
                }
                pantalla.AppendLine();
            }
            pantalla.AppendLine("Score " + scoreT.text + "  Lineas " + lineasT.text + "  Nivel " + nivelT.text);
            pantalla.AppendLine(panelPausa.activeSelf ? "PAUSA" : "");
        }
        else
        {
            pantalla.AppendLine("PantallaCompleta " + pantallaCompletaT.isOn + "  VSync " + vSyncT.isOn);
            pantalla.AppendLine("Resolucion " + resolucionD.value + " [" + string.Join(", ", resolucionD.options) + "] " + resolucionD.captionText);
            pantalla.AppendLine("FrameRate " + frameRateS.value + (frameRateS.interactable ? "" : " (bloqueado)") + "  " + valueST.text);
            pantalla.AppendLine("Alfa FpsT " + fpsT.color.a + "  ValueST " + valueST.color.a + "  FpsSI " + string.Join(" ", fpsSI.Select(imagen => imagen.color.a)));
        }
        foreach (string etiqueta in GUI.labels)
        {
            pantalla.AppendLine(etiqueta);
        }
        pantalla.AppendLine("Pantalla " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " completa" : "") + "  vSyncCount " + QualitySettings.vSyncCount);
        // The prompt lists the action names valid in the current scene.
        return pantalla.Append("> " + string.Join(" ", Acciones.Keys)).ToString();
    }
}
