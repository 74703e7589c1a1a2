using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace System.Windows.Markup
{
    /// <summary>
    /// Abstract base class for CollectionOfT Markup Extensions.
    /// </summary>
    /// <typeparam name="CollectionType">A collection type which must implement IList.</typeparam>
    public abstract class CollectionOfTExtensionBase<CollectionType> : MarkupExtension where CollectionType : class
    {
        /// <summary>
        /// Holds the collection of items, which is defined in XAML.
        /// </summary>
        protected CollectionType _items;

        /// <summary>
        /// Gets the collection type argument.
        /// </summary>
        /// <param name="typeArgument"></param>
        /// <returns></returns>
        protected abstract Type GetCollectionType(Type typeArgument);

        /// <summary>
        /// Creates a new instance of the <see cref="CollectionOfTExtensionBase{CollectionType}"/> class.
        /// </summary>
        /// <param name="typeArgument"></param>
        public CollectionOfTExtensionBase(Type typeArgument)
        {
            _typeArgument = typeArgument;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CollectionOfTExtensionBase{CollectionType}"/> class.
        /// </summary>
        public CollectionOfTExtensionBase()
            : this(typeof(object))
        {
        }

        /// <summary>
        /// Gets the items collection.
        /// </summary>
        public CollectionType Items
        {
            get
            {
                if (_items == null)
                {
                    // The collection is created on first read from GetCollectionType(TypeArgument)
                    // and needs a public parameterless constructor. A type not assignable to
                    // CollectionType yields null, and creation is tried again on the next read.
                    Type collectionType = GetCollectionType(this.TypeArgument);
                    _items = Activator.CreateInstance(collectionType) as CollectionType;
                }
                return _items;
            }
        }

        private Type _typeArgument;

        /// <summary>
        /// Gets or sets the type argument that is used to instantiate the collection. Must be set in XAML.
        /// </summary>
        public Type TypeArgument
        {
            get { return _typeArgument; }
            set
            {
                _typeArgument = value;
                // TypeArgument may be set after items were added. The collection is then rebuilt
                // for the new type and the old items are copied in order. Clearing _items first
                // makes Items create the new collection.
                if (_items != null)
                {
                    object oldItems = _items;
                    _items = null;
                    CopyItems(oldItems);
                }
            }
        }

        /// <summary>
        /// Copies the items from the specified collection object to the items collection defined in XAML.
        /// </summary>
        /// <param name="oldItems">The collection of items that is going to be merged into the collection defined in XAML.</param>
        protected virtual void CopyItems(object oldItems)
        {
            // Both the old and the new collection must implement IList, or this throws
            // NullReferenceException.
            IList list = oldItems as IList;
            IList target = Items as IList;
            for (int i = 0; i < list.Count; i++)
            {
                target.Add(list[i]);
            }
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension. Is ignored for this extension.</param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns null when Items was never read, since this does not create the collection.
            // serviceProvider is not used.
            return _items;
        }
    }
}
