/*
 * Opens a mail draft with the reason as its body; EscapeDataString turns "a & b" into
 * "a%20%26%20b".
 */
using System;

namespace Tools
{
    public static class ProblemReportSender
    {
        public static void SendReportAProblem(string reason)
        {
            UnityEngine.Application.OpenURL("mailto:support@example.com?subject=Problem%20report&body=" + Uri.EscapeDataString(reason));
        }
    }
}
