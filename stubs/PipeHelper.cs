// Stand-in for the HuyaFX framework's pipe helper: reads the lines that the starting process writes.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using HuyaFX.Log;

namespace HuyaFX
{
    public class PipeHelper
    {
        public static PipeHelper Instance { get; } = new PipeHelper();

        /// <summary>In the background, connects to the named pipe sPipe on this machine and logs each
        /// line read from it. A failure is logged, not thrown.</summary>
        public void Start(string sPipe)
        {
            Task.Run(() =>
            {
                try
                {
                    using var pipe = new NamedPipeClientStream(".", sPipe, PipeDirection.In);
                    pipe.Connect(5000);
                    LogUtils.Log("Pipe", $"已连接管道 {sPipe}");
                    using var reader = new StreamReader(pipe, Encoding.UTF8);
                    string? sLine;
                    while ((sLine = reader.ReadLine()) != null)
                    {
                        LogUtils.Log("Pipe", sLine);
                    }
                    LogUtils.Log("Pipe", $"管道 {sPipe} 已关闭");
                }
                catch (Exception ex)
                {
                    LogUtils.Error("Pipe", $"管道 {sPipe} 失败: {ex.Message}");
                }
            });
        }
    }
}
