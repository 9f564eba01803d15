// Stand-in for the TST cloud's server project file service (Api/ExternalProjects/... and Api/SignalR/..., called by
// 035's ServerTiaFileService): keeps the projects saved to it in memory, keyed by the id of their solution, with their
// sharings. It has one user, so locks always succeed and no other user holds one.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace WebStandIn
{
    internal sealed class ProjectStore
    {
        private readonly Dictionary<string, Project> _projects = new Dictionary<string, Project>();
        private readonly string _prefix;

        /// <param name="prefix">The address the stand-in serves, ending with a slash.</param>
        public ProjectStore(string prefix)
        {
            _prefix = prefix;
        }

        public Answer Serve(JavaScriptSerializer json, string action, NameValueCollection query, byte[] body)
        {
            lock (_projects)
            {
                Project project;
                switch (action)
                {
                    case "initcloudconnection":
                    case "closesession":
                    case "closesolution":
                    case "lockprojects":
                    case "unlockprojects":
                    case "registatsignalrhub":
                        return Answer.Json(json, true);
                    case "getlockinguserinfo":
                        return Answer.Json(json, string.Empty);
                    case "getprojects":
                        return Answer.Json(json, _projects.Values.Select(item => new Dictionary<string, object>
                        {
                            { "Id", item.Id }, { "Name", item.Name }, { "CreationTime", item.Created }, { "LastWriteTime", item.Written }, { "IsProjectOwner", true }
                        }).ToList());
                    case "saveproject":
                        return Save(json, body);
                    case "openproject":
                        return Content(Find(query["fileId"]));
                    case "deleteproject":
                        var ids = json.Deserialize<List<string>>(Encoding.UTF8.GetString(body));
                        return ids.Count(id => _projects.Remove(id)) > 0 ? Answer.Json(json, true) : Answer.NotFound;
                    case "sharingactivate":
                        project = Find(query["fileId"]);
                        if (project == null)
                        {
                            return Answer.NotFound;
                        }
                        project.SharedId = Guid.NewGuid().ToString("N");
                        project.CollaborativeWorking = bool.Parse(query["isCollaborativeWorking"]);
                        project.Shared = DateTime.Now;
                        return SharingInfo(json, project);
                    case "sharinggetexistinginformation":
                        // The id is a project's id, or the share id of a shared link. A project not shared answers null.
                        project = Find(query["fileId"]) ?? FindShared(query["fileId"]);
                        return project == null ? Answer.NotFound : project.SharedId == null ? Answer.Json(json, null) : SharingInfo(json, project);
                    case "sharingdeactivate":
                        project = Find(query["fileId"]);
                        if (project?.SharedId == null)
                        {
                            return Answer.NotFound;
                        }
                        project.SharedId = null;
                        return Answer.Json(json, true);
                    case "sharingmodify":
                        var modified = json.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(body));
                        project = FindShared(modified);
                        if (project == null)
                        {
                            return Answer.NotFound;
                        }
                        project.CollaborativeWorking = (bool)modified["CollaborativeWorking"];
                        return Answer.Json(json, true);
                    case "sharingapplyandreceive":
                        return Content(FindShared(json.Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(body))));
                }
            }
            return Answer.NotFound;
        }

        private static Answer Content(Project project)
        {
            return project == null ? Answer.NotFound : new Answer(200, "application/xml", project.Content);
        }

        private Project Find(string id)
        {
            return id != null && _projects.TryGetValue(id, out var project) ? project : null;
        }

        private Project FindShared(Dictionary<string, object> sharingInfo)
        {
            return FindShared(sharingInfo.TryGetValue("SharedId", out var value) ? value as string : null);
        }

        private Project FindShared(string sharedId)
        {
            return _projects.Values.FirstOrDefault(project => sharedId != null && project.SharedId == sharedId);
        }

        /// <summary>
        /// The project is the saved project file; its solution node (n Type="Solution") gives its id and name.
        /// </summary>
        private Answer Save(JavaScriptSerializer json, byte[] body)
        {
            var solution = XDocument.Load(new MemoryStream(body)).Descendants("n").FirstOrDefault(node => (string)node.Attribute("Type") == "Solution");
            var id = (string)solution?.Attribute("Id");
            if (string.IsNullOrEmpty(id))
            {
                return new Answer(400, "text/plain", Encoding.UTF8.GetBytes("The project has no solution id."));
            }
            var project = Find(id) ?? (_projects[id] = new Project { Id = id, Created = DateTime.Now });
            project.Name = (string)solution.Attribute("Name");
            project.Content = body;
            project.Written = DateTime.Now;
            return Answer.Json(json, true);
        }

        /// <summary>
        /// The shared link is the stand-in's own address with the share id, as the program reads it from a link.
        /// </summary>
        private Answer SharingInfo(JavaScriptSerializer json, Project project)
        {
            return Answer.Json(json, new Dictionary<string, object>
            {
                { "SharedId", project.SharedId },
                { "ShareUrl", _prefix + "share?shareId=" + project.SharedId },
                { "ProjectName", project.Name },
                { "CollaborativeWorking", project.CollaborativeWorking },
                { "CreationTimeText", project.Shared.ToString("g") }
            });
        }

        private sealed class Project
        {
            public bool CollaborativeWorking;
            public byte[] Content;
            public DateTime Created;
            public string Id;
            public string Name;
            public DateTime Shared;
            public string SharedId;
            public DateTime Written;
        }
    }
}
