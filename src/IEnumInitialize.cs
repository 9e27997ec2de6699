/*
 * Steps through a linked chain of initialization entries as an IEnumerator. GameInitializeSequence
 * creates a new GameInitialzeEnum at the initial entry on each enumeration. Each MoveNext moves to
 * nextEntry once the current entry reports done; otherwise it calls Reset on that entry and keeps
 * it. Iteration ends when nextEntry is null.
 */
using UnityEngine;
using System.Collections;

public class GameInitialzeEnum : IEnumerator
{
  GameInitializeEntryBase currentEntry;
  GameInitializeEntryBase intialEntry;

  public GameInitialzeEnum(GameInitializeEntryBase initialEntry)
  {
    this.intialEntry = initialEntry;
  }

  public bool MoveNext()
  {
    // The first call only selects the initial entry, without checking IsDone.
    if(currentEntry == null)
    {
      currentEntry = intialEntry;
      return true;
    }

    if(currentEntry.IsDone())
    {
      currentEntry = currentEntry.nextEntry;
    }
    else
    {
      // An unfinished entry is Reset and returned again, so the caller keeps seeing it until it
      // reports done.
      currentEntry.Reset();
    }

    if(currentEntry == null)
    {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Clearing currentEntry makes the next MoveNext start over from the initial entry.
  /// </summary>
  public void Reset()
  {
    currentEntry = null;
  }

  object IEnumerator.Current
  {
    get
    {
      return Current;
    }
  }

  public GameInitializeEntryBase  Current
  {
    get
    {
      return currentEntry;
    }
  }
}

public class GameInitializeSequence : IEnumerable
{
  GameInitializeEntryBase initialEntry;

  public GameInitializeSequence(GameInitializeEntryBase initialEntry)
  {
    this.initialEntry = initialEntry;
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return (IEnumerator)GetEnumerator();
  }

  public GameInitialzeEnum GetEnumerator()
  {
    return new GameInitialzeEnum(initialEntry);
  }
}
