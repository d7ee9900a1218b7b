/*
 * Keeps a fixed grid of slots stored as slots[y][x], each holding a data value and an enabled
 * flag. Slots are handed out at random without repeats: RetainRandomSlot moves one from the
 * available pool to the used pool, and ReleaseAllSlots moves them all back. Set and ApplyPattern
 * change only a slot's contents, never its pool. The pools ignore the enabled flag, so a disabled
 * slot can still be drawn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Five
{
    public sealed class Blueprint<T>
    {
        public class Slot
        {
            public int x;
            public int y;

            public T data;
            public bool enabled;

            public Slot(int x, int y, T data, bool enabled)
            {
                this.x = x;
                this.y = y;

                this.data = data;
                this.enabled = enabled;
            }
        }

        public interface IPattern
        {
            int GetSizeX();
            int GetSizeY();
            T GetData(int x, int y);
        }

        Slot[][] slots;
        int sizeX;
        int sizeY;

        List<Slot> availableSlot;
        List<Slot> usedSlot;

        public Blueprint(int sizeX, int sizeY)
        {
            slots = new Slot[sizeY][];

            // Both pools are sized to hold every slot, and every slot starts in the available
            // pool.
            availableSlot = new List<Slot>(sizeX * sizeY);
            usedSlot = new List<Slot>(sizeX * sizeY);

            for (int y = 0; y < slots.Length; y++)
            {
                slots[y] = new Slot[sizeX];
                for (int x = 0; x < slots[y].Length; x++)
                {
                    var slot = new Slot(x, y, default(T), true);
                    slots[y][x] = slot;
                    availableSlot.Add(slot);
                }
            }

            this.sizeX = sizeX;
            this.sizeY = sizeY;
        }

        public int SizeX { get { return sizeX; } }
        public int SizeY { get { return sizeY; } }

        /// <summary>
        /// Releases first so every slot is back in the available pool, then resets each slot's data
        /// to default(T) and enables it.
        /// </summary>
        public void Clear()
        {
            ReleaseAllSlots();

            for (int y = 0; y < slots.Length; y++)
            {
                for (int x = 0; x < slots[y].Length; x++)
                {
                    slots[y][x].data = default(T);
                    slots[y][x].enabled = true;
                }
            }
        }

        public Slot Get(int x, int y)
        {
            return slots[y][x];
        }

        public void Set(int x, int y, T data, bool enabled)
        {
            var slot = Get(x, y);
            slot.data = data;
            slot.enabled = enabled;
        }

        /// <summary>
        /// Needs at least one available slot. The int overload of Random.Range excludes its upper
        /// bound, so with 5 slots left the index is 0 to 4; with none left, indexing the empty list
        /// throws.
        /// </summary>
        public Slot RetainRandomSlot()
        {
            var randomIndex = UnityEngine.Random.Range(0, availableSlot.Count);
            var result = availableSlot[randomIndex];

            availableSlot.RemoveAt(randomIndex);
            usedSlot.Add(result);

            return result;
        }

        /// <summary>
        /// Appends slots back to the available pool in the order they were retained.
        /// </summary>
        public void ReleaseAllSlots()
        {
            while (usedSlot.Count > 0)
            {
                var slot = usedSlot[0];
                usedSlot.RemoveAt(0);
                availableSlot.Add(slot);
            }
        }

        /// <summary>
        /// Writes pattern data into the region starting at (0,0) and enables those slots. A pattern
        /// wider or taller than the grid throws when Get indexes out of range.
        /// </summary>
        public void ApplyPattern(IPattern pattern)
        {
            var resultSizeX = pattern.GetSizeX();
            var resultSizeY = pattern.GetSizeY();

            for (int y=0;y<resultSizeY;y++)
            {
                for (int x=0;x<resultSizeX;x++)
                {
                    Set(x, y, pattern.GetData(x, y), true);
                }
            }
        }
    }
}
