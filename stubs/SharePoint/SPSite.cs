// Stand-in for SharePoint 2010's server object model (Microsoft.SharePoint.dll), which can't be had here:
// only the types and members that NotificationWebPart and the stand-in site call, working on one in-memory
// site collection per running site. The site's users come from the host's App_Data/users.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public enum SPListTemplateType { GenericList = 100 }

    public enum SPPrincipalType { User = 1 }

    public enum SPPrincipalSource { All = 15 }

    /// <summary>The context of the current request: its site collection and web.</summary>
    public class SPContext
    {
        public static SPContext Current => HttpContext.Current == null ? null : new SPContext();

        public SPSite Site => new SPSite(HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + HttpRuntime.AppDomainAppVirtualPath);

        public SPWeb Web => Site.OpenWeb();
    }

    /// <summary>A handle on the running site's one site collection.</summary>
    public class SPSite : IDisposable
    {
        public SPSite(string requestUrl) { Url = requestUrl.TrimEnd('/'); }

        public string Url { get; }

        public SPWeb OpenWeb() => new SPWeb(Url);

        public void Dispose() { }
    }

    /// <summary>The root web of the site collection; all handles share its lists, content types and users.</summary>
    public class SPWeb : IDisposable
    {
        private static readonly SPListCollection lists = new SPListCollection();
        private static readonly SPContentTypeCollection contentTypes = new SPContentTypeCollection(null);
        private static readonly Lazy<SPUserCollection> users = new Lazy<SPUserCollection>(
            () => SPUserCollection.Load(HostingEnvironment.MapPath("~/App_Data/users.txt")));

        static SPWeb() { new SPContentType("Item", new string[0], contentTypes); }

        internal SPWeb(string url) { Url = url; }

        public string Url { get; }

        public SPListCollection Lists => lists;

        public SPContentTypeCollection AvailableContentTypes => contentTypes;

        public SPUserCollection SiteUsers => users.Value;

        /// <summary>The signed-in user: the first of the site's users.</summary>
        public SPUser CurrentUser => users.Value[0];

        public bool AllowUnsafeUpdates { get; set; }

        public void Dispose() { }
    }

    public class SPUser
    {
        public int ID { get; internal set; }
        public string LoginName { get; internal set; }
        public string Name { get; internal set; }
        public string Email { get; internal set; }
    }

    public class SPUserCollection : List<SPUser>
    {
        public SPUser this[string loginName] =>
            Find(u => u.LoginName.Equals(loginName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("User cannot be found.");

        /// <summary>The user whose display name or login name is given, or null.</summary>
        internal SPUser Resolve(string input) =>
            Find(u => u.Name.Equals(input.Trim(), StringComparison.OrdinalIgnoreCase) || u.LoginName.Equals(input.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>Reads "login|display name|e-mail" lines; the first one is the signed-in user.</summary>
        internal static SPUserCollection Load(string path)
        {
            var users = new SPUserCollection();
            foreach (var p in File.ReadAllLines(path).Where(l => l.Contains("|") && !l.StartsWith("#")).Select(l => l.Split('|')))
                users.Add(new SPUser { ID = users.Count + 1, LoginName = p[0], Name = p[1], Email = p[2] });
            return users;
        }
    }

    public class SPContentType
    {
        private readonly List<SPContentType> owner;

        internal SPContentType(string name, string[] fields, List<SPContentType> owner)
        {
            Name = name;
            Fields = fields;
            this.owner = owner;
            owner.Add(this);
        }

        /// <summary>The titles of the content type's fields.</summary>
        internal string[] Fields { get; }

        public string Name { get; }

        public string DisplayFormUrl { get; set; }

        public string EditFormUrl { get; set; }

        public string NewFormUrl { get; set; }

        public void Delete() => owner.Remove(this);

        public void Update() { }
    }

    public class SPContentTypeCollection : List<SPContentType>
    {
        private readonly SPList list;

        internal SPContentTypeCollection(SPList list) { this.list = list; }

        public SPContentType this[string name] =>
            Find(c => c.Name == name) ?? throw new ArgumentException("Content type cannot be found: " + name);

        /// <summary>Adds the list's own copy of a site content type, and its fields to the list.</summary>
        public new SPContentType Add(SPContentType contentType)
        {
            if (!list.ContentTypesEnabled)
                throw new InvalidOperationException("Content types are not enabled on the list " + list.Title);
            list.Fields.AddRange(contentType.Fields.Except(list.Fields));
            return new SPContentType(contentType.Name, contentType.Fields, this);
        }
    }

    public class SPListCollection : List<SPList>
    {
        public SPList this[string title] =>
            Find(l => l.Title == title) ?? throw new ArgumentException("List does not exist: " + title);

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            var list = new SPList(title, this);
            base.Add(list);
            return list.ID;
        }
    }

    public class SPList
    {
        private readonly SPListCollection owner;
        internal readonly SortedDictionary<int, Dictionary<string, object>> StoredItems = new SortedDictionary<int, Dictionary<string, object>>();
        internal readonly List<string> Fields = new List<string>();
        internal int LastId;

        internal SPList(string title, SPListCollection owner)
        {
            Title = title;
            this.owner = owner;
            ContentTypes = new SPContentTypeCollection(this);
            new SPContentType("Item", new string[0], ContentTypes);
            DefaultView = new SPView(this);
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string Title { get; }

        public bool OnQuickLaunch { get; set; }

        public bool ContentTypesEnabled { get; set; }

        public SPContentTypeCollection ContentTypes { get; }

        public SPView DefaultView { get; }

        public SPListItemCollection Items => new SPListItemCollection(this);

        public SPListItem GetItemById(int id)
        {
            lock (StoredItems)
                return new SPListItem(this, id, StoredItems.TryGetValue(id, out var values) ? values : throw new ArgumentException("Item does not exist: " + id));
        }

        public void Delete() => owner.Remove(this);

        public void Update() { }

        /// <summary>The field title itself, when the list has a field with that title.</summary>
        internal string CheckField(string name) =>
            Fields.Contains(name) ? name : throw new ArgumentException("Field does not exist: " + name);
    }

    public class SPListItemCollection : IEnumerable
    {
        private readonly SPList list;

        internal SPListItemCollection(SPList list) { this.list = list; }

        /// <summary>A new item, stored with its ID when it is updated.</summary>
        public SPListItem Add() => new SPListItem(list, 0, new Dictionary<string, object>());

        public IEnumerator GetEnumerator()
        {
            lock (list.StoredItems)
                return list.StoredItems.Select(i => new SPListItem(list, i.Key, i.Value)).ToList().GetEnumerator();
        }
    }

    /// <summary>A copy of a stored item; Update writes it back. A user value is kept as "ID;#Display Name".</summary>
    public class SPListItem
    {
        private readonly SPList list;
        private readonly Dictionary<string, object> values;

        internal SPListItem(SPList list, int id, Dictionary<string, object> values)
        {
            this.list = list;
            ID = id;
            this.values = new Dictionary<string, object>(values);
        }

        public int ID { get; private set; }

        public object this[string field]
        {
            get { values.TryGetValue(list.CheckField(field), out var value); return value; }
            set { values[list.CheckField(field)] = value is SPUser user ? user.ID + ";#" + user.Name : value; }
        }

        public void Update()
        {
            lock (list.StoredItems)
            {
                if (ID == 0)
                    ID = ++list.LastId;
                list.StoredItems[ID] = new Dictionary<string, object>(values);
            }
        }
    }

    public class SPView
    {
        internal SPView(SPList list) { ViewFields = new SPViewFieldCollection(list); }

        public SPViewFieldCollection ViewFields { get; }

        public void Update() { }
    }

    /// <summary>The titles of a view's fields; only fields of the list can be added.</summary>
    public class SPViewFieldCollection : IEnumerable
    {
        private readonly SPList list;
        private readonly List<string> titles = new List<string>();

        internal SPViewFieldCollection(SPList list) { this.list = list; }

        public void Add(string field) => titles.Add(list.CheckField(field));

        public IEnumerator GetEnumerator() => titles.GetEnumerator();
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; internal set; }
    }

    public class SPFeature
    {
        public object Parent { get; internal set; }

        /// <summary>
        /// The host's part of activating a feature on a site collection: provisions the site columns and content
        /// types of the element manifests that Feature.xml names, then calls its receiver's FeatureActivated.
        /// </summary>
        public static void Activate(SPSite site, string featureXmlPath)
        {
            XNamespace sp = "http://schemas.microsoft.com/sharepoint/";
            var feature = XElement.Load(featureXmlPath);
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var web = site.OpenWeb())
                foreach (var manifest in feature.Descendants(sp + "ElementManifest"))
                {
                    var elements = XElement.Load(Path.Combine(Path.GetDirectoryName(featureXmlPath), (string)manifest.Attribute("Location")));
                    foreach (var f in elements.Elements(sp + "Field"))
                        fields[(string)f.Attribute("ID")] = (string)f.Attribute("DisplayName");
                    foreach (var c in elements.Elements(sp + "ContentType"))
                        new SPContentType((string)c.Attribute("Name"), c.Descendants(sp + "FieldRef").Select(r => fields[(string)r.Attribute("ID")]).ToArray(), web.AvailableContentTypes);
                }
            var receiver = Type.GetType(feature.Attribute("ReceiverClass").Value + ", " + feature.Attribute("ReceiverAssembly").Value, true);
            ((SPFeatureReceiver)Activator.CreateInstance(receiver)).FeatureActivated(
                new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = site } });
        }
    }
}
