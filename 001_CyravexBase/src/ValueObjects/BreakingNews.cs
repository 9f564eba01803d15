/*
 * Holds a title and a text as string-keyed dictionaries, both created empty, so they are non-null
 * after construction unless reassigned.
 */
using System.Collections.Generic;

namespace Cyravex.Base.ValueObjects
{
    public class BreakingNews
    {
        public BreakingNews()
        {
            Title = new Dictionary<string, string>();
            Text = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Title { get; set; }
        public Dictionary<string, string> Text { get; set; }
    }
}
