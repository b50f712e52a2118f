/*
 * Fixed-size ring buffer that overwrites its oldest item once full and hands that item back; the
 * indexer reads items oldest first.
 */
using System;

namespace GardeRix.logic
{
    public class CircularBuffer<T>
    {
        private T[] buffer;
        private T empty;
        private int ix, count;

        public CircularBuffer(int size, T emptyVal)
        {
            buffer = new T[size];
            empty = emptyVal;
        }

        /// <summary>
        /// Only rewinds the counters and leaves old values in the array, while Clear also
        /// overwrites them with the empty value; after either, every index reads the empty value.
        /// </summary>
        public void Reset()
        {
            ix = count = 0;
        }

        public void Clear()
        {
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = empty;
            ix = count = 0;
        }

        public int Capacity
        {
            get { return buffer.Length; }
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Returns the overwritten oldest item when full, otherwise the empty value.
        /// </summary>
        public T Insert(T item)
        {
            bool full = count == buffer.Length;
            if(!full)
                count++;

            T ret = full ? buffer[ix] : empty;

            buffer[ix++] = item;
            if (ix == buffer.Length) ix = 0;

            return ret;
        }

        public T this[int index]
        {
            get
            {
                if(index > buffer.Length - 1)
                    throw new ArgumentOutOfRangeException("Invalid index specified in CircularBuffer[" + index + "]!" + Environment.NewLine +
                                                          "The capacity of the buffer is " + buffer.Length + " items.");

                if(index >= count)
                    return empty;

                // When full, ix points at the oldest item. Example: capacity 3 after inserting a,
                // b, c, d holds [d, b, c] with ix 1, so index 0 reads b and index 2 wraps to d.
                int start = count == buffer.Length ? ix : 0;
                return buffer[start + index >= buffer.Length ? start + index - buffer.Length : start + index];
            }
        }
    }
}
