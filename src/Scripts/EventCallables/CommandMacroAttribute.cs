/*
 * Attribute holding one macro string, set at construction and never changed.
 */
using UnityEngine;
using System;

public class CommandMacroAttribute : Attribute
{
    public CommandMacroAttribute(string macro)
    {
        Macro = macro;
    }

    public readonly string Macro;
}
