// Stand-in for the HuyaFX framework's message box service (HuyaFX.MsgBox).
using System;
using System.Windows;
using System.Windows.Threading;
using HuyaFX.Log;

namespace HuyaFX.MsgBox
{
    public class MsgBoxOption
    {
        public string MsgText { get; set; } = "";
        public bool CancelVisible { get; set; } = true;
    }

    public static class MsgBoxService
    {
        static Dispatcher? s_dispatcher;

        /// <summary>Registers the service with the application's UI thread; may be called from any thread.</summary>
        public static void UsingMsgBox()
        {
            s_dispatcher = Application.Current.Dispatcher;
            LogUtils.Log("MsgBox", "消息框服务已注册");
        }

        /// <summary>Shows a modal message box on the UI thread and waits until it is closed.</summary>
        public static MessageBoxResult ShowSync(MsgBoxOption option)
        {
            var dispatcher = s_dispatcher ?? throw new InvalidOperationException("消息框服务未注册");
            return dispatcher.Invoke(() => MessageBox.Show(option.MsgText, "",
                option.CancelVisible ? MessageBoxButton.OKCancel : MessageBoxButton.OK));
        }
    }
}
