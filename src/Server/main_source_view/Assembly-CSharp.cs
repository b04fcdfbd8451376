/*
 * Drives the in-game HUD and adds an IMGUI settings overlay on top of it. Each frame, Update sets
 * the canvas alpha from SetVisible and shouldShowHud, then feeds the local player's calories,
 * hydration, health, pending health and mounted-vehicle health into the HudElement bars. OnGUI,
 * opened and closed with Insert, draws two draggable windows. One has switches for shadows,
 * terrain grass and a periodic memory cleanup; the other maps a fixed set of chat commands and
 * FastLoot to keys through client console bind commands. Switch states and assigned keys are
 * stored as JSON in cfg/booster_settings.cfg after toggles and bind changes, and Awake reads them
 * back, re-issues the console binds and applies the enabled switches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIHUD : SingletonComponent<UIHUD>, IUIScreen
{
	/// <summary>
	/// JsonUtility shape of the settings file; it needs [Serializable] and public fields, and
	/// bindEntries starts as an empty array so a freshly built object still writes a list.
	/// </summary>
	[Serializable]
	private class BoosterSettings
    {
        public bool shadowsDisabled;
        public bool grassDisabled;
        public bool autoMemoryCleanupEnabled;
        public BindEntry[] bindEntries = new BindEntry[0];
    }

    /// <summary>
    /// One stored bind: the commandBinds key and the KeyCode enum name as text, turned back into a
    /// KeyCode with Enum.Parse on load.
    /// </summary>
    [Serializable]
    private class BindEntry
    {
        public string command;
        public string keyCode;
    }

    public UIChat chatPanel;

    public HudElement Hunger;

    public HudElement Thirst;

    public HudElement Health;

    public HudElement PendingHealth;

    public HudElement VehicleHealth;

    public RawImage compassStrip;

    public CanvasGroup compassGroup;

    public RectTransform vitalsRect;

    /// <summary>
    /// Fetched in Awake; Update only changes its alpha, so a hidden HUD keeps its layout and
    /// components.
    /// </summary>
    protected CanvasGroup canvasGroup;

    /// <summary>
    /// Changed only through SetVisible; combined with shouldShowHud in Update.
    /// </summary>
    private bool visible;

    /// <summary>
    /// Holds the strip's material from before OnEnable swaps in the per-instance copy below.
    /// </summary>
    private Material compassStripMaterial;

    private Material compassStripMaterialInst;

    private bool compassToggle;

    public Text username;

    public RawImage avatar;

    public Text subtitle;

    /// <summary>
    /// Flipped by Insert in OnGUI; while false, OnGUI returns before drawing or capturing keys.
    /// </summary>
    private bool isMenuVisible;
    private bool shadowsDisabled;
    private bool grassDisabled;
    private bool autoMemoryCleanupEnabled;
    private Rect windowRect;
    private Vector2 dragOffset;
    private bool isDragging;
    /// <summary>
    /// Knob position factor per toggle label, 0 for off and 1 for on, recorded the first time that
    /// label is drawn.
    /// </summary>
    private Dictionary<string, float> toggleAnimations;
    private Texture2D circleTexture;
    private Texture2D toggleBackgroundTexture;
    /// <summary>
    /// Keyed by the seven entries from the constructor; every later assignment uses an existing key
    /// or is guarded by ContainsKey, so the key set never grows.
    /// </summary>
    private Dictionary<string, KeyCode> commandBinds;
    /// <summary>
    /// Command waiting for a key press; null when no capture is in progress. Set by DrawBindSetting
    /// and consumed by OnGUI.
    /// </summary>
    private string currentBindingCommand;
    private bool isTyping;
    private Rect bindsWindowRect;
    /// <summary>
    /// Keyed by a caller-chosen name only, so the first color and radius passed for a name are the
    /// ones kept for it.
    /// </summary>
    private Dictionary<string, GUIStyle> styleCache;
    /// <summary>
    /// Shared by all styles with the same color and radius; ClearStyleCache destroys these
    /// textures.
    /// </summary>
    private Dictionary<string, Texture2D> textureCache;
    private Dictionary<string, GUIStyle> labelStyleCache;


	/// <summary>
	/// Does nothing when there is no local player entity, so the bars keep their last values.
	/// </summary>
	private void UpdateVitals()
	{
		if (LocalPlayer.Entity != null)
		{
			Hunger.SetValue(LocalPlayer.Entity.metabolism.calories.value, LocalPlayer.Entity.metabolism.calories.max);
			Thirst.SetValue(LocalPlayer.Entity.metabolism.hydration.value, LocalPlayer.Entity.metabolism.hydration.max);
			Health.SetValue(LocalPlayer.Entity.health, LocalPlayer.Entity.MaxHealth());
			bool vehicleHealthShown = false;
			if (LocalPlayer.Entity.isMounted)
			{
				BaseVehicle mountedVehicle = LocalPlayer.Entity.GetMountedVehicle();
				if (mountedVehicle != null && mountedVehicle.shouldShowHudHealth)
				{
					VehicleHealth.SetValue(mountedVehicle.health, mountedVehicle.MaxHealth());
					vehicleHealthShown = true;
				}
			}
			VehicleHealth.gameObject.SetActive(vehicleHealthShown);
			// Raises the bottom edge of the vitals block from 80 to 108, a 28-unit step, while the
			// vehicle bar is shown, and drops it back to 80 otherwise.
			vitalsRect.offsetMin = new Vector2(vitalsRect.offsetMin.x, vehicleHealthShown ? 108 : 80);
			// Drawn as health plus queued healing, e.g. 60 health with 15 pending fills 75 of 100,
			// so the part beyond Health shows what is still to come.
			PendingHealth.SetValue(LocalPlayer.Entity.health + LocalPlayer.Entity.metabolism.pending_health.value, LocalPlayer.Entity.MaxHealth());
		}
	}

    // Показывает HUD, пока он видим и разрешён, иначе прячет, и обновляет полоски
    private void Update()
    {
        // Vitals below are refreshed even while alpha is 0, so values are current the moment the
        // HUD reappears.
        canvasGroup.alpha = visible && shouldShowHud ? 1f : 0f;
        UpdateVitals();
    }

	/// <summary>
	/// Hidden when the hud graphics convar is off, when an active CameraMan exists, or before the
	/// level finishes loading; shown only if all three checks pass.
	/// </summary>
	private bool shouldShowHud
	{
		get
		{
			using (TimeWarning.New("shouldShowHud", 0.1f))
			{
				if (!ConVar.Graphics.hud)
				{
					return false;
				}
				if (SingletonComponent<CameraMan>.Instance && SingletonComponent<CameraMan>.Instance.isActiveAndEnabled)
				{
					return false;
				}
				if (!LevelManager.isLoaded)
				{
					return false;
				}
				return true;
			}
		}
	}

	/// <summary>
	/// base.Awake runs first so the singleton is registered before the rest of setup.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		canvasGroup = GetComponent<CanvasGroup>();
		MapInterface.SetOpen(false);
		Init();
		windowRect = new Rect(10, 10, 350, 350);
        bindsWindowRect = new Rect(370, 10, 300, 400);
        CreateCircleTexture();
        CreateToggleBackgroundTexture();
        // Runs after the constructor's LoadBindsFromConfig and overwrites both switches and binds
        // from the JSON file, re-issuing console binds for whatever it finds.
        LoadAllSettings();
	}

	/// <summary>
	/// Copies the strip's material so changes stay on this HUD's instance instead of the shared
	/// asset; DontSave keeps the copy out of scene saving.
	/// </summary>
	private void OnEnable()
	{
		compassStripMaterialInst = new Material(compassStrip.material)
		{
			hideFlags = HideFlags.DontSave
		};
		compassStripMaterial = compassStrip.material;
		compassStrip.material = compassStripMaterialInst;
	}

	/// <summary>
	/// Destroys the per-instance copy made in OnEnable, since a runtime Material is not freed by
	/// the garbage collector.
	/// </summary>
	private void OnDisable()
	{
		UnityEngine.Object.DestroyImmediate(compassStripMaterialInst);
	}

	public void SetVisible(bool b)
	{
		visible = b;
	}

	/// <summary>
	/// Sets the caches and the default window rectangles before Awake; the seven bind keys start as
	/// KeyCode.None until a config load fills them.
	/// </summary>
	public UIHUD()
    {
        styleCache = new Dictionary<string, GUIStyle>();
        textureCache = new Dictionary<string, Texture2D>();
        labelStyleCache = new Dictionary<string, GUIStyle>();
        windowRect = new Rect(10, 10, 350, 350);
        dragOffset = Vector2.zero;
        bindsWindowRect = new Rect(370, 10, 300, 400);
        toggleAnimations = new Dictionary<string, float>();

        commandBinds = new Dictionary<string, KeyCode>
    {
        { "/kit", KeyCode.None },
        { "/up", KeyCode.None },
        { "/remove", KeyCode.None },
        { "/tpc", KeyCode.None },
        { "/tpa", KeyCode.None },
        { "/map", KeyCode.None },
		{ "FastLoot", KeyCode.None }
    };

        // Загружаем сохраненные бинды из конфига
        LoadBindsFromConfig();
    }

    /// <summary>
    /// IMGUI calls this several times per frame, once per event, so each block below checks
    /// Event.current.type before acting.
    /// </summary>
    private void OnGUI()
    {
        // Insert открывает и закрывает меню
        if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Insert)
        {
            isMenuVisible = !isMenuVisible;
            // Consumes the Insert press so later GUI code in this pass does not also react to it.
            Event.current.Use();
        }
        if (!isMenuVisible) return;

        // Ожидающий бинд получает следующую нажатую клавишу
        if (currentBindingCommand != null && Event.current.type == EventType.KeyDown)
        {
            // Stores the pressed key even if it was already used by another command; nothing here
            // checks for duplicates.
            commandBinds[currentBindingCommand] = Event.current.keyCode;
            // Slash commands become chat.say binds through ExecuteCommand; the only other key,
            // FastLoot, is bound to the fastloot console command.
            if (currentBindingCommand.StartsWith("/"))
            {
                ExecuteCommand(currentBindingCommand);
            }
            else
            {
                // E.g. pressing H gives "bind h fastloot".
                ConsoleSystem.Run(ConsoleSystem.Option.Client, $"bind {Event.current.keyCode.ToString().ToLower()} fastloot");
            }
            currentBindingCommand = null;
            SaveAllSettings();
        }

        GUIStyle windowStyle = GetCachedStyle("darkBox", new Color(0.1f, 0.1f, 0.1f, 1f), 15);

        GUI.Box(windowRect, "", windowStyle);
        // Window IDs 0 and 1 must differ, or IMGUI treats the two windows as one; the returned
        // rectangle carries the drag movement made by GUI.DragWindow.
        windowRect = GUI.Window(0, windowRect, DrawMainWindow, "");

        // Отображаем окно биндов
        GUI.Box(bindsWindowRect, "", windowStyle);
        // Same pattern as the main window, with ID 1 and its own rectangle.
        bindsWindowRect = GUI.Window(1, bindsWindowRect, DrawBindsWindow, "");

        // Обрабатываем перетаскивание для окон
        if (Event.current.type == EventType.MouseDown && Event.current.button == 0)
        {
            // A press in the top 30 units of a window records the offset between the cursor and
            // that window's corner; the main window is checked first where the two overlap.
            Vector2 mousePos = Event.current.mousePosition;
            Rect headerRect = new Rect(windowRect.x, windowRect.y, windowRect.width, 30);
            
            if (headerRect.Contains(mousePos))
            {
                isDragging = true;
                dragOffset = mousePos - new Vector2(windowRect.x, windowRect.y);
            }
            else
            {
                // Проверяем клик по заголовку окна биндов
                headerRect = new Rect(bindsWindowRect.x, bindsWindowRect.y, bindsWindowRect.width, 30);
                if (headerRect.Contains(mousePos))
                {
                    isDragging = true;
                    dragOffset = mousePos - new Vector2(bindsWindowRect.x, bindsWindowRect.y);
                }
            }
        }
        // Any mouse release ends the drag state.
        if (Event.current.type == EventType.MouseUp)
        {
            isDragging = false;
        }
    }


    /// <summary>
    /// Exceptions from the Steam calls are caught and only their message is logged, so a missing
    /// Steam session does not stop Awake.
    /// </summary>
    private void Init()
    {
        try
        {
            if (username != null && Client.Steam != null)
            {
                // The argument 2 is passed as given to the Steam stats call.
                Client.Steam.Stats.UpdateGlobalStats(2);
                username.text = SteamClient.localName;
                
                if (avatar != null && SingletonComponent<SteamClient>.Instance != null)
                {
                    avatar.texture = SingletonComponent<SteamClient>.Instance.GetAvatarTexture(SteamClient.localSteamID);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Error initializing menu: " + ex.Message);
        }
    }

    /// <summary>
    /// Changes the global QualitySettings shadow level, so it affects every camera, not only this
    /// HUD.
    /// </summary>
    private void ToggleShadows()
    {
        QualitySettings.shadows = shadowsDisabled ? ShadowQuality.Disable : ShadowQuality.All;
        Debug.Log(shadowsDisabled ? "Тени отключены" : "Тени включены");
    }


    /// <summary>
    /// Only terrains present at the moment of the call are changed; a terrain loaded later keeps
    /// its own density.
    /// </summary>
    private void ToggleGrass()
    {
        Terrain[] terrains = FindObjectsOfType<Terrain>();
        foreach (Terrain terrain in terrains)
        {
            terrain.detailObjectDensity = grassDisabled ? 0 : 1;
        }
        Debug.Log(grassDisabled ? "Трава отключена" : "Трава включена");
    }

    /// <summary>
    /// InvokeRepeating with a zero delay runs ClearMemory right away and then every 1800 seconds
    /// until CancelInvoke.
    /// </summary>
    private void ToggleAutoMemoryCleanup()
    {
        if (autoMemoryCleanupEnabled)
        {
            InvokeRepeating("ClearMemory", 0f, 1800f); // 30 минут = 1800 секунд
            Debug.Log("Автоматическая очистка памяти включена");
        }
        else
        {
            CancelInvoke("ClearMemory");
            Debug.Log("Автоматическая очистка памяти отключена");
        }
    }

    /// <summary>
    /// UnloadUnusedAssets starts asynchronously; the collection itself is deferred to the
    /// coroutine.
    /// </summary>
    private void ClearMemory()
    {
        Resources.UnloadUnusedAssets();
        // The coroutine waits for the end of the frame before collecting.
        StartCoroutine(RunGarbageCollection());
    }

    /// <summary>
    /// Builds a fresh label style on each call; GetCachedLabelStyle is the cached form of the same
    /// settings.
    /// </summary>
    private GUIStyle CreateLabelStyle(int fontSize, TextAnchor alignment, Color textColor)
    {
        return new GUIStyle
        {
            fontSize = fontSize,
            alignment = alignment,
            normal = { textColor = textColor }
        };
    }

    /// <summary>
    /// The whole row is one invisible button, so a click anywhere on it flips value through the ref
    /// parameter.
    /// </summary>
    private void DrawModernToggle(Rect position, string label, string description, ref bool value)
    {
        // Анимация изменения состояния
        if (!toggleAnimations.ContainsKey(label))
            toggleAnimations[label] = value ? 1f : 0f;

        // Общий стиль блока
        GUIStyle boxStyle = GetCachedStyle("toggleBox", new Color(0.12f, 0.12f, 0.12f, 1f), 8);

        // Стили текста
        GUIStyle titleStyle = GetCachedLabelStyle(14, TextAnchor.UpperLeft, Color.white);
        // Label styles come from the cache, so repeated OnGUI passes reuse the same objects.
        GUIStyle descStyle = GetCachedLabelStyle(11, TextAnchor.UpperLeft, new Color(0.7f, 0.7f, 0.7f));

        // Отрисовка фона
        GUI.Box(position, "", boxStyle);

        // Текстовые элементы
        GUI.Label(new Rect(position.x + 15, position.y + 5, position.width - 60, 20), label, titleStyle);
        GUI.Label(new Rect(position.x + 15, position.y + 25, position.width - 60, 20), description, descStyle);

        // Размеры переключателя
        float toggleWidth = 40f;
        float toggleHeight = 20f;

        // Позиция переключателя
        Rect toggleBackground = new Rect(
            position.x + position.width - toggleWidth - 15,
            position.y + 15,
            toggleWidth,
            toggleHeight
        );

        // Стили для переключателя
        GUIStyle onStyle = GetCachedStyle("toggleOn", new Color(0.2f, 0.8f, 0.4f, 1f));
        GUIStyle offStyle = GetCachedStyle("toggleOff", new Color(0.3f, 0.3f, 0.3f, 1f));
        GUIStyle knobStyle = GetCachedStyle("toggleKnob", Color.white);

        // Отрисовка переключателя
        GUI.Box(toggleBackground, "", value ? onStyle : offStyle);

        // Анимация движения ползунка
        float knobSize = toggleHeight - 4f;
        // Knob is 16 wide inside a 40-wide track, so it travels 40 - 16 - 4 = 20 units: factor 0
        // puts it 2 units from the left edge, factor 1 puts it 22 units in.
        Rect knob = new Rect(
            toggleBackground.x + 2 + ((toggleWidth - knobSize - 4) * toggleAnimations[label]),
            toggleBackground.y + 2,
            knobSize,
            knobSize
        );
        GUI.Box(knob, "", knobStyle);

        // Обработка клика вместе с обновлением настроек
        if (GUI.Button(position, "", GUIStyle.none))
        {
            // Flipped before the matching Toggle method is chosen, so that method reads the new
            // state.
            value = !value;

            // Применяем соответствующую функцию в зависимости от названия переключателя
            if (label == "Тени")
                ToggleShadows();
            else if (label == "Трава")
                ToggleGrass();
            else if (label == "Очистка памяти")
                ToggleAutoMemoryCleanup();

            // Saved on every click, together with the current binds.
            SaveAllSettings();
        }
	}

    /// <summary>
    /// Uncached builder; each call allocates a new (2 × radius + 1)-square texture, e.g. 31 × 31
    /// for radius 15.
    /// </summary>
    private GUIStyle CreateStyle(Color color, float radius = 0f)
    {
        GUIStyle style = new GUIStyle();

        // The cast truncates, so a radius of 7.5 gives a 16-pixel side.
        int size = (int)(radius * 2 + 1);
        Texture2D tex = new Texture2D(size, size);
        Vector2 center = new Vector2(radius, radius);

        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                Vector2 pos = new Vector2(x, y);
                float distance = Vector2.Distance(pos, center);

                if (distance <= radius)
                {
                    tex.SetPixel(x, y, color);
                }
                else
                {
                    tex.SetPixel(x, y, new Color(0, 0, 0, 0));
                }
            }
        }

        tex.Apply();
        style.normal.background = tex;

        // A border equal to the radius makes IMGUI stretch only the middle of the texture, keeping
        // the rounded corners at their size.
        if (radius > 0)
        {
            style.border = new RectOffset((int)radius, (int)radius, (int)radius, (int)radius);
        }

        return style;
    }

    /// <summary>
    /// Maps a toggle label to its backing field; unknown labels read as false.
    /// </summary>
    private bool GetToggleStateByName(string name)
    {
        switch (name)
        {
            case "Тени": return shadowsDisabled;
            case "Трава": return grassDisabled;
            case "Очистка памяти": return autoMemoryCleanupEnabled;
            default: return false;
        }
    }

    /// <summary>
    /// 32 × 32 white disk: pixel centers are offset by 0.5, e.g. pixel (0,0) sits at (-15.5,-15.5),
    /// about 21.9 from the center, beyond radius 16, so it is clear.
    /// </summary>
    private void CreateCircleTexture()
    {
        int size = 32;
        circleTexture = new Texture2D(size, size);

        float center = size / 2f;
        float radius = size / 2f;

        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                // The +0.5 measures from the pixel center, which keeps the disk symmetric in a
                // grid of even size.
                float dx = x - center + 0.5f;
                float dy = y - center + 0.5f;
                float distance = Mathf.Sqrt(dx * dx + dy * dy);

                if (distance < radius)
                {
                    circleTexture.SetPixel(x, y, Color.white);
                }
                else
                {
                    circleTexture.SetPixel(x, y, Color.clear);
                }
            }
        }

        circleTexture.Apply();
    }

    /// <summary>
    /// 64 × 32 mask made of two ellipses, centered at x = 16 for the left half and x = 48 for the
    /// right half.
    /// </summary>
    private void CreateToggleBackgroundTexture()
    {
        int width = 64;  // Ширина переключателя
        int height = 32; // Высота переключателя

        toggleBackgroundTexture = new Texture2D(width, height);

        // Центр переключателя по высоте
        float centerY = height / 2f;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Определяем, находится ли пиксель в пределах скругленного прямоугольника
                // Учитываем левую (50%) и правую (50%) границы

                // Эллипс для левого скругления
                float leftEllipseX = x < width / 2 ? x - (width / 4) : x - (width * 3 / 4);
                // The y term is multiplied by 4 in the test below, which halves the vertical
                // radius: horizontal radius 16, vertical radius 8 around the middle row.
                float leftEllipseY = y - centerY + 0.5f;

                // Проверяем находится ли точка внутри эллипса для скругления
                bool isInRoundedCorner = Mathf.Sqrt((leftEllipseX * leftEllipseX) + (leftEllipseY * leftEllipseY * 4)) < width / 4;

                // E.g. x = 16, y = 16 gives sqrt(0 + 0.25 × 4) = 1, under 16, so the pixel is
                // white.
                if (isInRoundedCorner)
                {
                    toggleBackgroundTexture.SetPixel(x, y, Color.white);
                }
                else
                {
                    toggleBackgroundTexture.SetPixel(x, y, Color.clear);
                }
            }
        }

        toggleBackgroundTexture.Apply();
    }

    /// <summary>
    /// Draws one bind row; key is the value from the snapshot taken by DrawBindsWindow, not read
    /// live from commandBinds.
    /// </summary>
    private void DrawBindSetting(Rect position, string command, KeyCode key)
    {
        GUIStyle bindBackgroundStyle = GetCachedStyle("bindBox", new Color(0.12f, 0.12f, 0.12f, 1f), 8);
        GUIStyle titleStyle = GetCachedLabelStyle(14, TextAnchor.MiddleLeft, Color.white);

        // Фон
        GUI.Box(position, "", bindBackgroundStyle);

        // Команда
        GUI.Label(new Rect(position.x + 15, position.y + 5, position.width / 2, 20), command, titleStyle);

        // Кнопка бинда
        Rect bindButtonRect = new Rect(position.x + position.width - 100, position.y + 5, 85, 20);
        // Text shows "Нажмите..." while this row waits for a key, "Не задано" for KeyCode.None,
        // otherwise the key name.
        string buttonText = currentBindingCommand == command ? "Нажмите..." :
                           key == KeyCode.None ? "Не задано" : key.ToString();

        // CreateBindButtonStyle builds a new style every time this is drawn.
        if (GUI.Button(bindButtonRect, buttonText, CreateBindButtonStyle()))
        {
            // A second click on a waiting row cancels the capture, clears the bind in the
            // dictionary and saves.
            if (currentBindingCommand == command)
            {
                currentBindingCommand = null;
                commandBinds[command] = KeyCode.None;
                SaveAllSettings();
            }
            else
            {
                // Before waiting for a new key, the old key is bound to an empty command in the
                // console, e.g. "bind k \"\"", and cleared in the dictionary.
                if (key != KeyCode.None)
                {
                    ConsoleSystem.Run(ConsoleSystem.Option.Client, $"bind {key.ToString().ToLower()} \"\"");
                    commandBinds[command] = KeyCode.None;
                }
                currentBindingCommand = command;
            }
        }
    }

    /// <summary>
    /// Copies the skin's button style, so it has to run inside OnGUI, where GUI.skin is available.
    /// </summary>
    private GUIStyle CreateBindButtonStyle()
    {
        return new GUIStyle(GUI.skin.button)
        {
            fontSize = 12,
            alignment = TextAnchor.MiddleCenter,
        };
    }

    /// <summary>
    /// Reads the key already stored for command, e.g. K for "/kit" gives "bind k chat.say /kit".
    /// </summary>
    private void ExecuteCommand(string command)
    {
        ConsoleSystem.Run(ConsoleSystem.Option.Client, $"bind {commandBinds[command].ToString().ToLower()} chat.say {command}");
    }

    /// <summary>
    /// Lays out rows from a running yPos: header at 10, section box from 50 to 300, and toggles at
    /// 130, 185 and 240, each 45 high, so the last one ends at 285.
    /// </summary>
    private void DrawMainWindow(int windowID)
    {
        float yPos = 10;

        // Заголовок окна
        GUIStyle headerStyle = GetCachedLabelStyle(20, TextAnchor.MiddleCenter, Color.white);

        GUIStyle sectionBoxStyle = GetCachedStyle("sectionBox", new Color(0.15f, 0.15f, 0.15f, 1f), 12);

        GUIStyle titleStyle = GetCachedLabelStyle(16, TextAnchor.UpperLeft, Color.white);

        GUIStyle descStyle = GetCachedLabelStyle(12, TextAnchor.UpperLeft, Color.gray);

        // Название меню
        GUI.Label(new Rect(0, yPos, windowRect.width, 30), "FRONT BOOSTER", headerStyle);
        yPos += 40;

        // Секция оптимизации
        GUI.Box(new Rect(20, yPos, windowRect.width - 40, 250), "", sectionBoxStyle);
        GUI.Label(new Rect(30, yPos + 10, windowRect.width - 60, 25), "Оптимизация", titleStyle);
        GUI.Label(new Rect(30, yPos + 35, windowRect.width - 60, 40), "Раздел, отвечающий за основной буст FPS.", descStyle);
        yPos += 80;

        DrawModernToggle(new Rect(30, yPos, windowRect.width - 60, 45), "Тени", "Отключает тени в игре", ref shadowsDisabled);
        yPos += 55;

        DrawModernToggle(new Rect(30, yPos, windowRect.width - 60, 45), "Трава", "Полностью убирает траву", ref grassDisabled);
        yPos += 55;

        DrawModernToggle(new Rect(30, yPos, windowRect.width - 60, 45), "Очистка памяти", "Очищает оп.память с интервалом 30 мин", ref autoMemoryCleanupEnabled);

        // Only the top 30 units drag the window, matching the header area OnGUI checks.
        GUI.DragWindow(new Rect(0, 0, windowRect.width, 30));
    }

    /// <summary>
    /// With seven binds, rows start at y = 90 and step 32, ending at 314; the reset button then
    /// sits at 332.5 to 362.5, inside the box that ends at 370.
    /// </summary>
    private void DrawBindsWindow(int windowID)
    {
        float yPos = 10;

        // Стили
        GUIStyle headerStyle = GetCachedLabelStyle(20, TextAnchor.MiddleCenter, Color.white);

        GUIStyle sectionBoxStyle = GetCachedStyle("bindsBox", new Color(0.15f, 0.15f, 0.15f, 1f), 12);

        GUIStyle descStyle = GetCachedLabelStyle(13, TextAnchor.UpperLeft, Color.gray);

        // Название секции
        GUI.Label(new Rect(0, yPos, bindsWindowRect.width, 30), "БИНДЫ", headerStyle);
        yPos += 40;

        // Секция бинда
        GUI.Box(new Rect(20, yPos, bindsWindowRect.width - 40, 320), "", sectionBoxStyle);
        GUI.Label(new Rect(30, yPos + 10, bindsWindowRect.width - 60, 25), "Настройка горячих клавиш", descStyle);
        yPos += 40;

        // Отображаем все кнопки бинда (по копии: кнопка меняет словарь)
        foreach (var bind in commandBinds.ToList())
        {
            // Each row gets the current value from the copied list, while clicks change
            // commandBinds itself.
            DrawBindSetting(new Rect(30, yPos, bindsWindowRect.width - 60, 30), bind.Key, bind.Value);
            yPos += 32f;
        }

        // Кнопка для сброса всех биндов
        if (GUI.Button(new Rect(30, yPos + 18.5f, bindsWindowRect.width - 60, 30), "Сбросить бинды", CreateBindButtonStyle()))
        {
            // Reset leaves no bind active: it does not reload the defaults from LoadAllSettings.
            ResetBindsToDefault();
        }

        GUI.DragWindow(new Rect(0, 0, bindsWindowRect.width, 30));

        // Saves when this pass's event was consumed while a capture is waiting.
        if (Event.current.type == EventType.Used && currentBindingCommand != null)
        {
            SaveAllSettings();
        }
    }

    /// <summary>
    /// Clears every assigned key in both the console and the dictionary, then saves once at the
    /// end.
    /// </summary>
    private void ResetBindsToDefault()
    {
        // Сохраняем текущие команды, чтобы не изменять коллекцию во время итерации
        List<KeyValuePair<string, KeyCode>> currentBinds = new List<KeyValuePair<string, KeyCode>>();
        // Collects only keys that are set; changing dictionary values while enumerating it
        // directly would break the loop.
        foreach (var bind in commandBinds)
        {
            if (bind.Value != KeyCode.None)
            {
                currentBinds.Add(bind);
            }
        }

        // Отвязываем все кнопки
        foreach (var bind in currentBinds)
        {
            if (bind.Value != KeyCode.None)
            {
                // Unbinding sends an empty command for the key, e.g. "bind x \"\"".
                ConsoleSystem.Run(ConsoleSystem.Option.Client, $"bind {bind.Value.ToString().ToLower()} \"\"");
                commandBinds[bind.Key] = KeyCode.None;
            }
        }

        SaveAllSettings();
        Debug.Log("Все бинды сброшены");
    }

    // Загрузка биндов из конфига
    private void LoadBindsFromConfig()
    {
        // Reads the same file as LoadAllSettings, but line by line: lines starting with "bind "
        // are console-style binds, and lines starting with "{" are parsed as a whole settings
        // object.
        try
        {
            // Relative path, resolved against the process working directory.
            string filePath = "cfg/booster_settings.cfg";
            if (File.Exists(filePath))
            {
                string[] lines = File.ReadAllLines(filePath);
                bool foundBooster = false;

                // Сбрасываем бинды в коде
                foreach (var key in commandBinds.Keys.ToList())
                {
                    commandBinds[key] = KeyCode.None;
                }

                foreach (string line in lines)
                {
                    // E.g. the line bind k "chat.say /kit" splits into three parts at most, so the
                    // quoted command stays whole in parts[2].
                    if (line.StartsWith("bind "))
                    {
                        string[] parts = line.Split(new[] { ' ' }, 3);
                        if (parts.Length >= 3)
                        {
                            // Upper-cased so "k" matches the enum name K; Enum.Parse is
                            // case-sensitive here.
                            string key = parts[1].ToUpper();
                            string command = parts[2].Trim('"');

                            try
                            {
                                // An unknown key name throws, and the inner catch logs it and
                                // moves on to the next line.
                                KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), key);

                                // Обрабатываем FastLoot
                                if (command == "fastloot")
                                {
                                    commandBinds["FastLoot"] = keyCode;
                                    ConsoleSystem.Run(ConsoleSystem.Option.Client, $"bind {key.ToLower()} fastloot");
                                }
                                // Обрабатываем другие бинды
                                else if (command.StartsWith("chat.say "))
                                {
                                    // "chat.say " is nine characters, so Substring(9) of "chat.say
                                    // /kit" gives "/kit"; targets not among the known commands are
                                    // ignored.
                                    string bindTarget = command.Substring(9).Trim('"');
                                    if (commandBinds.ContainsKey(bindTarget))
                                    {
                                        commandBinds[bindTarget] = keyCode;
                                        ConsoleSystem.Run(ConsoleSystem.Option.Client, $"bind {key.ToLower()} chat.say {bindTarget}");
                                    }
                                }
                            }
                            catch
                            {
                                Debug.LogError($"Ошибка парсинга клавиши: {key}");
                            }
                        }
                    }
                    else if (line.StartsWith("{"))
                    {
                        try
                        {
                            // Only the three switch fields are taken from this object; its
                            // bindEntries are not used here.
                            BoosterSettings settings = JsonUtility.FromJson<BoosterSettings>(line);
                            shadowsDisabled = settings.shadowsDisabled;
                            grassDisabled = settings.grassDisabled;
                            autoMemoryCleanupEnabled = settings.autoMemoryCleanupEnabled;
                            foundBooster = true;
                        }
                        catch
                        {
                            Debug.LogError("Ошибка парсинга настроек бустера");
                        }
                    }
                }

                // Применяем настройки после загрузки биндов
                if (foundBooster)
                {
                    // Only switches stored as true are applied; false values leave the engine
                    // state as it is.
                    if (shadowsDisabled) ToggleShadows();
                    if (grassDisabled) ToggleGrass();
                    if (autoMemoryCleanupEnabled) ToggleAutoMemoryCleanup();
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError($"Ошибка загрузки конфига биндов: {ex.Message}");
        }
    }

    // Универсальное сохранение настроек
    private void SaveAllSettings()
    {
        try
        {
            // Written as pretty-printed JSON; a missing cfg folder makes WriteAllText throw, and
            // that is caught and logged below.
            string filePath = "cfg/booster_settings.cfg";

            // Создаем новый конфиг
            string json = JsonUtility.ToJson(new BoosterSettings
            {
                shadowsDisabled = shadowsDisabled,
                grassDisabled = grassDisabled,
                autoMemoryCleanupEnabled = autoMemoryCleanupEnabled,
                bindEntries = commandBinds
                    .Where(kvp => kvp.Value != KeyCode.None)
                    .Select(kvp => new BindEntry
                    {
                        command = kvp.Key,
                        keyCode = kvp.Value.ToString()
                    }).ToArray()
            }, true);

            // Overwrites the whole file, so only binds with a key set survive; unbound commands
            // are simply absent and load back as None.
            File.WriteAllText(filePath, json);
            Debug.Log("Настройки бустера успешно сохранены");
        }
        catch (Exception ex)
        {
            Debug.LogError($"Ошибка сохранения настроек бустера: {ex.Message}");
        }
    }

    // Универсальная загрузка настроек
    private void LoadAllSettings()
    {
        // Awake's loader: parses the whole file as one JSON object, or writes defaults when the
        // file is missing.
        try
        {
            string filePath = "cfg/booster_settings.cfg";
            // A missing file leads to the else branch, which writes defaults and calls this method
            // again.
            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                // JsonUtility.FromJson throws on malformed JSON, and the outer catch logs it with
                // the stack trace, leaving the fields as they were.
                BoosterSettings settings = JsonUtility.FromJson<BoosterSettings>(json);

                if (settings != null)
                {
                    // Применяем настройки
                    shadowsDisabled = settings.shadowsDisabled;
                    grassDisabled = settings.grassDisabled;
                    autoMemoryCleanupEnabled = settings.autoMemoryCleanupEnabled;

                    // Сбрасываем все бинды
                    foreach (var key in commandBinds.Keys.ToList())
                    {
                        commandBinds[key] = KeyCode.None;
                    }

                    // Применяем сохраненные бинды
                    if (settings.bindEntries != null)
                    {
                        // Entries whose command is not already a key are skipped, so the file
                        // cannot add new commands.
                        foreach (var entry in settings.bindEntries)
                        {
                            if (commandBinds.ContainsKey(entry.command))
                            {
                                try
                                {
                                    // A bad key name throws; the catch logs it and leaves that
                                    // command as KeyCode.None.
                                    KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), entry.keyCode);
                                    commandBinds[entry.command] = keyCode;

                                    // Регистрируем команду в консоли
                                    if (entry.command.StartsWith("/"))
                                    {
                                        // E.g. {"command":"/up","keyCode":"Z"} becomes "bind z
                                        // chat.say /up".
                                        ConsoleSystem.Run(ConsoleSystem.Option.Client,
                                            $"bind {keyCode.ToString().ToLower()} chat.say {entry.command}");
                                    }
                                    else if (entry.command == "FastLoot")
                                    {
                                        ConsoleSystem.Run(ConsoleSystem.Option.Client,
                                            $"bind {keyCode.ToString().ToLower()} fastloot");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Debug.LogError($"Ошибка при загрузке бинда {entry.command}: {ex.Message}");
                                    // Keeps the dictionary consistent with the console: a key that
                                    // failed to parse is not left half applied.
                                    commandBinds[entry.command] = KeyCode.None;
                                }
                            }
                        }
                    }

                    // Применяем все оптимизации
                    if (shadowsDisabled) ToggleShadows();
                    // As in LoadBindsFromConfig, only enabled switches are applied.
                    if (grassDisabled) ToggleGrass();
                    if (autoMemoryCleanupEnabled) ToggleAutoMemoryCleanup();

                    Debug.Log("Настройки бустера успешно загружены");
                }
            }
            else
            {
                // Создаем дефолтные настройки
                var defaultSettings = new BoosterSettings
                {
                    shadowsDisabled = false,
                    grassDisabled = false,
                    autoMemoryCleanupEnabled = false,
                    bindEntries = new BindEntry[]
                    {
                        new BindEntry { command = "/kit", keyCode = "K" },
                        new BindEntry { command = "/up", keyCode = "Z" },
                        new BindEntry { command = "/remove", keyCode = "X" },
                        new BindEntry { command = "/tpc", keyCode = "C" },
                        new BindEntry { command = "/map", keyCode = "M" },
						new BindEntry { command = "FastLoot", keyCode = "H" }
                    }
                };

                // Defaults give six of the seven commands a key; "/tpa" is not listed, so it loads
                // as KeyCode.None.
                string json = JsonUtility.ToJson(defaultSettings, true);
                File.WriteAllText(filePath, json);
                // Runs once: the file now exists, so the recursive call takes the read branch; if
                // the write had failed, the exception would have skipped this call.
                LoadAllSettings(); // Перезагружаем для применения дефолтных настроек
            }
        }
        catch (Exception ex)
        {
            Debug.LogError($"Ошибка загрузки настроек бустера: {ex.Message}\nStackTrace: {ex.StackTrace}");
        }
    }

    private IEnumerator RunGarbageCollection()
    {
        yield return new WaitForEndOfFrame();
        // Collects generation 2 in Optimized mode, where the runtime may decide not to collect,
        // without blocking and without compacting.
        System.GC.Collect(2, System.GCCollectionMode.Optimized, false, false);
        Debug.Log("Память очищена");
    }

    /// <summary>
    /// Cache hit returns the stored style whatever color is passed, so each key name must stay tied
    /// to one color and radius.
    /// </summary>
    private GUIStyle GetCachedStyle(string key, Color color, float radius = 0f)
    {
        // IMGUI redraws often, and this lookup avoids building a new texture for each redraw.
        if (styleCache.ContainsKey(key))
            return styleCache[key];

        // Styles with different names can still share one texture through textureCache.
        GUIStyle style = CreateStyleOptimized(color, radius);
        styleCache[key] = style;
        return style;
    }

    // Оптимизированная версия CreateStyle
    private GUIStyle CreateStyleOptimized(Color color, float radius = 0f)
    {
        // Texture key joins the four color channels and the radius, so equal color and radius map
        // to one shared texture.
        string textureKey = $"{color.r}_{color.g}_{color.b}_{color.a}_{radius}";

        Texture2D tex;
        if (!textureCache.ContainsKey(textureKey))
        {
            // Radius 0 gives a 1 × 1 texture whose single pixel lies at distance 0 and takes the
            // color.
            int size = (int)(radius * 2 + 1);
            tex = new Texture2D(size, size);

            Vector2 center = new Vector2(radius, radius);
            Color[] pixels = new Color[size * size];

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    int index = y * size + x;
                    Vector2 pos = new Vector2(x, y);
                    float distance = Vector2.Distance(pos, center);

                    // Fills a pixel array and uploads it once with SetPixels instead of per-pixel
                    // SetPixel calls.
                    pixels[index] = distance <= radius ? color : Color.clear;
                }
            }

            tex.SetPixels(pixels);
            tex.Apply();

            // Stored before the style is built so the line below always finds the entry.
            textureCache[textureKey] = tex;
        }

        GUIStyle style = new GUIStyle();
        style.normal.background = textureCache[textureKey];

        if (radius > 0)
        {
            // Same nine-slice border as CreateStyle: corners keep the radius size while the middle
            // stretches.
            style.border = new RectOffset((int)radius, (int)radius, (int)radius, (int)radius);
        }

        return style;
    }

    /// <summary>
    /// Keyed by every parameter, so unlike GetCachedStyle, different colors never collide.
    /// </summary>
    private GUIStyle GetCachedLabelStyle(int fontSize, TextAnchor alignment, Color textColor)
    {
        // E.g. size 14, UpperLeft, white gives a key of the form label_14_UpperLeft_1_1_1_1.
        string key = $"label_{fontSize}_{alignment}_{textColor.r}_{textColor.g}_{textColor.b}_{textColor.a}";

        if (labelStyleCache.ContainsKey(key))
            return labelStyleCache[key];

        GUIStyle style = new GUIStyle
        {
            fontSize = fontSize,
            alignment = alignment,
            normal = { textColor = textColor }
        };

        labelStyleCache[key] = style;
        return style;
    }

    /// <summary>
    /// Textures are native objects that need an explicit Destroy; after the clear, GetCachedStyle
    /// and GetCachedLabelStyle rebuild on the next draw.
    /// </summary>
    private void ClearStyleCache()
    {
        // Null check skips entries whose texture was already destroyed elsewhere.
        foreach (var tex in textureCache.Values)
        {
            if (tex != null)
                Destroy(tex);
        }
        textureCache.Clear();
        styleCache.Clear();
        labelStyleCache.Clear();
    }
}
