using System;

namespace GalteDor
{
    /// <summary>
    /// Hands a window's messages to the consumers attached to it
    /// </summary>
    public interface IMessagePump
    {
        /// <summary>
        /// Attaches the consumer until the returned token is disposed
        /// </summary>
        IDisposable Attach(IMessageConsumer messageConsumer);
    }

    public interface IMessageConsumer
    {
        void WndProc(int messageId, IntPtr wParam);
    }
}
