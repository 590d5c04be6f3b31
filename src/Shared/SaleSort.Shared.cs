using System;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
#if SERVERMODE
	[Serializable]
#endif
    public class SaleSort : FastSort<Sale>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaleSort(int dir, string sortProperty)
        {
            bool dirProperty = dir < 0;
            if (dirProperty)
            {
                sortProperty = sortProperty.Remove(0, 1);
            }

            var field = typeof(Sale).GetField(sortProperty);
            var is64 = IntPtr.Size == 8;

            if (is64)
            {
                if (field == null || field.FieldType == typeof(long))
                {
                    SortFunction = (Sale object1, Sale object2) =>
                    {
                        if (dir < 0)
                        {
                            var temp = object1;
                            object1 = object2;
                            object2 = temp;
                        }

                        return object1.SortRankFromTTHash.CompareTo(object2.SortRankFromTTHash);
                    };
                }
                else if (field.FieldType == typeof(System.DateTime))
                {
                    SortFunction = (Sale object1, Sale object2) =>
                    {
                        if (dir < 0)
                        {
                            var temp = object1;
                            object1 = object2;
                            object2 = temp;
                        }

                        return ((DateTime)object1.GetType().GetField(sortProperty).GetValue(object1)).CompareTo((DateTime)object2.GetType().GetField(sortProperty).GetValue(object2));
                    };
                }
                else
                {
                    SortFunction = (Sale object1, Sale object2) =>
                    {
                        if (dir < 0)
                        {
                            var temp = object1;
                            object1 = object2;
                            object2 = temp;
                        }

                        return ((long)Convert.ChangeType(object1.GetType().GetField(sortProperty).GetValue(object1), typeof(long))).CompareTo((long)Convert.ChangeType(object2.GetType().GetField(sortProperty).GetValue(object2), typeof(long)));
                    };
                }
            }
            else
            {
                if (field == null || field.FieldType == typeof(long))
                {
                    SortFunction = (Sale object1, Sale object2) =>
                    {
                        if (dir < 0)
                        {
                            var temp = object1;
                            object1 = object2;
                            object2 = temp;
                        }

                        return object1.SortRankFromTTHash.CompareTo(object2.SortRankFromTTHash);
                    };
                }
                else if (field.FieldType == typeof(System.DateTime))
                {
                    SortFunction = (Sale object1, Sale object2) =>
                    {
                        if (dir < 0)
                        {
                            var temp = object1;
                            object1 = object2;
                            object2 = temp;
                        }

                        return ((DateTime)object1.GetType().GetField(sortProperty).GetValue(object1)).CompareTo((DateTime)object2.GetType().GetField(sortProperty).GetValue(object2));
                    };
                }
                else
                {
                    SortFunction = (Sale object1, Sale object2) =>
                    {
                        if (dir < 0)
                        {
                            var temp = object1;
                            object1 = object2;
                            object2 = temp;
                        }

                        return ((int)Convert.ChangeType(object1.GetType().GetField(sortProperty).GetValue(object1), typeof(int))).CompareTo((int)Convert.ChangeType(object2.GetType().GetField(sortProperty).GetValue(object2), typeof(int)));
                    };
                }
            }
        }
    }
}
