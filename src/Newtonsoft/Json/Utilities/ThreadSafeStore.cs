/*
 * Lazily caches one value per key, made by a creator function. Reads take no lock; a write copies
 * the dictionary, adds the key and swaps in the copy under a lock, so a reader never sees a
 * dictionary while it changes.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
	internal class ThreadSafeStore<TKey, TValue>
	{
		private readonly object _lock = new object();
		private Dictionary<TKey, TValue> _store;
		private readonly Func<TKey, TValue> _creator;

		public ThreadSafeStore(Func<TKey, TValue> creator)
		{
			if (creator == null)
				throw new ArgumentNullException("creator");

			_creator = creator;
		}

		public TValue Get(TKey key)
		{
			if (_store == null)
				return AddValue(key);

			TValue value;
			if (!_store.TryGetValue(key, out value))
				return AddValue(key);

			return value;
		}

		private TValue AddValue(TKey key)
		{
			// The creator runs outside the lock, so two threads may both create a value for one
			// key; the first one stored wins.
			TValue value = _creator(key);

			lock (_lock)
			{
				if (_store == null)
				{
					_store = new Dictionary<TKey, TValue>();
					_store[key] = value;
				}
				else
				{
					TValue existing;
					if (_store.TryGetValue(key, out existing))
						return existing;

					Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
					newStore[key] = value;
					_store = newStore;
				}

				return value;
			}
		}
	}
}
