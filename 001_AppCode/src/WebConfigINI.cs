/*
 * Finds WebConfig.ini in the folder above the application's physical path, reads its connection
 * and configuration sections through IniParser, and builds SQL Server connection strings from
 * them. Every other member locates the file through path. checkWebConfigINI combines a check that
 * the file exists, DatabaseConnetion, and a test that opens and closes the connection.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Hosting;


    public static class WebConfigINI
    {
        private static string _path = "";
        /// <summary>
        /// While _path is empty, the parent folder is computed. "X:\a\b\app\" splits into X:, a, b,
        /// app and an empty part; the empty part is dropped, the last folder is removed, and the
        /// rest is joined again as "X:\a\b".
        /// </summary>
        public static string path
        {
            get
            {
                string retPath = _path;
                if (retPath.Trim().Equals(""))
                {
                    string strHostingPath = HostingEnvironment.ApplicationPhysicalPath;
                    string[] arrPath = strHostingPath.Split('\\', '/');
                    arrPath = arrPath.Where(item => item != string.Empty).ToArray();
                    arrPath = arrPath.Take(arrPath.Count() - 1).ToArray();
                    foreach (string dir in arrPath)
                    {
                        // A separator goes between parts, and on systems whose separator is '/'
                        // also before the first part, so "/srv/www/app/" gives "/srv/www".
                        if (retPath.Trim().Length > 0 || System.IO.Path.DirectorySeparatorChar == '/')
                        {
                            retPath += System.IO.Path.DirectorySeparatorChar;
                        }
                        retPath += dir;
                    }
                }
                return retPath;
            }
        }
        public enum SectionName
        {
            WebOrderConnection = 1,
            WebReportConnection = 2,
            GeneralConfig = 3,
            WebOrderAbout = 4,
            WebReportAbout = 5,
            WebOrderConfig = 6,
            WebReportConfig = 7,
        }
        public enum SettingName
        {
            CrmUrl = 0,
            DBVersion = 1,
            AppVersion = 2,
            Maintenance = 3,
            MaintenanceContent = 4,
            MaintenanceTitle = 5,
            MaintenanceFooter = 6,
            WriteLogDataCollection = 7,
            DataSyncMaxRows = 8,
        }
        /// <summary>
        /// Returns false with a title and message when the file is missing or the connection test
        /// throws. It returns false with both left empty when no complete connection string can be
        /// built.
        /// </summary>
        public static bool checkWebConfigINI(SectionName sectionName, out string Title, out string Content, out bool ConnectionError)
        {
            bool rtnValue = true;

            Title = "";
            Content = "";
            ConnectionError = false;
            try
            {
                if (!System.IO.File.Exists(System.IO.Path.Combine(path, "WebConfig.ini")))
                {
                    Title = "Database Connection Checking";
                    Content = "Config File Missing.";
                    rtnValue = false;
                }
                else
                {
                    string DBConnection = DatabaseConnetion(sectionName);
                    if (DBConnection.Trim().Equals(""))
                    {
                        rtnValue = false;
                    }
                    else
                    {
                        // ConnectionError is set before opening and cleared only after closing, so
                        // it stays true when the open or close throws.
                        ConnectionError = true;
                        SqlConnection con = SQLConnection.open(DBConnection);
                        SQLConnection.close(con);
                        ConnectionError = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Title = "Database Connection Error";
                Content = ex.Message;
                rtnValue = false;
            }
            return rtnValue;
        }
        /// <summary>
        /// Only WebReportConnection reads the WRConnection section; every other section value reads
        /// WOConnection. An empty string is returned when Server, Database, UserId or Password is
        /// blank.
        /// </summary>
        public static string DatabaseConnetion(SectionName sectionName)
        {
            string strSectionName = "WOConnection";
            if (sectionName == SectionName.WebReportConnection)
            {
                strSectionName = "WRConnection";
            }
            IniParser ini = new IniParser(System.IO.Path.Combine(path, "WebConfig.ini"));
            string DBServer = ini.GetSetting(strSectionName, "Server");
            DBServer = DBServer == null ? "" : DBServer;
            if (DBServer.Trim().Equals(""))
            {
                return "";
            }
            string DBInstance = ini.GetSetting(strSectionName, "Instance");
            DBInstance = DBInstance == null ? "" : DBInstance;
            string DBPort = ini.GetSetting(strSectionName, "Port");
            DBPort = DBPort == null ? "" : DBPort;
            // A port of 0 is treated the same as no port.
            DBPort = DBPort.Equals("0") ? "" : DBPort;
            string DBName = ini.GetSetting(strSectionName, "Database");
            DBName = DBName == null ? "" : DBName;
            if (DBName.Trim().Equals(""))
            {
                return "";
            }
            string DBUser = ini.GetSetting(strSectionName, "UserId");
            // The blank check runs on the decrypted text, not on the stored value.
            DBUser = CryptoGraphy.DecryptText(DBUser);
            DBUser = DBUser == null ? "" : DBUser;
            if (DBUser.Trim().Equals(""))
            {
                return "";
            }
            string Password = ini.GetSetting(strSectionName, "Password");
            Password = CryptoGraphy.DecryptText(Password);
            Password = Password == null ? "" : Password;
            if (Password.Trim().Equals(""))
            {
                return "";
            }
            int ConnectionTimeOut = 0;
            string ConTimeOut = ini.GetSetting(strSectionName, "ConnectionTimeOut");

            // Missing or non-numeric text leaves the timeout at 0, and the builder's default
            // timeout is then kept.
            int.TryParse(ConTimeOut, out ConnectionTimeOut);
            return DatabaseConnetion(DBServer, DBInstance, DBPort, DBName, DBUser, Password, ConnectionTimeOut);
        }

        /// <summary>
        /// Server "srv", instance "inst" and port "1433" give the data source "srv\inst,1433".
        /// Instance and Port must not be null, because Trim is called on them.
        /// </summary>
        public static string DatabaseConnetion(string Server, string Instance, string Port, string Database, string UserId, string Password, int ConnectionTimeOut)
        {

            SqlConnectionStringBuilder con = new SqlConnectionStringBuilder();
            con.DataSource = Server + (Instance.Trim().Equals("") ? "" : @"\" + Instance) + (Port.Trim().Equals("") ? "" : "," + Port);
            con.InitialCatalog = Database;
            con.UserID = UserId;
            con.Password = Password;
            if (ConnectionTimeOut > 0) { con.ConnectTimeout = ConnectionTimeOut; }
            con.ApplicationName = "EntityFramework";
            // Multiple active result sets are enabled on every connection string built here.
            con.MultipleActiveResultSets = true;
            return con.ConnectionString;
        }
        /// <summary>
        /// The section defaults to WOConfig; only WebReportConfig and GeneralConfig map to other
        /// sections. Each SettingName maps to a key of the same text.
        /// </summary>
        public static string value(SectionName sectionName, SettingName settingName)
        {
            string strSectionName = "WOConfig";
            string strSettingName = "";
            IniParser ini = new IniParser(System.IO.Path.Combine(path, "WebConfig.ini"));
            if (sectionName == SectionName.WebReportConfig)
            {
                strSectionName = "WRConfig";
            }
            if (sectionName == SectionName.GeneralConfig)
            {
                strSectionName = "GeneralConfig";
            }
            if (settingName == SettingName.CrmUrl)
            {
                strSettingName = "CrmUrl";
            }
            else if (settingName == SettingName.DBVersion)
            {
                strSettingName = "DBVersion";
            }
            else if (settingName == SettingName.AppVersion)
            {
                strSettingName = "AppVersion";
            }
            else if (settingName == SettingName.Maintenance)
            {
                strSettingName = "Maintenance";
            }
            else if (settingName == SettingName.MaintenanceContent)
            {
                strSettingName = "MaintenanceContent";
            }
            else if (settingName == SettingName.MaintenanceTitle)
            {
                strSettingName = "MaintenanceTitle";
            }
            else if (settingName == SettingName.MaintenanceFooter)
            {
                strSettingName = "MaintenanceFooter";
            }
            else if (settingName == SettingName.WriteLogDataCollection)
            {
                strSettingName = "WriteLogDataCollection";
            }
            else if (settingName == SettingName.DataSyncMaxRows)
            {
                strSettingName = "DataSyncMaxRows";
            }
            string value = ini.GetSetting(strSectionName, strSettingName);
            // A missing, blank or 0 DataSyncMaxRows becomes "2000", so callers always get a row
            // count. Other settings are returned exactly as read.
            if (settingName == SettingName.DataSyncMaxRows)
            {
                value = value == null || value.Trim().Equals("") ? "0" : value;
                value = value.Equals("0") ? "2000" : value;
            }
            return value;
        }
    }
