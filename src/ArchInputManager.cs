/*
 * Maps game actions to physical keys and axes and tracks their state frame by frame. A text
 * setting, taken from PlayerPrefs or from a default file in StreamingAssets, is parsed line by
 * line into one ArchInputInternal per ArchActionCode, and each of these holds a list of key or
 * axis units. Every frame the MonoBehaviour Update refreshes each stored input: it ORs its units'
 * presses, sums and clamps their axes, and keeps the previous press state for edge detection.
 * Callers read the result through GetInput, which falls back to an unbound input for actions that
 * have no entry.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class ArchInputManager : SingletonMonoBehaviour<ArchInputManager>
{
    /// <summary>
    /// Direction filter for a binding, written as a leading '+' or '-' in the setting text. The
    /// numeric values double as the sign a held key adds to the axis, so NORMAL keys add 0.
    /// </summary>
    private enum AxiType
    {
        NORMAL = 0,
        INC = 1,
        DEC = (-1),
    }

    /// <summary>
    /// One action's binding made of any number of units. The action counts as pressed while any
    /// unit is pressed, and its axis is the clamped sum of all units; state changes only in Update,
    /// so every read between two updates sees the same snapshot.
    /// </summary>
    private class ArchInputInternal : ArchInput
    {
        private interface ArchInputUnit
        {        
            string GetKeyCode();
            float GetAxi();
            bool isPressed{ get; }
        }
        
        private class ArchKeyUnit : ArchInputUnit
        {
            private KeyCode keyCode;
            private AxiType axiType;

            public ArchKeyUnit(KeyCode keyCode, AxiType axiType = AxiType.NORMAL)
            {
                this.keyCode = keyCode;
                this.axiType = axiType;
            }

            public string GetKeyCode ()
            {
                return keyCode.ToString ();
            }

            /// <summary>
            /// A held key yields the sign of its AxiType, which is +1 for INC, -1 for DEC and 0 for
            /// NORMAL, so a plain key counts as a press but never moves the axis.
            /// </summary>
            public float GetAxi()
            {
                if(WindowsInput.WinInput.GetKey(keyCode))
                {
                    return (int)axiType;
                }

                return 0.0f;
            }

            public bool isPressed
            {
                get
                {
                    return WindowsInput.WinInput.GetKey(keyCode);
                }
            }
        }

        private class ArchAxiUnit : ArchInputUnit
        {
            private string axiKey;

            private AxiType axiType;
            
            public ArchAxiUnit(string axiKey, AxiType axiType = AxiType.NORMAL)
            {
                this.axiKey = axiKey;
                this.axiType = axiType;
            }
            
            /// <summary>
            /// INC keeps only the positive half of the axis and DEC only the negative half; for
            /// example, a reading of -0.6 gives 0 under INC and -0.6 under DEC or NORMAL.
            /// </summary>
            public float GetAxi()
            {
                float axi = Input.GetAxis(axiKey);
                switch (axiType) {
                case AxiType.INC: return Mathf.Clamp01 (axi);
                case AxiType.DEC: return Mathf.Clamp (axi, -1, 0);
                }
                return axi;
            }
            public string GetKeyCode ()
            {
                return axiKey;
            }
            public bool isPressed
            {
                // Uses a 0.1 dead zone. For a directed unit the reading is first multiplied by its
                // sign, so under DEC a reading of -0.5 becomes 0.5 and counts as pressed, while
                // +0.5 does not.
                get
                {
                    float axi = Input.GetAxis(axiKey);
                    if(axiType == AxiType.NORMAL)
                    {
                        return Mathf.Abs (axi) > 0.1f;
                    }
                    return axi * (int)axiType > 0.1f;
                }
            }
        }

        List<ArchInputUnit> inputUnits;

        /// <summary>
        /// Press state from the previous and the current Update; together they drive isKeyDown and
        /// isKeyUp.
        /// </summary>
        bool preKeyState = false;
        bool keyState = false;
        float axi = 0;
        /// <summary>
        /// Time.time of the last Update in which any unit was pressed; it starts at 0.
        /// </summary>
        float time = 0;

        public ArchInputInternal()
        {
            inputUnits = new List<ArchInputUnit>();
        }

        /// <summary>
        /// Returns each unit's key or axis name in binding order, keeping duplicates.
        /// </summary>
        public List<string> GetKeyCodes()
        {
            List<string> keyCodes = new List<string> ();
            for (int i = 0; i < inputUnits.Count; ++i) {
                keyCodes.Add (inputUnits[i].GetKeyCode ());
            }
            return keyCodes;
        }

        public void BindKey(KeyCode keyCode, AxiType axiType = AxiType.NORMAL)
        {
            inputUnits.Add (new ArchKeyUnit (keyCode, axiType));
        }

        public void BindKey(string axeCode, AxiType axiType = AxiType.NORMAL)
        {
            inputUnits.Add (new ArchAxiUnit (axeCode, axiType));
        }

        public void Update()
        {
            // The current state moves into preKeyState before it is recomputed, so isKeyDown holds
            // for exactly one Update after a change from released to pressed, and isKeyUp for one
            // Update after the reverse.
            preKeyState = keyState;
            keyState = false;
            for(int i = 0 ; i < inputUnits.Count ; ++i)
            {
                keyState |= inputUnits[i].isPressed;
            }

            axi = 0;
            for (int i = 0; i < inputUnits.Count; ++i)
            {
                axi += inputUnits[i].GetAxi();
            }
            // Example: -LeftArrow and +RightArrow held together sum to 0, and a pad axis at 0.8
            // plus a held +key sums to 1.8, which clamps to 1.
            axi = Mathf.Clamp(axi, -1, +1);

            if(keyState)
            {
                time = UnityEngine.Time.time;
            }
        }

        public float GetAxi ()
        {
            return axi;
        }

        public bool isPressed
        {
            get
            {
                return keyState;
            }
        }

        public bool isKeyDown
        {
            get
            {
                return !preKeyState && keyState;
            }
        }

        public bool isKeyUp
        {
            get
            {
                return preKeyState && !keyState;
            }
        }

        /// <summary>
        /// True for three seconds of game time after the last pressed Update. Because time starts
        /// at 0, it is also true during the first three seconds of Time.time.
        /// </summary>
        public bool IsUsedRecently()
        {
            return (time + 3.0f) > UnityEngine.Time.time;
        }
    }

    /// <summary>
    /// Names of every KeyCode member, used by ReadKeyParam to tell key names from axis names by an
    /// exact, case-sensitive match.
    /// </summary>
    List<string> cachedCode = new List<string>(Enum.GetNames(typeof(KeyCode)));

    Dictionary<ArchActionCode, ArchInputInternal> keys = new Dictionary<ArchActionCode, ArchInputInternal>();

    /// <summary>
    /// Returned for actions that have no entry. It binds no units and is not stored in keys, so
    /// this manager never updates it and it keeps reporting no press and a zero axis.
    /// </summary>
    readonly ArchInputInternal NULL_INPUT = new ArchInputInternal();

    bool inited = false;

    /// <summary>
    /// Each line has the form ACTION=param,param, and anything after // is dropped; lines without
    /// exactly one '=' are skipped. An unknown action name makes Enum.Parse throw, which is logged
    /// and loses only that line. A later line for the same action replaces the earlier binding, and
    /// actions not named keep whatever entry keys already held.
    /// </summary>
    public void ParseSettingFile(string settingFile)
    {
        // The string is wrapped in a stream only so that StreamReader can split it into lines.
        MemoryStream ms = new MemoryStream ();
        StreamWriter sw = new StreamWriter (ms);
        sw.Write (settingFile);
        sw.Flush ();
        ms.Position = 0;

        using(StreamReader sr = new StreamReader(ms))
        {
            while(sr.Peek() >= 0)
            {
                string[] cmd = sr.ReadLine().Split(new string[]{ "//" }, StringSplitOptions.None) [0].Split ('=');

                if(cmd.Length != 2)
                {
                    continue;
                }

                try
                {
                    ArchActionCode action = (ArchActionCode)Enum.Parse(typeof(ArchActionCode), cmd[0]);
                    keys[action] = ReadKeyParam(cmd[1]);
                }
                catch(Exception e)
                {
                    ArchLogger.Error ("[ArchInputManager.Setting] " + e.Message);
                }
            }
        }
    }
    
    /// <summary>
    /// Example: "UpArrow, +Vertical" yields a NORMAL key unit for UpArrow and an axis unit for
    /// Vertical limited to its positive half. Empty parameters are skipped, so the result may bind
    /// no units at all.
    /// </summary>
    ArchInputInternal ReadKeyParam(string strParam)
    {
        ArchInputInternal archInput = new ArchInputInternal ();
        string[] keyParams = strParam.Split (',');
        for(int i = 0 ; i < keyParams.Length ; ++i)
        {
            string str = keyParams[i].Trim();
            if(string.IsNullOrEmpty(str))
            {
                continue;
            }

            AxiType axiType = GetAxiType(str[0]);
            if(axiType != AxiType.NORMAL)
            {
                // Strips the sign so that the rest is matched as a plain key or axis name.
                str = str.Substring(1);
            }

            if(cachedCode.Contains(str))
            {
                KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), str);
                archInput.BindKey(keyCode, axiType);
            }
            else
            {
                try
                {
                    // Unity's Input.GetAxis throws for an axis name that is not set up, so this
                    // probe keeps unknown names out; the error is logged and only that parameter
                    // is dropped.
                    Input.GetAxis(str);
                    archInput.BindKey(str, axiType);
                }
                catch(Exception e)
                {
                    ArchLogger.Error ("[ArchInputManager.Setting] " + e.Message);
                }
            }
        }
        return archInput;
    }

    string ConvertJoystickIndex (string keyName)
    {
        if (keyName.Contains ("JoystickButton"))
        {
            switch (Convert.ToInt32 (keyName.Substring (14,1)))
            {
            case 0: return KeyCode.JoystickButton16.ToString ();
            case 1: return KeyCode.JoystickButton17.ToString ();
            case 2: return KeyCode.JoystickButton18.ToString ();
            case 3: return KeyCode.JoystickButton19.ToString ();
            case 4: return KeyCode.JoystickButton13.ToString ();
            case 5: return KeyCode.JoystickButton14.ToString ();
            case 6: return KeyCode.JoystickButton10.ToString ();
            case 7: return KeyCode.JoystickButton9.ToString ();
            case 8: return KeyCode.JoystickButton11.ToString ();
            case 9: return KeyCode.JoystickButton12.ToString ();
            }
        }
        return keyName;
    }

    AxiType GetAxiType(char axi)
    {
        switch (axi) {
        case '+': return AxiType.INC;
        case '-': return AxiType.DEC;
        default: return AxiType.NORMAL;
        }
    }

    void ClearKeySetting()
    {
        keys.Clear();
        ArchActionCode[] actions = (ArchActionCode[])Enum.GetValues(typeof(ArchActionCode));
        foreach(ArchActionCode action in actions)
        {
            keys.Add(action, null);
        }
    }

    /// <summary>
    /// The default text comes from BaseKeySetting.dat and is used only when PlayerPrefs has no
    /// string under key. The file is read even when a saved setting exists, so it must be present.
    /// inited records whether a non-empty setting was parsed.
    /// </summary>
    public void LoadSettingFile(string key)
    {
        string init = Application.streamingAssetsPath + "/BaseKeySetting.dat";
        string info;
        using (StreamReader sr = new StreamReader (init)) {
            info = sr.ReadToEnd ();
        }
        string settingFile = PlayerPrefs.GetString (key, info);
        
        if (!string.IsNullOrEmpty (settingFile)) {
            ParseSettingFile (settingFile);
            inited = true;
        } else {
            ArchLogger.Error("[ArchInputManager.LoadSettingFileFromPlayerPrefs] setting file is not exist");
            inited = false;
        }
    }

    /// <summary>
    /// Runs once per frame and advances every bound input, so key-down and key-up edges are
    /// measured between consecutive frames.
    /// </summary>
    void Update()
    {
        foreach (ArchInputInternal input in keys.Values)
        {
            input.Update();
        }
    }

    public ArchInput GetInput(ArchActionCode archActionCode)
    {
        if(keys.ContainsKey(archActionCode))
        {
            return keys[archActionCode];
        }

        return NULL_INPUT;
    }
}
