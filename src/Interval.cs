/*
 * A serializable pair of bounds for any comparable type, with a check that a value lies between
 * them, for example 3 in 3 to 5.
 */
using System;

[Serializable]
public class Interval<T> where T : IComparable<T>
{
    public T min;
    public T max;
    
    public Interval(T min, T max)
    {
        this.min = min;
        this.max = max;
    }
    
    /// <summary>
    /// Both bounds are included.
    /// </summary>
    public bool Contains(T value)
    {
        return min.CompareTo(value) <= 0 && value.CompareTo(max) <= 0;
    }
}
