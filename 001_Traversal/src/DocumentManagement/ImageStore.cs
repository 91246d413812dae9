/*
 * A thread-safe keyed cache that counts references per entry. Each public method takes the same
 * syncRoot lock. Calls from one method to ContainsKey or AddObjectRef take that lock again on the
 * same thread, which a C# lock allows. SetObject stores a new key with count 1. For an existing
 * key it only raises the count, and DeleteObject lowers it until the last reference removes the
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BelreTo.Interface;
using w;

namespace DocumentManagement
{
	internal class ImageStore : IImageStorage
	{
		/// <summary>
		/// A reference type, so changing its count through a local variable already changes the
		/// entry held in the dictionary.
		/// </summary>
		private class CacheEntry
		{
            private object value;

            private int referenceCount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public object GetValue()
            {
                return this.value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void SetValue(object value)
            {
                this.value = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetReferenceCount()
            {
                return this.referenceCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void SetReferenceCount(int value)
            {
                this.referenceCount = value;
            }
        }

		private Dictionary<string, ImageStore.CacheEntry> entries = new Dictionary<string, ImageStore.CacheEntry>();

		private object syncRoot = new object();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ContainsKey(string index)
		{
			lock (this.syncRoot)
			{
				return this.entries.ContainsKey(index);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteAll()
		{
			lock (this.syncRoot)
			{
				this.entries.Clear();
				// The collection is forced while the lock is still held, so other store calls wait
				// until it finishes.
				GC.Collect();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteObject(string index)
		{
			lock (this.syncRoot)
			{
				if (this.ContainsKey(index))
				{
					ImageStore.CacheEntry entry = this.entries[index];
					// A count of 1 removes the entry. A count of 3 drops to 2 and the value stays.
					if (entry.GetReferenceCount() <= 1)
					{
						this.entries.Remove(index);
						GC.Collect();
					}
					else
					{
						entry.SetReferenceCount(entry.GetReferenceCount() - 1);
						this.entries[index] = entry;
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetObject(string index)
		{
			lock (this.syncRoot)
			{
				if (this.ContainsKey(index))
				{
					return this.entries[index].GetValue();
				}
			}
			// A missing key and a key stored with a null value both give null here.
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetObject(string index, object value)
		{
			lock (this.syncRoot)
			{
				// An existing key keeps its first value; the value passed here is ignored.
				if (this.entries.ContainsKey(index))
				{
					this.AddObjectRef(index);
					return;
				}
				ImageStore.CacheEntry entry = new ImageStore.CacheEntry();
				entry.SetValue(value);
				entry.SetReferenceCount(1);
				this.entries.Add(index, entry);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddObjectRef(string index)
		{
			lock (this.syncRoot)
			{
				// A missing key is not created here. Only SetObject adds entries.
				if (!this.ContainsKey(index))
				{
					return;
				}
				ImageStore.CacheEntry entry = this.entries[index];
				entry.SetReferenceCount(entry.GetReferenceCount() + 1);
				this.entries[index] = entry;
				// Writes the key and its new count to the console.
				Console.WriteLine(ResourceStrings.bfv(33530) + index + ResourceStrings.bfv(33566) + this.entries[index].GetReferenceCount());
			}
		}
	}
}
