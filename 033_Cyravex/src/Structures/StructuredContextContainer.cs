using Cyravex.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Cyravex.Structures
{
	using Cyravex.Collections.Generic;
	using ComponentModel;

	/// <summary>
	/// A container for structured contexts.
	/// </summary>
	public class StructuredContextContainer : KeyValueContainer<String, String>, IStructuredContextItem
	{
		ObservableCollection<StructuredContext> _contexts;

		/// <summary>
		/// Add a structured context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <exception cref="System.ArgumentNullException"/>
		/// <exception cref="System.ArgumentException"/>
		public StructuredContext AddContext(StructuredContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			// Rejects a context equal by name and content to one already held, even if it is a
			// different instance.
			if (this.InternalContexts.Any(c => c.Equals(context)))
				throw new ArgumentException("context exists");

			this.InternalContexts.Add(context);
			// Subscribing lets changes anywhere below the context reach this container.
			context.ObjectChanged += this.OnContextObjectChanged;

			return context;
		}

		/// <summary>
		/// Remove all properies, sub containers and elements of all children.
		/// </summary>
		public void Clear()
		{
			this.Properties.Clear();

			// Contexts are cleared first so that every level below is emptied and reports its own
			// changes.
			foreach (var context in this.Contexts)
				context.Clear();

			this.InternalContexts.Clear();
		}

		public void Dispose()
		{
			base.Dispose();

			foreach (var context in this.Contexts)
			{
				context.Clear();
				context.ObjectChanged -= this.OnContextObjectChanged;
			}

			this.InternalContexts.Clear();
			// _contexts may be null if no context was ever accessed.
			_contexts.CollectionChanged -= OnContextsCollectionChanged;
		}

		/// <summary>
		/// Gets all structured contexts belonging to this container.
		/// </summary>
		/// <value>The sub containers, structured contexts.</value>
		public IEnumerable<StructuredContext> Contexts
		{
			get { return InternalContexts; }
		}

		/// <summary>
		/// Find categories in all structured contexts.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns>Return all categories containing elements fitting to predicate.</returns>
		/// <exception cref="System.ArgumentNullException"/>
		public IEnumerable<Category> FindCategoriesWithElements(Func<Element, Boolean> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException("predicate");

			// Lazy query across all contexts and groups; it runs on each enumeration and reflects
			// the current tree.
			return this.Contexts.SelectMany(context => context.Groups.
				SelectMany(group => group.Categories.
					Where(c => c.Elements.Any<Element>(predicate))));
		}

		IList<StructuredContext> InternalContexts
		{
			get
			{
				if (_contexts == null)	
				{
					_contexts = new ObservableCollection<StructuredContext>();
					_contexts.CollectionChanged += OnContextsCollectionChanged;
				}

				return _contexts;
			}
		}

		void OnContextsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Reports changes to the context list itself, with this container as the source.
			this.OnObjectChanged(this, new ObjectChangedEventArgs(this, InternalContexts, e));
		}

		void OnContextObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			this.OnObjectChanged(this, new ObjectChangedEventArgs(e));
		}

		/// <summary>
		/// Remove context from this container.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void RemoveContext(StructuredContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			if (this.InternalContexts.Any(g => g.Equals(context)))
			{
				context.ObjectChanged -= this.OnContextObjectChanged;
				this.InternalContexts.Remove(context);
			}
		}

		/// <summary>
		/// Remove all elements fitting the predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		public void RemoveElements(Func<Element, Boolean> predicate)
		{
			// Predicate is not checked for null here; Where throws when the first category is
			// reached, and an empty tree never evaluates it.
			foreach (var category in this.Contexts.SelectMany(context => context.Groups.SelectMany(group => group.Categories)))
			{
				// ToList copies the matches first, because removing while enumerating Elements
				// would change the collection being iterated.
				foreach (var element in category.Elements.Where(predicate).ToList())
					category.RemoveElement(element);
			}
		}
	}
}
