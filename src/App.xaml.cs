/*
 * Starts the anchor shell as a single instance and configures the shared FXService. Later, when
 * the main window calls Init, it fills in the user identity and opens the signalling connection.
 * OnStartup stores the start arguments and takes a named mutex, so Init does nothing if it runs
 * before startup has stored them. Init decodes the first argument as a Base64 AnchorStartArgs,
 * copies its identity into FXService and opens its pipe. It then runs a background task that picks
 * Mars or plain WS signalling. The first connection-opened event releases the wait handle the Mars
 * path waits on, and requests the presenter profile and the token check once.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Huya.AnchorPage.ViewModel;
using HuyaFX.Net;
using LocalAnchorTaf;
using Wup;
using HuyaFX.Log;
using System.Threading;
using HuyaFX.MsgBox;
using HuyaFX.Plugin;
using System.Diagnostics;
using HuyaFX;
using HuyaFX.UI.Service;
using Huya.AnchorPage;

namespace BrataTro
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Static handle to the running App, set in the constructor; MainWindow reads sStartParam
        /// and calls Init through it.
        /// </summary>
        public static App ins { get { return _ins; } }
        static App _ins = null;

        /// <summary>
        /// Manual reset and created unsignalled; Instance_EventWsOpened sets it once, and the Mars
        /// path in Init waits up to 3000 ms for it.
        /// </summary>
        static EventWaitHandle netInitEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        public string g_sToken { get; set; } = "";
        public Mutex? g_mutex;

        StartupEventArgs _args;

        /// <summary>
        /// Raw first command-line argument, handed to the plugin under the key "args"; it stays
        /// empty when no arguments are given.
        /// </summary>
        public string sStartParam = "";
        public App()
        {
            _ins = this;
        }

        public long g_lUid { get; set; } = 0;


        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                _args = e;
                if (e.Args.Length > 0)
                {
                    sStartParam = _args.Args[0];
                }
                bool createdNew = false;
                // Creating the named mutex as owned makes a second launch see createdNew false and
                // exit at once, so one instance runs; g_mutex keeps the handle referenced for the
                // app's lifetime.
                g_mutex = new Mutex(true, "____MUTEX_ANCHOR_EXE_NAMEPIPE_SB___", out createdNew);
                if (!createdNew)
                {
                    Environment.Exit(0);
                }
                // Test mode depends only on whether HuyaTestConfig.ini exists in the current
                // directory, not on what it contains.
                bool bIsTestEnv = File.Exists(Path.Combine(Environment.CurrentDirectory,"HuyaTestConfig.ini"));
                FXService.Instance.Init("HuyaPCLive", "pc_exe", "huya", "huya_pcexe", true, bIsTestEnv, "Anchor");

                LogUtils.Log("Anchor", $"主播壳进程已启动,bIsTestEnv={bIsTestEnv}");
            }
            catch
            { 
            }

            // Reached whether or not the setup above threw, so the base startup and main window
            // still run.
            base.OnStartup(e);
        }

        void Instance_EventWsClosed(object sender, EventArgs e)
        {
            try
            {
                LogUtils.Log("Anchor", "信令关闭");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Guards the one-time work in Instance_EventWsOpened, so later open events only log.
        /// </summary>
        bool bInit = false;
        void Instance_EventWsOpened(object sender, EventArgs e)
        {
            try
            {
                LogUtils.Log("Anchor", "信令连接");
                if (!bInit)
                {
                    bInit = true;
                    // Signalling here lets the Mars wait in Init return before its 3000 ms
                    // timeout.
                    netInitEvent.Set();
                    AnchorPageVM.Instance.ReqPresenterInfoProfile();
                    NetService.Instance.VerifyToken(FXService.Instance.UserId());
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Mars Test:VerifyToken excption：" + ex.ToString());
            }
        }

        public void Init()
        {
            // Returns without doing anything if OnStartup has not stored the arguments yet.
            if (_args == null) return;
            // Connection setup runs off the UI thread, so the 3000 ms wait below does not freeze
            // the window. It starts at the end of Init, once the identity below is set.
            var netTask = new Task(() =>
            {
                try
                {
                    NetService.UsingSignal("huya&cn&2052",
                        "http://testwebsocket.example:8084",
                        "ws://testws.example:80", 3);
                    NetService.Instance.EventWsOpened += Instance_EventWsOpened;
                    NetService.Instance.EventWsClosed += Instance_EventWsClosed;

                    bool hasStartArgs = _args.Args.Length > 0 && !string.IsNullOrEmpty(_args.Args[0]);
                    AnchorStartArgs startInfoex = hasStartArgs ? Convert.FromBase64String(_args.Args[0]).ByteToResp<AnchorStartArgs>() : null;
                    // Only a decoded argument whose sSignalType is "mars" in any letter case
                    // selects the combined mode; with no start argument or any other type, the
                    // plain WS branch runs.
                    if (startInfoex != null && startInfoex.sSignalType.ToLower() == "mars")
                    {
                        NetService.Instance.SetAnchorWSMode(EWsMode.wsAndTars, true);
                        LogUtils.Log("Anchor", "Anchor使用WS信令使用Mars信令");
                        NetService.Instance.Start();

                        // If no open event arrives within 3000 ms, the task switches to ws_1 and
                        // starts again, so Mars gets about three seconds before the fallback.
                        if (!netInitEvent.WaitOne(3000))
                        {
                            LogUtils.Error("Anchor", "Mars 信令连接超时，使用WS信令");
                            NetService.Instance.SetAnchorWSMode(EWsMode.ws_1, true);
                            NetService.Instance.Start();
                        }
                    }
                    else
                    {
                        NetService.Instance.SetAnchorWSMode(EWsMode.ws_1, true);
                        NetService.Instance.Start();
                        LogUtils.Log("Anchor", "Anchor使用WS信令");
                    }

                    // Runs after either branch has started the network; if anything above throws,
                    // the catch below skips it and the plugin load.
                    MsgBoxService.UsingMsgBox();
                    PluginService.Instance.LoadPlugin("Huya.ExternalProxy.dll");
                }
                catch (Exception ex)
                {
                    LogUtils.Error("Anchor", $"信令初始化失败: {ex.Message}");
                }
            });

            // With a start argument, the identity comes from the decoded AnchorStartArgs and its
            // named pipe is opened; without one, the fixed defaults in the else branch are used
            // instead.
            if (_args.Args.Length > 0 && !string.IsNullOrEmpty(_args.Args[0]))
            {
                var startInfo = Convert.FromBase64String(_args.Args[0]).ByteToResp<AnchorStartArgs>();
                LogUtils.Log("Anchor", $"lUid={startInfo.lUid}");
                FXService.Instance.bLogined = true;
                FXService.Instance.UserId().sHuYaUA = startInfo.sUa;
                FXService.Instance.UserId().lUid = startInfo.lUid;
                FXService.Instance.UserId().iTokenType = startInfo.iTokenType;
                FXService.Instance.UserId().sToken = startInfo.sToken;
                FXService.Instance.lUid = startInfo.lUid;
                PipeHelper.Instance.Start(startInfo.sPipe);
            }
            else
            {
                FXService.Instance.bLogined = true;
                FXService.Instance.UserId().sHuYaUA = "pc_exe&1.0&offical";
                FXService.Instance.UserId().iTokenType = 2;
                FXService.Instance.UserId().sToken = "YOUR_TOKEN_HERE";
                FXService.Instance.UserId().lUid = 1760628470;
                FXService.Instance.lUid = 1760628470;
                LogUtils.Log("Anchor", $"默认参数：lUid={FXService.Instance.UserId().lUid}");
            }

            FXService.Instance.iSkinType = 1;
            // VerifyToken in Instance_EventWsOpened sends FXService.Instance.UserId(), which must
            // already hold the values set above.
            netTask.Start();
        }
    }


}
