using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices; // for MethodImplAttribute

namespace EldaTro.Shared
{
  public partial class FastSort<T> : IComparer<T>
  {
    /// <summary>
    /// Comparison in IComparer style: negative, zero or positive for x before, equal to, or after
    /// y.
    /// </summary>
    public delegate int TwoArgDelegate(T x, T y);
    protected TwoArgDelegate compare;
  }
}
