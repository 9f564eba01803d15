namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// A project.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Id={Id}, Name={Name}, Type={Type}")]
    public class Project : Identifiable
    {
        private DateTime _creationTime;
        private DateTime _lastWriteTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        /// <param name="name">The project name.</param>
        public Project(string name) : this(name, "Project")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        /// <param name="name">The project name.</param>
        /// <param name="type">The project type.</param>
        protected Project(string name, string type)
        {
            // The type is supplied by the caller so that subclasses can set their own
            // discriminator through this constructor.
            this.Name = name;
            this.Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        /// <exception cref="ArgumentNullException">info</exception>
        protected Project(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The base constructor has already consumed info before this null check is reached.
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // The key names must match those written in GetObjectData.
            this.CreationTime = info.GetDateTime("CreationTime");
            this.LastWriteTime = info.GetDateTime("LastWriteTime");
        }

        /// <summary>
        /// Gets or sets the creation time of the project.
        /// </summary>
        /// <value>
        /// The creation time.
        /// </value>
        [Persistent]
        public DateTime CreationTime
        {
            get
            {
                return _creationTime;
            }
            set
            {
                var oldValue = _creationTime;
                _creationTime = value;
                // The notification is raised even when the time assigned is unchanged.
                this.NotifyPropertyChanged(() => CreationTime, oldValue);
            }
        }

        /// <summary>
        /// Gets or sets the last write time of the project.
        /// </summary>
        /// <value>
        /// The last write time.
        /// </value>
        [Persistent]
        public DateTime LastWriteTime
        {
            get
            {
                return _lastWriteTime;
            }
            set
            {
                var oldValue = _lastWriteTime;
                _lastWriteTime = value;
                this.NotifyPropertyChanged(() => LastWriteTime, oldValue);
            }
        }

        #region Overrides 

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>
        /// A copy of the instance.
        /// </returns>
        public override object Clone()
        {
            // A plain Project is always created, so cloning a subclass yields the base type unless
            // the subclass overrides Clone.
            var project = new Project(base.Name);
            this.CopyPropertiesTo(project);
            return project;
        }

        /// <summary>
        /// Gets the data that is needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/>
        /// to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <exception cref="T:System.Security.SecurityException">
        /// The caller does not have the required permission.
        /// </exception>
        protected override void GetObjectData(SerializationInfo info,
                                              StreamingContext context)
        {
            if (null == info)
            {
                throw new ArgumentNullException("info");
            }

            // Base entries are written first; the two timestamps are added under the keys the
            // serialization constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("CreationTime", this.CreationTime);
            info.AddValue("LastWriteTime", this.LastWriteTime);
        }

        /// <summary>
        /// Updates the the project instance with the properties from a duplicate.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Update(object obj)
        {
            // Accepts only a Project or a subclass; any other object throws before the base update
            // runs.
            var item = obj as Project;

            if (null == item)
            {
                throw new ArgumentException("obj is not of type Project");
            }

            base.Update(obj);
        }
        #endregion
    }
}
