/*
 * Reads and writes the system clipboard through GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

public static class ClipboardHelper
{
    public static string clipBoard
    {
        get { return GUIUtility.systemCopyBuffer; }
        set { GUIUtility.systemCopyBuffer = value; }
    }
}
