/*
 * Sort for reviews that hands every property straight to FastSort's Init.
 */
namespace EldaTro.Shared {
  public class ReviewSort : FastSort<Review> {
    public ReviewSort(int dir, string sortProperty) {
      switch (sortProperty) {
      default:
        base.Init(dir, sortProperty);
        break;
      }
    }
  }
}
