using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Security.Policy;

#if __MAC__
#else
using System.Windows;
#endif

namespace EldaTro.Shared;

public class Session
{
  protected const ushort MaxEventID = 155;

  private uint[] uiEvents;
  private DateTime? startedOn = null;
  private DateTime? stoppedOn = null;

  public uint[] UIEvents
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    set { uiEvents = value; }
  }

  public DateTime? StartedOn
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    set { startedOn = value; }
  }

  public DateTime? StoppedOn
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    set { stoppedOn = value; }
  }

  // Called multiple times through the Session's lifetime, this function simply
  // increments the corresponding value of an integer tracking its amount of calls.
  
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void IncUIEvent(int id)
  {
    int ptr = id;
    if (ptr >= 0 && ptr < uiEvents.Length)
    {
      uiEvents[ptr]++;
    }
  }

  public string AsJson
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get;
  }
  /// <summary>
  /// The session of the open account.
  /// </summary>
  public static Session Active => App.CUR?.Admin?.Session ?? new Session();

  /// <summary>
  /// The term data the colour suggestions match pixels to: the catalogue's term data
  /// (Terms.DefaultTermData).
  /// </summary>
  public static SessionData Data => new SessionData(App.CUR?.Terms?.DefaultTermData ?? new Dictionary<int, Terms.TermData>());

  /// <summary>
  /// Raised when the session's state changes.
  /// </summary>
  public event VM.EventHandler StatusChanged;

  /// <summary>
  /// Tells handler about the session's state changes from now on.
  /// </summary>
  public void OnLoad(VM.EventHandler handler) => StatusChanged += handler;

  /// <summary>
  /// Stops telling handler.
  /// </summary>
  public void OnUnload(VM.EventHandler handler) => StatusChanged -= handler;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public Session()
  {
  }

  // in the end, we persist an array containing the number of occurrences of
  // each of the actions and events in total:
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void PersistData(BinaryWriter writer)
  {
    writer.Write((UInt32)uiEvents.Length);
    foreach (uint item in uiEvents) writer.Write(item);
    writer.Write((UInt64)startedOn.Value.Ticks);
    writer.Write((UInt64)stoppedOn.Value.Ticks);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void UnpersistData(BinaryReader reader, int persistID)
  {
    int num = (int)reader.ReadUInt32();
    uiEvents = new uint[num];
    for (int i = 0; i < MaxEventID; i++)
    {
      if (i >= num) break;
      uiEvents[i] = reader.ReadUInt32();
    }
    startedOn = new DateTime((long)reader.ReadUInt64());
    stoppedOn = new DateTime((long)reader.ReadUInt64());
  }
}

/// <summary>
/// Term data by term ID, and the colour terms among it: those whose text names a colour.
/// </summary>
public class SessionData
{
  public readonly Dictionary<int, Terms.TermData> TermData;
  public SessionData(Dictionary<int, Terms.TermData> termData) { TermData = termData; }
  public IEnumerable<TermRef> TermRefs => TermData.Where(t => t.Value.Category == TermCategory.Color && t.Value.AsLab != null).Select(t => new TermRef { TermID = t.Key });
}

/// <summary>
/// A reference to a term by its ID.
/// </summary>
public class TermRef
{
  public int TermID;
}

public static class CollectionUtils
{
  /// <summary>
  /// The values from first to last (inclusive) in steps of step: Range(10, 90, 10) is 10, 20, ... 90.
  /// </summary>
  public static double[] Range(double first, double last, double step) =>
    Enumerable.Range(0, (int)Math.Floor((last - first) / step) + 1).Select(i => first + i * step).ToArray();
}
