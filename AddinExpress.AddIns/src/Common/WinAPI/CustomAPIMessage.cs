/*
 * Wraps a registered window message: the name is registered once at construction, and the
 * resulting ID is used for sending, for posting and for implicit conversion to int.
 */
using System;

namespace AddinExpress.AddIns.Common.WinAPI
{
    public class CustomAPIMessage
    {
        private int messageID;
        private string messageName = string.Empty;

        public CustomAPIMessage(string MessageName)
        {
            messageName = MessageName;
            // Registering the same name in any process yields the same ID; a failed registration
            // leaves zero here.
            messageID = (int)WinAPI.RegisterWindowMessage(messageName);
        }

        public override string ToString()
        {
            return messageName;
        }

        /// <summary>
        /// Lets an instance stand in for the message number, for example when comparing uMsg inside
        /// a CustomWndProc handler.
        /// </summary>
        public static implicit operator Int32(CustomAPIMessage message)
        {
            return message.messageID;
        }

        public IntPtr SendMessage(IntPtr Handle, IntPtr wParam, IntPtr lParam)
        {
            return WinAPI.SendMessageCheckUnicode(Handle, messageID, wParam, lParam);
        }

        public void PostMessage(IntPtr Handle, IntPtr wParam, IntPtr lParam)
        {
            WinAPI.PostMessageCheckUnicode(Handle, messageID, wParam, lParam);
        }
    }
}
