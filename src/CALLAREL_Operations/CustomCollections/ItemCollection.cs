/*
 * Holds objects in the order they are added and accepts only instances of the type given to the
 * constructor. Add checks each item with IsInstanceOfType, so subclasses and implementers of an
 * interface type pass. A null item, or one of another type, throws SolnovanException with the
 * accepted type's name as its detail.
 */
using System;
using System.Collections.Generic;

using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.CALLAREL_Operations.CustomCollections
{
    /// <summary>
    /// A list that accepts items of one type only.
    /// </summary>
    public class ItemCollection
    {
        private readonly Type _itemType;
        private readonly List<object> _items = new List<object>();

        public ItemCollection(Type itemType)
        {
            _itemType = itemType;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(object item)
        {
            if (!_itemType.IsInstanceOfType(item))
                throw new SolnovanException("Item type not accepted by the collection", _itemType.Name, Environment.StackTrace);
            _items.Add(item);
        }

        public object GetItem(int index)
        {
            // An index outside 0 to Count - 1 throws from the underlying List, not
            // SolnovanException.
            return _items[index];
        }
    }
}
