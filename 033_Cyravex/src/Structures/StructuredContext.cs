using Cyravex.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;

namespace Cyravex.Structures
{
	using ComponentModel;
	using Cyravex.Collections.Generic;

	/// <summary>
	/// Represents a structured context.
	/// </summary>
	[DebuggerDisplay("Name={Name}")]
	public class StructuredContext : KeyValueContainer<String, String>, IStructuredContextItem, IEquatable<StructuredContext>
	{
		/// <summary>
		/// Created lazily by InternalGroups, which also attaches OnGroupsCollectionChanged.
		/// </summary>
		ObservableCollection<Group> _groups;

		/// <summary>
		/// Create a new structured context instance.
		/// </summary>
		/// <param name="name">Name</param>
		/// <exception cref="System.ArgumentNullException"/>
		public StructuredContext(String name)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			this.Name = name;
		}

		/// <summary>
		/// Add a group to the context.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <exception cref="System.ArgumentNullException"/>
		/// <exception cref="System.ArgumentException"/>
		public Group AddGroup(Group group)
		{
			if (group == null)
				throw new ArgumentNullException("group");

			// Value equality through Group.Equals: a group with the same name and equal categories
			// counts as existing.
			if (this.InternalGroups.Any(g => g.Equals(group)))
				throw new ArgumentException("group exists");

			this.InternalGroups.Add(group);
			// Forwards every change inside the group up to this context's listeners.
			group.ObjectChanged += this.OnGroupObjectChanged;

			return group;
		}

		/// <summary>
		/// Remove all properies, sub containers and elements from the structured context.
		/// </summary>
		public void Clear()
		{
			this.Properties.Clear();

			// Clears each group before emptying the list, so nested categories and elements are
			// emptied as well.
			foreach (var group in this.Groups)
				group.Clear();

			this.InternalGroups.Clear();
		}

		public void Dispose()
		{
			base.Dispose();

			// Groups are cleared and unsubscribed while still held, before the list itself is
			// emptied.
			foreach (var group in this.Groups)
			{
				group.Clear();
				group.ObjectChanged -= this.OnGroupObjectChanged;
			}

			this.InternalGroups.Clear();
			// _groups may be null if no group was ever accessed.
			_groups.CollectionChanged -= OnGroupsCollectionChanged;
		}

		/// <inheritdoc/>
		public bool Equals(StructuredContext other)
		{
			// Equal when the names match and every group has an equal counterpart in the other;
			// order does not matter.
			if (this.Name != other.Name)
				return false;

			if (InternalGroups.Count != other.Groups.Count())
				return false;

			foreach (var group in this.Groups)
				if (other.Groups.FirstOrDefault(g => g.Equals(group)) == null)
					return false;

			return true;
		}

		/// <summary>
		/// Gets all groups contained in the structured context.
		/// </summary>
		/// <value>The groups contained in this structured context.</value>
		public IEnumerable<Group> Groups
		{
			get { return InternalGroups; }
		}

		IList<Group> InternalGroups
		{
			get
			{
				if (_groups == null)
				{
					_groups = new ObservableCollection<Group>();
					_groups.CollectionChanged += OnGroupsCollectionChanged;
				}

				return _groups;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public String Name
		{
			get { return this.Properties.GetKeyValue("Name"); }
			set { this.Properties.SetKeyValue("Name", value); }
		}

		void OnGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Reports group list changes with this context as source.
			this.OnObjectChanged(this, new ObjectChangedEventArgs(this, InternalGroups, e));
		}

		void OnGroupObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			// Re-raises a nested change so the container above sees it.
			this.OnObjectChanged(this, new ObjectChangedEventArgs(e));
		}

		protected override void OnPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnObjectChanged(this, new ObjectChangedEventArgs(this, this.Properties, e));
		}

		/// <summary>
		/// Remove group from the structured context.
		/// </summary>
		/// <param name="group"> The group.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void RemoveGroup(Group group)
		{
			if (group == null)
				throw new ArgumentNullException("group");

			if (this.InternalGroups.Any(g => g.Equals(group)))
			{
				group.ObjectChanged -= this.OnGroupObjectChanged;
				this.InternalGroups.Remove(group);
			}
		}
	}
}
