/*
 * Static logging entry points whose empty bodies ignore every message passed.
 */
using UnityEngine;

public class FenberixLogger
{
    public static void Log(object msg)
    {
    }

    public static void LogError(object msg)
    {
    }
}
