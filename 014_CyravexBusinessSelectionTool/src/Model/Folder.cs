/*
 * A named folder with creation and last-write timestamps that raise change notifications and
 * persist through serialization. The public constructor fixes Type to "Folder", while the
 * protected one lets derived types pass their own Type. Clone, GetObjectData and Update follow the
 * same pattern as the other model classes.
 */
using Cyravex.Graph;
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
	[Serializable]
	[DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}")]
	public class Folder : Identifiable
	{
		private DateTime _creationTime;
		private DateTime _lastWriteTime;

		public Folder(string name)
			: this(name, "Folder")
		{ }

		protected Folder(string name, string type)
		{
			Name = name;
			Type = type;
		}

		protected Folder(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			// Both timestamps are required on load: GetDateTime throws a SerializationException
			// when the entry is missing, unlike fields read by looping over entries.
			CreationTime = info.GetDateTime("CreationTime");
			LastWriteTime = info.GetDateTime("LastWriteTime");
		}

		[Persistent]
		public DateTime CreationTime
		{
			get { return _creationTime; }
			set
			{
				var oldValue = _creationTime;
				_creationTime = value;
				NotifyPropertyChanged(() => CreationTime, oldValue);
			}
		}

		[Persistent]
		public DateTime LastWriteTime
		{
			get { return _lastWriteTime; }
			set
			{
				var oldValue = _lastWriteTime;
				_lastWriteTime = value;
				NotifyPropertyChanged(() => LastWriteTime, oldValue);
			}
		}

		public override object Clone()
		{
			// Clone goes through the public constructor, so a clone starts with Type "Folder" even
			// when the source was built with another type. Whatever CopyPropertiesTo copies then
			// applies on top.
			var clone = new Folder(Name);
			this.CopyPropertiesTo(clone);
			return clone;
		}

		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);
			info.AddValue("CreationTime", CreationTime);
			info.AddValue("LastWriteTime", LastWriteTime);
		}

		public void Update(object obj)
		{
			var folder = obj as Folder;
			if (null == folder)
			{
				throw new ArgumentException("obj is not of type Project");
			}
			base.Update(obj);
		}
	}
}
