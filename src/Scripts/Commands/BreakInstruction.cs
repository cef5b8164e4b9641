/*
 * Empty YieldInstruction subclass with no members, so only its type carries meaning.
 */
using UnityEngine;

public class BreakInstruction: YieldInstruction
{ 
}
