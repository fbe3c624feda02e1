/*
 * Provides an immutable pair with value equality: two pairs are equal when both items match under
 * the default equality comparer, and the hash combines both item hashes. The static Create lets
 * type inference choose the item types. Both Equals overloads delegate to operator ==, which
 * treats two null references as equal and a null and a non-null as unequal.
 */
namespace Eppy
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Makes a pair with the item types inferred from the arguments.
    /// </summary>
    public static class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple<T1, T2>(item1, item2);
        }
    }

    public sealed class Tuple<T1, T2>
    {
        private readonly T1 item1;
        private readonly T2 item2;

        public Tuple(T1 item1, T2 item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        public T1 Item1 { get { return item1; } }
        public T2 Item2 { get { return item2; } }

        public override string ToString()
        {
            return string.Format("Tuple({0}, {1})", Item1, Item2);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                // Example: item hashes 5 and 7 give (17*23+5)*23+7 = 9115, and a null item adds 0.
                // The unchecked block lets large products wrap instead of throwing.
                hash = hash * 23 + (item1 == null ? 0 : item1.GetHashCode());
                hash = hash * 23 + (item2 == null ? 0 : item2.GetHashCode());
                return hash;
            }
        }

        public override bool Equals(object o)
        {
            if (!(o is Tuple<T1, T2>))
                return false;

            var tuple = (Tuple<T1, T2>)o;
            // The is-check has already rejected null and other types, so this cast cannot throw.
            return this == tuple;
        }

        public bool Equals(Tuple<T1, T2> other)
        {
            return this == other;
        }

        public void Unpack(Action<T1, T2> unpackerDelegate)
        {
            // Hands both items to the callback in order, so the caller can receive them as named
            // parameters.
            unpackerDelegate(this.Item1, this.Item2);
        }

        public static bool operator ==(Tuple<T1, T2> a, Tuple<T1, T2> b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null);
            if (ReferenceEquals(b, null))
                return false;
            if (a.item1 == null && b.item1 != null)
                return false;
            if (a.item2 == null && b.item2 != null)
                return false;
            // EqualityComparer<T>.Default uses IEquatable<T> when the item type implements it, so
            // value-type items compare without boxing.
            return EqualityComparer<T1>.Default.Equals(a.item1, b.item1) && EqualityComparer<T2>.Default.Equals(a.item2, b.item2);
        }

        public static bool operator !=(Tuple<T1, T2> a, Tuple<T1, T2> b)
        {
            return !(a == b);
        }
    }
}
