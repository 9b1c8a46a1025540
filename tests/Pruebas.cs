/*
 * Drives the game through Juego, the way a player would, and checks what each action leaves in the
 * scene, the board, the score and the screen text. Each test gets a fresh run: the constructor
 * calls Iniciar with its own temporary preferences file, and Dispose deletes that file. Input
 * arrives as text lines passed in order to Juego.Ejecutar. The helpers Colocar and Soltar put a
 * chosen piece in play so that board contents are predictable. Cayendo, Bloques, Fila and Vistas
 * read state back for the assertions.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the game does, played through the start as it joins the game's scripts.</summary>
public class Pruebas : System.IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own preferences file.
    /// Calling Iniciar again within one test reuses this path, which lets saved options carry over
    /// to the next run.
    /// </summary>
    readonly string preferencias = Path.GetTempFileName();

    public Pruebas()
    {
        Iniciar();
    }

    public void Dispose()
    {
        File.Delete(preferencias);
    }

    /// <summary>A new run of the program; Fps counts its copies in a static, which a new process starts at 0.</summary>
    void Iniciar()
    {
        // Reflection writes the private static directly, before Juego.Iniciar starts the run that
        // creates Fps copies.
        typeof(Fps).GetField("copias", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Juego.Iniciar(preferencias);
    }

    static void Lineas(params string[] lineas)
    {
        foreach (string linea in lineas)
        {
            Juego.Ejecutar(linea);
        }
    }

    static void Jugar()
    {
        Lineas("Jugar", "70");
    }

    static int Escena()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    static GameObject Raiz(string nombre)
    {
        // Returns null when no root object has that name.
        return SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(raiz => raiz.name == nombre);
    }

    static string[] Vistas()
    {
        // Only the preview copies of the next piece carry the " 1(Clone)" suffix, so this lists
        // what the next-piece view shows.
        return SceneManager.GetActiveScene().GetRootGameObjects().Select(raiz => raiz.name).Where(nombre => nombre.EndsWith(" 1(Clone)")).ToArray();
    }

    static LogicaTetrominos Cayendo()
    {
        // A landed piece stays in the scene but is disabled, so the first enabled LogicaTetrominos
        // is the one still under control.
        return SceneManager.GetActiveScene().GetRootGameObjects().Select(raiz => raiz.GetComponent<LogicaTetrominos>()).FirstOrDefault(l => l != null && l.enabled);
    }

    static string Fila(int y)
    {
        // Concatenates Juego.Celda for x from 0 to ancho - 1, giving one character per column,
        // such as "........##".
        return string.Concat(Enumerable.Range(0, LogicaTetrominos.ancho).Select(x => Juego.Celda(x, y)));
    }

    static string Bloques(LogicaTetrominos pieza)
    {
        // Child block positions are rounded and listed in child order, so assertions compare exact
        // cells in a fixed order.
        return string.Join(" ", pieza.transform.Cast<Transform>().Select(b => Mathf.RoundToInt(b.position.x) + "," + Mathf.RoundToInt(b.position.y)));
    }

    /// <summary>Puts a chosen piece where the given cell is, in place of the falling one.</summary>
    static LogicaTetrominos Colocar(string letra, int x, int y)
    {
        Object.Destroy(Cayendo()?.gameObject);
        // The prefab is chosen by the letter's index in Juego.Letras, so the prefab list must
        // follow the same order.
        GameObject prefab = GenerarTetratominos.Instance.tetratominos[Juego.Letras.IndexOf(letra)];
        return Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<LogicaTetrominos>();
    }

    /// <summary>Drops a chosen piece from the spawn row at column x, holding DownArrow until it lands.</summary>
    static LogicaTetrominos Soltar(string letra, int x)
    {
        LogicaTetrominos pieza = Colocar(letra, x, 17);
        Input.SetKey(KeyCode.DownArrow, true);
        // The loop ends once the piece is disabled by landing, or after 300 frames. The piece is
        // returned either way.
        for (int i = 0; i < 300 && pieza.enabled; i++)
        {
            PlayerLoop.RunFrame();
        }
        // Releasing the key stops fast falling from carrying over into the next piece or input
        // line.
        Input.SetKey(KeyCode.DownArrow, false);
        return pieza;
    }

    [Fact]
    public void ControlDePieza()
    {
        Jugar();
        LogicaTetrominos t = Colocar("T", 4, 17);
        Lineas("1", "LeftArrow");
        Assert.Equal("2,16 3,16 4,16 3,15", Bloques(t));
        // After a rotation, the block order changes with the shape.
        Lineas("D", "UpArrow");
        Assert.Equal("4,17 4,16 4,15 3,16", Bloques(t));
        // While paused, moves and rotations leave the piece where it was.
        Lineas("Escape", "RightArrow", "W");
        Assert.Equal("4,17 4,16 4,15 3,16", Bloques(t));
    }

    [Fact]
    public void MovimientoYGiroDeshechosEnParedYBloque()
    {
        Jugar();
        Soltar("O", 2);
        LogicaTetrominos i = Colocar("I", 1, 3);
        Lineas("1");
        string antes = Bloques(i);
        Lineas("LeftArrow");
        Assert.Equal(antes, Bloques(i));
        Lineas("UpArrow");
        Assert.Equal(antes, Bloques(i));

        i = Colocar("I", 6, 1);
        Lineas("1", "LeftArrow");
        Assert.Equal("4,0 5,0 6,0 7,0", Bloques(i));
        Lineas("LeftArrow", "UpArrow");
        Assert.Equal("4,0 5,0 6,0 7,0", Bloques(i));
    }

    [Fact]
    public void GravedadYCaidaRapida()
    {
        Jugar();
        LogicaTetrominos o = Colocar("O", 4, 17);
        Lineas("1", "45");
        Assert.Equal(16, o.transform.position.y);
        Lineas("5");
        Assert.Equal(15, o.transform.position.y);
        // With DownArrow held, the piece falls at least three rows in the same span in which
        // gravity alone moved it one row.
        Lineas("DownArrow 12");
        Assert.True(o.transform.position.y <= 12);
    }

    [Fact]
    public void AterrizajeFijaPuntuaYGeneraLaSiguiente()
    {
        Jugar();
        LogicaTetrominos t = Soltar("T", 4);
        Assert.False(t.enabled);
        Assert.Equal(4, UI.Instance.Score);
        Assert.NotNull(Cayendo());
        Lineas("LeftArrow");
        // Keys no longer move a landed piece, and its cells stay marked '#' on the board.
        Assert.Equal("3,1 4,1 5,1 4,0", Bloques(t));
        Assert.Equal('#', Juego.Celda(4, 0));
    }

    [Fact]
    public void LineaCompletaSeBorraYBajaLoDeArriba()
    {
        Jugar();
        Soltar("I", 1);
        Soltar("I", 5);
        Soltar("O", 8);
        Assert.Equal(115, UI.Instance.Score);
        Assert.Equal(1, UI.Instance.Lineas);
        Assert.Equal("........##", Fila(0));
        Assert.Equal('.', Juego.Celda(8, 1));
    }

    [Fact]
    public void DosLineasALaVezBajanDosFilas()
    {
        Jugar();
        Soltar("I", 1);
        Soltar("I", 5);
        Soltar("I", 1);
        Soltar("I", 5);
        Soltar("T", 1);
        Soltar("O", 8);
        Assert.Equal(229, UI.Instance.Score);
        Assert.Equal(2, UI.Instance.Lineas);
        Assert.Equal(".#........", Fila(0));
        Assert.Equal("###.......", Fila(1));
        Assert.Equal('.', Juego.Celda(1, 2));
    }

    [Fact]
    public void NivelPorLineasYVelocidadPorNivel()
    {
        Jugar();
        LogicaTetrominos pieza = Cayendo();
        // Each tuple sets the lines total and expects a level and a fall time. Across these rows,
        // the fall time drops by 0.05 per level: 0.8 at level 0, 0.25 at 11 and 0.2 at 12.
        foreach ((int lineas, int nivel, float caida) in new[] { (2, 0, 0.8f), (3, 1, 0.75f), (101, 11, 0.25f), (102, 12, 0.2f) })
        {
            UI.Instance.Lineas = lineas;
            Lineas("2");
            Assert.Equal(nivel, UI.Instance.NivelDificultad);
            Assert.Equal(caida, pieza.tiempoCaida);
            Assert.Contains("Nivel " + nivel, Juego.Pantalla());
        }
    }

    [Fact]
    public void FinDePartidaRecargaYLaNuevaPartidaSigueGenerando()
    {
        Jugar();
        UI ui = UI.Instance;
        for (int i = 0; i < 9; i++)
        {
            Soltar("O", 0);
        }
        // The stack of O pieces at column 0 ends the game, but the reload waits: UI is still the
        // same instance until more input runs.
        Assert.Same(ui, UI.Instance);
        Lineas("70");
        Assert.NotSame(ui, UI.Instance);
        Assert.Equal(0, UI.Instance.Score);
        Assert.Equal('.', Juego.Celda(0, 0));
        LogicaTetrominos t = Soltar("T", 4);
        Assert.False(t.enabled);
        Assert.NotNull(Cayendo());
    }

    [Fact]
    public void MarcadorYVistaDeLaSiguientePieza()
    {
        Jugar();
        string siguiente = GenerarTetratominos.Instance.CalcularPieza();
        Assert.Equal(new[] { "Tetromino " + siguiente + " 1(Clone)" }, Vistas());
        Soltar("T", 4);
        Lineas("1");
        Assert.Equal("Tetromino " + siguiente + "(Clone)", Cayendo().gameObject.name);
        Assert.Equal(new[] { "Tetromino " + GenerarTetratominos.Instance.CalcularPieza() + " 1(Clone)" }, Vistas());
        Assert.Contains("Score 4  Lineas 0  Nivel 0", Juego.Pantalla());
    }

    [Fact]
    public void PausaReanudaReiniciaYSale()
    {
        Jugar();
        Animator animator = Raiz("menuPausa").GetComponent<Animator>();
        Lineas("Escape");
        Assert.True(MenuPausa.Instance.juegoPausado);
        Assert.True(animator.GetBool("Enter"));
        Assert.Contains("PAUSA", Juego.Pantalla());
        // The freeze lags behind the pause: timeScale is still 1 right after Escape and becomes 0
        // only after the later line.
        Assert.Equal(1f, Time.timeScale);
        Lineas("30");
        Assert.Equal(0f, Time.timeScale);
        Lineas("Escape", "30");
        Assert.True(animator.GetBool("Exit"));
        Assert.False(MenuPausa.Instance.juegoPausado);
        Assert.DoesNotContain("PAUSA", Juego.Pantalla());
        // Leaving the menu before the pause wait ends cancels the freeze still waiting.
        Lineas("Escape", "5", "Escape", "60");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MenuPausa.Instance.juegoPausado);

        MenuPausa pausa = MenuPausa.Instance;
        // Restart reloads the scene, so a new MenuPausa instance replaces the old one.
        Lineas("Escape", "5", "Restart", "70");
        Assert.NotSame(pausa, MenuPausa.Instance);
        Lineas("Escape", "30", "Salir", "70");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void OpcionesSeGuardanYSeLeenAlVolverYAlReiniciar()
    {
        Lineas("PantallaCompleta 1", "Resolucion 1", "FrameRate 30", "VSync 1");
        Assert.Equal(1600, Screen.width);
        // Changing vertical sync marks the frame rate as "(bloqueado)", and resolution index 1
        // selects 1600 x 900 from the listed options.
        string opciones = "PantallaCompleta True  VSync True\nResolucion 1 [1280 x 720, 1600 x 900, 1920 x 1080] 1600 x 900\nFrameRate 30 (bloqueado)  30";
        Assert.Contains(opciones, Juego.Pantalla());
        Lineas("Volver", "70");
        Assert.Contains(opciones, Juego.Pantalla());
        // A new run reads the same preferences file, so the saved options show again.
        Iniciar();
        Assert.Contains(opciones, Juego.Pantalla());
    }

    [Fact]
    public void FrameRateIlimitadoYVSyncBloqueaYAtenua()
    {
        Lineas("FrameRate 0");
        Assert.Contains("FrameRate 0  ILIMITADOS", Juego.Pantalla());
        Lineas("VSync 1");
        Assert.Contains("FrameRate 0 (bloqueado)", Juego.Pantalla());
        // With vertical sync on, the frame-rate texts are drawn at half alpha; turning it off
        // restores them to 1.
        Assert.Contains("Alfa FpsT 0.5  ValueST 0.5  FpsSI 0.5 0.5 0.5", Juego.Pantalla());
        Lineas("VSync 0", "FrameRate 30");
        Assert.Contains("FrameRate 30  30", Juego.Pantalla());
        Assert.Contains("Alfa FpsT 1  ValueST 1  FpsSI 1 1 1", Juego.Pantalla());
    }

    [Fact]
    public void OpcionesGuardadasSeAplicanAlCargarLaPartida()
    {
        Lineas("PantallaCompleta 1", "VSync 1", "Resolucion 1");
        // The screen and sync values are changed here so that the later asserts can only pass if
        // loading the game applies the saved options.
        Screen.SetResolution(1920, 1080, false);
        QualitySettings.vSyncCount = 0;
        Jugar();
        Assert.Equal(1600, Screen.width);
        Assert.Equal(900, Screen.height);
        Assert.True(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.vSyncCount);
    }

    [Fact]
    public void FpsSeMuestraAplicaElLimiteYSobreviveALasCargas()
    {
        Lineas("Return", "100");
        // Return turns the frame-time label on, and 16.7 ms matches 60 fps. After the limit is set
        // to 30, the label reads 33.3 ms.
        Assert.Equal(new[] { "16.7 ms (60 fps)" }, GUI.labels);
        Lineas("FrameRate 30", "150");
        Assert.Equal(new[] { "33.3 ms (30 fps)" }, GUI.labels);
        Lineas("Volver", "70");
        // Returning to the menu does not add a second Fps object.
        Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), raiz => raiz.GetComponent<Fps>() != null);
        Jugar();
        Assert.Equal(new[] { "33.3 ms (30 fps)" }, GUI.labels);
        Lineas("Return");
        Assert.Empty(GUI.labels);
    }

    [Fact]
    public void TransicionEsperaAntesDeCargarOSalir()
    {
        Lineas("Jugar", "30");
        Assert.Equal(0, Escena());
        // The transition animation starts, but the scene change waits until more input has run;
        // quitting waits the same way.
        Assert.True(Raiz("Transición").GetComponent<Animator>().GetBool("Transicion"));
        Lineas("40");
        Assert.Equal(1, Escena());
        Iniciar();
        Lineas("Salir", "30");
        Assert.False(Application.hasQuit);
        Lineas("40");
        Assert.True(Application.hasQuit);
    }
}
