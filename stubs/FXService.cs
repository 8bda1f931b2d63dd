// Stand-in for the HuyaFX framework's core: FXService (the user identity and the log) and LogUtils.
using System;
using System.Diagnostics;
using System.IO;

namespace HuyaFX
{
    /// <summary>The signed-in user, as the framework hands it to the signal connection.</summary>
    public class UserId
    {
        public long lUid;
        public string sHuYaUA = "";
        public int iTokenType;
        public string sToken = "";
    }
}

namespace HuyaFX.UI.Service
{
    public class FXService
    {
        public static FXService Instance { get; } = new FXService();

        readonly HuyaFX.UserId m_userId = new HuyaFX.UserId();

        public bool bLogined;
        public long lUid;
        public int iSkinType;

        public HuyaFX.UserId UserId()
        {
            return m_userId;
        }

        /// <summary>Opens the log file log/{sApp}_{sModule}.log in the program's folder. The other
        /// arguments keep the framework's signature; the stand-in does not use them.</summary>
        public void Init(string sApp, string sClientType, string sChannel, string sAppSrc, bool bOption, bool bIsTestEnv, string sModule)
        {
            string sDir = Path.Combine(AppContext.BaseDirectory, "log");
            Directory.CreateDirectory(sDir);
            HuyaFX.Log.LogUtils.sLogFile = Path.Combine(sDir, $"{sApp}_{sModule}.log");
        }
    }
}

namespace HuyaFX.Log
{
    public static class LogUtils
    {
        static readonly object s_lock = new object();
        internal static string? sLogFile;

        public static void Log(string sTag, string sMsg)
        {
            Write("INFO", sTag, sMsg);
        }

        public static void Error(string sTag, string sMsg)
        {
            Write("ERROR", sTag, sMsg);
        }

        static void Write(string sLevel, string sTag, string sMsg)
        {
            string sLine = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{sLevel}] [{sTag}] {sMsg}";
            Trace.WriteLine(sLine);
            lock (s_lock)
            {
                if (sLogFile != null) File.AppendAllText(sLogFile, sLine + Environment.NewLine);
            }
        }
    }
}
