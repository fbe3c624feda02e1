/*
 * Holds a read-only, generic four-item tuple with value equality. The hash and the equality
 * operators combine the four items in the same order, so equal tuples give equal hashes. Equals
 * and != both go through operator ==, which does the item-by-item comparison.
 */
namespace Eppy {
	public sealed class Tuple <T1, T2, T3, T4> {
		private readonly T1 item1;
		private readonly T2 item2;
		private readonly T3 item3;
		private readonly T4 item4;

		public Tuple (T1 item1, T2 item2, T3 item3, T4 item4)
		{
			this.item1 = item1;
			this.item2 = item2;
			this.item3 = item3;
			this.item4 = item4;
		}

		public T1 Item1 { get { return item1; } }
		public T2 Item2 { get { return item2; }	}
		public T3 Item3 { get { return item3; }	}
		public T4 Item4 { get { return item4; } }

		/// <summary>
		/// Folds each item into the seed 17 by multiplying by 23 and adding its hash, with null
		/// adding 0. With all four items null the result is 17·23⁴ = 4757297. Large hashes wrap
		/// around in the default unchecked context.
		/// </summary>
		public override int GetHashCode ()
		{
			int hash = 17;
			hash = hash * 23 + ((item1 == null) ? 0 : item1.GetHashCode ());
			hash = hash * 23 + ((item2 == null) ? 0 : item2.GetHashCode ());
			hash = hash * 23 + ((item3 == null) ? 0 : item3.GetHashCode ());
			hash = hash * 23 + ((item4 == null) ? 0 : item4.GetHashCode ());
			return hash;
		}

		public override bool Equals (object o)
		{
			// The exact-type check rejects objects of any other type, including tuples with
			// different type arguments.
			if ( o == null || o.GetType () != typeof (Tuple <T1, T2, T3, T4>) )
				return false;

			Tuple <T1, T2, T3, T4> other = (Tuple <T1, T2, T3, T4>)o;
			return this == other;
		}

		/// <summary>
		/// Passes the four items to the delegate in order, so a caller can take them apart in a
		/// single lambda.
		/// </summary>
		public void Unpack (System.Action <T1, T2, T3, T4> unpackerDelegate)
		{
			unpackerDelegate (this.Item1, this.Item2, this.Item3, this.Item4);
		}

		/// <summary>
		/// Two null references are equal, and a null reference is never equal to a tuple. If
		/// neither is null, the items are compared pairwise with each type's default equality
		/// comparer.
		/// </summary>
		public static bool operator == (Tuple <T1, T2, T3, T4> a, Tuple <T1, T2, T3, T4> b)
		{
			if ( System.Object.ReferenceEquals (a, null) )
				return System.Object.ReferenceEquals (b, null);

			if ( System.Object.ReferenceEquals (b, null) )
				return false;

			// A null item on the left facing a non-null item on the right returns false before the
			// comparers run.
			if ( a.item1 == null && b.item1 != null )
				return false;

			if ( a.item2 == null && b.item2 != null )
				return false;

			if ( a.item3 == null && b.item3 != null )
				return false;

			if ( a.item4 == null && b.item4 != null )
				return false;

			return System.Collections.Generic.EqualityComparer<T1>.Default.Equals (a.item1, b.item1) &&
				System.Collections.Generic.EqualityComparer<T2>.Default.Equals (a.item2, b.item2) &&
				System.Collections.Generic.EqualityComparer<T3>.Default.Equals (a.item3, b.item3) &&
				System.Collections.Generic.EqualityComparer<T4>.Default.Equals (a.item4, b.item4);
		}

		public static bool operator != (Tuple <T1, T2, T3, T4> a, Tuple <T1, T2, T3, T4> b)
		{
			return !(a == b);
		}
	}
}
