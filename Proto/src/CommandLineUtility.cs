/*
 * Looks up process command-line arguments by case-insensitive name, either testing whether a flag
 * is present or returning the token that follows it.
 */
using System;
using UnityEngine;

public static class CommandLineUtility
{
    /// <summary>
    /// Returns the token after the first match that has one, or an empty string when none does; a
    /// match in last position is skipped and the scan goes on.
    /// </summary>
    public static string GetCommandLineArg(string name)
    {
        var args = System.Environment.GetCommandLineArgs();

        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].ToLower() == name.ToLower() && args.Length > i + 1)
            {
                return args[i + 1];
            }
        }

        return "";
    }

    public static bool HasCommandLineArg(string name)
    {
        var args = System.Environment.GetCommandLineArgs();

        foreach (string arg in args)
        {
            if (arg.ToLower() == name.ToLower())
            {
                return true;
            }
        }
        return false;
    }
}
