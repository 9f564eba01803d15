using System;
using System.Reflection;

namespace Cyravex
{
	/// <summary>
	/// Helper function for working with event's on an object.
	/// </summary>
	public static class EventHelper
	{
		/// <summary>
		/// get the event handler for an object event, throw an exception if it does not exist
		/// </summary>
		/// <typeparam name="T">the type of the event to get</typeparam>
		/// <param name="obj">the object which has the event handler</param>
		/// <param name="eventName">the name of the event to get</param>
		/// <returns>the event handler, if any is attached</returns>
		public static T GetEventHandler<T>(object obj, string eventName) where T: class
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (String.IsNullOrEmpty(eventName))
				throw new ArgumentNullException("eventName");
			// These flags find the private backing field that C# creates for a field-like event
			// under the event's own name. Private fields of base classes are not searched, so
			// events declared there are not found.
			return GetEventHandler<T>(obj, eventName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);
		}

		/// <summary>
		/// get the event handler for an object event, with the specified BindingFlags, throw an exception if it does not exist
		/// </summary>
		/// <typeparam name="T">the type of the event to get</typeparam>
		/// <param name="obj">the object which has the event handler</param>
		/// <param name="eventName">the name of the event handler</param>
		/// <param name="bindingFlags">additional flags for the getter</param>
		/// <returns>the event handler if any is attached</returns>
		public static T GetEventHandler<T>(object obj, string eventName, BindingFlags bindingFlags) where T : class
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (String.IsNullOrEmpty(eventName))
				throw new ArgumentNullException("eventName");

			// get FieldInfo
			FieldInfo field = obj.GetType().GetField(eventName, bindingFlags);

			// can't find event field
			if (null == field)
				throw new ArgumentException(String.Format("event {0} does not exist", eventName));

			// get handler
			T h = (T)field.GetValue(obj);

			// handler exists
			if (null != h)
				return h;

			// no handler attached
			return null;
		}
	}
}
