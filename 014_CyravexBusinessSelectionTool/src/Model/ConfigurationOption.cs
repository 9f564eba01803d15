/*
 * A selectable, sortable option with a note, kept as an Identifiable with Type
 * "ConfigurationOption". Its four persistent properties share one setter pattern that reports the
 * previous value through NotifyPropertyChanged. They travel through serialization by the keys
 * written in GetObjectData and read back in the protected constructor. Clone rebuilds from Name
 * and Note, then copies the rest, and Update rejects anything that is not a ConfigurationOption.
 */
using Cyravex.Graph;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Cyravex.Business.SelectionTool.Model
{
	[Serializable]
	public class ConfigurationOption : Identifiable
	{
		private bool _selected;
		private int _sort;
		private bool _isBaseOption;
		private string _note;

		public ConfigurationOption(string name, string note)
		{
			Name = name;
			Note = note;
			Type = "ConfigurationOption";
		}

		/// <summary>
		/// Sort and Selected are read unconditionally, so data lacking them throws. IsBaseOption
		/// and Note are read only when an entry with that name is found, so data without them loads
		/// with false and null.
		/// </summary>
		protected ConfigurationOption(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Sort = info.GetInt32("Sort");
			Selected = info.GetBoolean("Selected");
			foreach (SerializationEntry entry in info)
			{
				if (entry.Name == "IsBaseOption")
				{
					IsBaseOption = info.GetBoolean("IsBaseOption");
				}
				else if (entry.Name == "Note")
				{
					Note = info.GetString("Note");
				}
			}
		}

		[Persistent]
		public bool Selected
		{
			get { return _selected; }
			set
			{
				var oldValue = _selected;
				_selected = value;
				// The setter does not compare old and new values, so assigning the same value
				// still raises the notification.
				NotifyPropertyChanged(() => Selected, oldValue);
			}
		}

		[Persistent]
		public bool IsBaseOption
		{
			get { return _isBaseOption; }
			set
			{
				var oldValue = _isBaseOption;
				_isBaseOption = value;
				NotifyPropertyChanged(() => IsBaseOption, oldValue);
			}
		}

		[Persistent]
		public string Note
		{
			get { return _note; }
			set
			{
				var oldValue = _note;
				_note = value;
				NotifyPropertyChanged(() => Note, oldValue);
			}
		}

		[Persistent]
		public int Sort
		{
			get { return _sort; }
			set
			{
				var oldValue = _sort;
				_sort = value;
				NotifyPropertyChanged(() => Sort, oldValue);
			}
		}

		public override object Clone()
		{
			var clone = new ConfigurationOption(Name, Note);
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
			info.AddValue("Sort", Sort);
			info.AddValue("Selected", Selected);
			info.AddValue("IsBaseOption", IsBaseOption);
			info.AddValue("Note", Note);
		}

		public void Update(object obj)
		{
			var configurationOption = obj as ConfigurationOption;
			if (null == configurationOption)
			{
				throw new ArgumentException("obj is not of type ConfigurationOption");
			}
			base.Update(obj);
		}
	}
}
