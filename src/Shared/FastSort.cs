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

    /// <summary>
    /// A comparison a subclass sets for a column that is not sorted by its property's value; it
    /// already holds the direction.
    /// </summary>
    protected TwoArgDelegate sortColumnDelegate;

    /// <summary>
    /// A subclass's comparison, which already holds the direction.
    /// </summary>
    protected TwoArgDelegate SortFunction { set => sortColumnDelegate = value; }

    protected int Dir;
    protected string SortProperty;

    public FastSort() : this(1) { }

    public FastSort(int dir, string sortProperty = null)
    {
      Dir = dir;
      SortProperty = sortProperty;
    }

    /// <summary>
    /// The property a column sorts by: a column key is its ColumnID name, whose part after the
    /// section prefix names the property ("Batch_Name" sorts by Name).
    /// </summary>
    public virtual string GetPropertyName(string key)
    {
      return ColumnIDExtensions.PropertyNameOf(key);
    }

    public int Compare(T x, T y)
    {
      if (sortColumnDelegate != null)
        return sortColumnDelegate(x, y);
      if (compare == null)
        compare = ByProperty(SortProperty);
      return compare(x, y) * Dir;
    }

    /// <summary>
    /// Sorts the list in place by the named property; a subclass's own column comparison wins.
    /// </summary>
    public void Sort(bool ascending, string propertyName, List<T> list)
    {
      if (sortColumnDelegate == null)
      {
        Dir = ascending ? 1 : -1;
        if (propertyName != SortProperty || compare == null)
        {
          SortProperty = propertyName;
          compare = ByProperty(propertyName);
        }
      }
      // A stable sort keeps the catalogue's order among equal values.
      var sorted = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(list, x => x, this));
      list.Clear();
      list.AddRange(sorted);
    }

    static TwoArgDelegate ByProperty(string propertyName)
    {
      var member = string.IsNullOrEmpty(propertyName) ? null :
        (System.Reflection.MemberInfo)typeof(T).GetProperty(propertyName) ?? typeof(T).GetField(propertyName);
      if (member == null)
        return (x, y) => 0;
      var item = Expression.Parameter(typeof(T), "item");
      var getter = Expression.Lambda<System.Func<T, object>>(
        Expression.Convert(Expression.PropertyOrField(item, propertyName), typeof(object)), item).Compile();
      return (x, y) => CompareValues(x == null ? null : getter(x), y == null ? null : getter(y));
    }

    static int CompareValues(object a, object b)
    {
      if (a == null || b == null)
        return a == null ? (b == null ? 0 : -1) : 1;
      if (a is System.IComparable comparable && a.GetType() == b.GetType())
        return comparable.CompareTo(b);
      return string.Compare(a.ToString(), b.ToString(), System.StringComparison.CurrentCultureIgnoreCase);
    }
  }
}
