using Cyravex.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace Cyravex.Structures
{
	using ComponentModel;
	using Cyravex.Collections.Generic;

	/// <summary>
	/// Provides a structured context group object.
	/// </summary>
	[DebuggerDisplay("Name={Name}")]
	public class Group : KeyValueContainer<String, String>, IStructuredContextItem, IEquatable<Group>
	{
		/// <summary>
		/// Created on first access through InternalCategories, which also hooks its change handler;
		/// code that needs the handler must go through that property.
		/// </summary>
		ObservableCollection<Category> _categories;

		/// <summary>
		/// Create a new structured context group.
		/// </summary>
		/// <param name="name">The name of the group.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public Group(string name)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			this.Name = name;
		}

		/// <summary>
		/// Gets or sets the name of the group.
		/// </summary>
		/// <value>The name of the group.</value>
		public String Name
		{
			get { return this.Properties.GetKeyValue("Name"); }
			set { this.Properties.SetKeyValue("Name", value); }
		}

		/// <summary>
		/// Add a category to this group.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <returns>The added category.</returns>
		/// <exception cref="System.ArgumentNullException"/>
		/// <exception cref="System.ArgumentException"/>
		public Category AddCategory(Category category)
		{
			if (category == null)
				throw new ArgumentNullException("category");

			// Duplicates are detected by value through Category.Equals, not by reference, so an
			// equal but distinct category is rejected.
			if (this.InternalCategories.Any(c => c.Equals(category)))
				throw new ArgumentException("category exists");

			this.InternalCategories.Add(category);
			// Subscribed after adding, so the collection-change report for this add comes before
			// any forwarded change from the category.
			category.ObjectChanged += this.OnCategoryObjectChanged;

			return category;
		}

		/// <summary>
		/// Gets all categories contained in this group.
		/// </summary>
		/// <value>The categories contained in this group.</value>
		public IEnumerable<Category> Categories
		{
			get { return InternalCategories; }
		}

		/// <summary>
		/// Remove all properies, sub containers and elements from the group.
		/// </summary>
		public void Clear()
		{
			this.Properties.Clear();

			// Each category is cleared before the list is emptied, so their own properties and
			// elements go too and each raises its own change reports.
			foreach (var category in this.Categories)
				category.Clear();

			this.InternalCategories.Clear();
		}

		public void Dispose()
		{
			base.Dispose();

			// Categories are still in the list here, so each one is unsubscribed before
			// InternalCategories.Clear drops it.
			foreach (var category in this.Categories)
			{
				category.Dispose();
				category.ObjectChanged -= this.OnCategoryObjectChanged;
			}

			this.InternalCategories.Clear();
			// Reads the field directly; if no category was ever added, _categories is null at this
			// point unless the loop above created it through Categories.
			_categories.CollectionChanged -= OnCategoriesCollectionChanged;
		}

		/// <inheritdoc/>
		public bool Equals(Group other)
		{
			// Structural equality: same name and the same set of categories by value; order is
			// ignored. GetHashCode is not overridden here.
			if (this.Name != other.Name)
				return false;

			// The count check keeps a group with extra categories from comparing equal to a subset
			// of it.
			if (InternalCategories.Count != other.Categories.Count())
				return false;

			foreach (var category in this.Categories)
				if (other.Categories.FirstOrDefault(c => c.Equals(category)) == null)
					return false;

			return true;
		}

		IList<Category> InternalCategories
		{
			get
			{
				if (_categories == null)
				{
					_categories = new ObservableCollection<Category>();
					_categories.CollectionChanged += OnCategoriesCollectionChanged;
				}

				return _categories;
			}
		}

		void OnCategoriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Reports add, remove and reset of the category list with this group as source and the
			// list as the changed collection.
			this.OnObjectChanged(this, new ObjectChangedEventArgs(this, InternalCategories, e));
		}

		void OnCategoryObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			// Wraps a child report so that changes deep in the tree reach listeners of this group.
			this.OnObjectChanged(this, new ObjectChangedEventArgs(e));
		}

		protected override void OnPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnObjectChanged(this, new ObjectChangedEventArgs(this, this.Properties, e));
		}

		/// <summary>
		/// Remove a category from this group.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void RemoveCategory(Category category)
		{
			if (category == null)
				throw new ArgumentNullException("category");

			// The check uses value equality, but Remove uses the collection's own equality, so an
			// equal but distinct instance may pass the check and still not be the one removed.
			if (this.InternalCategories.Any(c => c.Equals(category)))
			{
				category.ObjectChanged -= this.OnCategoryObjectChanged;
				this.InternalCategories.Remove(category);
			}
		}
	}
}
