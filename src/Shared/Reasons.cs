/*
 * Root collection of reasons saved to Reasons.dat, merged by ESPID.
 */
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared {
  public class Reasons : PersistableRootCollection<Reason> {
    protected override int PersistID {
      get { return PersistID_Reasons; }
    }
    protected override string NameForFile {
      get { return "Reasons.dat"; }
    }
    /// <summary>
    /// Upserts by ESPID. An unknown ESPID is added through the base class. A known one has its
    /// title, description and dates copied onto the stored reason, which keeps its own ID and Type.
    /// For example, two adds with ESPID "7" leave one entry holding the second reason's text. Only
    /// the update path sets DiskDirty here, and two null ESPIDs count as a match.
    /// </summary>
    public override void Add(Reason reason) {
      var wasUpdated = false;
      var wasAdded = false;
      if (!GetReasonFromESPID(reason.ESPID, out Reason ReasonFound)) {
        base.Add(reason);
        wasAdded = true;
      } else {
        ReasonFound.Title = reason.Title;
        ReasonFound.Description = reason.Description;
        ReasonFound.CreatedAt = reason.CreatedAt;
        ReasonFound.UpdatedAt = reason.UpdatedAt;
        wasUpdated = true;
      }
      if (wasUpdated && !wasAdded) {
        DiskDirty = true;
      }
    }
    /// <summary>
    /// Finds the reason with the ESPID given.
    /// </summary>
    protected bool GetReasonFromESPID(string espid, out Reason reason) {
      reason = this.FirstOrDefault(r => r.ESPID == espid);
      return reason != null;
    }
    public void Remove(Reason reason) {
      base.Remove(reason);
    }
  }
}
