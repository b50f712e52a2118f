/*
 * Models a sparse memory image as contiguous ranges of cells, held in a list sorted by start
 * address. A write that continues a range's end, where that range starts in the same page, extends
 * it; other writes start a new range. Reads of addresses in no range return the Uninitialized
 * value. Every lookup scans all ranges in ascending start order.
 */
using System;
using System.Collections.Generic;

namespace LowLevel
{
    public class Memory<T>
    {
        public readonly T Uninitialized;
        public readonly int PageMask;
        public readonly SortedList<int, Range<T>> Ranges = new SortedList<int,Range<T>>();
        public Memory(int pageSize, T uninitialized)
        {
            // The mask only isolates a page when pageSize is a power of two. For example, 0x4000
            // gives PageMask ~0x3FFF, so Page(0x3F8123) = 0x3F8000.
            PageMask = ~(pageSize - 1);
            Uninitialized = uninitialized;
        }
        /// <summary>
        /// Throws IndexOutOfRangeException when the block's first or last address lies in an
        /// existing range. Otherwise the cells go to the range Probe picks.
        /// </summary>
        public void Add(int address
            , T[] cells, int cellIndex, int cellCount)
        {
            foreach (var existingRange in Ranges.Values)
            {
                if (existingRange.Contains(address) ||
                    existingRange.Contains(address + cellCount - 1))
                    throw new IndexOutOfRangeException("Range already contains address: 0x" + address.ToString("x8"));
            }
            Probe(address).Cells.AddRange(Enumerate(cells, cellIndex, cellCount));
        }
        static IEnumerable<T> Enumerate(T[] cells, int cellIndex, int cellCount)
        {
            while (cellCount-- > 0)
                yield return cells[cellIndex++];
        }
        int Page(int address)
        {
            return address & PageMask;
        }
        /// <summary>
        /// Example with 0x4000 pages: a range starting at 0x3F8000 with 16 cells ends at 0x3F8010,
        /// so a write at 0x3F8010 extends it. A range from 0x3FBFF0 to 0x3FC000 is not extended by
        /// a write at 0x3FC000, because its start lies in the previous page, so a new range begins
        /// there.
        /// </summary>
        Range<T> Probe(int address)
        {
            foreach (var r in Ranges.Values)
                if (Page(r.Start) == Page(address) && r.End == address)
                    return r;
            var r2 = new Range<T>(address);
            Ranges.Add(address, r2);
            return r2;
        }
        public T this[int address]
        {
            get
            {
                foreach (var r in Ranges.Values)
                    if (r.Contains(address))
                        return r[address];
                return Uninitialized;
            }
            // Setting an address outside every range goes through Probe, so a write into a gap
            // creates a new one-cell range unless it directly follows a range.
            set
            {
                // existing?
                foreach (var r in Ranges.Values)
                    if (r.Contains(address))
                    {
                        r[address] = value;
                        return;
                    }
                // no, probe.
                Probe(address).Cells.Add(value);
            }
        }
        public int Count
        {
            get
            {
                int count = 0;
                foreach (var r in Ranges.Values)
                    count += r.Cells.Count;
                return count;
            }
        }
        public int Start
        {
            get
            {
                // Lowest start, since Ranges is sorted by key; throws when no range exists.
                return Ranges.Values[0].Start;
            }
        }
    }
    /// <summary>
    /// A run of cells beginning at Start. End is exclusive, so Contains tests Start &lt;= address
    /// &lt; End.
    /// </summary>
    public class Range<T>
    {
        public readonly int Start;
        public int End
        {
            // recalculated on demand.
            get
            {
                return Start + Cells.Count;
            }
        }
        public readonly List<T> Cells = new List<T>();
        public Range(int start)
        {
            Start = start;
        }
        public bool Contains(int address)
        {
            return address >= Start && address < End;
        }
        public T this[int address]
        {
            get
            {
                return Cells[address - Start];
            }
            set
            {
                Cells[address - Start] = value;
            }
        }
        /// <summary>
        /// Returns a copy of up to maxCount cells from address, cut off at End; address must lie
        /// inside the range.
        /// </summary>
        public List<T> SubRange(int address, int maxCount)
        {
            return Cells.GetRange(address - Start,
                Math.Min(maxCount, End - address));
        }
    }
}
