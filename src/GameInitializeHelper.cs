/*
 * Lets callers start a coroutine through an implementer and get its handle.
 */
using System.Collections;
using UnityEngine;

public interface GameInitializeHelper
{
    Coroutine _Coroutine(IEnumerator enumerator);
}
