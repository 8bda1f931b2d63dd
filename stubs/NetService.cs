// Stand-in for the HuyaFX framework's signal connection (HuyaFX.Net), on a WebSocket client.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using HuyaFX.Log;

namespace HuyaFX.Net
{
    public enum EWsMode
    {
        ws_1,
        /// <summary>Mars: the host and port of the http URL.</summary>
        wsAndTars
    }

    public class NetService
    {
        public static NetService Instance { get; private set; }

        public event EventHandler? EventWsOpened;
        public event EventHandler? EventWsClosed;

        readonly string m_sHttpUrl;
        readonly string m_sWsUrl;
        readonly int m_iRetry;
        EWsMode m_mode = EWsMode.ws_1;
        CancellationTokenSource? m_cts;
        volatile ClientWebSocket? m_ws;

        NetService(string sHttpUrl, string sWsUrl, int iRetry)
        {
            m_sHttpUrl = sHttpUrl;
            m_sWsUrl = sWsUrl;
            m_iRetry = iRetry;
        }

        public static void UsingSignal(string sApp, string sHttpUrl, string sWsUrl, int iRetry)
        {
            Instance = new NetService(sHttpUrl, sWsUrl, iRetry);
            LogUtils.Log("Net", $"信令 {sApp}: {sHttpUrl} {sWsUrl}");
        }

        /// <summary>Takes the mode for the next Start; bCloseCurrent ends the connection or attempt under way.</summary>
        public void SetAnchorWSMode(EWsMode mode, bool bCloseCurrent)
        {
            m_mode = mode;
            if (bCloseCurrent) m_cts?.Cancel();
        }

        /// <summary>Connects in the background, and again after each close, until `retry` attempts in a row fail.</summary>
        public void Start()
        {
            var cts = new CancellationTokenSource();
            Interlocked.Exchange(ref m_cts, cts)?.Cancel();
            var mode = m_mode;
            Task.Run(() => Run(mode, cts.Token));
        }

        async Task Run(EWsMode mode, CancellationToken ct)
        {
            var uri = mode == EWsMode.wsAndTars ? new Uri("ws://" + new Uri(m_sHttpUrl).Authority) : new Uri(m_sWsUrl);
            for (int failed = 0, attempt = 0; failed < m_iRetry; attempt++)
            {
                if (attempt > 0 && ct.WaitHandle.WaitOne(1000)) return;
                using var ws = new ClientWebSocket();
                try
                {
                    await ws.ConnectAsync(uri, ct);
                }
                catch (Exception ex)
                {
                    if (ct.IsCancellationRequested) return;
                    LogUtils.Error("Net", $"{mode} 连接 {uri} 失败 ({++failed}/{m_iRetry}): {ex.Message}");
                    continue;
                }
                failed = 0;
                m_ws = ws;
                EventWsOpened?.Invoke(this, EventArgs.Empty);
                try
                {
                    var buffer = new byte[4096];
                    while ((await ws.ReceiveAsync(buffer, ct)).MessageType != WebSocketMessageType.Close) { }
                    await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                }
                catch (Exception)
                {
                }
                m_ws = null;
                EventWsClosed?.Invoke(this, EventArgs.Empty);
            }
            LogUtils.Error("Net", $"{mode} 连续 {m_iRetry} 次连接失败，停止连接");
        }

        /// <summary>Sends the user's uid, token type, token and UA as one text message on the open connection.</summary>
        public void VerifyToken(HuyaFX.UserId userId)
        {
            var ws = m_ws ?? throw new InvalidOperationException("信令未连接");
            string sMsg = JsonSerializer.Serialize(new { userId.lUid, userId.iTokenType, userId.sToken, userId.sHuYaUA });
            ws.SendAsync(Encoding.UTF8.GetBytes(sMsg), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
