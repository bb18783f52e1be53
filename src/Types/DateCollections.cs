/*
 * Keeps a set of distinct DateTime values and raises events when it changes. A successful Add
 * raises ItemAdded and then CollectionChange, and a successful Remove raises ItemRemoved and then
 * CollectionChange. IndexOf, Item and RemoveAt work on the array that ToArray copies in the set's
 * enumeration order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MiriDor.Calendar.Types
{
	[Serializable]
	[Category("Data")]
	public class DateCollections : HashSet<DateTime>
	{
		private EventHandler onItemRemoved;
		protected virtual void OnItemRemoved(EventArgs e)
		{
			onItemRemoved?.Invoke(this, e);
		}
		public event EventHandler ItemRemoved
		{
			add
			{
				onItemRemoved += value;
			}
			remove
			{
				onItemRemoved -= value;
			}
		}

		private EventHandler onItemAdded;
		protected virtual void OnItemAdded(EventArgs e)
		{
			onItemAdded?.Invoke(this, e);
		}
		public event EventHandler ItemAdded
		{
			add
			{
				onItemAdded += value;
			}
			remove
			{
				onItemAdded -= value;
			}
		}

		private EventHandler onCollectionChange;
		protected virtual void OnCollectionChange(EventArgs e)
		{
			onCollectionChange?.Invoke(this, e);
		}
		public event EventHandler CollectionChange
		{
			add
			{
				onCollectionChange += value;
			}
			remove
			{
				onCollectionChange -= value;
			}
		}

		public DateCollections() : base() { }

		/// <summary>
		/// Add is declared with new, so a call through a HashSet&lt;DateTime&gt; reference reaches
		/// the base Add and raises no events. After a real insertion, the set is cleared and
		/// refilled from a sorted copy, so the dates go back in ascending order.
		/// </summary>
		public new void Add(DateTime item)
		{
			if (base.Add(item))
			{
				DateTime[] collection = ToArray();
				Array.Sort(collection);
				base.Clear();
				base.UnionWith(collection);
				OnItemAdded(new EventArgs());
				OnCollectionChange(new EventArgs());
			}
		}

		public DateTime[] ToArray()
		{
			DateTime[] items = new DateTime[Count];
			CopyTo(items, 0);
			return items;
		}

		public int IndexOf(DateTime item)
        {
			return Array.IndexOf(ToArray(), item);
		}

		public DateTime Item(int index)
		{
			return ToArray()[index];
		}

		/// <summary>
		/// An index outside 0 to Count-1 throws IndexOutOfRangeException at the array access.
		/// </summary>
		public bool RemoveAt(int index)
		{
			DateTime[] items = ToArray();
			return Remove(items[index]);
		}

		public new bool Remove(DateTime item)
		{
			bool result = base.Remove(item);
			if (result)
			{
				OnItemRemoved(new EventArgs());
				OnCollectionChange(new EventArgs());
			}

			return result;
		}
	}
}
