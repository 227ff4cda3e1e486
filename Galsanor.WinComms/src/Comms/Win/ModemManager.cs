using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace Galsanor.Comms.Win {
    public enum ModemsChangedEventType {
        ModemAdded,
        ModemRemoved
    }

    /// <summary>
    /// A modem installed in Windows (an entry of the Modem device class).
    /// </summary>
    public class Modem {
        readonly string keyPath;

        public string Name { get; private set; }

        /// <summary>
        /// COM port the modem is attached to, null if Windows does not say.
        /// </summary>
        internal string PortName { get; private set; }

        internal Modem(string keyPath, string name, string portName) {
            this.keyPath = keyPath;
            Name = name;
            PortName = portName;
        }

        /// <summary>
        /// Windows modem log ("Logging" value of the modem's key). Setting it needs admin rights;
        /// without them the value silently stays as it was.
        /// </summary>
        public bool LoggingEnabled {
            get {
                using (var key = Registry.LocalMachine.OpenSubKey(keyPath)) {
                    var v = key?.GetValue("Logging") as byte[];
                    return v != null && v.Length > 0 && v[0] != 0;
                }
            }
            set {
                try {
                    using (var key = Registry.LocalMachine.OpenSubKey(keyPath, true))
                        key?.SetValue("Logging", new byte[] { (byte)(value ? 1 : 0) }, RegistryValueKind.Binary);
                } catch (Exception exc) when (exc is UnauthorizedAccessException || exc is System.Security.SecurityException) {
                }
            }
        }

        public override string ToString() {
            return Name;
        }
    }

    /// <summary>
    /// The modems Windows knows, read from the registry's Modem device class and re-read every
    /// few seconds to report added and removed modems. Where that class does not exist (Mono on
    /// Linux) the list is empty.
    /// </summary>
    public class ModemManager {
        const string CLASS_KEY = @"SYSTEM\CurrentControlSet\Control\Class\{4D36E96D-E325-11CE-BFC1-08002BE10318}";
        const int RESCAN_PERIOD = 5000;

        public static ModemManager Instance { get; } = new ModemManager();

        public event Action<ModemsChangedEventType, Modem> OnModemsChanged;

        /// <summary>
        /// Current list; a rescan replaces it rather than changing it.
        /// </summary>
        public IList<Modem> Modems { get; private set; }

        readonly Timer rescanTimer;

        ModemManager() {
            Modems = scan(new Modem[0]);
            rescanTimer = new Timer(delegate { rescan(); }, null, RESCAN_PERIOD, RESCAN_PERIOD);
        }

        void rescan() {
            var old = Modems;
            var now = scan(old);
            Modems = now;
            foreach (var m in old.Except(now))
                OnModemsChanged?.Invoke(ModemsChangedEventType.ModemRemoved, m);
            foreach (var m in now.Except(old))
                OnModemsChanged?.Invoke(ModemsChangedEventType.ModemAdded, m);
        }

        // Modems still present keep their objects, so callers holding one see the same instance.
        static IList<Modem> scan(IList<Modem> known) {
            var result = new List<Modem>();
            using (var cls = Registry.LocalMachine.OpenSubKey(CLASS_KEY)) {
                if (cls == null)
                    return result;
                foreach (var sub in cls.GetSubKeyNames()) {
                    using (var key = cls.OpenSubKey(sub)) {
                        var name = key?.GetValue("FriendlyName") as string;
                        if (name == null)
                            continue;
                        var portName = (key.GetValue("AttachedTo") ?? key.GetValue("PortName")) as string;
                        var path = CLASS_KEY + "\\" + sub;
                        result.Add(known.FirstOrDefault(m => m.Name == name && m.PortName == portName)
                            ?? new Modem(path, name, portName));
                    }
                }
            }
            return result;
        }
    }
}
