/*
 * Keeps static bindings for six analog axes and eight buttons, polls them once per frame from one
 * component instance, and publishes the results as MoveVector, RotationVector and per-button
 * flags. Each ControlAxis adds a pair of key bindings to up to two named Unity input axes. Every
 * binding is loaded from and saved to PlayerPrefs under keys built from its display name. In
 * ShowControlsMenu, choosing a slot stores the target in changingButton or changingAxis and
 * switches the screen to a rebind page. That page stays until the choice sets cleanChangingMenu
 * and the next Update clears it. Mouse-button bindings stay inert until the cursor has been locked
 * and the locking left click released.
 */
using UnityEngine;
using System.Text;

public class InputManager : MonoBehaviour {
    #region Axis Controls
    /// <summary>
    /// Static initializers run in textual order, so these six objects exist before AllAxis below
    /// captures them.
    /// </summary>
    public static ControlAxis MovementZ = new ControlAxis("Forward/Backward", "Forward", "Backward", null, KeyCode.W, KeyCode.S);
    public static ControlAxis MovementX = new ControlAxis("Left/Right", "Left", "Right", null, KeyCode.A, KeyCode.D);
    public static ControlAxis MovementY = new ControlAxis("Up/Down", "Up", "Down", null, KeyCode.R, KeyCode.F);
    /// <summary>
    /// Only Pitch passes inverted, so its Inverted starts at -1; with "Mouse Y" as primary it also
    /// starts Smoothed.
    /// </summary>
    public static ControlAxis Pitch = new ControlAxis("Pitch up / down", "Turn up", "Turn down", "Mouse Y", KeyCode.UpArrow, KeyCode.DownArrow, true);
    public static ControlAxis Yaw = new ControlAxis("Yaw left / right", "Turn left", "Turn right", "Mouse X", KeyCode.LeftArrow, KeyCode.RightArrow);
    public static ControlAxis Roll = new ControlAxis("Roll left / right", "Roll left", "Roll right", null, KeyCode.Q, KeyCode.E);
    /// <summary>
    /// Filled by Update each frame and read through the static properties below.
    /// </summary>
    Vector3 _moveVector = new Vector3();
    Vector3 _rotationVector = new Vector3();

    /// <summary>
    /// Goes through Instance, so reading it with no InputManager in the scene creates one.
    /// </summary>
    public static Vector3 MoveVector {
      get {
        return Instance._moveVector;
      }
    }

    public static Vector3 RotationVector {
      get {
        return Instance._rotationVector;
      }
    }

    /// <summary>
    /// Holds the objects, not the fields: reassigning a field leaves this array polling the old
    /// object, which is why ResetDefaults rebuilds it.
    /// </summary>
    protected static ControlAxis[] AllAxis = new ControlAxis[] { MovementX, MovementY, MovementZ, Pitch, Yaw, Roll };
    #endregion

    #region Button Controls
    public static ControlButton IngameMenu = new ControlButton("Ingame menu", KeyCode.Escape);
    public static ControlButton Fire = new ControlButton("Primary fire", KeyCode.Mouse0);
    public static ControlButton Brake = new ControlButton("Brake", KeyCode.Space);
    public static ControlButton Weapon1 = new ControlButton("Primary weapon select/switch", KeyCode.Alpha1);
    public static ControlButton Weapon2 = new ControlButton("Secondary weapon select/switch", KeyCode.Alpha2);
    public static ControlButton Weapon3 = new ControlButton("Special item select/switch", KeyCode.Alpha3);
    public static ControlButton Inventory = new ControlButton("Inventory", KeyCode.Tab);
    public static ControlButton Target = new ControlButton("Target", KeyCode.T);
    protected static ControlButton[] AllButtons = new ControlButton[] { IngameMenu, Fire, Brake, Weapon1, Weapon2, Weapon3, Inventory, Target };
    /// <summary>
    /// A non-null value switches ShowControlsMenu to the rebind page for that binding;
    /// changingPrimary says which slot is being rebound.
    /// </summary>
    protected static ControlButton changingButton = null;
    protected static ControlAxis changingAxis = null;
    protected static bool changingPrimary = true;

    /// <summary>
    /// A binding with two key slots whose Pressed, JustPressed and Released flags are refreshed by
    /// Update; either slot can set a flag.
    /// </summary>
    public class ControlButton {
        public ControlButton(string name, KeyCode primary, KeyCode secondary = KeyCode.None) {
            Name = name;
            Primary = primary;
            Secondary = secondary;
        }

        public string Name;
        public KeyCode Primary;
        public KeyCode Secondary;
        public bool Pressed { get; protected set; }
        public bool JustPressed { get; protected set; }
        public bool Released { get; protected set; }

        /// <summary>
        /// Falls back to the current bindings, so a binding that was never saved keeps its default.
        /// Enum.Parse throws if a stored string is not a KeyCode name. Keys are built only from the
        /// prefix and Name, so any two buttons sharing a Name, including the KeyUp/KeyDown buttons
        /// inside axes, share one PlayerPrefs entry.
        /// </summary>
        public void Load() {
            var p = PlayerPrefs.GetString("ControlButton" + Name + "_Primary", Primary.ToString());
            var s = PlayerPrefs.GetString("ControlButton" + Name + "_Secondary", Secondary.ToString());
            this.Primary = (KeyCode)System.Enum.Parse(typeof(KeyCode), p);
            this.Secondary = (KeyCode)System.Enum.Parse(typeof(KeyCode), s);
        }
        public void Save() {
            PlayerPrefs.SetString("ControlButton" + Name + "_Primary", Primary.ToString());
            PlayerPrefs.SetString("ControlButton" + Name + "_Secondary", Secondary.ToString());
        }
        /// <summary>
        /// Clicking a slot's button starts rebinding that slot. Always returns false.
        /// </summary>
        public bool ShowMenu() {
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label(Name);
                if (GUILayout.Button(Primary.ToString(), GUILayout.Width(100))) {
                    ChangeButton(this);
                }
                if (GUILayout.Button(Secondary.ToString(), GUILayout.Width(100))) {
                    ChangeButton(this, false);
                }
            }
            GUILayout.EndHorizontal();
            return false;
        }
        public void Update() {
            Pressed = Key(Primary) || Key(Secondary);
            Released = KeyUp(Primary) || KeyUp(Secondary);
            JustPressed = KeyDown(Primary) || KeyDown(Secondary);
        }
        /// <summary>
        /// Mouse buttons are gated on mouseUnlocked so the click that locks the cursor does not
        /// also fire a bound action; Key and KeyDown below use the same rule.
        /// </summary>
        protected static bool KeyUp(KeyCode code) {
            switch (code) {
            case KeyCode.Mouse0:
            case KeyCode.Mouse1:
            case KeyCode.Mouse2:
            case KeyCode.Mouse3:
            case KeyCode.Mouse4:
            case KeyCode.Mouse5:
            case KeyCode.Mouse6:
                return Instance.mouseUnlocked && Input.GetKeyUp(code);
            default:
                return Input.GetKeyUp(code);
            }
        }
        protected static bool Key(KeyCode code) {
            switch (code) {
            case KeyCode.Mouse0:
            case KeyCode.Mouse1:
            case KeyCode.Mouse2:
            case KeyCode.Mouse3:
            case KeyCode.Mouse4:
            case KeyCode.Mouse5:
            case KeyCode.Mouse6:
                return Instance.mouseUnlocked && Input.GetKey(code);
            default:
                return Input.GetKey(code);
            }
        }
        protected static bool KeyDown(KeyCode code) {
            switch (code) {
            case KeyCode.Mouse0:
            case KeyCode.Mouse1:
            case KeyCode.Mouse2:
            case KeyCode.Mouse3:
            case KeyCode.Mouse4:
            case KeyCode.Mouse5:
            case KeyCode.Mouse6:
                return Instance.mouseUnlocked && Input.GetKeyDown(code);
            default:
                return Input.GetKeyDown(code);
            }
        }

    }
    #endregion

    /// <summary>
    /// An analog control whose Value adds two key bindings (+1 for KeyUp, -1 for KeyDown) to up to
    /// two named Unity input axes (Primary, Secondary). Check scales, inverts, dead-zones and
    /// optionally clamps each of the two analog axes.
    /// </summary>
    public class ControlAxis {
        public string Name;
        public string Primary;
        public string Secondary;
        public ControlButton KeyUp;
        public ControlButton KeyDown;
        public float DeadZone = 0.2f;
        /// <summary>
        /// Kept as a ±1 float rather than a bool so it multiplies in directly and can be stored
        /// with SetFloat.
        /// </summary>
        public float Inverted = 1;
        public float Sensitivity = 1;
        public bool Smoothed;
        public float Value { get; protected set; }
        /// <summary>
        /// Per-axis clamp bound used by Check; 0 disables clamping, which Load sets for mouse axes.
        /// </summary>
        public float Limit = 1;
        /// <summary>
        /// Smoothing memory for Check; a single field, so the Primary and Secondary checks in one
        /// Update share it.
        /// </summary>
        protected float lastVal;
        /// <summary>
        /// Only the primary analog axis can be given here; Secondary starts null and Limit stays 1
        /// until Load runs.
        /// </summary>
        public ControlAxis(string name, string buttonupName, string buttondownName, string axis, KeyCode up, KeyCode down, bool inverted = false) {
            Name = name;
            this.Primary = axis;
            this.Inverted = inverted ? -1 : 1;
            KeyUp = new ControlButton(buttonupName, up);
            KeyDown = new ControlButton(buttondownName, down);
            // Workaround smoothing of more sensitive mouse controlla
            if (axis == "Mouse X" || axis == "Mouse Y") {
                Smoothed = true;
            }
        }

        /// <summary>
        /// Falls back to current values for anything never saved, then loads the key pair and
        /// recomputes Limit and Smoothed from whatever axis names were loaded.
        /// </summary>
        public void Load() {
            Primary = PlayerPrefs.GetString("ControlAxis" + Name + "_Primary", Primary);
            Secondary = PlayerPrefs.GetString("ControlAxis" + Name + "_Secondary", Secondary);
            DeadZone = PlayerPrefs.GetFloat("ControlAxis" + Name + "_DeadZone", DeadZone);
            Sensitivity = PlayerPrefs.GetFloat("ControlAxis" + Name + "_Sensitivity", Sensitivity);
            Inverted = PlayerPrefs.GetFloat("ControlAxis" + Name + "_Inverted", Inverted);
            KeyUp.Load();
            KeyDown.Load();
            // Mouse controls should not be limited
            if (Primary == "Mouse X" || Primary == "Mouse Y" || Secondary == "Mouse X" || Secondary == "Mouse Y") {
                Limit = 0;
                Smoothed = true;
            }
            else {
                Limit = 1;
                Smoothed = false;
            }
        }
        public void Save() {
            PlayerPrefs.SetString("ControlAxis" + Name + "_Primary", Primary);
            PlayerPrefs.SetString("ControlAxis" + Name + "_Secondary", Secondary);
            PlayerPrefs.SetFloat("ControlAxis" + Name + "_DeadZone", DeadZone);
            PlayerPrefs.SetFloat("ControlAxis" + Name + "_Sensitivity", Sensitivity);
            PlayerPrefs.SetFloat("ControlAxis" + Name + "_Inverted", Inverted);
            KeyUp.Save();
            KeyDown.Save();
        }
        /// <summary>
        /// The inversion, dead-zone and sensitivity rows appear only when at least one analog axis
        /// is bound. The sliders bound dead zone to 0–0.8 and sensitivity to 0.1–2, and changes
        /// take effect at once until Save or Load. Always returns false.
        /// </summary>
        public bool ShowMenu() {
            GUILayout.BeginHorizontal();
            {

                GUILayout.Label(Name);
                if (GUILayout.Button(string.IsNullOrEmpty(Primary) ? "None" : Primary)) {
                    ChangeAxis(this);
                }
                if (GUILayout.Button(string.IsNullOrEmpty(Secondary) ? "None" : Secondary)) {
                    ChangeAxis(this, false);
                }
            }
            GUILayout.EndHorizontal();
            if (!string.IsNullOrEmpty(Primary) || !string.IsNullOrEmpty(Secondary)) {
                Inverted = GUILayout.Toggle(Inverted == -1, "Inverted") ? -1 : 1;
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label(string.Format("Dead zone {0:0.00}", DeadZone));
                    DeadZone = GUILayout.HorizontalSlider(DeadZone, 0, 0.8f);
                }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label(string.Format("Sensitivity {0:0.00}", Sensitivity));
                    Sensitivity = GUILayout.HorizontalSlider(Sensitivity, 0.1f, 2);
                }
                GUILayout.EndHorizontal();
            }
            KeyUp.ShowMenu();
            KeyDown.ShowMenu();
            return false;
        }

        /// <summary>
        /// Keys must update before their Pressed flags are summed. The total is not clamped as a
        /// whole: holding the KeyUp key while a non-mouse axis reads its Limit of 1 gives Value 1 +
        /// 1 = 2.
        /// </summary>
        public void Update() {
            KeyUp.Update();
            KeyDown.Update();
            Value = (KeyUp.Pressed ? 1 : 0) + (KeyDown.Pressed ? -1 : 0);
            Value += Check(Primary) + Check(Secondary);
        }
        /// <summary>
        /// Returns 0 for an unbound slot, and for a mouse axis while the cursor is not locked. In
        /// the mouse case it also resets the smoothing memory so it does not resume with a stale
        /// value.
        /// </summary>
        protected float Check(string axis) {
            if (string.IsNullOrEmpty(axis))
                return 0;
            if (axis == "Mouse X" || axis == "Mouse Y") {
                if (!Screen.lockCursor) {
                    lastVal = 0;
                    return 0;
                }
            }
            float val = Input.GetAxis(axis);
            // Workaround smoothing of more sensitive mouse control
            if (Smoothed) {
                if (val == 0) {
                    if (lastVal > 0.1f) {
                        lastVal -= Time.deltaTime;
                    }
                    else if (lastVal < -0.1f) {
                        lastVal += Time.deltaTime;
                    }
                    else {
                        lastVal = 0;
                    }
                }
                else {
                    lastVal = val;
                }
                val = lastVal;
            }
            // Inversion and sensitivity come first, so the dead zone sees the scaled value: raw
            // 0.3 with sensitivity 0.5 reaches ClampToZero as 0.15, against DeadZone 0.2.
            val = Inverted * val * Sensitivity;
            val = Tools.ClampToZero(val, DeadZone);
            if (Limit != 0) {
                val = Mathf.Clamp(val, -Limit, Limit);
            }
            return val;
        }
    }
    /// <summary>
    /// Index 0 is "None", 1 is "Mouse" and joystick n (from 0) sits at n + 2; ShowChangedAxis uses
    /// these indices as selection-grid positions.
    /// </summary>
    protected static string[] JoyStickNames;
    protected static string[] AxisNames = new string[] { "X", "Y", "3rd", "4th", "5th", "6th" };
    protected static string[] MouseAxisNames = new string[] { "X", "Y", "ScrollWheel" };
    /// <summary>
    /// Builds the joystick list and loads saved bindings; Awake calls it, so it runs again for
    /// every InputManager that wakes.
    /// </summary>
    public static void Initialize() {
        var p = Input.GetJoystickNames();
        InputManager.JoyStickNames = new string[p.Length + 2];
        InputManager.JoyStickNames[0] = "None";
        InputManager.JoyStickNames[1] = "Mouse";
        for (int i = 0; i < p.Length; i++) {
            InputManager.JoyStickNames[i + 2] = p[i];
        }
        LoadControls();
    }
    
    private void Awake() {
      Initialize();
    }

    /// <summary>
    /// Clearing the rebind state here, not inside the GUI code, keeps the rebind page in place for
    /// every GUI event in the frame the choice was made.
    /// </summary>
    private void Update() {
        if (cleanChangingMenu) {
            changingButton = null;
            changingAxis = null;
            cleanChangingMenu = false;
        }
        foreach (var axis in AllAxis) {
            axis.Update();
        }
        foreach (var button in AllButtons) {
            button.Update();
        }
        // X is negated: MovementX binds A to KeyUp (+1) and D to KeyDown (-1), so holding D yields
        // x = +1.
        _moveVector.x = -MovementX.Value;
        _moveVector.y = MovementY.Value;
        _moveVector.z = MovementZ.Value;
        _rotationVector.z = Roll.Value;
        _rotationVector.y = Yaw.Value;
        _rotationVector.x = Pitch.Value;
        // A left or right click while unpaused locks the cursor, and mouseUnlocked stays false
        // until a left button release. The locking click therefore never reaches mouse-bound
        // buttons. After a right click locks the cursor, they stay inert until a later left click
        // is released.
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) {
            if (!Screen.lockCursor && Time.timeScale != 0) {
                Screen.lockCursor = true;
                mouseUnlocked = false;
            }
        }
        if (Input.GetMouseButtonUp(0) && !mouseUnlocked && Screen.lockCursor) {
            mouseUnlocked = true;
        }
    }

    /// <summary>
    /// Finds an existing InputManager or creates a GameObject with one; AddComponent runs its
    /// Awake, which calls Initialize.
    /// </summary>
    protected static InputManager _instance;
    public static InputManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(InputManager)) as InputManager;
                if (_instance == null) {
                    GameObject go = new GameObject("InputManager");
                    _instance = go.AddComponent<InputManager>();
                }
            }
            return _instance;
        }
    }

    protected static GUIContent cancelButton = new GUIContent("Cancel", "Cancel");
    bool mouseUnlocked = false;
    /// <summary>
    /// Scroll position of the bindings list, kept between GUI calls.
    /// </summary>
    protected static Vector2 scrollVector = new Vector2();
    public static void ChangeButton(ControlButton button, bool primary = true) {
        changingButton = button;
        changingPrimary = primary;
    }
    public static void ChangeAxis(ControlAxis axis, bool primary = true) {
        changingAxis = axis;
        changingPrimary = primary;
    }
    /// <summary>
    /// Called on every GUI event while a button is being rebound. Escape is tested first, so it
    /// cancels and cannot be bound here. Otherwise every KeyCode value up to Joystick4Button19 is
    /// polled, and when two keys go down in one frame the later one in loop order wins.
    /// </summary>
    protected static void ShowChangedButton() {
        GUILayout.Label(string.Format("Push any key or mouse or joystick button for {0} or press escape to cancel", changingButton.Name));
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Instance.cleanChangingMenu = true;
        }
        else {
            for (int i = 0; i <= (int)KeyCode.Joystick4Button19; i++) {
                KeyCode code = (KeyCode)i;
                if (Input.GetKeyDown(code)) {
                    if (changingPrimary) {
                        changingButton.Primary = code;
                    }
                    else {
                        changingButton.Secondary = code;
                    }
                    Instance.cleanChangingMenu = true;
                }
            }
        }
    }
    bool cleanChangingMenu;
    /// <summary>
    /// Rebuilds the grid selection from the stored axis name on each call and writes the chosen
    /// name straight back. Names must look like "Mouse X", "Mouse Y", "Mouse ScrollWheel" or
    /// "Joy&lt;digit&gt;-&lt;axis&gt;": "Joy1-3rd" parses to joy 2 (the digit plus one) and ax 2
    /// (the index of "3rd").
    /// </summary>
    protected static void ShowChangedAxis() {
        GUILayout.Label(string.Format("Choose joystick and axis for {0}", changingAxis.Name));
        int joy = 0;
        int ax = 0;
        var axis = changingPrimary ? changingAxis.Primary : changingAxis.Secondary;
        if (string.IsNullOrEmpty(axis)) {
            joy = 0;
        }
        else if (axis.StartsWith("Mouse")) {
            joy = 1;
            if (axis[6] == 'X')
                ax = 0;
            else if (axis[6] == 'Y')
                ax = 1;
            else
                ax = 2;
        }
        else if (axis.StartsWith("Joy")) {
            joy = int.Parse(new string(axis[3], 1)) + 1;
            ax = System.Array.IndexOf(AxisNames, axis.Substring(5));
        }
        var newJoy = GUILayout.SelectionGrid(joy, JoyStickNames, 6);
        if (newJoy != -1)
            joy = newJoy;
        if (joy != 0) {
            ax = GUILayout.SelectionGrid(ax, joy == 1 ? MouseAxisNames : AxisNames, 6);
        }
        switch (joy) {
        case -1:
            break;
        case 0:
            axis = null;
            break;
        case 1:
            switch (ax) {
            case 0:
                axis = "Mouse X";
                break;
            case 1:
                axis = "Mouse Y";
                break;
            case 2:
                axis = "Mouse ScrollWheel";
                break;
            }
            break;
        default:
            // An unrecognised joystick axis suffix leaves ax at -1 from IndexOf, so the previous
            // name is kept.
            if (ax != -1) {
                int j = joy - 1;
                axis = string.Format("Joy{0}-{1}", j, AxisNames[ax]);
            }
            break;
        }
        // Only Smoothed follows the mouse choice here; Limit keeps its value until the next Load.
        changingAxis.Smoothed = joy == 1;
        if (changingPrimary) {
            changingAxis.Primary = axis;
        }
        else {
            changingAxis.Secondary = axis;
        }


        if (GUILayout.Button("Close")) {
            Instance.cleanChangingMenu = true;
        }
    }
    /// <summary>
    /// Returns whether the screen should stay open: false after Save and close, or after Cancel or
    /// Escape. The area starts a quarter in from the top-left, so at 1920×1080 it is 960×810 at
    /// (480, 270), reaching the bottom edge.
    /// </summary>
    public static bool ShowControlsMenu() {
        bool isOpen = true;
        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);
        GUILayout.Label("CONTROLS");
        // Each early return closes the area first, since BeginArea and EndArea must pair within
        // one GUI call.
        if (changingButton != null) {
            // Show changing key menu
            ShowChangedButton();
            GUILayout.EndArea();
            return true;
        }
        if (changingAxis != null) {
            // Show analog input menu
            ShowChangedAxis();
            GUILayout.EndArea();
            return true;
        }
        // Show menu
        scrollVector = GUILayout.BeginScrollView(scrollVector);
        foreach (var axis in AllAxis) {
            axis.ShowMenu();
        }
        foreach (var button in AllButtons) {
            button.ShowMenu();
        }

        GUILayout.EndScrollView();
        GUILayout.BeginHorizontal();
        {
            // Defaults are not written until Save and close; Cancel reloads the saved values onto
            // the new objects.
            if (GUILayout.Button("Reset to Default")) {
                ResetDefaults();
            }
            if (GUILayout.Button("Save and close")) {
                SaveControls();
                isOpen = false;
            }
            // Reloads what was last saved, discarding unsaved edits made in this screen.
            if (GUILayout.Button("Cancel") || Input.GetKeyDown(KeyCode.Escape)) {
                LoadControls();
                isOpen = false;
                changingButton = null;
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
        return isOpen;
    }

    /// <summary>
    /// Replaces every binding object and rebuilds both arrays, since the arrays hold the old
    /// objects. The new mouse axes keep Limit 1 until Load runs.
    /// </summary>
    protected static void ResetDefaults() {
        // Recreate everything :)
        MovementZ = new ControlAxis("Forward/Backward", "Forward", "Backward", null, KeyCode.W, KeyCode.S);
        MovementX = new ControlAxis("Left/Right", "Left", "Right", null, KeyCode.A, KeyCode.D);
        MovementY = new ControlAxis("Up/Down", "Up", "Down", null, KeyCode.R, KeyCode.F);
        Pitch = new ControlAxis("Pitch up / down", "Turn up", "Turn down", "Mouse Y", KeyCode.UpArrow, KeyCode.DownArrow, true);
        Yaw = new ControlAxis("Yaw left / right", "Turn left", "Turn right", "Mouse X", KeyCode.LeftArrow, KeyCode.RightArrow);
        Roll = new ControlAxis("Roll left / right", "Roll left", "Roll right", null, KeyCode.Q, KeyCode.E);
        AllAxis = new ControlAxis[] { MovementX, MovementY, MovementZ, Pitch, Yaw, Roll };

        IngameMenu = new ControlButton("Ingame menu", KeyCode.Escape);
        Fire = new ControlButton("Primary fire", KeyCode.Mouse0);
        Brake = new ControlButton("Brake", KeyCode.Space);
        Weapon1 = new ControlButton("Primary weapon select/switch", KeyCode.Alpha1);
        Weapon2 = new ControlButton("Secondary weapon select/switch", KeyCode.Alpha2);
        Weapon3 = new ControlButton("Special item select/switch", KeyCode.Alpha3);
        Inventory = new ControlButton("Inventory", KeyCode.Tab);
        Target = new ControlButton("Target", KeyCode.T);
        AllButtons = new ControlButton[] { IngameMenu, Fire, Brake, Weapon1, Weapon2, Weapon3, Inventory, Target };

    }

    protected static void LoadControls() {
        foreach (var axis in AllAxis) {
            axis.Load();
        }
        foreach (var button in AllButtons) {
            button.Load();
        }
    }

    protected static void SaveControls() {
        foreach (var axis in AllAxis) {
            axis.Save();
        }
        foreach (var button in AllButtons) {
            button.Save();
        }
    }

}
