/*
 * Keeps user settings in one XML conf file under the app data folder. UserSettings owns three
 * settings groups and the ConfFile, and it loads them on construction. LoadSettings and
 * SaveSettings copy values between the groups and the file. Save pushes every group into the
 * ConfFile and then writes it to disk. Keys are paths whose parts are separated by bars.
 */
using System.IO;

namespace SerialCompanion
{
    class AppSettings
    {
        public string m_selectedPreset;
        public string m_selectedTransformer;

        public AppSettings()
        {

        }

        public void ReadConf(ConfFile conf)
        {
            conf.GetProperty("Application|selectedPreset", ref m_selectedPreset);
            conf.GetProperty("Application|selectedTransformer", ref m_selectedTransformer);
        }

        public void WriteConf(ConfFile conf)
        {
            conf.SetProperty("Application|selectedPreset", m_selectedPreset);
            conf.SetProperty("Application|selectedTransformer", m_selectedTransformer);
        }
    }

    class NotificationConf
    {
        public bool m_earlyAccessNotice;
        public bool m_eulaNotice;

        public NotificationConf()
        {

        }

        public void ReadConf(ConfFile conf)
        {
            conf.GetProperty("Notifications|OneTime|eula", ref m_eulaNotice);
            conf.GetProperty("Notifications|OneTime|earlyAccess", ref m_earlyAccessNotice);
        }

        public void WriteConf(ConfFile conf)
        {
            // Only true flags are written; a false flag makes no SetProperty call at all.
            if (m_eulaNotice != false) conf.SetProperty("Notifications|OneTime|eula", m_eulaNotice);
            if (m_earlyAccessNotice != false) conf.SetProperty("Notifications|OneTime|earlyAccess", m_earlyAccessNotice);
        }
    }

    class UserSettings
    {
        ConfFile m_confFile;

        SerialSettings m_serialSettings;
        AppSettings m_appSettings;
        NotificationConf m_notificationConf;

        public SerialSettings SerialSettings { get { return m_serialSettings; } }
        public AppSettings AppSettings { get { return m_appSettings; } }
        public NotificationConf Notifications { get { return m_notificationConf; } }

        string FilePath
        {
            get
            {
                return System.IO.Path.Combine(Program.AppDataDir, "UserSettings.xml");
            }
        }

        public UserSettings()
        {
            m_serialSettings = new SerialSettings();
            m_appSettings = new AppSettings();
            m_notificationConf = new NotificationConf();
            // The result is ignored; if the file is missing or fails to load, every group keeps
            // the values its constructor gave it.
            Load();
        }

        public bool Load()
        {
            // The ConfFile is created before the existence check, so Save has an object to write
            // to even when nothing was loaded.
            m_confFile = new ConfFile("UserSettings", FilePath);
            //if file didnt exist, return
            if (!File.Exists(FilePath)) return false;
            //if the file loaded, then apply the settings (success)
            if (!m_confFile.Load()) return false;
            // Values are copied into the groups only after the file exists and has loaded
            // successfully.
            LoadSettings();
            return true;
        }

        public void Save()
        {
            SaveSettings();
            m_confFile.Save();
        }

        public void LoadSettings()
        {
            m_appSettings.ReadConf(m_confFile);
            m_notificationConf.ReadConf(m_confFile);
            m_serialSettings.ReadConf(m_confFile);
        }

        public void SaveSettings()
        {
            m_appSettings.WriteConf(m_confFile);
            m_notificationConf.WriteConf(m_confFile);
            m_serialSettings.WriteConf(m_confFile);
        }
    }
}
