using System;

namespace Cyravex.Person
{
    /// <summary>
    /// A contact: name, e-mail address and a description of the role. Two persons with the same
    /// values are equal, so a contact list holds each person once.
    /// </summary>
    [Serializable]
    public class Person : IEquatable<Person>
    {
        public string Description { get; set; }

        public string EmailAddress { get; set; }

        public string Name { get; set; }

        public bool Equals(Person other)
        {
            return other != null && Name == other.Name && EmailAddress == other.EmailAddress && Description == other.Description;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Person);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = Name?.GetHashCode() ?? 0;
                hash = (hash * 397) ^ (EmailAddress?.GetHashCode() ?? 0);
                return (hash * 397) ^ (Description?.GetHashCode() ?? 0);
            }
        }
    }
}
