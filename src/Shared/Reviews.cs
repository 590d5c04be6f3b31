using System;
using System.Collections.Generic;
using System.Linq;

namespace EldaTro.Shared {
  public class Reviews : PersistableRootCollection<Review> {
    protected override int PersistID {
      get { return PersistID_Reviews; }
    }
    protected override string NameForFile {
      get { return "Reviews.dat"; }
    }
    public override void Add(Review review) {
      var wasUpdated = false;
      var wasAdded = false;
      // The review is matched per asset. Where an asset already has a review, that review keeps
      // the id, held once; otherwise this review is added. Once added, it finds itself for its other
      // assets and leaves them as they are.
      foreach (var espid in review.AssetIDs) {
        if (!GetReviewFromAssetID(espid, out Review ReviewFound)) {
          base.Add(review);
          wasAdded = true;
        } else if (ReviewFound != review) {
          if (!ReviewFound.AssetIDs.Contains(espid)) {
            ReviewFound.AssetIDs.Add(espid);
          }
          wasUpdated = true;
        }
      }
      // DiskDirty is set here only when every asset matched an existing review.
      if (wasUpdated && !wasAdded) {
        DiskDirty = true;
      }
    }
    /// <summary>
    /// Finds the review that lists the asset.
    /// </summary>
    protected bool GetReviewFromAssetID(Guid assetID, out Review review) {
      review = this.FirstOrDefault(r => r.AssetIDs.Contains(assetID));
      return review != null;
    }
    public new void Remove(Review review) {
      base.Remove(review);
    }
  }
}
