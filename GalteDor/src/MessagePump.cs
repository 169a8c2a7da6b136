/*
 * Relays raw window messages from a WPF window to any number of attached consumers. The
 * constructor hooks the window's HwndSource and every message is forwarded to the combined
 * consumer delegate. Attach returns a token whose disposal removes that consumer again.
 */
using System;

namespace GalteDor
{
    public class MessagePump : IMessagePump
    {
        private delegate void WindowProc(int messageId, IntPtr messageParam);

        /// <summary>
        /// Starts as the no-op Null, so the hook can invoke it without a null check even when no
        /// consumers are attached.
        /// </summary>
        private WindowProc _consumers;

        public MessagePump(System.Windows.Window window)
        {
            _consumers = Null;

            // The window must already have a handle; if no HwndSource is found, no hook is added
            // and consumers never receive messages.
            var source = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(window).Handle);
            if (source != null)
                source.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            // Only the message id and wParam reach consumers. Returning zero without setting
            // handled leaves every message to normal WPF processing.
            _consumers(msg, wparam);
            return IntPtr.Zero;
        }

        public IDisposable Attach(IMessageConsumer messageConsumer)
        {
            _consumers += messageConsumer.WndProc;
            return new ConsumerDisposable(messageConsumer, this);
        }

        private static void Null(int messageid, IntPtr messageparam)
        {
        }

        private class ConsumerDisposable : IDisposable
        {
            private readonly IMessageConsumer _messageConsumer;
            private readonly MessagePump _messagePump;

            public ConsumerDisposable(IMessageConsumer messageConsumer, MessagePump messagePump)
            {
                _messageConsumer = messageConsumer;
                _messagePump = messagePump;
            }

            public void Dispose()
            {
                _messagePump._consumers -= _messageConsumer.WndProc;
            }
        }
    }
}
