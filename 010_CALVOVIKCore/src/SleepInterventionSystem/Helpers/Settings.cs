/*
 * Keeps the app's persisted settings in Xamarin.Essentials Preferences behind one shared instance
 * that is created on first use. Plain values are stored directly, and objects are stored as
 * Newtonsoft.Json strings. Several object properties cache the deserialized value in a field on
 * first read and write JSON back only when a different reference is assigned. Others deserialize a
 * fresh object on every read. Initialize fills in default device and sleep settings when none are
 * stored, moving the auto and monitor settings out of the older SleepSettings list when that list
 * exists. Device settings are saved with type names so that an endpoint held through an interface
 * can be restored, and CheckDeviceUpdateAsync stores the web API's version reply through
 * UpdateDeviceSettings.
 */
namespace SleepInterventionSystem.Helpers
{
    using SelreLix.Core.Mvvm;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using SleepInterventionSystem.Enums;
    using SleepInterventionSystem.Models;
    using SleepInterventionSystem.Net.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;

    /// <summary>
    /// App setting provider.
    /// </summary>
    public class Settings : NotifyPropertyChanged
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards; the private constructor
        /// keeps other code from making a second copy.
        /// </summary>
        private static Settings _instance;

        /// <summary>
        /// Cache of the deserialized user; null means either that no user is stored or that the
        /// stored string has not been read yet.
        /// </summary>
        private UserModel _user;

        /// <summary>
        /// In-memory copy of the theme name; while it is empty, the getter goes to Preferences.
        /// </summary>
        private string currentTheme;

        #region SleepSettings

        /// <summary>
        /// Cached list read from the SleepSettings key; InitializeSleepSettings builds the auto and
        /// monitor settings from it when they are missing.
        /// </summary>
        private List<SleepSettings> sleepSettings;

        /// <summary>
        /// Cache for SleepBandDeviceSettings, filled on first read from the JSON written by
        /// SaveSleepBandDevice.
        /// </summary>
        private SleepBandDeviceSettings _sleepBandDeviceSettings;

        private AutoSleepSettings autoSleepSettings;

        private MonitorSleepSettings monitorSleepSettings;

        private ManualSleepSettings manualSleepSettings;

        /// <summary>
        /// Returns the shared instance, creating it on first access; creating it also reads the
        /// stored user.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Settings();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Deserializes the stored user at once so User is ready without a later read; an empty
        /// stored string leaves _user null.
        /// </summary>
        private Settings()
        {
            if (!string.IsNullOrEmpty(UserString))
            {
                _user = JsonConvert.DeserializeObject<UserModel>(UserString);
            }
        }

        /// <summary>
        /// Fills in default device settings, then sleep settings, for anything not yet stored; call
        /// it before reading those settings if defaults are expected.
        /// </summary>
        public void Initialize()
        {
            InitializeDeviceSettings();
            InitializeSleepSettings();
        }

        /// <summary>
        /// Reads as an empty string when unset; Logout clears it together with the session and
        /// token values.
        /// </summary>
        public string UUID
        {
            get { return Preferences.Get(nameof(UUID), string.Empty); }
            set { Preferences.Set(nameof(UUID), value); }
        }

        public string JSESSIONID
        {
            get
            {
                return Preferences.Get(nameof(JSESSIONID), string.Empty);
            }

            set
            {
                Preferences.Set(nameof(JSESSIONID), value);
            }
        }

        /// <summary>
        /// JSON of the current user, written by the User setter and by each Update method so the
        /// user survives restarts.
        /// </summary>
        private string UserString
        {
            get { return Preferences.Get(nameof(UserString), string.Empty); }
            set { Preferences.Set(nameof(UserString), value); }
        }

        public UserModel User
        {
            get
            {
                // Rereads the stored string whenever the cache is null, so a user saved by an
                // earlier run is still found.
                if (_user == null && !string.IsNullOrEmpty(UserString))
                {
                    _user = JsonConvert.DeserializeObject<UserModel>(UserString);
                }

                return _user;
            }

            set
            {
                // The stored string is rewritten only when SetProperty reports a change; null
                // clears it to an empty string instead of serializing.
                if (SetProperty(ref _user, value))
                {
                    if (value == null)
                    {
                        UserString = string.Empty;
                        return;
                    }

                    UserString = JsonConvert.SerializeObject(value);
                }
            }
        }

        /// <summary>
        /// Like the other Update methods below, edits the cached user object in place and then
        /// rewrites the whole JSON so the change is stored. Nothing is written when no user is
        /// stored or the date is already the same.
        /// </summary>
        public void UpdateValidDate(string validDate)
        {
            if (User != null && User.ValidDate != validDate)
            {
                User.ValidDate = validDate;
                UserString = JsonConvert.SerializeObject(User);
            }
        }

        public void UpdateMobilePhone(string mobilePhone)
        {
            if (User != null && User.MobilePhone != mobilePhone)
            {
                User.MobilePhone = mobilePhone;
                UserString = JsonConvert.SerializeObject(User);
            }
        }

        /// <summary>
        /// Replaces the coupon list with no equality check, so every call with a stored user
        /// rewrites the JSON.
        /// </summary>
        public void UpdateCoupons(List<Coupon> coupons)
        {
            if (User != null)
            {
                User.Coupons = coupons;
                UserString = JsonConvert.SerializeObject(User);
            }
        }

        /// <summary>
        /// Like UpdateCoupons, writes on every call while a user is stored.
        /// </summary>
        public void UpdateQRCode(string qrCode)
        {
            if (User!=null)
            {
                User.QRCode = qrCode;
                UserString = JsonConvert.SerializeObject(User);
            }
        }

        /// <summary>
        /// Clears the user and the session and token values; ExpiresIn and LastTimeAccessToken go
        /// back to the same defaults their getters return when nothing is stored.
        /// </summary>
        public void Logout()
        {
            User = null;
            UserString = null;
            UUID = JSESSIONID = OpenId = RefreshToken = BaseAccessToken = AccessToken = null;
            ExpiresIn = 0;
            LastTimeAccessToken = DateTime.MinValue;
        }
        #endregion

        #region WeChat
        /// <summary>
        /// Token values are kept as plain strings that read as empty when unset.
        /// </summary>
        public string OpenId
        {
            get { return Preferences.Get(nameof(OpenId), string.Empty); }
            set { Preferences.Set(nameof(OpenId), value); }
        }

        public string AccessToken
        {
            get { return Preferences.Get(nameof(AccessToken), string.Empty); }
            set { Preferences.Set(nameof(AccessToken), value); }
        }

        public string RefreshToken
        {
            get { return Preferences.Get(nameof(RefreshToken), string.Empty); }
            set { Preferences.Set(nameof(RefreshToken), value); }
        }

        public int ExpiresIn
        {
            get { return Preferences.Get(nameof(ExpiresIn), 0); }
            set { Preferences.Set(nameof(ExpiresIn), value); }
        }

        /// <summary>
        /// DateTime.MinValue is both the unset default and the value Logout restores.
        /// </summary>
        public DateTime LastTimeAccessToken
        {
            get { return Preferences.Get(nameof(LastTimeAccessToken), DateTime.MinValue); }
            set { Preferences.Set(nameof(LastTimeAccessToken), value); }
        }

        public string BaseAccessToken
        {
            get { return Preferences.Get(nameof(BaseAccessToken), string.Empty); }
            set { Preferences.Set(nameof(BaseAccessToken), value); }
        }
        #endregion

        #region TuningProject

        /// <summary>
        /// Per-mode flag stored under a key built from the enum name; for example,
        /// AudioPlanMode.QLZM gives ShowQLZMDescription. An unset flag reads as true, so
        /// descriptions show until SetIsShowDescription turns them off.
        /// </summary>
        public bool ShowDescription(AudioPlanMode audioPlanMode)
        {
            return Preferences.Get($"Show{audioPlanMode}Description", true);
        }


        public void SetIsShowDescription(AudioPlanMode audioPlanMode, bool value)
        {
            Preferences.Set($"Show{audioPlanMode}Description", value);
        }

        #endregion

        #region App

        public string CurrentTheme
        {
            get
            {
                // Reads Preferences only while the cached name is empty, falling back to Light
                // when nothing is stored.
                if (string.IsNullOrEmpty(currentTheme))
                {
                    currentTheme = Preferences.Get(nameof(CurrentTheme), "Light");
                }

                return currentTheme;
            }

            set
            {
                // Compares with the field rather than the getter, so assigning before any read
                // writes the value even when it matches the stored one.
                if (currentTheme != value)
                {
                    currentTheme = value;
                    Preferences.Set(nameof(CurrentTheme), value);
                }
            }
        }

        public SleepType SleepType
        {
            // Stored as the enum's int value; Sleep is returned when nothing is stored.
            get => (SleepType)Preferences.Get(nameof(SleepType), (int)SleepType.Sleep);
            set
            {
                // Compares with the stored value so that SleepTypeChanged fires only on a real
                // change, and only after the new value is saved; handlers that read SleepType
                // therefore see the new value.
                if (SleepType != value)
                {
                    Preferences.Set(nameof(SleepType), (int)value);
                    SleepTypeChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Raised by the SleepType setter with the new value.
        /// </summary>
        public event EventHandler<SleepType> SleepTypeChanged;

        public AudioPlanMode AudioPlanMode
        {
            // Stored as an int; Invalid is returned when nothing is stored, and StringHelper maps
            // that to its fallback label.
            get => (AudioPlanMode)Preferences.Get(nameof(AudioPlanMode), (int)AudioPlanMode.Invalid);
            set => Preferences.Set(nameof(AudioPlanMode), (int)value);
        }

        /// <summary>
        /// Not cached: each read deserializes a new object, so changes to a returned ModeSettings
        /// are kept only if it is assigned back. The first read with nothing stored saves and
        /// returns an 8-hour countdown default.
        /// </summary>
        public ModeSettings StudyModeSettings
        {
            get
            {
                string settingStr = Preferences.Get(nameof(StudyModeSettings), string.Empty);

                ModeSettings model = null;
                if (string.IsNullOrEmpty(settingStr))
                {
                    model = new ModeSettings { CountDownTime = TimeSpan.FromHours(8) };
                    Preferences.Set(nameof(StudyModeSettings), JsonConvert.SerializeObject(model));
                }
                else
                {
                    model = JsonConvert.DeserializeObject<ModeSettings>(settingStr);
                }
                return model;
            }

            set
            {
                // Null stores an empty string, so the next read recreates and saves the 8-hour
                // default.
                if (value == null)
                {
                    Preferences.Set(nameof(StudyModeSettings), string.Empty);
                    return;
                }

                Preferences.Set(nameof(StudyModeSettings), JsonConvert.SerializeObject(value));
            }
        }
        #endregion

        #region SleepSettings
        /// <summary>
        /// 睡眠设置集合，包括所有睡眠情况
        /// </summary>
        public List<SleepSettings> SleepSettings
        {
            get
            {
                // Reads only when the key exists and nothing is cached; once loaded, the list
                // stays cached, and edits to it need SaveSleepSettings to be stored.
                if (sleepSettings == null && Preferences.ContainsKey(nameof(SleepSettings)))
                {
                    var settingsStr = Preferences.Get(nameof(SleepSettings), string.Empty);
                    if (!string.IsNullOrEmpty(settingsStr))
                    {
                        sleepSettings = JsonConvert.DeserializeObject<List<SleepSettings>>(settingsStr);
                    }
                }

                return sleepSettings;
            }

            set
            {
                // Reference comparison: reassigning the same list does not save, so after editing
                // the list in place, call SaveSleepSettings.
                if (sleepSettings != value)
                {
                    sleepSettings = value;
                    SaveSleepSettings();
                }
            }
        }

        /// <summary>
        /// Routes a settings object to the key of its sleep type: Auto, Monitor and Sleep go to
        /// AutoSleepSettings, MonitorSleepSettings and ManualSleepSettings. Any other type leaves
        /// the key empty and nothing is saved. Only the stored string changes, so an object already
        /// cached by those properties is not replaced.
        /// </summary>
        public void UpdateSleepSettings(ISleepSettings sleepSetting)
        {
            if (sleepSetting == null) return;

            string key = string.Empty;
            switch (sleepSetting.SleepType)
            {
                case SleepType.Auto:
                    key = nameof(AutoSleepSettings);
                    break;
                case SleepType.Monitor:
                    key = nameof(MonitorSleepSettings);
                    break;
                case SleepType.Sleep:
                    key = nameof(ManualSleepSettings);
                    break;
            }

            if (!string.IsNullOrEmpty(key))
            {
                Preferences.Set(key, JsonConvert.SerializeObject(sleepSetting));
            }
        }

        /// <summary>
        /// Serializes the cached list as it is; a null list is stored as the JSON literal null,
        /// which the getter reads back as null.
        /// </summary>
        public void SaveSleepSettings()
        {
            Preferences.Set(nameof(SleepSettings), JsonConvert.SerializeObject(sleepSettings));
        }

        /// <summary>
        /// 自动睡眠设置
        /// </summary>
        public AutoSleepSettings AutoSleepSettings
        {
            get
            {
                // Loads the stored JSON once and caches it; a missing or empty string leaves the
                // result null, which InitializeSleepSettings takes as the cue to create defaults.
                if (autoSleepSettings == null)
                {
                    var settingsStr = Preferences.Get(nameof(AutoSleepSettings), string.Empty);
                    if (!string.IsNullOrEmpty(settingsStr))
                    {
                        autoSleepSettings = JsonConvert.DeserializeObject<AutoSleepSettings>(settingsStr);
                    }
                }
                return autoSleepSettings;
            }

            set
            {
                // Saves only for a different reference, so a cached object edited in place must be
                // stored through UpdateSleepSettings. Null is stored as an empty string, so the
                // getter treats it as unset.
                if (autoSleepSettings != value)
                {
                    autoSleepSettings = value;
                    Preferences.Set(nameof(AutoSleepSettings), autoSleepSettings == null ? string.Empty : JsonConvert.SerializeObject(autoSleepSettings));
                }
            }
        }

        /// <summary>
        /// 脑波监测睡眠设置
        /// </summary>
        public MonitorSleepSettings MonitorSleepSettings
        {
            get
            {
                // Same load-once caching as AutoSleepSettings.
                if (monitorSleepSettings == null)
                {
                    var settingsStr = Preferences.Get(nameof(MonitorSleepSettings), string.Empty);
                    if (!string.IsNullOrEmpty(settingsStr))
                    {
                        monitorSleepSettings = JsonConvert.DeserializeObject<MonitorSleepSettings>(settingsStr);
                    }
                }
                return monitorSleepSettings;
            }

            set
            {
                // Same reference check and empty-string handling of null as the AutoSleepSettings
                // setter.
                if (monitorSleepSettings != value)
                {
                    monitorSleepSettings = value;
                    Preferences.Set(nameof(MonitorSleepSettings), monitorSleepSettings == null ? string.Empty : JsonConvert.SerializeObject(monitorSleepSettings));
                }
            }
        }

        /// <summary>
        /// 手动睡眠设置
        /// </summary>
        public ManualSleepSettings ManualSleepSettings
        {
            get
            {
                // Same load-once caching as AutoSleepSettings.
                if (manualSleepSettings == null)
                {
                    var settingsStr = Preferences.Get(nameof(ManualSleepSettings), string.Empty);
                    if (!string.IsNullOrEmpty(settingsStr))
                    {
                        manualSleepSettings = JsonConvert.DeserializeObject<ManualSleepSettings>(settingsStr);
                    }
                }
                return manualSleepSettings;
            }

            set
            {
                if (manualSleepSettings != value)
                {
                    manualSleepSettings = value;
                    Preferences.Set(nameof(ManualSleepSettings), manualSleepSettings == null ? string.Empty : JsonConvert.SerializeObject(manualSleepSettings));
                }
            }
        }

        /// <summary>
        /// Each of the three settings is created only if none is stored and existing ones are left
        /// untouched, so once all three exist, further calls change nothing.
        /// </summary>
        public void InitializeSleepSettings()
        {
            if (AutoSleepSettings == null)
            {
                // With no older SleepSettings list either, the defaults are an 8-hour alarm turned
                // off and a 12-hour countdown turned on.
                if (SleepSettings == null)
                {
                    AutoSleepSettings = new AutoSleepSettings
                    {
                        AlarmTimeMode = new SleepTimeMode
                        {
                            Type = SleepTimeType.Alarm,
                            Time = TimeSpan.FromHours(8),
                            IsEnabled = false,
                        },
                        CountDownTimeMode = new SleepTimeMode
                        {
                            Type = SleepTimeType.Countdown,
                            Time = TimeSpan.FromHours(12),
                            IsEnabled = true,
                        }
                    };
                }
                else
                {
                    // With the list present, the auto entry is rebuilt from it, and without an
                    // Auto entry AutoSleepSettings stays null. First throws if the entry's
                    // collection lacks an alarm or a countdown mode. The two modes are the list's
                    // own objects, not copies.
                    var sleepSetting = SleepSettings.FirstOrDefault(s => s.SleepType == SleepType.Auto);
                    if (sleepSetting!=null)
                    {
                        var autoSettings = new AutoSleepSettings
                        {
                            AlarmTimeMode = sleepSetting.SleepTimeCollection.First(s => s.Type == SleepTimeType.Alarm),
                            CountDownTimeMode = sleepSetting.SleepTimeCollection.First(s => s.Type == SleepTimeType.Countdown)
                        };
                        // Leaves exactly one mode on: when both flags match, the alarm is switched
                        // on and the countdown off, so false and false become true and false.
                        if (autoSettings.AlarmTimeMode.IsEnabled==autoSettings.CountDownTimeMode.IsEnabled)
                        {
                            autoSettings.AlarmTimeMode.IsEnabled = true;
                            autoSettings.CountDownTimeMode.IsEnabled = !autoSettings.AlarmTimeMode.IsEnabled;
                        }
                        AutoSleepSettings = autoSettings;
                    }
                }
            }

            // Same creation and migration rules as the auto settings, using the list's Monitor
            // entry.
            if (MonitorSleepSettings == null)
            {
                if (SleepSettings == null)
                {
                    MonitorSleepSettings = new MonitorSleepSettings
                    {
                        AlarmTimeMode = new SleepTimeMode
                        {
                            Type = SleepTimeType.Alarm,
                            Time = TimeSpan.FromHours(8),
                            IsEnabled = false,
                        },
                        CountDownTimeMode = new SleepTimeMode
                        {
                            Type = SleepTimeType.Countdown,
                            Time = TimeSpan.FromHours(12),
                            IsEnabled = true,
                        }
                    };
                }
                else
                {
                    var sleepSetting = SleepSettings.FirstOrDefault(s => s.SleepType == SleepType.Monitor);
                    if (sleepSetting != null)
                    {
                        var monitorSettings = new MonitorSleepSettings
                        {
                            AlarmTimeMode = sleepSetting.SleepTimeCollection.First(s => s.Type == SleepTimeType.Alarm),
                            CountDownTimeMode = sleepSetting.SleepTimeCollection.First(s => s.Type == SleepTimeType.Countdown)
                        };
                        if (monitorSettings.AlarmTimeMode.IsEnabled==monitorSettings.CountDownTimeMode.IsEnabled)
                        {
                            monitorSettings.AlarmTimeMode.IsEnabled = true;
                            monitorSettings.CountDownTimeMode.IsEnabled = !monitorSettings.AlarmTimeMode.IsEnabled;
                        }

                        MonitorSleepSettings = monitorSettings;
                    }
                }
            }

            // Manual settings have no migration from the list; when missing, they get 30 minutes,
            // 1 hour and 1 hour.
            if (ManualSleepSettings == null)
            {
                ManualSleepSettings = new ManualSleepSettings
                {
                    WSXQSleepTime = TimeSpan.FromMinutes(30),
                    YJSMSleepTime = TimeSpan.FromHours(1),
                    QLZMSleepTime = TimeSpan.FromHours(1),
                };
            }
        }
        #endregion
        #region UFO
        /// <summary>
        /// Read afresh each time and null when nothing is stored; a returned object must be
        /// assigned back for changes to be kept, and assigning null clears the stored value.
        /// </summary>
        public CurrentProject CurrentProject
        {
            get
            {
                var str = Preferences.Get(nameof(CurrentProject), string.Empty);

                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<CurrentProject>(str);
            }
            set
            {
                Preferences.Set(nameof(CurrentProject), value == null ? string.Empty : JsonConvert.SerializeObject(value));
            }
        }
        #endregion

        #region 设备管理
        /// <summary>
        /// 睡眠带设备设置
        /// </summary>
        public SleepBandDeviceSettings SleepBandDeviceSettings
        {
            get
            {
                // Deserialized with TypeNameHandling.Auto and the custom binder so that EndPoint,
                // declared as an interface, comes back as the concrete type written by
                // SaveSleepBandDevice; a type that cannot be loaded makes BindToType throw.
                if (_sleepBandDeviceSettings == null)
                {
                    var settingsStr = Preferences.Get(nameof(SleepBandDeviceSettings), string.Empty);
                    if (!string.IsNullOrEmpty(settingsStr))
                    {
                        _sleepBandDeviceSettings = JsonConvert.DeserializeObject<SleepBandDeviceSettings>(settingsStr, new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.Auto,
                            SerializationBinder = new TypeNameSerializationBinder()
                        });
                    }
                }
                return _sleepBandDeviceSettings;
            }

            set
            {
                // Only a new reference is saved; changes made to the cached object need
                // SaveSleepBandDevice or UpdateDeviceSettings to be stored.
                if (_sleepBandDeviceSettings != value)
                {
                    _sleepBandDeviceSettings = value;
                    SaveSleepBandDevice(value);
                }
            }
        }

        /// <summary>
        /// 保存睡眠带设备设置
        /// </summary>
        public void SaveSleepBandDevice(DeviceSettings sleepBandDeviceSettings)
        {
            // Takes the base DeviceSettings type but always writes to the SleepBandDeviceSettings
            // key. The cached field is not updated here, so passing an object other than the
            // cached one changes only the stored JSON.
            var str = JsonConvert.SerializeObject(sleepBandDeviceSettings, Formatting.Indented, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = new TypeNameSerializationBinder()
            });
            Preferences.Set(nameof(SleepBandDeviceSettings), str);
        }

        /// <summary>
        /// Creates and saves an enabled wrist BLE sleep band entry when none is stored; its UUID,
        /// versions and endpoint start unset.
        /// </summary>
        public void InitializeDeviceSettings()
        {
            if (SleepBandDeviceSettings == null)
            {
                SleepBandDeviceSettings = new SleepBandDeviceSettings()
                {
                    DeviceType = DeviceType.SleepBand,
                    CommunicationType = CommunicationType.BLE,
                    SleepBandType = SleepBandType.Wrist,
                    IsEnabled = true,
                };
            }
        }

        /// <summary>
        /// Handles only BLE sleep band settings that come with a BLEEndPoint. The endpoint gets
        /// fixed notify and write characteristic pairs and a service entry, is attached to the
        /// settings, and the settings are saved. Any other combination, or a null endpoint, returns
        /// without saving.
        /// </summary>
        public void UpdateDeviceSettings(DeviceSettings deviceSettings, SelreLix.Core.IO.IEndPoint endPoint)
        {
            if (deviceSettings == null) return;

            if (endPoint != null)
            {
                switch (deviceSettings.CommunicationType)
                {
                    case CommunicationType.BLE:
                        if (endPoint is SelreLix.Core.IO.BLE.BLEEndPoint ble)
                        {
                            switch (deviceSettings.DeviceType)
                            {
                                case DeviceType.SleepBand:
                                    ble.NotifyCharacteristicEndPoint = new List<SelreLix.Core.IO.BLE.CharacteristicEndPoint>
                                {
                                    new SelreLix.Core.IO.BLE.CharacteristicEndPoint()
                                    {
                                        ServiceGuid=Guid.Parse("0000ffe0-0000-1000-8000-00805f9b34fb"),
                                        CharacteristicGuid=Guid.Parse("0000ffe4-0000-1000-8000-00805f9b34fb")
                                    }
                                };
                                    ble.WriteCharacteristicEndPoint = new List<SelreLix.Core.IO.BLE.CharacteristicEndPoint>
                                {
                                    new SelreLix.Core.IO.BLE.CharacteristicEndPoint()
                                    {
                                        ServiceGuid=Guid.Parse("0000ffe5-0000-1000-8000-00805f9b34fb"),
                                        CharacteristicGuid=Guid.Parse("0000ffe9-0000-1000-8000-00805f9b34fb")
                                    }
                                };

                                    ble.ServiceUUIDEndPoint = new List<SelreLix.Core.IO.BLE.CharacteristicEndPoint>
                                {
                                    new SelreLix.Core.IO.BLE.CharacteristicEndPoint()
                                    {
                                        ServiceGuid=Guid.Parse("0000fff0-0000-1000-8000-00805f9b34fb")
                                    }
                                };

                                    deviceSettings.EndPoint = endPoint;

                                    SaveSleepBandDevice(deviceSettings);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a BLE endpoint for the given device id with the same notify and write pairs as
        /// the sleep band case in UpdateDeviceSettings, but with no service list; a null or empty
        /// id gives null.
        /// </summary>
        public static SelreLix.Core.IO.IEndPoint GetMattressEndPoint(string guid)
        {
            if (string.IsNullOrEmpty(guid)) return null;

            return new SelreLix.Core.IO.BLE.BLEEndPoint()
            {
                DeviceGuid = guid,
                NotifyCharacteristicEndPoint = new List<SelreLix.Core.IO.BLE.CharacteristicEndPoint>
                                {
                                    new SelreLix.Core.IO.BLE.CharacteristicEndPoint()
                                    {
                                        ServiceGuid=Guid.Parse("0000ffe0-0000-1000-8000-00805f9b34fb"),
                                        CharacteristicGuid=Guid.Parse("0000ffe4-0000-1000-8000-00805f9b34fb")
                                    }
                                },
                WriteCharacteristicEndPoint = new List<SelreLix.Core.IO.BLE.CharacteristicEndPoint>
                                {
                                    new SelreLix.Core.IO.BLE.CharacteristicEndPoint()
                                    {
                                        ServiceGuid=Guid.Parse("0000ffe5-0000-1000-8000-00805f9b34fb"),
                                        CharacteristicGuid=Guid.Parse("0000ffe9-0000-1000-8000-00805f9b34fb")
                                    }
                                }
            };
        }

        /// <summary>
        /// Runs only when the stored sleep band has both a UUID and a current version. The result
        /// is saved through UpdateDeviceSettings, which stores it only for a BLE sleep band
        /// endpoint; otherwise only the cached object changes.
        /// </summary>
        public async Task CheckDeviceUpdateAsync()
        {
            var sleepBandDeviceSettings = Instance.SleepBandDeviceSettings;
            if (!string.IsNullOrEmpty(sleepBandDeviceSettings.UUID) && !string.IsNullOrEmpty(sleepBandDeviceSettings.CurrentVersion))
            {
                var response = await WebAPIHelper.CheckBraceletDevice(sleepBandDeviceSettings.UUID, sleepBandDeviceSettings.CurrentVersion);
                // A response that is not a CheckDeviceResp leaves the settings unchanged.
                if (response.Response is CheckDeviceResp resp)
                {
                    // Update always takes the reply's value; a reply without update info sets
                    // LatestVersion equal to CurrentVersion, while one with update info copies its
                    // version.
                    sleepBandDeviceSettings.Update = resp.update;
                    if (resp.update!=null)
                    {
                        if (sleepBandDeviceSettings.LatestVersion != resp.update.version)
                        {
                            sleepBandDeviceSettings.LatestVersion = resp.update.version;
                        }
                    }
                    else
                    {
                        sleepBandDeviceSettings.LatestVersion =sleepBandDeviceSettings.CurrentVersion;
                    }
                    UpdateDeviceSettings(sleepBandDeviceSettings, sleepBandDeviceSettings.EndPoint);
                }
            }
        }

        #endregion
    }

    #region Device

    /// <summary>
    /// Base model for a stored device. CommunicationType, EndPoint, IsEnabled and the two versions
    /// go through the base class's SetProperty, while DeviceType, UUID and Update are plain
    /// auto-properties.
    /// </summary>
    public class DeviceSettings : NotifyPropertyChanged
    {
        private CommunicationType communicationType;

        private SelreLix.Core.IO.IEndPoint endPoint;

        private bool isEnabled;

        private string currentVersion;

        private string latestVersion;

        public DeviceType DeviceType { get; set; }

        public CommunicationType CommunicationType
        {
            get => communicationType;
            set
            {
                SetProperty(ref communicationType, value);
            }
        }

        /// <summary>
        /// Held as an interface, which is why saving and loading use type names to restore the
        /// concrete endpoint.
        /// </summary>
        public SelreLix.Core.IO.IEndPoint EndPoint
        {
            get => endPoint;
            set
            {
                SetProperty(ref endPoint, value);
            }
        }

        /// <summary>
        /// 睡眠带是否已启用
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                SetProperty(ref isEnabled, value);
            }
        }

        /// <summary>
        /// 设备UUID
        /// </summary>
        public string UUID { get; set; }

        /// <summary>
        /// 设备当前版本
        /// </summary>
        public string CurrentVersion
        {
            get => currentVersion;
            set
            {
                SetProperty(ref currentVersion, value);
            }
        }

        /// <summary>
        /// 设备最新版本
        /// </summary>
        public string LatestVersion
        {
            get
            {
                return latestVersion;
            }
            set
            {
                SetProperty(ref latestVersion, value);
            }
        }

        /// <summary>
        /// 升级信息
        /// </summary>
        public UpdateResp Update { get; set; }
    }

    /// <summary>
    /// 睡眠带设备设置
    /// </summary>
    public class SleepBandDeviceSettings : DeviceSettings
    {
        private SleepBandType _sleepBandType;

        /// <summary>
        /// 睡眠带类型
        /// </summary>
        public SleepBandType SleepBandType
        {
            get
            {
                return _sleepBandType;
            }
            set
            {
                SetProperty(ref _sleepBandType, value);
            }
        }
    }

    /// <summary>
    /// Writes the declaring assembly's full name and the type's full name into the JSON. On
    /// reading, joins them as typeName,assemblyName for Type.GetType, which throws rather than
    /// returning null when the type cannot be found.
    /// </summary>
    public class TypeNameSerializationBinder : ISerializationBinder
    {
        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = serializedType.Assembly.FullName;
            typeName = serializedType.FullName;
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            string resolvedTypeName = typeName + "," + assemblyName;
            return Type.GetType(resolvedTypeName, true);
        }
    }

    #endregion

    /// <summary>
    /// Entry of the older sleep settings list; InitializeSleepSettings expects the auto and monitor
    /// entries to hold one alarm mode and one countdown mode.
    /// </summary>
    public class SleepSettings : NotifyPropertyChanged
    {
        /// <summary>
        /// 睡眠类型
        /// </summary>
        public SleepType SleepType { get; set; }

        /// <summary>
        /// 睡眠时间集合
        /// </summary>
        public List<SleepTimeMode> SleepTimeCollection { get; set; }
    }

    /// <summary>
    /// Shared shape of the auto and monitor settings, one countdown mode and one alarm mode;
    /// subclasses set SleepType in their constructors so UpdateSleepSettings can pick the right
    /// key.
    /// </summary>
    public class AutoSettingsBase : ISleepSettings
    {
        /// <summary>
        /// 倒计时方式设置
        /// </summary>
        public SleepTimeMode CountDownTimeMode { get; set; }

        /// <summary>
        /// 闹钟方式设置
        /// </summary>
        public SleepTimeMode AlarmTimeMode { get; set; }

        public SleepType SleepType { get; set; }
    }

    /// <summary>
    /// 自动睡眠设置
    /// </summary>
    public class AutoSleepSettings : AutoSettingsBase
    {
        public AutoSleepSettings() => SleepType = SleepType.Auto;
    }

    /// <summary>
    /// 脑波监测睡眠设置
    /// </summary>
    public class MonitorSleepSettings : AutoSettingsBase
    {
        public MonitorSleepSettings() => SleepType = SleepType.Monitor;
    }

    /// <summary>
    /// Three durations that InitializeSleepSettings defaults; SleepType starts as Sleep, which
    /// UpdateSleepSettings stores under the ManualSleepSettings key.
    /// </summary>
    public class ManualSleepSettings : NotifyPropertyChanged, ISleepSettings
    {
        private TimeSpan wSXQSleepTime;

        private TimeSpan yJSMSleepTime;

        private TimeSpan qLZMSleepTime;

        /// <summary>
        /// 午睡小憩时间
        /// </summary>
        public TimeSpan WSXQSleepTime
        {
            get
            {
                return wSXQSleepTime;
            }
            set
            {
                SetProperty(ref wSXQSleepTime, value);
            }
        }

        /// <summary>
        /// 夜间睡眠时间
        /// </summary>
        public TimeSpan YJSMSleepTime
        {
            get
            {
                return yJSMSleepTime;
            }
            set
            {
                SetProperty(ref yJSMSleepTime, value);
            }
        }

        /// <summary>
        /// 强力助眠时间
        /// </summary>
        public TimeSpan QLZMSleepTime
        {
            get
            {
                return qLZMSleepTime;
            }
            set
            {
                SetProperty(ref qLZMSleepTime, value);
            }
        }

        public SleepType SleepType { get; set; } = SleepType.Sleep;
    }

    /// <summary>
    /// One alarm or countdown option; Type tells which, and InitializeSleepSettings uses it to pick
    /// the modes out of the older list.
    /// </summary>
    public class SleepTimeMode : NotifyPropertyChanged
    {
        /// <summary>
        /// 睡眠时间设置类型
        /// </summary>
        public SleepTimeType Type { get; set; }

        private TimeSpan time;

        /// <summary>
        /// 睡眠时间
        /// </summary>
        public TimeSpan Time
        {
            get
            {
                return time;
            }
            set
            {
                SetProperty(ref time, value);
            }
        }

        private bool isEnabled;

        /// <summary>
        /// 是否已启用
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                SetProperty(ref isEnabled, value);
            }
        }
    }

    /// <summary>
    /// Stored whole by the CurrentProject property as JSON, with JsonStr kept as a plain string.
    /// </summary>
    public class CurrentProject
    {
        /// <summary>
        /// 开始学习时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 总的json字符串
        /// </summary>
        public string JsonStr { get; set; }
    }

    /// <summary>
    /// Holds the study mode countdown, which StudyModeSettings defaults to 8 hours.
    /// </summary>
    public class ModeSettings : NotifyPropertyChanged
    {
        private TimeSpan countDownTime;

        public TimeSpan CountDownTime
        {
            get => countDownTime;
            set => SetProperty(ref countDownTime, value);
        }
    }
}
