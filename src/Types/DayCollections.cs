/*
 * Holds DateDay values, kept unique by DateDay.DayComparer unless another comparer is passed, and
 * keeps them in sorted order while signalling changes. The overriding Add hooks each newly stored
 * day's ValueChanged and Validating. A value change re-sorts the set through Change, and
 * Validating throws when the new value already exists. Remove unhooks the stored instance. The
 * string and DateTime overloads wrap their argument in a new DateDay before delegating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace MiriDor.Calendar.Types
{
	[Serializable]
	[Category("Data")]
	[Description("Коллекция дней, DayCollections")]
	[TypeConverter(typeof(DayCollectionConverter))]
	[Editor(typeof(DaysEditor), typeof(UITypeEditor))]
	public class DayCollections : HashSet<DateDay>
	{
		private EventHandler onItemRemoved;
		protected void OnItemRemoved(EventArgs e)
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
		protected void OnItemAdded(EventArgs e)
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
		protected void OnCollectionChange(EventArgs e)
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

		public DayCollections() : base(new DateDay.DayComparer()) { }

		public DayCollections(bool defCollection) : this()
        {
			if (defCollection)
			{
				string[] defaultValue = new[]
				{
					"1.1.Новый год",
					"2.1.Новый год",
					"3.1.Новый год",
					"4.1.Новый год",
					"5.1.Новый год",
					"6.1.Новый год",
					"7.1.Рождество",
					"23.2.День защитника отечества",
					"8.3.Международный женский день",
					"1.5.Праздник весны и труда",
					"2.5.Праздник весны и труда",
					"9.5.День победы",
					"12.6.День независимости",
					"4.11.День единства"
				};

				foreach (string item in defaultValue)
				{
					// base.Add skips the overriding Add, so these days get no ValueChanged or
					// Validating handlers and raise no events.
					base.Add(new DateDay(item));
				}
			}
		}

		public DayCollections(IEqualityComparer<DateDay> comparer) : base(comparer) { }

		protected DayCollections(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public DayCollections(IEnumerable<DateDay> collection) : base(collection, new DateDay.DayComparer()) { }

		public DayCollections(IEnumerable<DateDay> collection, IEqualityComparer<DateDay> comparer) : base(collection, comparer) { }

		//Индексатор
		public DateDay this[string code]
		{
			get 
			{
				// This is a linear scan that returns the first day whose Code matches, or null.
				foreach (DateDay day in ToArray())
				{
					if (day.Code == code)
					{
						return day;
					}
				}
				return null;
			}
		}

		private void Change(object sender, EventArgs e)
		{
			DateDay[] days = ToArray();
			// Array.Sort needs DateDay to compare itself. Clearing and refilling the set puts the
			// changed day back in sorted order.
			Array.Sort(days);
			base.Clear();
			base.UnionWith(days);
			OnCollectionChange(new EventArgs());
		}

		private void Validating(object sender, DayCancelEventArgs e)
		{
			// A new value that the set's comparer finds already held sets Cancel and then throws
			// to whoever raised Validating.
			e.Cancel = base.Contains(e.Day);
			if (e.Cancel)
			{
				throw new Exception("Value is not unique");
			}
		}

		public new bool Add(DateDay item)
		{
			if (base.Add(item))
			{
				// Handlers are attached only after base.Add really inserted the item, so a
				// rejected duplicate is never hooked.
				item.ValueChanged += Change;
				item.Validating += Validating;

				DateDay[] days = ToArray();
				Array.Sort(days);
				base.Clear();

				base.UnionWith(days);
				OnItemAdded(new EventArgs());
				OnCollectionChange(new EventArgs());

				return true;
			}

			return false;
		}

		public bool ContainsKey(string key)
		{
			DateDay day = Array.Find(ToArray(), d => d != null && d.Code == key);
			return day is not null;
		}

		public bool Contains(DateTime date)
        {
			return Contains(new DateDay(date));
		}

		public bool Add(string item)
		{
			return Add(new DateDay(item));
		}
		public bool Add(DateTime item)
		{
			return Add(new DateDay(item));
		}

		public void AddRange(string[] items)
        {
			foreach (string item in items)
            {
				Add(new DateDay(item));
			}
		}
		public void AddRange(DateTime[] items)
		{
			foreach (DateTime item in items)
			{
				Add(new DateDay(item));
			}
		}
		public void AddRange(DateDay[] items)
		{
			foreach (DateDay item in items)
			{
				Add(item);
			}
		}

		public bool Remove(DateTime item)
		{
			DateDay removeItem = new DateDay(item);
			// Contains tests a fresh DateDay built from the date, using the set's comparer.
			return Contains(removeItem) && Remove(removeItem);
		}

		public new bool Remove(DateDay item)
		{
			// The day held by the set, which may be another instance than item, stops being watched.
			if (TryGetValue(item, out DateDay held))
			{
				base.Remove(held);
				held.ValueChanged -= Change;
				held.Validating -= Validating;

				OnItemRemoved(new EventArgs());
				OnCollectionChange(new EventArgs());

				return true;
			}

			return false;
		}

		public void RemoveAt(int index)
        {
			// ElementAt is the member below, so the index follows ToArray order, and an
			// out-of-range index throws.
			DateDay item = ElementAt(index);
			Remove(item);
		}

		public new void Clear()
		{
			base.Clear();
			OnCollectionChange(new EventArgs());
		}

		public DateDay[] ToArray()
		{
			DateDay[] days = new DateDay[Count];
			CopyTo(days, 0);
			return days;
		}

		public int IndexOf(DateDay item)
		{
			int index = 0;
			int result = -1;

			HashSet<DateDay>.Enumerator enumerator = GetEnumerator();
			// The enumerator is stepped by hand, counting positions until Equals matches or
			// Current becomes null. If neither happens, -1 is returned.
			enumerator.MoveNext();

			while (enumerator.Current != null)
            {
				if (enumerator.Current.Equals(item))
                {
					result = index;
					break;
				}

				enumerator.MoveNext();
				index++;
			}

			enumerator.Dispose();
			return result;
		}

		public DateDay ElementAt(int index)
        {
			return ToArray()[index];
        }

		internal void Union(DateDay[] other)
        {
			// This calls the base UnionWith, so the added days get no handlers and no ItemAdded.
			// One CollectionChange is raised after the re-sort.
			UnionWith(other);

			DateDay[] days = ToArray();
			Array.Sort(days);
			base.Clear();

			base.UnionWith(days);
			OnCollectionChange(new EventArgs());
		}

		public static DayCollections Parse(string value)
        {
			DayCollections result = new DayCollections();

			if (!string.IsNullOrEmpty(value))
            {
				// Each ';'-separated piece becomes a DateDay. Null or empty input gives an empty
				// collection.
				string[] items = value.Split(";".ToCharArray());
				List<DateDay> days = new List<DateDay>();

				foreach (string item in items)
                {
					days.Add(new DateDay(item));
				}
				result.Union(days.ToArray());
			}

			return result;
		}
	}
}
