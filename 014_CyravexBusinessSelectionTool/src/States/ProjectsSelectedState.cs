namespace Cyravex.Business.SelectionTool.States
{
  using System.Collections.Generic;
  using System.Linq;
  using Collections.Generic;
  using Model;

  /// <summary>
  /// State after a Solution has been opened and a project been selected.
  /// </summary>
  public class ProjectsSelectedState : SelectionState
  {
    public ProjectsSelectedState()
    {
      // Only the plural key is registered; the singular Project key is translated in GetValue.
      InputKeys.Add("Projects");
    }

    public override object GetValue(object key)
    {
      // Keys that are not strings always yield null instead of reaching the key-value store.
      string stringKey = key as string;
      if (stringKey == null)
      {
        return null;
      }
      // Handle obsolete Project-key
      if (nameof(Project) == stringKey)
      {
        return Project;
      }
      return KeyValues.GetKeyValue(stringKey);
    }

    /// <summary>
    /// LEGACY CODE!! USE <see cref="Projects"/> INSTEAD
    /// </summary>
    public Project Project
    {
      // Null when no list is stored or the list is empty.
      get { return Projects?.FirstOrDefault(); }
      // Setting one project replaces the list with a one-element list.
      set{ Projects = new List<Project>() { value };}
    }

    public IEnumerable<Project> Projects
    {
      get { return KeyValues.GetKeyValue("Projects") as IEnumerable<Project>; }
      set { KeyValues.SetKeyValue("Projects", value); }
    }

    public override IEnumerable<IIdentifiable<string>> SelectedObjects
    {
      get
      {
        return Projects;
      }
    }
  }
}
