// The host's part, which Unity's player does for the game: it builds each scene's objects when the
// scene loads, runs the frames and passes the user's typed clicks, keys, waits and settings on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Run advances the clock by this much per frame.
    /// </summary>
    const float FrameSeconds = 1f / 30;

    // Dialogs, menus and panels that the scripts open only on a user's action.
    static readonly string[] Hidden = ("CartMenu MessageMenu MessageAddedCoins MessageNoConnection MessageQuitConfirm MessageBuyConfirm " +
        "MessageRateUs CarSelection CarSelectionBottom TerrainSelection TerrainSelectionBottom CarControlMenu CarControlMenuBottom " +
        "TerrainSelectionLoading SettingsMenu CarPaintBtns CarPaintBottom pnlBuyRaceDrive GamePause GameResult txtDriftMaster " +
        "imgAdsCoins txtTitleAdsCoins1 txtAdsCoins2").Split(' ');

    // Objects that stand inside another, as child:parent.
    static readonly Dictionary<string, string> Parents = ("MessageText:MessageMenu imgLoadingBar:TerrainSelectionLoading " +
        "txtLoadingPercentage:TerrainSelectionLoading LoadingIcon:TerrainSelectionLoading ImgEngineBGValue:CarSelection " +
        "ImgSpeedBGValue:CarSelection ImgDriftingBGValue:CarSelection ImgHandlingBGValue:CarSelection CarSelectionPaint:CarSelection " +
        "BtnsLeftRight:CarSelection CarSelectionPrices:CarSelection CarPaintBtns:CarSelection Swatch:CarPaintBtns " +
        "btnNext:CarSelectionBottom btnBuyCar:CarSelectionBottom BtnWatchAds:CarSelectionBottom btnCarSelectionBottomBack:CarSelectionBottom " +
        "ImgCost:CarSelectionPrices txtCost:CarSelectionPrices btnImgAdsCost:CarSelectionPrices btnTxtAdsCost:CarSelectionPrices " +
        "txtTime:GameControls txtScore:GameControls ScoreCountForCurrentDrift:GameControls txtDriftMaster:GameControls " +
        "txtBestScore:GamePause txtCurrentCoins:GamePause ToggleSfx:GamePause txtFinalScore:GameResult txtNoDamage:GameResult " +
        "txtFinalScoreCoins:GameResult txtFinalTotalCoins:GameResult GameResultButtons:GameResult btnAds:GameResult " +
        "imgAdsCoins:GameResult txtTitleAdsCoins1:GameResult txtAdsCoins2:GameResult btnTxtTitleAds1:btnAds btnTxtAd2:btnAds")
        .Split(' ').Select(pair => pair.Split(':')).ToDictionary(pair => pair[0], pair => pair[1]);

    /// <summary>
    /// Objects made by Obj for the current scene, by name; cleared on each scene load.
    /// </summary>
    static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    static Game()
    {
        // Build runs for each scene that loads, the first one from Start included.
        SceneManager.sceneLoaded += Build;
        // Main checks HasQuit before reading each line, so the quitting frame's screen still
        // prints.
        Application.quitting += () => HasQuit = true;
    }

    public static bool HasQuit { get; private set; }

    public static void Main()
    {
        Console.WriteLine(Start());
        string line;
        while (!HasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e)
            {
                // Invoke wraps the clicked method's own exception, so the inner message is shown;
                // a bad line, such as one missing a word, also ends here and the loop goes on.
                Console.WriteLine("Cannot do that: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>Starts the game at the main menu and returns the first screen.</summary>
    public static string Start()
    {
        HasQuit = false;
        SceneManager.LoadScene("MainMenu");
        // An empty line runs one frame only, in which the behaviours get their Awake and Start.
        return Run("");
    }

    /// <summary>Does what one typed line says, runs one frame and returns the screen.</summary>
    public static string Run(string line)
    {
        // An empty line gives no words; FirstOrDefault is then null and, like an unknown first
        // word, matches no case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                Click(words[1], words.Skip(2).ToArray());
                break;
            case "key":
                // The key is held for the one frame that Run runs below.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Worked through, wait 2 gives 2 / (1/30) = 60: this loop runs 59 frames and the
                // one at the end of Run makes 60.
                double frames = Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameSeconds);
                for (int frame = 1; frame < frames; frame++)
                {
                    PlayerLoop.Run(FrameSeconds);
                }
                break;
            case "set":
                Set(words[1], words[2]);
                break;
        }
        // Every line ends with exactly one frame, whose Update and coroutines the returned screen
        // then shows.
        PlayerLoop.Run(FrameSeconds);
        return Screen();
    }

    /// <summary>The scene's object of that name, shown or hidden.</summary>
    public static GameObject Obj(string name)
    {
        // Made on first use; the Text and Image let scripts find either on any named object.
        if (!objects.TryGetValue(name, out GameObject gameObject))
        {
            objects[name] = gameObject = new GameObject(name);
            gameObject.AddComponent<Text>();
            gameObject.AddComponent<Image>();
            // A hidden object's behaviours get no Awake, Start or Update, and it is left off the
            // screen until a script activates it.
            gameObject.SetActive(!Hidden.Contains(name));
            if (Parents.TryGetValue(name, out string parent))
            {
                // The parent is made first by recursion; MessageText, though active itself, stays
                // inactive in the hierarchy until MessageMenu is shown.
                gameObject.transform.SetParent(Obj(parent).transform);
            }
        }
        return gameObject;
    }

    static void Build(Scene scene, LoadSceneMode mode)
    {
        objects.Clear();
        switch (scene.name)
        {
            case "MainMenu":
                EventSystem.current = Obj("EventSystem").AddComponent<EventSystem>();
                Obj("Main Camera").AddComponent<Camera>();
                // Add fills no array fields, so the cars are given here, one built by Car per
                // CarNames entry.
                Add<CanvasManager>("CanvasManager").CarMeshObjs = CanvasManager.CarNames.Select(Car).ToArray();
                Add<PlayServiceManager>("PlayServiceManager");
                QualityManager quality = Add<QualityManager>("QualityManager");
                // The new value is not passed on; SetQuality is called without it.
                quality.ddlQuality.onValueChanged.AddListener(value => quality.SetQuality());
                Add<TotalAds>("TotalAds");
                Add<TotalCoins>("CoinsLabel");
                Add<LoadingSpin>("LoadingIcon");
                // Made now for Click's swatch press; under CarPaintBtns, it is inactive in the
                // hierarchy while that or CarSelection is hidden.
                Obj("Swatch");
                break;
            case "Load_GC":
                Add<UnloadUnusedAssets>("UnloadUnusedAssets");
                Add<LoadingSpin>("Spinner");
                break;
            default:
                Add<TimeCounter>("TimeCounter");
                ResultCanvasManager result = Add<ResultCanvasManager>("ResultCanvasManager");
                result.ToggleSfx.onValueChanged.AddListener(isOn => result.ToggleSfxVolume());
                Obj("txtScore").AddComponent<ScoreCounter>();
                Add<ScoreCountForCurrentDrift>("ScoreCountForCurrentDrift");
                Obj("txtFinalTotalCoins").AddComponent<TotalCoins>();
                Obj("RCCMainCamera").AddComponent<Camera>();
                // playerCar is a Transform field, so Add gives it the Transform of the playerCar
                // object, the same object the next lines fill.
                Add<RCCCarCamera>("RCCMainCamera");
                Obj("playerCar").AddComponent<RCCCarControllerV2>();
                Obj("playerCar").AddComponent<AudioSource>();
                break;
        }
    }

    // Adds the component and gives each of its public fields the object named after the field.
    static T Add<T>(string name) where T : Component
    {
        // The fields are set before the next frame's Awake, so Awake and Start already see them.
        T component = Obj(name).AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(component, Obj(field.Name));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                // Reuses a component already there, such as the Text each Obj has, or else adds
                // one.
                field.SetValue(component, Obj(field.Name).GetComponent(field.FieldType) ?? Obj(field.Name).AddComponent(field.FieldType));
            }
            else if (field.FieldType == typeof(Sprite))
            {
                // Fields of other types keep their own values.
                field.SetValue(component, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)));
            }
        }
        return component;
    }

    // A car whose first child holds the body parts 0 to 9.
    static GameObject Car(string name)
    {
        GameObject car = new GameObject(name);
        car.transform.SetParent(Obj("GameObjects").transform);
        GameObject model = new GameObject(name + "Model");
        model.transform.SetParent(car.transform);
        // Part i is reached as car.transform.GetChild(0).GetChild(i); the car itself is not in
        // objects, so Obj cannot find it.
        for (int part = 0; part < 10; part++)
        {
            GameObject body = new GameObject(name + "Part" + part);
            body.AddComponent<MeshRenderer>();
            body.transform.SetParent(model.transform);
        }
        return car;
    }

    /// <summary>
    /// Active objects only; a null typeName matches any MonoBehaviour, otherwise the short type
    /// name must match exactly.
    /// </summary>
    static IEnumerable<MonoBehaviour> Components(string typeName) =>
        UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(c => typeName == null || c.GetType().Name == typeName);

    // A button press: a public method of a component in the scene. A paint swatch is pressed with
    // its colour, selected through the event system first.
    static void Click(string target, string[] args)
    {
        // Type.Method, or just Method, which takes the first active component with a public method
        // of that name; none found throws.
        string[] names = target.Split('.');
        string methodName = names.Last();
        MonoBehaviour component = Components(names.Length > 1 ? names[0] : null).First(c => c.GetType().GetMethod(methodName) != null);
        MethodInfo method = component.GetType().GetMethod(methodName);
        ParameterInfo[] parameters = method.GetParameters();
        if (parameters.Length == 0 && args.Length > 0)
        {
            // Three or four numbers: red, green, blue, then alpha, which the appended 1 supplies
            // when missing, so 1 0 0 is opaque red.
            float[] rgba = args.Select(arg => float.Parse(arg, CultureInfo.InvariantCulture)).Append(1).ToArray();
            Obj("Swatch").GetComponent<Image>().color = new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
            // Selected before the call, so the method can get the coloured swatch from the event
            // system.
            EventSystem.current.SetSelectedGameObject(Obj("Swatch"));
        }
        // Each argument is converted to its parameter's type with the invariant culture, so 50
        // becomes int 50; extra words are ignored.
        object result = method.Invoke(component, parameters.Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        if (result != null)
        {
            Console.WriteLine(methodName + ": " + result);
        }
    }

    // What a UI control, the inspector or the car writes: Component.member[.member] value.
    static void Set(string path, string value)
    {
        string[] names = path.Split('.');
        // QualityManager.ddlQuality.value 2 takes the first active QualityManager, reads its
        // ddlQuality, then sets value; a field is tried before a property of the same name.
        object target = Components(names[0]).First();
        // A path with only a type name sets nothing, as this loop does not run.
        for (int i = 1; i < names.Length; i++)
        {
            FieldInfo field = target.GetType().GetField(names[i]);
            PropertyInfo property = target.GetType().GetProperty(names[i]);
            if (i < names.Length - 1)
            {
                target = field != null ? field.GetValue(target) : property.GetValue(target);
            }
            else if (field != null)
            {
                field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
            else
            {
                property.SetValue(target, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }

    // The scene's name, the active objects without a parent and each active object's text.
    static string Screen()
    {
        StringBuilder screen = new StringBuilder("[" + SceneManager.GetActiveScene().name + "] ");
        // Inactive objects are skipped, so a hidden menu and all its children are absent from the
        // screen.
        screen.AppendLine(string.Join(", ", UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null).Select(t => t.name)));
        // Empty texts are skipped, so an Obj's Text shows only once a script writes it.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
        {
            screen.AppendLine("  " + text.name + ": " + text.text);
        }
        return screen.ToString();
    }
}
