/*
 * Keeps a set of distinct object references in a power-of-two array of buckets, each a singly
 * linked chain. Add and Member pick a bucket by masking the hash code, and the enumerator walks
 * the buckets in index order.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Highscores2
{
public class HashSet<T> : IEnumerable<T> where T : class {
class Link {
    internal int hash;
    internal T t;
    internal Link next;
}
Link[] hashArray;

public HashSet() : this(256) { }

public HashSet(int cap) {
    // A power of two has exactly one set bit, so cap & (cap - 1) is zero only for powers of two.
    // The masking in Member and Add depends on this.
    if (cap <= 0 || (cap & (cap - 1)) != 0)
        throw new ArgumentException("Capacity must be a power of two");
    hashArray = new Link[cap];
}

// Empty the table by creating a new one
public void Clear() { hashArray = new Link[256]; }

// Is there T? 
public bool Member(T t) {
    int hc = t.GetHashCode();
    // Masking keeps the index in range even for negative hash codes. With 256 buckets, a hash of
    // 300 gives 44 and a hash of -1 gives 255.
    int index = hc & (hashArray.Length - 1);

    for (Link l = hashArray[index]; l != null; l = l.next)
        if (l.hash == hc && l.t == t) return true;

    return false;
}

public bool Add(T t) {
    int hc = t.GetHashCode();
    int index = hc & (hashArray.Length - 1);
    return MaybeInsert(ref hashArray[index], hc, t);
}

/// <summary>
/// l is either the array slot or a previous link's next field, so a new link is written straight
/// onto the end of the chain.
/// </summary>
private static bool MaybeInsert(ref Link l, int hc, T t) {
    if (l == null) { // nil
        l = new Link();
        l.hash = hc;
        l.t = t;
        return true;    // Inserted
    }
    else if (l.hash == hc && l.t == t)
        return false;      // Not inserted

    return MaybeInsert(ref l.next, hc, t);
}

// Sequential access to the values - an IEnumerator

public IEnumerator<T> GetEnumerator()
{
    return new ValueEnumerator(hashArray);
}


IEnumerator IEnumerable.GetEnumerator()
{
    return new ValueEnumerator(hashArray);
}

struct ValueEnumerator : IEnumerator<T>
{
    Link[] ar;
    int n;
    Link l;

    internal ValueEnumerator(Link[] a) { ar = a; n = 0; l = null; }

    public T Current { get { return l.t; } }

    public void Dispose() { }

    object IEnumerator.Current { get { return l.t; } }

    public bool MoveNext() {
        // Find the next non-empty link
        if (l != null) l = l.next; // Continue in the current bucket
        // Skips empty buckets. Enumeration holds the array it was given, so after a Clear it keeps
        // walking the old table.
        while (l == null && n < ar.Length) { l = ar[n]; n++; }
        return l != null;
    }

    public void Reset() { l = null; n = 0; }
}
} // HashSet
}
