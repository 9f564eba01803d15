using System;
using System.Collections.Generic;

namespace Cyravex.Person
{
    /// <summary>
    /// The contacts stored in the application settings.
    /// </summary>
    [Serializable]
    public class PersonCollection : List<Person>
    {
    }
}
